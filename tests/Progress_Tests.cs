using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Progress_Tests
{
	[Fact]
	public void Saved_Figures_Come_Back_From_The_File()
	{
		File.Delete("PlayerPrefs.txt");
		Player_Stats.PlayerLevel = 3;
		Player_Stats.PlayerCoins = 42;
		Player_Stats.UnitHPUpgradeLevel = 2;
		Player_Data.SaveData();
		Player_Stats.PlayerLevel = 9;
		Player_Stats.PlayerCoins = 0;
		Player_Stats.UnitHPUpgradeLevel = 0;

		Player_Data.LoadData();

		Assert.Equal((3, 42, 2), (Player_Stats.PlayerLevel, Player_Stats.PlayerCoins, Player_Stats.UnitHPUpgradeLevel));
		Assert.Contains("PlayerCoins=42", File.ReadAllLines("PlayerPrefs.txt"));
	}
}
