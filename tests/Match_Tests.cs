/*
 * Plays whole matches through Play and checks placement rules, prices, upgrades, waves, fights,
 * energy, points, the win and loss windows, the Alpha mech and quitting. Game state is read from
 * Game_Manager's static fields and from the UI texts under "InGame". Defend waits for a given
 * count of enemies left to spawn and lines up two knights and two archers in the newest enemy's
 * lane.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Match_Tests
{
	// Waits until the wave has that many enemies left to come and puts two knights and two archers in the lane of the newest
	static Unit Defend(int left)
	{
		Play.Until(() => Game_Manager.EnemiesToSpawn == left);
		Unit enemy = Play.Units("Enemy_Unit").Last();
		float z = enemy.transform.position.z;
		// The knights go at x −5 and −8.5 and the archers at −12 and −15.5, all at the enemy's z.
		Play.Do("key Alpha1", "frames 1");
		Play.Place(-5, z);
		Play.Place(-8.5f, z);
		Play.Do("key Alpha2", "frames 1");
		Play.Place(-12, z);
		Play.Place(-15.5f, z);
		return enemy;
	}

	[Fact]
	public void Space_Starts_The_Wave_And_Toggles_3x_Then_8x_When_No_Enemy_Is_Left()
	{
		Play.Start();
		Play.Waves(1);
		Play.Match();

		// The first Space starts the wave at normal speed. Later presses switch between 3× and 1×.
		Play.Do("key Space", "frames 2");
		Assert.Equal((false, 1f), (Game_Manager.IsPause, Time.timeScale));
		Play.Do("key Space", "frames 2");
		Assert.Equal(3f, Time.timeScale);
		Play.Do("key Space", "frames 2");
		Assert.Equal(1f, Time.timeScale);

		Play.Until(() => Game_Manager.EnemiesToSpawn == 0 && Play.Units("Enemy_Unit").Length == 0);
		Play.Do("frames 2");
		// Once no enemy is left to spawn or on the board, the speed reads 8×.
		Assert.Equal((8f, "2/2"), (Time.timeScale, Play.Text("InGame/Wave")));
		Play.Do("button Game_Manager.NextRound", "frames 1");
		Assert.False(Game_Manager.IsPause);
	}

	[Fact]
	public void Keys_And_Slot_Buttons_Choose_A_Unit_And_Show_Its_Card()
	{
		string[] names = { "Knight (Melee)", "Archer (Ranged)", "Generator (Support)", "Turret (Turret)" };
		Play.Start();
		Play.Match();

		for (int i = 0; i < 4; i++)
		{
			Play.Do("key Alpha" + (i + 1), "frames 1");
			Assert.Equal(names[i], Play.Text("InGame/Units/Name"));
			// Only the chosen slot's Image is enabled.
			Assert.All(Enumerable.Range(0, 4), s => Assert.Equal(s == i, Play.Find($"InGame/Units/Slot{s + 1}").GetComponent<Image>().enabled));
		}
		Assert.Equal(("HP: 80", "DAMAGE: 12", "MVMNT SPD: 0", "ATK SPD: 12", "UPGRADE: 50"),
			(Play.Text("InGame/Units/HP"), Play.Text("InGame/Units/Damage"), Play.Text("InGame/Units/MovementSpeed"), Play.Text("InGame/Units/AttackSpeed"), Play.Text("InGame/Units/Upgrade/Text")));

		Play.Do("button Player_Controller.UI_ChangeSelectedUnit 2");
		// The generator's card shows its SupportCurrency of 5 from Scene_Loader and hides HP and
		// Damage.
		Assert.Equal("ENERGY GEN: 5", Play.Text("InGame/Units/Support"));
		Assert.False(Play.Shown("InGame/Units/HP") || Play.Shown("InGame/Units/Damage"));
	}

	[Theory]
	[InlineData(0, "", "7 11 14 18")]
	[InlineData(1, "", "10 15 20 25")]
	[InlineData(2, "", "11 17 23 28")]
	[InlineData(1, "EnergyEfficiencyUpgradeLevel=4", "7 12 17 22")]
	public void Slot_Prices_Follow_The_Difficulty_And_Energy_Efficiency(int difficulty, string saved, string prices)
	{
		Play.Start(saved);
		Play.Match(difficulty);

		// For example, the knight's prefab price of 10 reads 7 on Easy, 10 on Normal and 11 on
		// Hard, and 7 on Normal with Energy Efficiency level 4.
		Assert.Equal(prices, string.Join(" ", Enumerable.Range(1, 4).Select(s => Play.Text($"InGame/Units/Slot{s}/Button/Cost"))));
	}

	[Fact]
	public void A_Click_Places_The_Chosen_Unit_At_The_Cursor_For_Its_Price()
	{
		Play.Start();
		Play.Match();
		Play.Place(-5, 3);

		Unit knight = Assert.Single(Play.Units());
		Assert.Equal(-5, knight.transform.position.x, 2);
		Assert.Equal(3, knight.transform.position.z, 2);
		// 143 is the Easy start of 150 less the knight's Easy price of 7.
		Assert.Equal(143, Game_Manager.PlayerCurrency);
	}

	[Fact]
	public void A_Unit_Is_Refused_On_The_Enemy_Half_Outside_The_Lanes_Next_To_Another_And_When_Energy_Is_Short()
	{
		Play.Start();
		Play.Match();
		Play.Place(-5, 0);

		// These are refused in turn: x 5 on the enemy half, z 12 outside the lanes, z 2 next to
		// the knight at z 0, and then 6 energy against a price of 7.
		Play.Place(5, 0);
		Play.Place(-5, 12);
		Play.Place(-5, 2);
		Game_Manager.PlayerCurrency = 6;
		Play.Place(-10, 0);

		Assert.Single(Play.Units());
		Assert.Equal(6, Game_Manager.PlayerCurrency);
	}

	[Fact]
	public void Left_Shift_Upgrades_The_Chosen_Kind_And_Its_Placed_Units_Up_To_Level_6()
	{
		Play.Start();
		Play.Match();
		Play.Place(-5, 0);
		Unit knight = Play.Units()[0];

		Play.Do("key LeftShift", "frames 1");
		// 143 − 50 = 93. The knight rises from 60 HP and 15 damage to 80 and 20, and the next
		// level costs 100.
		Assert.Equal((93, 2, 80, 20, "UPGRADE: 100"), (Game_Manager.PlayerCurrency, Game_Manager.UnitLevels[0], knight.HP, knight.MeleeDamage, Play.Text("InGame/Units/Upgrade/Text")));

		Game_Manager.PlayerCurrency = 1000;
		Enumerable.Range(0, 5).ToList().ForEach(i => Play.Do("button Player_Controller.UpgradeSelectedUnit"));
		// From level 2, the next four upgrades cost 100 + 150 + 200 + 250 = 700, leaving 1000 −
		// 700 = 300. The fifth click at level 6 costs nothing.
		Assert.Equal((300, 6, "UPGRADE MAX"), (Game_Manager.PlayerCurrency, Game_Manager.UnitLevels[0], Play.Text("InGame/Units/Upgrade/Text")));
	}

	[Fact]
	public void Enemies_Come_One_By_One_A_Clear_Board_Pays_A_Bonus_And_Pauses_And_The_Last_Wave_Wins()
	{
		Play.Start();
		Play.Waves(2);
		Play.Match();
		Play.Do("key Space", "frames 1");

		Unit enemy = Defend(1);
		// The newest enemy appears at x 29 to 30 within the lanes' z range.
		Assert.InRange(enemy.transform.position.x, 29, 30);
		Assert.InRange(enemy.transform.position.z, -11, 10);
		Defend(0);
		int before;
		do
		{
			before = Game_Manager.PlayerCurrency;
			Play.Do("frames 1");
		}
		while (!Game_Manager.IsPause);
		// The bonus is measured as the energy gained in the single frame that pauses the game.
		Assert.InRange(Game_Manager.PlayerCurrency - before, 50, 124);
		Play.Do("frames 1");
		// After the first of two waves, the counter reads "2/2" and the game is not won yet.
		Assert.Equal(("2/2", false), (Play.Text("InGame/Wave"), Game_Manager.PlayerWon));

		Play.Do("key Space", "frames 1");
		Defend(1);
		Defend(0);
		Play.Until(() => Game_Manager.PlayerWon);
		Play.Do("frames 1");
		// EnemyPoints stays above 0, so the win comes from clearing the last wave.
		Assert.True(Game_Manager.EnemyPoints > 0 && Play.Shown("InGame/Window_PlayerWon"));
	}

	[Fact]
	public void An_Enemy_Comes_Of_The_Hard_Or_Medium_Kinds_By_The_Waves_Chances_And_Else_Of_The_Easy()
	{
		Play.Start();
		Play.Waves(3);
		AI_Units ai = GameObject.Find("Enviroment").GetComponent<AI_Units>();
		Transform[] kinds = Camera.main.GetComponent<Player_Controller>().Units_Prefabs;
		(ai.Units.Easy, ai.Units.Medium, ai.Units.Hard) = (new[] { kinds[0].gameObject }, new[] { kinds[1].gameObject }, new[] { kinds[3].gameObject });
		(ai.Waves[0].ChanceForMedium, ai.Waves[0].ChanceForHard) = (0, 100);
		Play.Match();
		Play.Do("key Space", "frames 1");
		Play.Until(() => Game_Manager.EnemiesToSpawn == 2);

		(ai.Waves[0].ChanceForMedium, ai.Waves[0].ChanceForHard) = (100, 0);
		Play.Until(() => Game_Manager.EnemiesToSpawn == 1);
		ai.Waves[0].ChanceForMedium = 0;
		Play.Until(() => Game_Manager.EnemiesToSpawn == 0);
		Assert.Equal(new[] { "Turret", "Archer", "Knight" }, Play.Units("Enemy_Unit").Select(u => u.Name));
	}

	[Fact]
	public void Units_Fight_In_Their_Lane_And_A_Killed_Enemy_Pays_Energy()
	{
		Play.Start();
		Play.Waves(1);
		Play.Match();
		Play.Do("key Space", "frames 1");
		Unit enemy = Defend(0);
		// For example, a knight enemy's price of 10 pays (int)12.5 = 12.
		int energy = Game_Manager.PlayerCurrency, pay = (int)(enemy.PlacementPrice * 1.25f);

		Play.Until(() => !enemy);
		// 100 is the points for the kill.
		Assert.Equal((100, energy + pay), (Game_Manager.PlayerPoints, Game_Manager.PlayerCurrency));
	}

	[Theory]
	[InlineData("Alpha1", 15)]
	[InlineData("Alpha2", 10)]
	public void A_Knight_Hits_On_Contact_And_An_Archer_Shoots_A_Projectile_That_Hits(string unit, int damage)
	{
		Play.Start();
		Play.Waves(1, 2);
		Play.Match();
		Play.Do("key Space", "key " + unit, "frames 1");
		Unit generator = Play.Units("Enemy_Unit")[0];
		Play.Place(-5, generator.transform.position.z);

		Play.Until(() => generator.CurrentHP < generator.HP);
		// The damage is the knight's MeleeDamage of 15 or the archer's ProjectileDamage of 10 from
		// Scene_Loader.
		Assert.Equal(generator.HP - damage, generator.CurrentHP);
	}

	[Fact]
	public void A_Walker_Sidesteps_A_Friend_In_Front()
	{
		Play.Start();
		Play.Match();
		Play.Place(-5, 0);
		Play.Place(-7.5f, 0);

		// 60 frames is one second of game time at 1×. The front unit keeps its lane, and the one
		// behind it moves off below z −1.
		Play.Do("key Space", "frames 60");
		Assert.Equal(0, Play.Units()[0].transform.position.z);
		Assert.True(Play.Units()[1].transform.position.z < -1);
	}

	[Fact]
	public void A_Generator_Pays_Its_Energy_Over_Time_While_The_Wave_Runs()
	{
		Play.Start();
		Play.Waves(1);
		Play.Match();
		Play.Do("key Alpha3", "frames 1");
		Play.Place(-20, 0);

		Play.Do("frames 600");
		// 150 less the generator's Easy price of 14 gives 136, which is unchanged while paused.
		// Once the wave runs, the first payment is its SupportCurrency of 5, giving 141.
		Assert.Equal(136, Game_Manager.PlayerCurrency);
		Play.Do("key Space", "frames 1");
		Play.Until(() => Game_Manager.PlayerCurrency != 136);
		Assert.Equal(141, Game_Manager.PlayerCurrency);
	}

	[Fact]
	public void Laboratory_Upgrades_Strengthen_Placed_Units_And_Difficulty_Levels_Strengthen_Enemies()
	{
		Play.Start("AttackDamageUpgradeLevel=2\nAttackSpeedUpgradeLevel=1\nAttackRangeUpgradeLevel=1\nUnitHPUpgradeLevel=3");
		Play.Waves(1);
		Play.Match();
		Play.Place(-5, 0);
		Play.Do("key Space", "frames 2");

		Unit knight = Play.Units()[0], enemy = Play.Units("Enemy_Unit")[0];
		// The base knight has 60 HP, 15 damage, 1.2 attack speed and 1 range; the saved laboratory
		// levels raise these to the expected values.
		Assert.Equal((90, 25, 1.4f, 1.3f), (knight.HP, knight.MeleeDamage, (float)System.Math.Round(knight.AttackSpeed, 3), (float)System.Math.Round(knight.AttackRange, 3)));
		Unit kind = Camera.main.GetComponent<Player_Controller>().Units_Prefabs.Select(p => p.GetComponent<Unit>()).First(u => u.Name == enemy.Name);
		int levels = enemy.DifficultyLevel - 1;
		Assert.InRange(levels, 0, 3);
		// For example, a knight enemy at DifficultyLevel 3 gives levels = 2: HP 60 + 2·30 = 120,
		// MeleeDamage 15 + 2·7 = 29 (integer halving), TowerDamage 5·5 = 25, and speed 2 + 0.5 =
		// 2.5.
		Assert.Equal((kind.HP + levels * (kind.HP / 2), kind.MeleeDamage + levels * (kind.MeleeDamage / 2), kind.ProjectileDamage + levels * (kind.ProjectileDamage / 2), kind.TowerDamage * 5),
			(enemy.HP, enemy.MeleeDamage, enemy.ProjectileDamage, enemy.TowerDamage));
		Assert.Equal(kind.MovementSpeed + levels * 0.25f, enemy.MovementSpeed, 3);
	}

	[Theory]
	[InlineData(0, 6)]
	[InlineData(1, 8)]
	[InlineData(2, 10)]
	public void A_Fallen_Enemy_Tower_Wins_The_Prize_Of_The_Difficulty_And_Continue_Pays_It_With_A_Level_On_A_Cleared_Board(int difficulty, int prize)
	{
		Play.Start();
		Play.Match(difficulty);
		Play.Place(-5, 0);
		Play.Do("key Space", "frames 1");

		Game_Manager.EnemyPoints = 0;
		Play.Do("frames 1");
		Assert.True(Play.Shown("InGame/Window_PlayerWon") && !Play.Shown("InGame/Window_EnemyWon") && !Play.Shown("InGame/Energy"));
		// The prizes are 6, 8 and 10 coins for Easy, Normal and Hard.
		Assert.Equal("COINS: " + prize, Play.Text("InGame/Window_PlayerWon/Coins"));

		Play.Do("button Game_Manager.Continue true", "frames 1");
		// Continue with true adds the prize to the saved coins and raises the level from 1 to 2.
		Assert.Equal(("COINS: " + prize, "LEVEL 2"), (Play.Text("Menu/Coins/Text"), Play.Text("Menu/Level/Text")));
		Assert.True(Play.Shown("Menu/Play") && !Play.Shown("InGame/Window_PlayerWon"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Player_Unit").Concat(GameObject.FindGameObjectsWithTag("Enemy_Unit")));
	}

	[Fact]
	public void Enemies_Reaching_The_Players_Tower_Win_And_Continue_Pays_Nothing()
	{
		Play.Start("PlayerCoins=3");
		Play.Waves(4);
		Play.Match();
		Play.Do("key Space", "frames 1");

		Play.Until(() => Game_Manager.EnemyWon);
		Play.Do("frames 1");
		Assert.True(Play.Shown("InGame/Window_EnemyWon") && !Play.Shown("InGame/Window_PlayerWon") && !Play.Shown("InGame/NextRound"));

		Play.Do("button Game_Manager.Continue false", "frames 1");
		// The 3 saved coins and level 1 are unchanged.
		Assert.Equal(("COINS: 3", "LEVEL 1"), (Play.Text("Menu/Coins/Text"), Play.Text("Menu/Level/Text")));
		Assert.True(Play.Shown("Menu/Play") && !Play.Shown("InGame/Window_EnemyWon"));
	}

	[Fact]
	public void Only_Static_Enemies_Left_With_No_Units_Nor_Energy_Bring_The_Next_Wave_And_In_The_Last_The_Enemy_Wins()
	{
		Play.Start();
		Play.Waves(1);
		Play.Match();
		Play.Do("key Space", "frames 1");
		Game_Manager.PlayerCurrency = 8;
		Play.Do("frames 1");
		// With the default wave, 8 energy on Easy still buys a knight at 7, so the wave stays at
		// 0.
		Assert.Equal(0, Game_Manager.CurrentWave);

		Play.Start();
		Play.Waves(1, 3);
		Play.Match();
		Play.Do("key Space", "frames 1");
		Game_Manager.PlayerCurrency = 8;
		Play.Do("frames 1");
		Assert.Equal((1, true), (Game_Manager.CurrentWave, Game_Manager.IsPause));
		// 8 plus the clear-board bonus of 50 to 124 gives 58 to 132.
		Assert.InRange(Game_Manager.PlayerCurrency, 58, 132);

		Game_Manager.PlayerCurrency = 8;
		Play.Do("frames 2");
		Assert.True(Game_Manager.EnemyWon && Play.Shown("InGame/Window_EnemyWon"));
	}

	[Fact]
	public void After_15_Units_Key_A_Turns_Them_Into_The_Alpha_Mech_That_Kills_What_It_Touches()
	{
		Play.Start();
		Play.Waves(1);
		Play.Match();
		for (int i = 0; i < Player_Controller.UnitsToMech; i++)
		{
			// The units fill a grid of columns at x −4, −7, −10, … and rows at z −8, −4, 0, 4, 8.
			Play.Place(-4 - 3 * (i / 5), -8 + 4 * (i % 5));
		}
		Play.Do("key Space", "frames 1");
		Unit enemy = Play.Units("Enemy_Unit")[0];

		Play.Do(Play.Mouse(-20, enemy.transform.position.z), "key A", "frames 2");
		Unit mech = Assert.Single(Play.Units());
		// The mech replaces every placed unit, and all energy is gone.
		Assert.Equal(("Alpha", 0), (mech.Name, Game_Manager.PlayerCurrency));
		Play.Do("key A", "frames 2");
		// A second A leaves the same single mech.
		Assert.Equal(mech, Assert.Single(Play.Units()));
		Play.Until(() => !enemy);
		Assert.Equal((100, 100), (Game_Manager.PlayerPoints, Game_Manager.EnemyPoints));
		Play.Until(() => !mech);
		// 100 less the Alpha's TowerDamage of 20 gives 80.
		Assert.Equal(80, Game_Manager.EnemyPoints);

		Play.Do("button Game_Manager.Continue false");
		Play.Match();
		Assert.True(Play.Shown("InGame/Units/UnitsToMech"));
	}

	[Fact]
	public void Escape_Quits_The_Game_In_A_Match_Only_And_Saves_Progress()
	{
		Play.Start("PlayerCoins=20");
		Play.Do("button Scenes_Manager.Laboratory", "button Scenes_Manager.Upgrade_UnitHP");
		// Do reads true after Escape in the menu and false after Escape in a match, as the test
		// name says.
		Assert.True(Play.Do("key Escape", "frames 1"));
		Play.Match();
		Assert.False(Play.Do("key Escape", "frames 1"));

		Play.Start(null);
		Play.Do("button Scenes_Manager.Laboratory");
		// 20 less the first Unit HP price of 6 gives 14.
		Assert.Equal(("COINS: 14", "1/10"), (Play.Text("Menu/Coins/Text"), Play.Text("Menu/Unit_HP/Level/Text")));
	}
}

