// Stand-in for the Unity engine's player loop: the scene build list, frames, the lifecycle calls by
// method name, coroutines, input, 2D box collisions, destroys and level loads. The player and the
// tests drive it; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> coroutines = new List<Routine>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<Action> later = new List<Action>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly HashSet<Collider2DPair> touching = new HashSet<Collider2DPair>();
		internal static readonly HashSet<string> keysDown = new HashSet<string>();
		internal static readonly List<Touch> touches = new List<Touch>();
		static int pendingLoad = -1;
		internal static int frameCount;
		internal static int loadedLevel = -1;

		/// <summary>Set by Application.Quit: the player ends.</summary>
		public static bool quit;

		record struct Collider2DPair(GameObject a, GameObject b);

		public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }
		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].name : null; }
		internal static void RequestLoad(int index) { pendingLoad = index; }

		/// <summary>Objects in the running scene and the kept ones, active or not; never prefabs.</summary>
		public static IEnumerable<GameObject> All() { return objects.Where(o => !o.destroyed && !o.IsPrefab).ToArray(); }

		internal static IEnumerable<GameObject> Live() { return All().Where(o => o.activeInHierarchy); }

		/// <summary>A prefab is outside every scene: no lifecycle calls, never found.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		/// <summary>Destroys every object, kept ones too, and empties the world for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); coroutines.Clear(); pendingDestroys.Clear(); later.Clear();
			touching.Clear(); keysDown.Clear(); touches.Clear();
			pendingLoad = -1; loadedLevel = -1; quit = false;
			Application.platform = RuntimePlatform.LinuxPlayer;
			PlayerPrefs.DeleteAll();
			PlayerPrefs.file = null;
		}

		public static void Load(int index) { pendingLoad = index; LoadPending(); }

		public static void Key(string key) { keysDown.Add(key); Step(); }

		public static void TouchAt(float x, float y)
		{
			touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) });
			Step();
		}

		/// <summary>One frame, and when it loaded a level, the new scene's first frame too.</summary>
		public static void Step() { if (Frame()) Frame(); }

		public static void Wait(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !quit; i++) Frame();
		}

		/// <summary>Pending Starts, Updates, coroutines, collisions, pending destroys, pending level load.</summary>
		public static bool Frame()
		{
			frameCount++;
			Action[] due = later.ToArray();
			later.Clear();
			foreach (Action a in due) a();
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started) { mb.started = true; Call(mb, "Start"); }
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started) Call(mb, "Update");
			foreach (Routine r in coroutines.ToArray())
			{
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { coroutines.Remove(r); continue; }
				if (r.frame == frameCount) continue;
				if (!r.body.MoveNext()) coroutines.Remove(r);
			}
			Collisions();
			keysDown.Clear();
			touches.Clear();
			foreach (Object o in pendingDestroys.ToArray()) DestroyNow(o);
			pendingDestroys.Clear();
			return LoadPending();
		}

		static bool LoadPending()
		{
			if (pendingLoad < 0) return false;
			int index = pendingLoad;
			pendingLoad = -1;
			foreach (GameObject go in objects.ToArray())
				if (!go.transform.Root().gameObject.kept) DestroyNow(go);
			touching.Clear();
			loadedLevel = index;
			Console.WriteLine("scene " + scenes[index].name);
			scenes[index].build();
			return true;
		}

		public static void SendToAll(string method, object arg)
		{
			foreach (GameObject go in Live().ToArray()) go.SendMessage(method, arg);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Live().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
		}

		static void Collisions()
		{
			var boxes = Live().Select(go => (go, box: go.GetComponent<BoxCollider2D>())).Where(p => p.box != null).ToArray();
			var now = new HashSet<Collider2DPair>();
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
				{
					Vector3 a = boxes[i].go.transform.position, b = boxes[j].go.transform.position;
					Vector2 sa = boxes[i].box.size, sb = boxes[j].box.size;
					if (Math.Abs(a.x - b.x) < (sa.x + sb.x) / 2 && Math.Abs(a.y - b.y) < (sa.y + sb.y) / 2)
						now.Add(new Collider2DPair(boxes[i].go, boxes[j].go));
				}
			foreach (Collider2DPair p in now)
				if (!touching.Contains(p))
				{
					p.a.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = p.b });
					p.b.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = p.a });
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			o.destroyed = true;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				go.transform.SetParent(null);
				objects.Remove(go);
			}
			else if (o is Component c)
				c.gameObject.components.Remove(c);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Calls a lifecycle or message method by name, private or public, when the type has it.</summary>
		internal static void Call(Component target, string method, object arg = null)
		{
			if (target.destroyed || target.pendingDestroy || (target is Behaviour b && !b.enabled && method != "Awake")) return;
			Type type = target.GetType();
			if (!methods.TryGetValue((type, method), out MethodInfo m))
				methods[(type, method)] = m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			// As in Unity, an exception in a script is logged and the frame goes on.
			try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Console.WriteLine("[exception] " + e.InnerException); }
		}
	}
}
