/*
 * Drives the game through Play with the gamepad. The tests check which button the event system
 * selects on each menu screen, and that the stick, A and the shoulder buttons move the cursor,
 * place, choose and upgrade units. A second part checks that a hit on the tower vibrates the pad
 * until the motors stop. A second test steps the ScreenShake coroutine by hand and checks its
 * bounds.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using XInputDotNetPure;
using Xunit;

public class Device_Tests
{
	static GameObject Selected => EventSystem.current.currentSelectedGameObject;

	[Fact]
	public void The_Pad_Selects_Buttons_Moves_The_Cursor_Places_And_Chooses_Units_And_Vibrates_When_The_Tower_Is_Hit()
	{
		Play.Start(gamepad: true);
		Assert.Equal(Play.Find("Menu/Play"), Selected);
		Play.Do("button Scenes_Manager.Laboratory");
		Assert.Equal(Play.Find("Menu/Damage/Upgrade"), Selected);
		Play.Do("button Scenes_Manager.Settings");
		Assert.Equal(Play.Find("Menu/Sound/Sound_Button"), Selected);
		Play.Do("button Scenes_Manager.Play");
		Assert.Equal(Play.Find("Menu/Easy"), Selected);

		// Holding the stick left for four frames moves the cursor so that JoystickButton0 places
		// the only unit at x −12.
		Play.Do("button Scenes_Manager.Play_Difficulty 0", "frames 1", "stick -1 0", "frames 4", "stick 0 0", "key JoystickButton0", "frames 1");
		Assert.Equal(-12, Assert.Single(Play.Units()).transform.position.x, 3);
		Play.Do("key JoystickButton5", "frames 1", "key JoystickButton3", "frames 1");
		Assert.Equal(("Archer (Ranged)", 2), (Play.Text("InGame/Units/Name"), Game_Manager.UnitLevels[1]));
		Play.Do("key JoystickButton4", "frames 1");
		Assert.Equal("Knight (Melee)", Play.Text("InGame/Units/Name"));

		Play.Start(gamepad: true);
		Play.Waves(1);
		Play.Match();
		Play.Do("key JoystickButton1", "frames 1");
		// PlayerPoints falling below 100 marks the first hit on the player's tower. One frame
		// later, both motors must read 0.5.
		Play.Until(() => Game_Manager.PlayerPoints < 100);
		Play.Do("frames 1");
		Assert.Equal((0.5f, 0.5f), GamePad.Motors[PlayerIndex.One]);
		Play.Until(() => GamePad.Motors[PlayerIndex.One] == (0f, 0f));

		Game_Manager.EnemyPoints = 0;
		Play.Do("frames 1");
		Assert.Equal(Play.Find("InGame/Window_PlayerWon/Continue"), Selected);
	}

	[Fact]
	public void Screen_Shake_Jitters_The_Camera_Within_Its_Magnitude_For_Its_Duration_And_Puts_It_Back()
	{
		Play.Start();
		Play.Match();
		Transform camera = Camera.main.transform;
		ScreenShake shake = Camera.main.GetComponent<ScreenShake>();

		IEnumerator run = shake.Shake();
		int frames = 0;
		while (run.MoveNext())
		{
			frames++;
			Assert.True(Math.Abs(camera.position.x) <= shake.magnitude && Math.Abs(camera.position.y - 25) <= shake.magnitude && camera.position.z == 0);
		}
		// The 0.5 s duration at 1/60 s per frame gives 30 steps; 31 allows for one extra step at
		// the end.
		Assert.InRange(frames, 30, 31);
		Assert.Equal((0f, 25f, 0f), (camera.position.x, camera.position.y, camera.position.z));
	}
}
