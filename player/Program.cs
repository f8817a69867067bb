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

	/// <summary>
	/// Options are read before Setup and the first load, so the platform, prefs file and scores URL
	/// are in place when Title's scripts first run.
	/// </summary>
	public static int Main(string[] args)
	{
		// Arguments are name and value pairs, and the i + 1 bound drops a name left without a
		// value, so for "--prefs p.txt --scores" only the prefs file is set.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
			else if (args[i] == "--prefs") PlayerPrefs.Open(args[i + 1]);
			else if (args[i] == "--scores") scoresUrl = args[i + 1];
		}
		Setup();
		// Title, registered first, is index 0, and Load builds it at once without running a frame.
		Engine.Load(0);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit") Command(line);
		return 0;
	}

	/// <summary>One command: wait S, key K, touch X Y, click Type.Method, type NAME text, pause, show.</summary>
	public static void Command(string line)
	{
		// Only the first space splits, so "type Name hello world" gives the arg "Name hello
		// world".
		string[] word = line.Trim().Split(' ', 2);
		string arg = word.Length > 1 ? word[1] : "";
		switch (word[0])
		{
			// Wait runs Math.Round(seconds / Time.deltaTime) frames, fewer if a script quits, and
			// the invariant culture reads "0.5" the same on every machine.
			case "wait": Engine.Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			// A key or a touch lasts one frame: Step runs that frame and Frame clears both at its
			// end.
			case "key": Engine.Key(arg); break;
			case "touch":
				string[] xy = arg.Split(' ');
				Engine.TouchAt(float.Parse(xy[0]), float.Parse(xy[1]));
				break;
			case "click":
				string[] call = arg.Split('.');
				// The first active object in Engine order with a component of that type name wins;
				// disabled Behaviours are passed over, and other components always count.
				Component target = Active().Select(go => go.GetComponent(call[0])).FirstOrDefault(c => c != null && (!(c is Behaviour b) || b.enabled));
				if (target == null) Console.Error.WriteLine("no active " + call[0]);
				else target.GetType().GetMethod(call[1]).Invoke(target, null);
				// The public method ran outside any frame, so one frame follows; if the method
				// asked for a level, Step also runs the new scene's first frame.
				Engine.Step();
				break;
			case "type":
				string[] nameText = arg.Split(' ', 2);
				// The text is set with no frame run, so scripts see it on the next command that
				// steps.
				InputField field = Active().Where(go => go.name == nameText[0]).Select(go => go.GetComponent<InputField>()).FirstOrDefault(f => f != null);
				if (field == null) Console.Error.WriteLine("no active input " + nameText[0]);
				else field.text = nameText.Length > 1 ? nameText[1] : "";
				break;
			case "pause": Engine.SendToAll("OnApplicationPause", true); break;
			case "show":
				Console.WriteLine("scene " + Application.loadedLevelName);
				foreach (GameObject go in Active())
				{
					Text shown = go.GetComponent<Text>();
					// An enabled Text wins over an InputField, and an object with neither prints
					// only its name; newlines are escaped to keep one output line per object.
					string text = shown != null && shown.enabled ? shown.text : go.GetComponent<InputField>()?.text;
					Console.WriteLine("  " + go.name + (text == null ? "" : ": " + text.Replace("\n", "\\n")));
				}
				break;
			case "": break;
			default: Console.Error.WriteLine("unknown command: " + line); break;
		}
	}

	/// <summary>
	/// Only objects active in the hierarchy are kept, so children of a hidden panel are left out,
	/// and All already drops destroyed objects and prefabs.
	/// </summary>
	static GameObject[] Active() { return Engine.All().Where(go => go.activeInHierarchy).ToArray(); }

	static bool registered;

	/// <summary>The scene build list, in order.</summary>
	public static void Setup()
	{
		// Engine.Reset keeps the build list, so a second Setup would append every scene again.
		if (registered) return;
		registered = true;
		// Registration order is the build index: Title 0, Tutorial 3, Game 7, Credits 11. Each
		// builder runs after the previous scene's unkept objects are destroyed.
		Engine.AddScene("Title", BuildTitle);
		Engine.AddScene("FrontEnd", () => Add<MainMenu>("MainMenu"));
		Engine.AddScene("Disclaimer", () => Add<Disclaimer>("Disclaimer"));
		Engine.AddScene("Tutorial", () => BuildRace(true));
		Engine.AddScene("Custom", BuildCustom);
		Engine.AddScene("CustomConfirm", BuildCustomConfirm);
		Engine.AddScene("Share", BuildShare);
		Engine.AddScene("Game", () => BuildRace(false));
		Engine.AddScene("HighScoreMenu", BuildHighScoreMenu);
		Engine.AddScene("ShopMenu", () => Add<ShopMenu>("ShopMenu").purchaseText.SetActive(false));
		Engine.AddScene("OptionsMenu", () => Add<OptionsMenu>("OptionsMenu"));
		Engine.AddScene("Credits", () => Add<Credits>("Credits").credits.transform.position = new Vector3(0, -400, 0));
	}

	/// <summary>A new object with the component, its unset object fields filled.</summary>
	static T Add<T>(string name) where T : Component
	{
		T component = new GameObject(name).AddComponent<T>();
		Fill(component);
		return component;
	}

	static HighScoreAPI AddHighScoreAPI(GameObject go)
	{
		HighScoreAPI api = go.AddComponent<HighScoreAPI>();
		if (scoresUrl != null) api.serverUrl = scoresUrl;
		return api;
	}

	/// <summary>
	/// Fills every unset GameObject, Text, SpriteRenderer, Image, InputField or Transform field with a new object named
	/// after the field, under parent when given; GameObject fields get prefabs when asked.
	/// </summary>
	static void Fill(Component component, bool prefabs = false, Transform parent = null)
	{
		// Only these exact types count, and a field of any other component type stays null.
		Type[] filled = { typeof(GameObject), typeof(Transform), typeof(Text), typeof(SpriteRenderer), typeof(Image), typeof(InputField) };
		foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Fields that already hold a value are kept, which is why the builders link fields
			// before calling Fill. Only public instance fields are seen.
			if (!(f.GetValue(component) is null) || !filled.Contains(f.FieldType)) continue;
			// Each field gets its own object named after it; for example, a Text field named title
			// gets an object named title with a new Text. With prefabs on, GameObject fields get
			// prefabs, which are kept out of every scene.
			GameObject go = prefabs && f.FieldType == typeof(GameObject) ? Engine.Prefab(f.Name) : new GameObject(f.Name);
			if (parent != null) go.transform.SetParent(parent);
			if (f.FieldType == typeof(GameObject)) f.SetValue(component, go);
			else if (f.FieldType == typeof(Transform)) f.SetValue(component, go.transform);
			else f.SetValue(component, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(go, null));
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

	/// <summary>Game or Tutorial: camera with the controller and music, the player car, road, score, multiplier, panels; traffic in Game only.</summary>
	static void BuildRace(bool isTutorial)
	{
		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		GameController controller = camera.AddComponent<GameController>();
		Fill(controller);
		// Fill(controller) made these objects, and the panels and hints start hidden.
		foreach (GameObject panel in new[] { controller.pauseMenu, controller.rateMenu, controller.gameOverMenu, controller.hint_00,
			controller.hint_01, controller.hint_02, controller.hint_03, controller.hint_04 }) panel.SetActive(false);
		// Parented under the game-over menu, the share buttons show and hide with it.
		controller.twitterMenuItem.transform.SetParent(controller.gameOverMenu.transform);
		controller.buttonFacebookShare.transform.SetParent(controller.gameOverMenu.transform);

		Score score = controller.score.AddComponent<Score>();
		Fill(score);
		score.ShowScore.transform.SetParent(controller.score.transform);
		score.highScore.transform.SetParent(controller.score.transform);
		Multiplier multiplier = controller.multiplier.AddComponent<Multiplier>();
		Fill(multiplier);
		multiplier.ShowMultiplier.transform.SetParent(controller.multiplier.transform);

		var car = new GameObject("PlayerCar");
		car.transform.position = new Vector3(0, -100, 0);
		// Engine.Collisions counts two boxes as touching when their centres differ by less than
		// half their summed sizes. For two 40×80 boxes that means under 40 across and under 80
		// along, so the car at x 0 meets only traffic in the lane at x 0.
		car.AddComponent<BoxCollider2D>().size = new Vector2(40, 80);
		AddHighScoreAPI(car);
		CustomizeCar customizeCar = car.AddComponent<CustomizeCar>();
		// PlayerCar is set first so Fill keeps it, and the other GameObject fields become prefabs.
		customizeCar.PlayerCar = car;
		Fill(customizeCar, true);
		PlayerCar player = car.AddComponent<PlayerCar>();
		// These are set before Fill(player), so Fill makes only the fields that are still null.
		player.score = score;
		player.scoreMultiplier = multiplier;
		player.gameOver = controller.gameOverMenu;
		player.cameraObject = camera;
		// As prefabs, skid and smoke get no Start or Update of their own.
		player.skid = Engine.Prefab("SkidMarks");
		player.skid.AddComponent<RoadMark>();
		player.smoke = Engine.Prefab("Smoke");
		player.smoke.AddComponent<RoadMark>();
		Fill(player);
		player.flame.transform.SetParent(car.transform);
		player.flame.SetActive(false);
		player.highScorePanel.SetActive(false);
		player.playerNameInput.transform.SetParent(player.highScorePanel.transform);

		Background[] road = new Background[2];
		for (int i = 0; i < road.Length; i++)
		{
			road[i] = new GameObject("Road_0" + i).AddComponent<Background>();
			road[i].transform.position = new Vector3(0, 284 * i, 0);
			road[i].cameraObject = camera;
		}
		player.bGround1 = road[0];
		player.bGround2 = road[1];

		// The tutorial returns here, with no Game object and no traffic.
		if (isTutorial)
		{
			Tutorial tutorial = new GameObject("Tutorial").AddComponent<Tutorial>();
			tutorial.player = car;
			tutorial.gameController = controller;
			tutorial.score = controller.score;
			tutorial.multiplier = controller.multiplier;
			tutorial.highScore = score.highScore.gameObject;
			tutorial.pause = controller.pause.AddComponent<Text>();
			Fill(tutorial);
			player.tutorial = tutorial;
			return;
		}

		Game game = Add<Game>("Game");
		game.gameController = controller;
		player.game = game;
		// The lanes sit at x = -120 + 60i, that is -120, -60, 0, 60 and 120. Traffic starts at y
		// 620 and the pass texts at y -100, the car's height.
		for (int i = 0; i < 5; i++)
		{
			float x = -120 + 60 * i;
			var traffic = new GameObject("Traffic_0" + i);
			traffic.transform.position = new Vector3(x, 620, 0);
			traffic.AddComponent<BoxCollider2D>().size = new Vector2(40, 80);
			foreach (string colour in new[] { "Red", "Blue", "White" })
			{
				var body = new GameObject(colour);
				body.transform.SetParent(traffic.transform);
				body.SetActive(false);
			}
			var pass = new GameObject("Pass_0" + i);
			pass.transform.position = new Vector3(x, -100, 0);
			pass.SetActive(false);
			Text passText = pass.AddComponent<Text>();
			pass.AddComponent<Pass>().floatingText = pass;

			EnemyCar enemy = traffic.AddComponent<EnemyCar>();
			enemy.score = score;
			enemy.scoreMultiplier = multiplier;
			enemy.cameraObject = camera;
			enemy.gameController = controller;
			enemy.pass = pass;
			enemy.passScore = passText;
			enemy.playerCar = car;
			// Enemy_0i and hint_0i are reached by name, so a missing field makes GetField return
			// null and the call throw.
			typeof(GameController).GetField("Enemy_0" + i).SetValue(controller, enemy);
			var hint = (GameObject)typeof(GameController).GetField("hint_0" + i).GetValue(controller);
			hint.transform.position = new Vector3(x, 0, 0);
		}
	}

	/// <summary>
	/// Each name must be a public GameObject field of Customization, CustomShare and Share, because
	/// CarParts sets the fields by name.
	/// </summary>
	static readonly string[] carParts = { "white", "silver", "red", "blue", "yellow", "brown", "ta22", "ralph", "driftMonkey",
		"lightsWhite", "lightsSilver", "lightsRed", "lightsBlue", "lightsYellow", "bootWhite", "bootSilver", "bootRed", "bootBlue",
		"bootYellow", "flaresWhite", "flaresSilver", "flaresRed", "flaresBlue", "flaresYellow", "flaresBlack", "bonnetBlack", "wingBlack" };

	/// <summary>Every body and part of the car as an inactive child of car, each set on the field of its name.</summary>
	static void CarParts(Component component, GameObject car)
	{
		foreach (string part in carParts)
		{
			var go = new GameObject(part);
			go.transform.SetParent(car.transform);
			go.SetActive(false);
			component.GetType().GetField(part).SetValue(component, go);
		}
	}

	static void BuildCustom()
	{
		Customization customization = new GameObject("Customization").AddComponent<Customization>();
		// The car is set first, so the parts become its children and Fill keeps it.
		customization.car = new GameObject("car");
		CarParts(customization, customization.car);
		Fill(customization);
		Text back = new GameObject("backText").AddComponent<Text>();
		back.text = "Menu";
		back.transform.SetParent(customization.backButton.transform);
	}

	static void BuildCustomConfirm()
	{
		CustomShare customShare = new GameObject("CustomShare").AddComponent<CustomShare>();
		CarParts(customShare, new GameObject("car"));
		Fill(customShare);
		customShare.shareButtonText.transform.SetParent(customShare.shareButton.transform);
		customShare.shareMenu.SetActive(false);
	}

	static void BuildShare()
	{
		Share share = new GameObject("Share").AddComponent<Share>();
		CarParts(share, new GameObject("car"));
		Fill(share);
		foreach (GameObject panel in new[] { share.textUploading, share.menuSuccess, share.menuFail }) panel.SetActive(false);
	}

	static void BuildHighScoreMenu()
	{
		var go = new GameObject("HighScoreMenu");
		AddHighScoreAPI(go);
		HighScoreMenu menu = go.AddComponent<HighScoreMenu>();
		menu.scoreLayoutPrefab = Engine.Prefab("ScoreLayout");
		// The row's fields are made as children of the prefab row.
		Fill(menu.scoreLayoutPrefab.AddComponent<ScoreLayout>(), false, menu.scoreLayoutPrefab.transform);
		menu.scoreLayoutPrefabFB = Engine.Prefab("ScoreLayoutFB");
		ScoreLayoutFB rowFB = menu.scoreLayoutPrefabFB.AddComponent<ScoreLayoutFB>();
		Fill(rowFB, false, menu.scoreLayoutPrefabFB.transform);
		rowFB.avatarSprite.gameObject.SetActive(false);
		Fill(menu);
		menu.scoreScrollBar.AddComponent<Scrollbar>();
		menu.textLoading.text = "Loading...";
	}
}
