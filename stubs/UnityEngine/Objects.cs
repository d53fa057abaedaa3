// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, MonoBehaviour):
// only the members the game's scripts and its host use. The real engine can't be had here;
// Engine.cs runs the scene these objects live in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string mName;

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Engine.Instantiate(original);
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		// The components of a type on active objects of the scene.
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return Engine.Find<T>();
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool isPrefab;
		internal bool destroyed;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		// Active, in the scene and not part of a prefab: what gets messages.
		internal bool live
		{
			get
			{
				Transform root = transform;
				while (root.parent != null) root = root.parent;
				return !destroyed && !root.gameObject.isPrefab && activeInHierarchy;
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component)) return component;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		// This object's and its active descendants' components, depth first.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		private static void Collect<T>(Transform node, List<T> found) where T : Component
		{
			if (!node.gameObject.activeSelf) return;
			foreach (Component component in node.gameObject.components)
			{
				if (component is T) found.Add((T)component);
			}
			foreach (Transform child in node.children) Collect(child, found);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal readonly List<Transform> children = new List<Transform>();
		private Transform mParent;

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (mParent != null) mParent.children.Remove(this);
				mParent = value;
				if (mParent != null) mParent.children.Add(this);
			}
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		// The local positions summed up the parents: nothing that collides is rotated or scaled.
		internal Vector3 worldPosition
		{
			get { return mParent == null ? localPosition : mParent.worldPosition + localPosition; }
		}

		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}

		// Runs a method of this script by name, private ones too.
		public void StartCoroutine(string methodName)
		{
			Engine.StartCoroutine(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
		}
	}
}
