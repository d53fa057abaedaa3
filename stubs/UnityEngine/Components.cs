// Stand-in for the Unity engine's built-in components and assets (Camera, Renderer, Collider, Rigidbody,
// AudioSource, Animator, Texture): only the members the game's scripts and its host use. There is no
// renderer and no audio output; art and clips are blank placeholders known by name.
using System;

namespace UnityEngine
{
	public class Camera : Component
	{
		// The Camera on the active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera camera in Engine.Find<Camera>())
				{
					if (camera.tag == "MainCamera") return camera;
				}
				return null;
			}
		}
	}

	public class Texture : Object
	{
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		private Material mMaterial;

		public Material material
		{
			get
			{
				if (mMaterial == null) mMaterial = new Material();
				return mMaterial;
			}
		}
	}

	// An axis-aligned box around the object's position.
	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal bool Overlaps(Collider other)
		{
			Vector3 d = (transform.worldPosition + center) - (other.transform.worldPosition + other.center);
			return Math.Abs(d.x) * 2f < size.x + other.size.x
				&& Math.Abs(d.y) * 2f < size.y + other.size.y
				&& Math.Abs(d.z) * 2f < size.z + other.size.z;
		}
	}

	public class Collision
	{
		public readonly Transform transform;

		internal Collision(Collider other)
		{
			transform = other.transform;
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public Vector3 velocity = Vector3.zero;
		public float mass = 1f;
		internal Vector3 force = Vector3.zero;

		// Added to the velocity at the next physics step.
		public void AddForce(Vector3 value)
		{
			force = force + value;
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Component
	{
		// No audio output: each Play is handed here, for the host to report.
		public static Action<AudioSource> output;

		public AudioClip clip;
		private float endTime = -1f;

		public bool isPlaying { get { return Engine.time < endTime; } }

		public void Play()
		{
			endTime = Engine.time + clip.length;
			if (output != null) output(this);
		}
	}

	public class Animator : Component
	{
		// No renderer, so there is no animation for the flag to drive.
		public void SetBool(string name, bool value)
		{
		}
	}
}
