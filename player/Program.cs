// The player: does the engine's part that scenes do in Unity. It registers the build list, builds
// each scene's objects linked as the scripts expect, runs frames and takes typed commands.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>Set by --scores: every HighScoreAPI's serverUrl.</summary>
	public static string scoresUrl;

	public static int Main(string[] args)
	{
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
			else if (args[i] == "--prefs") PlayerPrefs.Open(args[i + 1]);
			else if (args[i] == "--scores") scoresUrl = args[i + 1];
		}
		Setup();
		Engine.Load(0);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit") Command(line);
		return 0;
	}

	/// <summary>One command: wait S, key K, touch X Y, click Type.Method, type NAME text, pause, show.</summary>
	public static void Command(string line)
	{
		string[] word = line.Trim().Split(' ', 2);
		string arg = word.Length > 1 ? word[1] : "";
		switch (word[0])
		{
			case "wait": Engine.Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "key": Engine.Key(arg); break;
			case "touch":
				string[] xy = arg.Split(' ');
				Engine.TouchAt(float.Parse(xy[0]), float.Parse(xy[1]));
				break;
			case "click":
				string[] call = arg.Split('.');
				Component target = Active().Select(go => go.GetComponent(call[0])).FirstOrDefault(c => c != null && (!(c is Behaviour b) || b.enabled));
				if (target == null) Console.Error.WriteLine("no active " + call[0]);
				else target.GetType().GetMethod(call[1]).Invoke(target, null);
				Engine.Step();
				break;
			case "type":
				string[] nameText = arg.Split(' ', 2);
				InputField field = Active().Where(go => go.name == nameText[0]).Select(go => go.GetComponent<InputField>()).FirstOrDefault(f => f != null);
				if (field == null) Console.Error.WriteLine("no active input " + nameText[0]);
				else field.text = nameText.Length > 1 ? nameText[1] : "";
				break;
			case "pause": Engine.SendToAll("OnApplicationPause", true); break;
			case "show":
				Console.WriteLine("scene " + Application.loadedLevelName);
				foreach (GameObject go in Active())
				{
					string text = go.GetComponent<Text>()?.text ?? go.GetComponent<InputField>()?.text;
					Console.WriteLine("  " + go.name + (text == null ? "" : ": " + text.Replace("\n", "\\n")));
				}
				break;
			case "": break;
			default: Console.Error.WriteLine("unknown command: " + line); break;
		}
	}

	static GameObject[] Active() { return Engine.All().Where(go => go.activeInHierarchy).ToArray(); }

	static bool registered;

	/// <summary>The scene build list, in order.</summary>
	public static void Setup()
	{
		if (registered) return;
		registered = true;
		Engine.AddScene("Title", BuildTitle);
		Engine.AddScene("FrontEnd", () => Add<MainMenu>("MainMenu"));
		Engine.AddScene("Disclaimer", () => Add<Disclaimer>("Disclaimer"));
		Engine.AddScene("Tutorial", () => { });
		Engine.AddScene("Custom", () => { });
		Engine.AddScene("CustomConfirm", () => { });
		Engine.AddScene("Share", () => { });
		Engine.AddScene("Game", () => { });
		Engine.AddScene("HighScoreMenu", () => { });
		Engine.AddScene("ShopMenu", () => Add<ShopMenu>("ShopMenu").purchaseText.SetActive(false));
		Engine.AddScene("OptionsMenu", () => Add<OptionsMenu>("OptionsMenu"));
		Engine.AddScene("Credits", () => Add<Credits>("Credits").credits.transform.position = new Vector3(0, -400, 0));
	}

	/// <summary>A new object with the component, its unset object fields filled.</summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		T component = go.AddComponent<T>();
		Fill(component);
		return component;
	}

	/// <summary>Fills every unset GameObject, Text, SpriteRenderer, Image, InputField or Transform field with a new object named after the field.</summary>
	static void Fill(Component component)
	{
		Type[] filled = { typeof(Text), typeof(SpriteRenderer), typeof(Image), typeof(InputField) };
		foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (!(f.GetValue(component) is null)) continue;
			if (f.FieldType == typeof(GameObject)) f.SetValue(component, new GameObject(f.Name));
			else if (f.FieldType == typeof(Transform)) f.SetValue(component, new GameObject(f.Name).transform);
			else if (filled.Contains(f.FieldType))
				f.SetValue(component, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(new GameObject(f.Name), null));
		}
	}

	static void BuildTitle()
	{
		new GameObject("GameData").AddComponent<GameData>();
		new GameObject("Advertising").AddComponent<Advertising>();
		new GameObject("InAppPurchase").AddComponent<InAppPurchase>();
		new GameObject("Social").AddComponent<Social>();
		Add<Title>("Title").background.SetActive(false);
	}
}
