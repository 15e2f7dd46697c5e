/*
 * Holds the player's level, coins and upgrade levels as static fields that Player_Data saves and
 * restores.
 */
using UnityEngine;

public class Player_Stats : MonoBehaviour
{
	// VARIABLES
	public static int PlayerLevel = 1;
	public static int PlayerCoins = 1000;
	public static int AttackDamageUpgradeLevel, AttackSpeedUpgradeLevel, AttackRangeUpgradeLevel, UnitHPUpgradeLevel, EnergyEfficiencyUpgradeLevel;
}
