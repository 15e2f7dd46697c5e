/*
 * Checks the main menu through Play: the start screen, switching between the Play, Laboratory and
 * Settings screens, the sound toggle, laboratory upgrade prices and their limits, saving with Exit
 * and clearing with Reset, and the starting energy of each difficulty. Saved progress is passed to
 * Play.Start as "key=value" lines, and Start(null) follows where the previous run's saved progress
 * must carry over.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Menu_Tests
{
	[Fact]
	public void Start_Shows_A_New_Players_Coins_And_Level_With_The_Sub_Panels_Hidden()
	{
		Play.Start();

		Assert.Equal("COINS: 0", Play.Text("Menu/Coins/Text"));
		Assert.Equal("LEVEL 1", Play.Text("Menu/Level/Text"));
		Assert.False(Play.Shown("Menu/Easy") || Play.Shown("Menu/Damage") || Play.Shown("Menu/Sound"));
	}

	[Fact]
	public void Each_Menu_Screen_Shows_Its_Elements_And_Hides_The_Others()
	{
		var screens = new Dictionary<string, string[]>
		{
			["Play"] = new[] { "Easy", "Normal", "Hard" },
			["Laboratory"] = new[] { "Damage", "Speed", "Range", "Unit_HP", "Energy_Efficiency" },
			["Settings"] = new[] { "Sound", "Reset_Progress" },
		};
		Play.Start();

		// Each screen is visited twice, so returning to a screen that was shown before is covered
		// too.
		foreach (string screen in screens.Keys.Concat(screens.Keys))
		{
			Play.Do("button Scenes_Manager." + screen, "frames 1");
			Assert.True(Play.Shown("Menu/Play"));
			foreach (var (other, elements) in screens)
			{
				Assert.All(elements, e => Assert.Equal(other == screen, Play.Shown("Menu/" + e)));
			}
		}
	}

	[Fact]
	public void The_Sound_Button_Reads_On_Then_Off_Then_On()
	{
		Play.Start();
		Play.Do("button Scenes_Manager.Settings");
		Assert.Equal("ON", Play.Text("Menu/Sound/Sound_Button/Text"));

		Play.Do("button Scenes_Manager.Sound_Toggle");
		Assert.Equal("OFF", Play.Text("Menu/Sound/Sound_Button/Text"));
		Play.Do("button Scenes_Manager.Sound_Toggle");
		Assert.Equal("ON", Play.Text("Menu/Sound/Sound_Button/Text"));
	}

	[Theory]
	[InlineData("Upgrade_AttackDamage", "Damage", "AttackDamageUpgradeLevel")]
	[InlineData("Upgrade_AttackSpeed", "Speed", "AttackSpeedUpgradeLevel")]
	[InlineData("Upgrade_AttackRange", "Range", "AttackRangeUpgradeLevel")]
	[InlineData("Upgrade_UnitHP", "Unit_HP", "UnitHPUpgradeLevel")]
	[InlineData("Upgrade_EnergyEfficiency", "Energy_Efficiency", "EnergyEfficiencyUpgradeLevel")]
	public void A_Laboratory_Upgrade_Takes_Its_Price_Until_Coins_Are_Short_And_Stops_At_Level_10(string upgrade, string panel, string saved)
	{
		Play.Start("PlayerCoins=20");
		Play.Do("button Scenes_Manager.Laboratory", "button Scenes_Manager." + upgrade);
		// The first level costs 6 (20 − 6 = 14), and the next costs 12.
		Assert.Equal(("COINS: 14", "1/10", "UPGRADE 12"), (Play.Text("Menu/Coins/Text"), Play.Text($"Menu/{panel}/Level/Text"), Play.Text($"Menu/{panel}/Upgrade/Text")));

		Play.Do("button Scenes_Manager." + upgrade, "button Scenes_Manager." + upgrade);
		// 14 − 12 = 2. The third click is refused because 2 coins are short of the next price, so
		// the level stays at 2.
		Assert.Equal(("COINS: 2", "2/10"), (Play.Text("Menu/Coins/Text"), Play.Text($"Menu/{panel}/Level/Text")));

		Play.Start($"PlayerCoins=500\n{saved}=10");
		Play.Do("button Scenes_Manager.Laboratory", "button Scenes_Manager." + upgrade);
		// At level 10 the upgrade reads MAX and takes no coins.
		Assert.Equal(("COINS: 500", "10/10", "MAX"), (Play.Text("Menu/Coins/Text"), Play.Text($"Menu/{panel}/Level/Text"), Play.Text($"Menu/{panel}/Upgrade/Text")));
	}

	[Fact]
	public void Exit_Saves_Progress_For_The_Next_Start_And_Reset_Clears_It()
	{
		Play.Start("PlayerCoins=20\nPlayerLevel=3");
		Play.Do("button Scenes_Manager.Laboratory", "button Scenes_Manager.Upgrade_UnitHP");
		// Do reads false once Exit has been pressed.
		Assert.False(Play.Do("button Scenes_Manager.Exit"));

		Play.Start(null);
		Play.Do("button Scenes_Manager.Laboratory");
		Assert.Equal(("COINS: 14", "LEVEL 3", "1/10"), (Play.Text("Menu/Coins/Text"), Play.Text("Menu/Level/Text"), Play.Text("Menu/Unit_HP/Level/Text")));

		Play.Do("button Scenes_Manager.ResetProgress");
		Play.Start(null);
		Play.Do("button Scenes_Manager.Laboratory");
		Assert.Equal(("COINS: 0", "LEVEL 1", "0/10"), (Play.Text("Menu/Coins/Text"), Play.Text("Menu/Level/Text"), Play.Text("Menu/Unit_HP/Level/Text")));
	}

	[Theory]
	[InlineData(0, "150")]
	[InlineData(1, "125")]
	[InlineData(2, "100")]
	public void A_Match_Starts_Paused_With_The_Energy_Of_Its_Difficulty(int difficulty, string energy)
	{
		Play.Start();
		Play.Match(difficulty);

		// The energies are 150, 125 and 100 for Easy, Normal and Hard.
		Assert.Equal(energy, Play.Text("InGame/Energy"));
		Assert.True(Game_Manager.IsPause && Play.Shown("InGame/NextRound") && Play.Shown("InGame/Units"));
		Assert.False(Play.Shown("Menu/Play") || Play.Shown("Menu/Easy"));
	}
}
