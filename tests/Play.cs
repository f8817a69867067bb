using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from a reset world in the Title scene and drives it with the player's commands.</summary>
public static class Play
{
	public static StringWriter Output;

	public static void Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Engine.Reset();
		Soomla.Store.StoreInventory.Reset();
		Soomla.Profile.SoomlaProfile.Reset();
		Application.platform = platform;
		Program.scoresUrl = "http://127.0.0.1:1";
		Program.Setup();
		Output = new StringWriter();
		Console.SetOut(Output);
		Engine.Load(0);
		Engine.Frame();
	}

	/// <summary>Loads a scene as a script would, and runs its first frame.</summary>
	public static void Scene(string name)
	{
		Application.LoadLevel(name);
		Engine.Step();
	}

	public static void Do(params string[] commands)
	{
		foreach (string command in commands) Program.Command(command);
	}

	/// <summary>Starts a race scene and skips its countdown with space, or a touch on a phone.</summary>
	public static PlayerCar Race(string scene = "Game")
	{
		Scene(scene);
		Do(Application.platform == RuntimePlatform.LinuxPlayer ? "key space" : "touch 160 100", "wait 0.1");
		return Find<PlayerCar>();
	}

	/// <summary>Drives a traffic car into the player car and waits for the panels.</summary>
	public static void Crash(PlayerCar car)
	{
		EnemyCar enemy = Find<GameController>().Enemy_02;
		enemy.newPosition = car.transform.position + new Vector3(0, 70, 0);
		enemy.active = true;
		Do("wait 2");
	}

	public static T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

	public static string Text(string name) { return Object(name).GetComponent<UnityEngine.UI.Text>().text; }

	public static GameObject Object(string name)
	{
		foreach (GameObject go in Engine.All()) if (go.name == name) return go;
		return null;
	}
}
