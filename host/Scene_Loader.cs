using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XInputDotNetPure;

// Does what Unity's scene and prefabs do: creates the objects that the scripts look up by name, with their inspector values
public static class Scene_Loader
{
	/// <summary>
	/// Holds the camera's Game_Manager, Scenes_Manager and Player_Controller in that order,
	/// refilled on each Load; the ScreenShake is not included.
	/// </summary>
	public static MonoBehaviour[] Camera_Scripts;

	public static void Load(bool useGamepad)
	{
		// This must come before any Make. Restoring the static lists and then clearing them here
		// empties them of the previous load's objects; run after the new objects exist, it would
		// clear those instead.
		Reset_Statics();

		// Camera with the managers
		GameObject camera = Make("Main Camera");
		// Camera.main, which the tests call, finds the camera by this tag.
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Game_Manager game = camera.AddComponent<Game_Manager>();
		Scenes_Manager scenes = camera.AddComponent<Scenes_Manager>();
		Player_Controller player = camera.AddComponent<Player_Controller>();
		ScreenShake shake = camera.AddComponent<ScreenShake>();
		// At one frame of 1/60 s, 0.5 s is about 30 steps of the shake, and every step stays
		// within 0.3 of the rest position; the shake test checks both bounds.
		shake.duration = 0.5f;
		shake.magnitude = 0.3f;
		Camera_Scripts = new MonoBehaviour[] { game, scenes, player };
		// The EventSystem constructor sets EventSystem.current, which Reset_Statics has just put
		// back to its first value, so the tests read the selection from this instance.
		Make("EventSystem").AddComponent<EventSystem>();
		player.UseGamepad = useGamepad;
		player.EnableMech = true;
		player.CC_ActiveMaterial = new Material { color = new Color(0, 1, 0) };
		player.CC_InactiveMaterial = new Material { color = new Color(1, 0, 0) };

		// Menu
		GameObject menu = Make("Menu");
		// Coins and Level get an empty label that the managers fill in; tests read them as
		// "Menu/Coins/Text".
		scenes.AllUIElements = new[] { Labelled("Play", menu, "PLAY"), Labelled("Laboratory", menu, "LABORATORY"), Labelled("Settings", menu, "SETTINGS"), Labelled("Exit", menu, "EXIT"), Labelled("Coins", menu, ""), Labelled("Level", menu, "") };
		scenes.PlayButtons = new[] { Labelled("Easy", menu, "EASY"), Labelled("Normal", menu, "NORMAL"), Labelled("Hard", menu, "HARD") };
		// The underscored name keeps the object's path, such as "Menu/Unit_HP", while its own
		// label reads with spaces, such as "UNIT HP". Each panel gets Level and Upgrade children
		// whose labels sit in "Text" children.
		scenes.UpgradePanels = new[] { "Damage", "Speed", "Range", "Unit_HP", "Energy_Efficiency" }.Select(name =>
		{
			GameObject panel = Make(name, menu, name.Replace('_', ' ').ToUpper());
			Labelled("Level", panel, "");
			Labelled("Upgrade", panel, "");
			return panel;
		}).ToArray();
		GameObject sound = Make("Sound", menu, "SOUND");
		Labelled("Sound_Button", sound, "");
		scenes.SettingsUIElements = new[] { sound, Labelled("Reset_Progress", menu, "RESET PROGRESS") };

		// Game UI
		GameObject inGame = Make("InGame");
		// The windows carry their Text directly, and so does the won window's Coins child, so
		// tests read "InGame/Window_PlayerWon/Coins" with no "/Text" suffix.
		game.PlayerWon_Object = Make("Window_PlayerWon", inGame, "YOU WON");
		Make("Coins", game.PlayerWon_Object, "");
		Labelled("Continue", game.PlayerWon_Object, "CONTINUE");
		game.EnemyWon_Object = Make("Window_EnemyWon", inGame, "YOU LOST");
		Labelled("Continue", game.EnemyWon_Object, "CONTINUE");
		game.PlayerScore_Object = Make("PlayerScore", inGame, "");
		game.EnemyScore_Object = Make("EnemyScore", inGame, "");
		game.PlayerCurrency_Object = Make("Energy", inGame, "");
		game.CurrentWave_Object = Make("Wave", inGame, "");
		game.NextRound_Object = Labelled("NextRound", inGame, "NEXT ROUND");
		GameObject units = Make("Units", inGame);
		// Creates Slot1 to Slot4, each with an Image whose enabled flag the tests use to tell the
		// chosen slot, and with the price label at "SlotN/Button/Cost".
		player.Units_UISlots = Enumerable.Range(1, 4).Select(i =>
		{
			GameObject slot = Make("Slot" + i, units);
			slot.AddComponent<Image>();
			Make("Cost", Make("Button", slot), "");
			return slot;
		}).ToArray();
		player.UnitInfo_Name = Make("Name", units, "");
		player.UnitInfo_HP = Make("HP", units, "");
		player.UnitInfo_Damage = Make("Damage", units, "");
		player.UnitInfo_MovementSpeed = Make("MovementSpeed", units, "");
		player.UnitInfo_AttackSpeed = Make("AttackSpeed", units, "");
		player.UnitInfo_Support = Make("Support", units, "");
		player.UnitInfo_Upgrade = Labelled("Upgrade", units, "");
		player.UnitsToMech_Object = Labelled("UnitsToMech", units, "");
		game.AllUIElements = new[] { game.PlayerWon_Object, game.EnemyWon_Object, game.PlayerScore_Object, game.EnemyScore_Object, game.PlayerCurrency_Object, game.CurrentWave_Object, game.NextRound_Object, units };

		// Unit prefabs: walking kinds with MaxPosition 0, the kinds that stay in place Static
		Transform knight = Prefab("Knight", 1, u => { u.ID = 0; u.HP = 60; u.MovementSpeed = 2; u.AttackSpeed = 1.2f; u.AttackRange = 1; u.MeleeDamage = 15; u.TowerDamage = 5; u.PlacementPrice = 10; });
		Transform archer = Prefab("Archer", 1, u => { u.ID = 1; u.HP = 40; u.MovementSpeed = 1.5f; u.AttackSpeed = 1.5f; u.AttackRange = 6; u.ProjectileType = true; u.ProjectileDamage = 10; u.ProjectileSpeed = 12; u.TowerDamage = 5; u.PlacementPrice = 15; });
		Transform generator = Prefab("Generator", 1, u => { u.ID = 2; u.Static = true; u.HP = 40; u.SupportType = true; u.SupportOverTime = true; u.SupportOverTimeAmount = 4; u.SupportCurrency = 5; u.PlacementPrice = 20; });
		Transform turret = Prefab("Turret", 1, u => { u.ID = 3; u.Static = true; u.HP = 80; u.AttackSpeed = 2; u.AttackRange = 7; u.ProjectileType = true; u.ProjectileDamage = 12; u.ProjectileSpeed = 12; u.PlacementPrice = 25; });
		// The array order gives indices 0 to 3, matching each ID. The tests reach the knight
		// through UnitLevels[0] and the archer through UnitLevels[1].
		player.Units_Prefabs = new[] { knight, archer, generator, turret };
		// Size 3 makes the mech's contact box three times wider than a unit's in Engine.Overlap,
		// which measures boxes by localScale.
		player.Unit_Alpha = Prefab("Alpha", 3, u => { u.Mech = true; u.HP = 500; u.MovementSpeed = 1; u.TowerDamage = 20; });

		// Enemy waves
		AI_Units ai = Make("Enviroment").AddComponent<AI_Units>();
		// Waves can be replaced by the tests' Play.Waves before a match.
		ai.Waves = new[] { new Wave { Enemies = 8, SpawnTime = 3, ChanceForMedium = 10 }, new Wave { Enemies = 10, SpawnTime = 2.5f, ChanceForMedium = 10, ChanceForHard = 5 } };
		// The enemy groups reuse the player prefabs. The generator is in no group, and the turret
		// serves as both Medium and Hard.
		ai.Units = new UnitGroups { Easy = new[] { knight.gameObject, archer.gameObject }, Medium = new[] { turret.gameObject }, Hard = new[] { turret.gameObject } };
	}

