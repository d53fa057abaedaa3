// Stand-in for the Unity engine's player loop, run by a host (the example or the tests) instead of the
// engine: a scene of objects, one frame a call, messages to scripts by name, coroutines, prefabs and
// plain box physics. No renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private const float fixedDeltaTime = 0.02f;
		private static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly List<GameObject> destroyQueue = new List<GameObject>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();
		private static float fixedTime;
		private static int frame;

		internal static float time { get; private set; }

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float resumeTime;
		}

		// Drops every object of the scene before, and reads PlayerPrefs again.
		public static void NewScene()
		{
			foreach (GameObject obj in objects) obj.destroyed = true;
			objects.Clear();
			routines.Clear();
			destroyQueue.Clear();
			contacts.Clear();
			fixedTime = 0f;
			frame = 0;
			time = 0f;
			Input.anyKeyDown = false;
			PlayerPrefs.Reload();
		}

		// A prefab stays out of the scene and gets no messages; Instantiate makes live copies of it.
		public static void MakePrefab(GameObject root)
		{
			root.isPrefab = true;
		}

		// One frame: Awake, Start, fixed steps with physics, Update, coroutines, LateUpdate, then the
		// destroys of the frame.
		public static void Frame(bool tap)
		{
			frame++;
			time += Time.deltaTime;
			Input.anyKeyDown = tap;
			foreach (Component component in Live())
			{
				if (!component.awoken && component.gameObject.live) Awake(component);
			}
			foreach (Component component in Live())
			{
				if (component.awoken && !component.started && component.gameObject.live)
				{
					component.started = true;
					Send(component, "Start");
				}
			}
			fixedTime += Time.deltaTime;
			while (fixedTime >= fixedDeltaTime)
			{
				fixedTime -= fixedDeltaTime;
				SendAll("FixedUpdate");
				PhysicsStep();
			}
			SendAll("Update");
			foreach (Routine routine in routines.ToArray())
			{
				if (!routine.owner.gameObject.live) routines.Remove(routine);
				else if (routine.frame < frame && routine.resumeTime <= time) Advance(routine);
			}
			SendAll("LateUpdate");
			foreach (GameObject obj in destroyQueue) Remove(obj.transform);
			destroyQueue.Clear();
			Input.anyKeyDown = false;
		}

		internal static T[] Find<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in Live())
			{
				if (component is T) found.Add((T)component);
			}
			return found.ToArray();
		}

		private static List<Component> Live()
		{
			List<Component> live = new List<Component>();
			foreach (GameObject obj in objects)
			{
				if (obj.live) live.AddRange(obj.components);
			}
			return live;
		}

		private static void Awake(Component component)
		{
			component.awoken = true;
			Send(component, "Awake");
		}

		private static void SendAll(string message)
		{
			foreach (Component component in Live())
			{
				if (component.started && component.gameObject.live) Send(component, message);
			}
		}

		private static void Send(Component component, string message, params object[] args)
		{
			if (!(component is MonoBehaviour)) return;
			MethodInfo method = Method(component.GetType(), message);
			if (method != null) method.Invoke(component, args.Length == 0 ? null : args);
		}

		// A script's method by name, private ones too.
		internal static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[key] = method;
			}
			return method;
		}

		// Runs the body up to its first yield at once.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine routine = new Routine();
			routine.owner = owner;
			routine.body = body;
			routines.Add(routine);
			Advance(routine);
		}

		// WaitForSeconds resumes after that much game time, any other yield in the next frame.
		private static void Advance(Routine routine)
		{
			if (!routine.body.MoveNext())
			{
				routines.Remove(routine);
				return;
			}
			WaitForSeconds wait = routine.body.Current as WaitForSeconds;
			routine.frame = frame;
			routine.resumeTime = wait != null ? time + wait.seconds : time;
		}

		private static void PhysicsStep()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (Component component in Live())
			{
				Rigidbody body = component as Rigidbody;
				if (body != null)
				{
					if (body.useGravity) body.velocity = body.velocity + gravity * fixedDeltaTime;
					body.velocity = body.velocity + body.force * (fixedDeltaTime / body.mass);
					body.force = Vector3.zero;
					// A body moves only by its velocity. Contacts below raise messages but never
					// push or stop it, unlike Unity, where a non-trigger collider blocks a
					// Rigidbody.
					body.transform.localPosition = body.transform.localPosition + body.velocity * fixedDeltaTime;
				}
				if (component is Collider) colliders.Add((Collider)component);
			}
			HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
			foreach (Collider a in colliders)
			{
				if (a.GetComponent<Rigidbody>() == null) continue;
				foreach (Collider b in colliders)
				{
					if (a == b || !a.Overlaps(b) || touching.Contains(Tuple.Create(b, a))) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					touching.Add(pair);
					if (contacts.Contains(pair) || contacts.Contains(Tuple.Create(b, a))) continue;
					if (a.isTrigger || b.isTrigger)
					{
						SendToObject(a.gameObject, "OnTriggerEnter", b);
						SendToObject(b.gameObject, "OnTriggerEnter", a);
					}
					else
					{
						SendToObject(a.gameObject, "OnCollisionEnter", new Collision(b));
						SendToObject(b.gameObject, "OnCollisionEnter", new Collision(a));
					}
				}
			}
			contacts = touching;
		}

		private static void SendToObject(GameObject obj, string message, object arg)
		{
			foreach (Component component in obj.components.ToArray()) Send(component, message, arg);
		}

		// An active copy of the whole hierarchy in the scene; fields that referred inside the original
		// refer to the copy's counterpart. The copies' Awake runs at once.
		internal static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
			Dictionary<Object, Object> counterpart = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, null, counterpart);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in counterpart)
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object value = field.GetValue(pair.Key);
						Object mapped;
						if (value is Object && counterpart.TryGetValue((Object)value, out mapped)) value = mapped;
						field.SetValue(pair.Value, value);
					}
				}
			}
			foreach (Object made in counterpart.Values)
			{
				Component component = made as Component;
				if (component != null && component.gameObject.live) Awake(component);
			}
			return (T)counterpart[original];
		}

		private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> counterpart)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			counterpart[source] = copy;
			counterpart[source.transform] = copy.transform;
			foreach (Component component in source.components)
			{
				if (component is Transform) continue;
				Component made = (Component)Activator.CreateInstance(component.GetType(), true);
				made.gameObject = copy;
				copy.components.Add(made);
				counterpart[component] = made;
			}
			foreach (Transform child in source.transform.children.ToArray()) Copy(child.gameObject, copy.transform, counterpart);
			return copy;
		}

		internal static void Destroy(Object obj)
		{
			// Only a GameObject can be passed here; a Component throws InvalidCastException on the
			// cast. Unity's Destroy, by contrast, removes just that component.
			if (!destroyQueue.Contains((GameObject)obj)) destroyQueue.Add((GameObject)obj);
		}

		private static void Remove(Transform node)
		{
			foreach (Transform child in node.children.ToArray()) Remove(child);
			node.parent = null;
			node.gameObject.destroyed = true;
			objects.Remove(node.gameObject);
		}
	}
}
