// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only what the game's scripts, the player and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;
		internal bool pendingDestroy;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return o is null || o.destroyed; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject is accepted here, and a component argument throws on the cast.
			// Unity instead clones the component's GameObject and returns the matching component.
			GameObject go = (GameObject)original;
			return Instantiate(original, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component from, Component to)>();
			GameObject clone = CloneTree(source, null, map, pairs);
			clone.name = source.name + "(Clone)";
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.AwakeTree();
			return clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(source.name);
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = go.Attach(c.GetType(), false);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform) CloneTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every instance field down to MonoBehaviour is copied, private and
					// non-serialised ones included. Unity's Instantiate copies only serialised
					// fields and leaves the rest at their defaults.
					object value = f.GetValue(from);
					if (value is IList list && f.FieldType.IsGenericType)
					{
						var copy = (IList)Activator.CreateInstance(f.FieldType);
						foreach (object item in list) copy.Add(Remap(item, map));
						value = copy;
					}
					f.SetValue(to, Remap(value, map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			return value is Object o && map.TryGetValue(o, out Object clone) ? clone : value;
		}

		// Objects and single components go at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj is null) return;
			obj.pendingDestroy = true;
			Engine.pendingDestroys.Add(obj);
		}

		/// <summary>
		/// A component argument throws on the cast here, unlike Unity, which accepts a component.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			((GameObject)obj).transform.Root().gameObject.kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Live())
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;
		internal bool kept;
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(typeof(Transform), false);
			Engine.objects.Add(this);
		}

		internal bool IsPrefab { get { return prefab || (transform.parentTransform != null && transform.parentTransform.gameObject.IsPrefab); } }

		public bool activeInHierarchy { get { return activeSelf && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value) AwakeTree();
		}

		internal void AwakeTree()
		{
			if (!activeInHierarchy || IsPrefab || destroyed) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.awoken) { mb.awoken = true; Engine.Call(mb, "Awake"); }
			foreach (Transform child in transform) child.gameObject.AwakeTree();
		}

		internal Component Attach(Type type, bool awake)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (awake && c is MonoBehaviour mb && activeInHierarchy && !IsPrefab)
			{
				mb.awoken = true;
				Engine.Call(mb, "Awake");
			}
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)Attach(typeof(T), true); }

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : class
		{
			// Inactive objects are searched too, unlike Unity's GetComponentInChildren, which by
			// default returns only components on active objects.
			T found = GetComponent<T>();
			foreach (Transform child in transform)
				if (found == null) found = child.gameObject.GetComponentInChildren<T>();
			return found;
		}

		// Calls the method on every component that has it.
		public void SendMessage(string method, object arg = null)
		{
			foreach (Component c in components.ToArray()) Engine.Call(c, method, arg);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		// Runs to the first yield at once; the engine resumes it on later frames.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Engine.coroutines.Add(new Engine.Routine { owner = this, body = routine, frame = Engine.frameCount });
		}

		public static void print(object message) { Console.WriteLine(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);

		// World position is the parent's world position plus the local position.
		public Vector3 position
		{
			// Parent rotation and scale are ignored here, unlike Unity, where the world position
			// also applies them.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		// Keeps the world position.
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = world;
		}

		internal Transform Root() { return parentTransform == null ? this : parentTransform.Root(); }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
