// Stand-in for the Unity engine's runtime services and plain components: Time, Input, Camera,
// Application, PlayerPrefs, SystemInfo, Debug, AudioSource, SpriteRenderer, Texture2D, Sprite and the
// 2D box collider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at a sixtieth of a second in this stub, unlike Unity, where it is the real time of
		/// the last frame.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
	}

	public enum KeyCode { Space, Escape }

	public enum TouchPhase { Began }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>A key or touch given by the player is down in the one frame after it.</summary>
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key.ToString().ToLowerInvariant()); }
		public static bool GetKeyDown(string key) { return Engine.keysDown.Contains(key); }
		public static int touchCount { get { return Engine.touches.Count; } }
		public static Touch[] touches { get { return Engine.touches.ToArray(); } }
	}

	/// <summary>Orthographic: the 320 x 568 screen, origin bottom left, one world unit a point, centred on the camera.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Takes the first camera found, unlike Unity, which returns the enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			return new Vector3(transform.position.x + screen.x - 160, transform.position.y + screen.y - 284, transform.position.z);
		}
	}

	public enum RuntimePlatform { LinuxPlayer, WindowsEditor, Android, IPhonePlayer, WP8Player }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.SceneName(Engine.loadedLevel); } }

		// Loads at the end of the frame.
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }

		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0) Debug.Log("Level '" + name + "' is not in the build list");
			else Engine.RequestLoad(index);
		}

		public static void Quit() { Engine.quit = true; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal static string file;

		/// <summary>Reads the prefs file; Save writes it.</summary>
		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] part = line.Split('\t', 3);
				if (part.Length < 3) continue;
				values[part[1]] = part[0] == "i" ? int.Parse(part[2]) : part[2].Replace("\\n", "\n");
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			if (file == null) return;
			File.WriteAllLines(file, values.Select(p => (p.Value is int ? "i" : "s") + "\t" + p.Key + "\t" + p.Value.ToString().Replace("\n", "\\n")));
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public int timeSamples;
		/// <summary>
		/// No sound plays here, and isPlaying stays true until Stop, unlike Unity, where it turns
		/// false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class SpriteRenderer : Component
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Texture2D : Object
	{
	}

	public class Sprite : Object
	{
		/// <summary>
		/// This stub ignores its arguments; Unity builds the sprite from the texture's rect and
		/// pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	/// <summary>A box round the object's position; the engine sends OnCollisionEnter2D when two start to overlap.</summary>
	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);
	}
}
