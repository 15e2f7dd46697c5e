/*
 * Copies the static fields of Player_Stats to and from PlayerPrefs, with one string key per field.
 * SaveData writes the current values, and LoadData reads them back into Player_Stats. SetInt alone
 * does not write to disk; Unity does that on PlayerPrefs.Save or when the app quits.
 */
using UnityEngine;

public class Player_Data : MonoBehaviour
{
	// METHODS
	// Saves the data
	public static void SaveData()
	{
		PlayerPrefs.SetInt("PlayerLevel", Player_Stats.PlayerLevel);
		PlayerPrefs.SetInt("PlayerCoins", Player_Stats.PlayerCoins);
		PlayerPrefs.SetInt("AttackDamageUpgradeLevel", Player_Stats.AttackDamageUpgradeLevel);
		PlayerPrefs.SetInt("AttackSpeedUpgradeLevel", Player_Stats.AttackSpeedUpgradeLevel);
		PlayerPrefs.SetInt("AttackRangeUpgradeLevel", Player_Stats.AttackRangeUpgradeLevel);
		PlayerPrefs.SetInt("UnitHPUpgradeLevel", Player_Stats.UnitHPUpgradeLevel);
		PlayerPrefs.SetInt("EnergyEfficiencyUpgradeLevel", Player_Stats.EnergyEfficiencyUpgradeLevel);
	}

	// Loads the data
	public static void LoadData()
	{
		// If no save exists, level becomes 1 and coins become 0, which replaces Player_Stats'
		// starting value of 1000 coins.
		Player_Stats.PlayerLevel = PlayerPrefs.GetInt("PlayerLevel", 1);
		Player_Stats.PlayerCoins = PlayerPrefs.GetInt("PlayerCoins", 0);
		// A missing key makes an upgrade level 0, GetInt's default.
		Player_Stats.AttackDamageUpgradeLevel = PlayerPrefs.GetInt("AttackDamageUpgradeLevel");
		Player_Stats.AttackSpeedUpgradeLevel = PlayerPrefs.GetInt("AttackSpeedUpgradeLevel");
		Player_Stats.AttackRangeUpgradeLevel = PlayerPrefs.GetInt("AttackRangeUpgradeLevel");
		Player_Stats.UnitHPUpgradeLevel = PlayerPrefs.GetInt("UnitHPUpgradeLevel");
		Player_Stats.EnergyEfficiencyUpgradeLevel = PlayerPrefs.GetInt("EnergyEfficiencyUpgradeLevel");
	}
}
