/*
 * Lets the player place units by steering a cube with the mouse or gamepad, charging currency
 * after difficulty adjustments, choose and upgrade unit types, and summon a one-time mech. Each
 * frame Update moves the cube, asks CheckControllerCubeArea whether the spot is free, then handles
 * clicks and keys; UpdateUI refreshes slot highlights, stats, prices and mech progress after each
 * change. State is shared through static fields here (selection, mech counters) and on
 * Game_Manager (currency, UnitLevels, static unit counts), so Start must fill UnitLevels before
 * UpdateUI reads it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player_Controller : MonoBehaviour
{
	// VARIABLES
	public bool UseGamepad;
	public bool EnableMech;
	/// <summary>
	/// Created in Start and dereferenced on every Update path, including the hidden branch, so
	/// Start must run first.
	/// </summary>
	private GameObject CC_Object;
	public Material CC_ActiveMaterial, CC_InactiveMaterial;
	[System.NonSerialized]
	public bool CC_Active = false;
	/// <summary>
	/// Static selection index used into Units_Prefabs, Units_UISlots and Game_Manager.UnitLevels,
	/// so it must stay below all their lengths; keys and bumpers keep it within 0 to 3.
	/// </summary>
	public static int Units_Selected = 0;
	public Transform[] Units_Prefabs;
	public Transform Unit_Alpha;
	public GameObject[] Units_UISlots;
	public GameObject UnitInfo_Name, UnitInfo_HP, UnitInfo_Damage, UnitInfo_MovementSpeed, UnitInfo_AttackSpeed, UnitInfo_Support, UnitInfo_Upgrade;
	public GameObject UnitsToMech_Object;
	public static bool CanGainCoins = true;
	/// <summary>
	/// UnitsToMech is the threshold; CurrentUnitsToMech is raised once per paid placement.
	/// </summary>
	public static int UnitsToMech = 15, CurrentUnitsToMech;
	public static bool CanSpawnMech = true;

	// METHODS
	void Start()
	{
		// Creates the Controller Cube
		CC_Object = GameObject.CreatePrimitive(PrimitiveType.Cube);
		CC_Object.name = "ControllerCube";
		CC_Object.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		CC_Object.transform.position = new Vector3(-10, 1, 0);
		BoxCollider Col = CC_Object.GetComponent<BoxCollider>();
		// The cube's collider is disabled so the cursor does not collide with units as it moves.
		Col.enabled = false;

		// Displays current info on UI
		Game_Manager.UnitLevels = new int[gameObject.GetComponent<Player_Controller>().Units_Prefabs.Length];

		for (int i = 0; i < Game_Manager.UnitLevels.Length; i++)
		{
			Game_Manager.UnitLevels[i] = 1;
		}

		UpdateUI();
	}

	void Update()
	{
		// Player not in Menu
		if (!Scenes_Manager.InMenu && !Game_Manager.PlayerWon && !Game_Manager.EnemyWon)
		{
			// Moves CC with the mouse
			if (!UseGamepad)
			{
				// The depth passed is the camera's y minus one, so with a camera looking straight
				// down the cube lands at height 1, the height enemies spawn at.
				Vector3 Move = GetComponent<Camera>().ScreenToWorldPoint(new Vector3 (Input.mousePosition.x, Input.mousePosition.y, transform.position.y - 1));
				CC_Object.transform.position = Move;
			}
			// Moves CC with the stick
			else
			{
				// Moves at most half a unit per frame on each axis.
				CC_Object.transform.Translate(new Vector3(Input.GetAxis("Horizontal") / 2, 0, Input.GetAxis("Vertical") / 2));
			}

			// Controls the area for units to spawn
			if (CC_Object.transform.position.x < 0 && CheckControllerCubeArea() == true)
			{
				// Placement is allowed only on the negative-x half; enemies spawn at x = 30 plus
				// an offset. When x is not negative the area check is skipped, so its renderer
				// toggle does not run.
				CC_Active = true;
			}
			else
			{
				CC_Active = false;
			}

			// If CC_Active == true
			if (CC_Active == true)
			{
				// Changes CC color to active
				CC_Object.GetComponent<Renderer>().material = CC_ActiveMaterial;
				// Spawns selected unit

				if (Input.GetMouseButtonUp(0) || (UseGamepad && Input.GetKeyUp(KeyCode.JoystickButton0)))
				{
					// Difficulty adjusts the prefab price with truncation: price 100 becomes 70 on
					// Easy (0), 115 on Hard (2), and stays 100 on difficulty 1.
					int UnitPrice = Units_Prefabs[Units_Selected].GetComponent<Unit>().PlacementPrice;

					// Easy - 30% off
					if (Game_Manager.Difficulty == 0)
					{
						UnitPrice -= (int)(UnitPrice * 0.3f);
					}
					// Hard - 15% up
					if (Game_Manager.Difficulty == 2)
					{
						UnitPrice += (int)(UnitPrice * 0.15f);
					}

					// Affordability is tested against the price before the energy-efficiency
					// discount below is taken off.
					if (Game_Manager.PlayerCurrency - UnitPrice >= 0)
					{
						Transform Unit = Instantiate(Units_Prefabs[Units_Selected], CC_Object.transform.position, Quaternion.identity) as Transform;
						// Gives the player unit the proper tag to identify it
						Unit.gameObject.tag = "Player_Unit";

						// Discount is half the upgrade level, truncated: level 3 takes off 1.
						UnitPrice -= (int)(Player_Stats.EnergyEfficiencyUpgradeLevel * 0.5f);
						// Updates the player currency
						Game_Manager.PlayerCurrency -= UnitPrice;

						// If placed unit is static
						if (Unit.GetComponent<Unit>().Static)
						{
							// AI_Units subtracts this count from the player units it finds, so
							// static units do not hold back the end of a wave.
							Game_Manager.Player_StaticAliveUnits++;
						}

						CurrentUnitsToMech++;
						UpdateUI();
					}
				}
			}
			// If CC_Active == false
			else
			{
				// Changes CC color to unactive
				CC_Object.GetComponent<Renderer>().material = CC_InactiveMaterial;
			}

			// Changes the selected unit to place
			if (Input.GetKeyUp(KeyCode.Alpha1))
			{
				// Number keys 1 to 4 select indices 0 to 3, so at least four prefabs and UI slots
				// are needed.
				Units_Selected = 0;
				UpdateUI();
			}

			if (Input.GetKeyUp(KeyCode.Alpha2))
			{
				Units_Selected = 1;
				UpdateUI();
			}

			if (Input.GetKeyUp(KeyCode.Alpha3))
			{
				Units_Selected = 2;
				UpdateUI();
			}

			if (Input.GetKeyUp(KeyCode.Alpha4))
			{
				Units_Selected = 3;
				UpdateUI();
			}
				
			// Upgrades an unit
			if (Input.GetKeyUp(KeyCode.LeftShift))
			{
				UpgradeSelectedUnit();
			}

			// Spawns mech
			if (EnableMech && CanSpawnMech && CurrentUnitsToMech >= UnitsToMech && Input.GetKeyUp(KeyCode.A))
			{
				// Removes all player units
				GameObject[] PlayerUnits = GameObject.FindGameObjectsWithTag("Player_Unit");
				// Collects player units before the mech is instantiated, so the mech itself is not
				// zeroed.
				foreach (GameObject PlayerUnit in PlayerUnits)
				{
					// Units are given zero HP rather than destroyed here.
					PlayerUnit.GetComponent<Unit>().CurrentHP = 0;
				}

				// Spawns mech
				Transform Unit = Instantiate(Unit_Alpha, CC_Object.transform.position, Quaternion.identity) as Transform;
				// Gives the player unit the proper tag to identify it
				Unit.gameObject.tag = "Player_Unit";

				// Removes money
				Game_Manager.PlayerCurrency = 0;
				// The mech can be summoned once; the counter is hidden only when UpdateUI next
				// runs, since it is not called here.
				CanGainCoins = false;
				CanSpawnMech = false;
			}

			// Handle gamepad
			if (UseGamepad)
			{
				// Selects units
				if (Units_Selected > 0 && Input.GetKeyUp(KeyCode.JoystickButton4))
				{
					// Bumpers step the selection down or up, clamped to 0 and 3.
					Units_Selected--;
					UpdateUI();
				}

				if (Units_Selected < 3 && Input.GetKeyUp(KeyCode.JoystickButton5))
				{
					Units_Selected++;
					UpdateUI();
				}
					
				// Upgrades an unit
				if (Input.GetKeyUp(KeyCode.JoystickButton3))
				{
					UpgradeSelectedUnit();
				}
			}
		}
		else
		{
			// Outside play (menu, win or loss) the cursor is hidden.
			CC_Object.GetComponent<Renderer>().enabled = false;
		}
	}

	/// <summary>
	/// Returns false when any player or enemy unit is within 2.05 of the cube or the cube is past
	/// the lane edges; as a side effect it shows or hides the cube's renderer.
	/// </summary>
	bool CheckControllerCubeArea()
	{
		bool Condition = true;

		GameObject[] PlayerUnits = GameObject.FindGameObjectsWithTag("Player_Unit");
		foreach (GameObject PlayerUnit in PlayerUnits)
		{
			if (Vector3.Distance(CC_Object.transform.position, PlayerUnit.gameObject.transform.position) < 2.05f)
			{
				Condition = false;
			}
		}

		GameObject[] EnemyUnits = GameObject.FindGameObjectsWithTag("Enemy_Unit");
		foreach (GameObject EnemyUnit in EnemyUnits)
		{
			if (Vector3.Distance(CC_Object.transform.position, EnemyUnit.gameObject.transform.position) < 2.05f)
			{
				Condition = false;
			}
		}

		// Lane edges are z = ±11.5, just beyond the -11 to 11 enemy spawn range.
		if (CC_Object.transform.position.z > 11.5f || CC_Object.transform.position.z < -11.5f)
		{
			Condition = false;
			CC_Object.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			CC_Object.GetComponent<Renderer>().enabled = true;
		}

		return Condition;
	}

	// Updates the UI to show the selected slot and unit information
	public void UpdateUI()
	{
		// Changes unit slot
		for (int i = 0; i < Units_Prefabs.Length; i++)
		{
			// Loops over Units_Prefabs but indexes Units_UISlots, so there must be at least as
			// many slots as prefabs.
			if (Units_Selected == i)
			{
				Units_UISlots[i].GetComponent<Image>().enabled = true;
			}
			else
			{
				Units_UISlots[i].GetComponent<Image>().enabled = false;
			}
		}

		// Changes unit information
		// If it has damage
		if (!Units_Prefabs[Units_Selected].GetComponent<Unit>().SupportType)
		{
			UnitInfo_HP.SetActive(true);
			UnitInfo_Damage.SetActive(true);
			UnitInfo_MovementSpeed.SetActive(true);
			UnitInfo_AttackSpeed.SetActive(true);
			UnitInfo_Support.SetActive(false);

			// Each level above 1 adds 10 HP, 5 damage and 0.2 attack speed: a 50 HP prefab at
			// level 3 shows 70.
			UnitInfo_HP.GetComponent<Text>().text = "HP: " + (Units_Prefabs[Units_Selected].GetComponent<Unit>().HP + ((Game_Manager.UnitLevels[Units_Selected] - 1) * 10));
			if (Units_Prefabs[Units_Selected].GetComponent<Unit>().ProjectileType)
			{
				UnitInfo_Damage.GetComponent<Text>().text = "DAMAGE: " + (Units_Prefabs[Units_Selected].GetComponent<Unit>().ProjectileDamage + ((Game_Manager.UnitLevels[Units_Selected] - 1) * 5));
			}
			else
			{
				UnitInfo_Damage.GetComponent<Text>().text = "DAMAGE: " + (Units_Prefabs[Units_Selected].GetComponent<Unit>().MeleeDamage + ((Game_Manager.UnitLevels[Units_Selected] - 1) * 5));
			}
			UnitInfo_MovementSpeed.GetComponent<Text>().text = "MVMNT SPD: " + Units_Prefabs[Units_Selected].GetComponent<Unit>().MovementSpeed;
			if (Units_Prefabs[Units_Selected].GetComponent<Unit>().ProjectileType)
			{
				UnitInfo_AttackSpeed.GetComponent<Text>().text = "ATK SPD: " + (Units_Prefabs[Units_Selected].GetComponent<Unit>().ProjectileSpeed + ((Game_Manager.UnitLevels[Units_Selected] - 1) * 0.2f));
			}
			else
			{
				UnitInfo_AttackSpeed.GetComponent<Text>().text = "ATK SPD: " + (Units_Prefabs[Units_Selected].GetComponent<Unit>().AttackSpeed + ((Game_Manager.UnitLevels[Units_Selected] - 1) * 0.2f));
			}
		}
		// If it's a support
		else
		{
			UnitInfo_HP.SetActive(false);
			UnitInfo_Damage.SetActive(false);
			UnitInfo_MovementSpeed.SetActive(false);
			UnitInfo_AttackSpeed.SetActive(false);
			UnitInfo_Support.SetActive(true);

			// Support units gain 1 energy per level above 1.
			UnitInfo_Support.GetComponent<Text>().text = "ENERGY GEN: " + (Units_Prefabs[Units_Selected].GetComponent<Unit>().SupportCurrency + (Game_Manager.UnitLevels[Units_Selected] - 1));
		}
		// Upgrade cost is level times 50: 50 at level 1, 250 at level 5; level 6 is the cap.
		if (Game_Manager.UnitLevels[Units_Selected] < 6)
		{
			UnitInfo_Upgrade.transform.Find("Text").gameObject.GetComponent<Text>().text = "UPGRADE: " + (Game_Manager.UnitLevels[Units_Selected] * 50);
		}
		else
		{
			UnitInfo_Upgrade.transform.Find("Text").gameObject.GetComponent<Text>().text = "UPGRADE MAX";
		}

		// Mech assemble percentage
		if (CurrentUnitsToMech < UnitsToMech)
		{
			UnitsToMech_Object.transform.Find("Text").gameObject.GetComponent<Text>().text = CurrentUnitsToMech + "/" + UnitsToMech + " Units to Mech";
		}
		else
		{
			UnitsToMech_Object.transform.Find("Text").gameObject.GetComponent<Text>().text = "Mech ready!";
		}
		// Hidden once the mech has been used.
		if (CanSpawnMech)
		{
			UnitsToMech_Object.SetActive(true);
		}
		else
		{
			UnitsToMech_Object.SetActive(false);
		}

		// Changes units prices
		for (int i = 0; i < Units_UISlots.Length; i++)
		{
			int UnitPrice = Units_Prefabs[i].GetComponent<Unit>().PlacementPrice;

			// Easy - 30% off
			if (Game_Manager.Difficulty == 0)
			{
				UnitPrice -= (int)(UnitPrice * 0.3f);
			}
			// Hard - 15% up
			if (Game_Manager.Difficulty == 2)
			{
				UnitPrice += (int)(UnitPrice * 0.15f);
			}

			// The shown price takes off 0.75 per efficiency level, truncated: level 4 shows 3 off.
			UnitPrice -= (int)(Player_Stats.EnergyEfficiencyUpgradeLevel * 0.75f);
			Units_UISlots[i].transform.Find("Button").Find("Cost").GetComponent<Text>().text = UnitPrice + string.Empty;
		}

		// Changes unit name
		string Type = string.Empty;
		// Projectile type is tested before support, so a projectile support unit is labelled by
		// range or turret.
		if (Units_Prefabs[Units_Selected].GetComponent<Unit>())
		{
			if (Units_Prefabs[Units_Selected].GetComponent<Unit>().ProjectileType)
			{
				if (Units_Prefabs[Units_Selected].GetComponent<Unit>().Static)
				{
					Type = "(Turret)";
				}
				else
				{
					Type = "(Ranged)";
				}
			}
			else if (Units_Prefabs[Units_Selected].GetComponent<Unit>().SupportType)
			{
				Type = "(Support)";
			}
			else
			{
				Type = "(Melee)";
			}
		}
		UnitInfo_Name.GetComponent<Text>().text = Units_Prefabs[Units_Selected].GetComponent<Unit>().Name + " " + Type;
	}

	// Upgrades the current unit
	public void UpgradeSelectedUnit()
	{
		// Condition for being able to upgrade
		if (Game_Manager.PlayerCurrency >= Game_Manager.UnitLevels[Units_Selected] * 50 && Game_Manager.UnitLevels[Units_Selected] < 6)
		{
			// Removes the money
			Game_Manager.PlayerCurrency -= Game_Manager.UnitLevels[Units_Selected] * 50;

			// Levels the unit up
			Game_Manager.UnitLevels[Units_Selected]++;

			// Updates the placed units
			GameObject[] AlivePlayerUnits = GameObject.FindGameObjectsWithTag("Player_Unit");

			foreach (GameObject AlivePlayerUnit in AlivePlayerUnits)
			{
				// Only living units whose ID equals the selected prefab index are upgraded, so
				// Unit.ID must match the prefab's position in Units_Prefabs.
				if (AlivePlayerUnit.GetComponent<Unit>().ID == Units_Selected)
				{
					AlivePlayerUnit.GetComponent<Unit>().InGameUpgrade();
				}
			}
		}

		// Refreshes the UI whether or not the upgrade was affordable.
		UpdateUI();
	}

	// Changes the selected unit to hire
	public void UI_ChangeSelectedUnit(int id)
	{
		// Entry point for UI buttons; the id is not range-checked before UpdateUI indexes with it.
		Units_Selected = id;
		UpdateUI();
	}
}