	/// <summary>
	/// A null parent leaves the object at the root. A non-null text, even "", adds a Text
	/// component, so an empty label still exists for the scripts to fill in.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, string text = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent?.transform;
		if (text != null)
		{
			go.AddComponent<Text>().text = text;
		}
		return go;
	}

	// A button or a box with its Text child
	static GameObject Labelled(string name, GameObject parent, string text)
	{
		GameObject go = Make(name, parent);
		Make("Text", go, text);
		return go;
	}

	// A player unit: a cube with a trigger collider and a Halo child, kept out of the scene until cloned
	static Transform Prefab(string name, float size, Action<Unit> stats)
	{
		// The primitive comes with a Collider. It is made a trigger because Engine.Contacts only
		// reports pairs in which at least one collider is a trigger.
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.name = name;
		go.transform.localScale = new Vector3(size, size, size);
		go.GetComponent<Collider>().isTrigger = true;
		GameObject halo = Make("Halo", go);
		halo.AddComponent<Renderer>().material = new Material();
		Unit unit = go.AddComponent<Unit>();
		unit.Name = name;
		unit.PlayerUnit = true;
		unit.Halo = halo;
		unit.ProjectileMaterial = new Material();
		// Runs after the shared defaults, so each kind's lambda can override them.
		stats(unit);
		// Removing the cube and its Halo from Engine.Objects keeps them out of the frame loop, the
		// contacts and the raycasts until they are cloned.
		return Engine.Prefab(go).transform;
	}

	// Unity resets the static fields at each play: so does a new load, for the scripts and the stand-ins, to their first values
	static Dictionary<FieldInfo, object> First_Values;

	static void Reset_Statics()
	{
		First_Values ??= new[] { typeof(Unit), typeof(GameObject), typeof(GamePad) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral)
			.ToDictionary(f => f, f => f.GetValue(null));
		foreach (var (field, value) in First_Values)
		{
			// This puts back values such as Time.timeScale = 1 and Application.Quitting = false.
			// Any restored object with a public parameterless Clear, such as Engine.Objects,
			// Input.Released or GamePad.Motors, is then emptied. A field first read as null goes
			// back to null and skips the Clear.
			field.SetValue(null, value);
			// The stand-ins' lists start empty again
			value?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
		}
	}
}
