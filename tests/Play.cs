using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the host's own loading and commands
static class Play
{
	// The camera stands at y 25 and the cursor moves on y 1: 24 units away, 60 degrees of view over 720 pixels
	const float Units_Per_Pixel = 24 * 0.57735027f / 360;

	// A start of the program with that saved progress (null keeps the file as it is)
	public static void Start(string saved = "", bool gamepad = false)
	{
		if (saved != null)
		{
			File.WriteAllText("PlayerPrefs.txt", saved);
		}
		Scene_Loader.Load(gamepad);
		Do("frames 1");
	}

	/// <summary>
	/// All stops at the first false, so the commands after it never run.
	/// </summary>
	public static bool Do(params string[] commands) => commands.All(Host.Command);

	public static void Match(int difficulty = 0) => Do("button Scenes_Manager.Play", "button Scenes_Manager.Play_Difficulty " + difficulty, "frames 1");

	/// <summary>
	/// At 24 × tan 30° / 360, about 0.0385 units a pixel from the centre at 640, 360, x -5 comes to
	/// about pixel 510.
	/// </summary>
	public static string Mouse(float x, float z) => $"mouse {640 + x / Units_Per_Pixel} {360 + z / Units_Per_Pixel}";

	public static void Place(float x, float z) => Do(Mouse(x, z), "click", "frames 1");

	// Every wave brings that many enemies, of the walking kinds or of the one kind given
	public static void Waves(int enemies, int kind = -1)
	{
		AI_Units ai = GameObject.Find("Enviroment").GetComponent<AI_Units>();
		Array.ForEach(ai.Waves, w => w.Enemies = enemies);
		// A kind of -1 keeps the easy kinds for all three tiers.
		ai.Units.Hard = ai.Units.Medium = ai.Units.Easy = kind < 0 ? ai.Units.Easy : new[] { Camera.main.GetComponent<Player_Controller>().Units_Prefabs[kind].gameObject };
		Game_Manager.EnemiesToSpawn = enemies;
	}

	public static void Until(Func<bool> condition)
	{
		// Capped at 20000 frames, after which the assertion fails instead of the test hanging.
		for (int i = 0; i < 20000 && !condition(); i++)
		{
			Do("frames 1");
		}
		Assert.True(condition());
	}

	public static Unit[] Units(string tag = "Player_Unit") => GameObject.FindGameObjectsWithTag(tag).Select(g => g.GetComponent<Unit>()).ToArray();

	public static GameObject Find(string path) => path.Split('/').Skip(1).Aggregate(GameObject.Find(path.Split('/')[0]).transform, (t, name) => t.Find(name)).gameObject;

	public static string Text(string path) => Find(path).GetComponent<Text>().text;

	public static bool Shown(string path) => Find(path).activeInHierarchy;
}
