using UnityEngine;
using System;

// Structure
[Serializable]
public class Wave
{
	public int Enemies;
	public float SpawnTime;
	public int ChanceForMedium;
	public int ChanceForHard;
}

[Serializable]
public class UnitGroups
{
	// List of all the units prefabs
	public GameObject[] Easy;
	public GameObject[] Medium;
	public GameObject[] Hard;
}

public class AI_Units : MonoBehaviour
{
	// VARIABLES
	public int SpawnTime;
	public Wave[] Waves;
	public UnitGroups Units;
	public Material Mat;
	float timer;

	// METHODS
	void Start()
	{
		// Waves must hold at least one entry; wave 0's enemy count is loaded here, and later waves
		// are loaded only when the previous wave is cleared.
		Game_Manager.EnemiesToSpawn = Waves[0].Enemies;
	}

	void Update()
	{
		if (!Scenes_Manager.InMenu && !Game_Manager.IsPause)
		{
			// If enemies are left to spawn
			if (Game_Manager.EnemiesToSpawn > 0)
			{
				// If the timer is 0
				if (timer <= 0)
				{
					Transform Unit = null;

					// Default Spawn Unit is easy
					int RandomID = UnityEngine.Random.Range(0, Units.Easy.Length);
					int Chance = UnityEngine.Random.Range(0, 100);
					// The wave's chance for hard
					if (Chance < Waves[Game_Manager.CurrentWave].ChanceForHard)
					{
						RandomID = UnityEngine.Random.Range(0, Units.Hard.Length);

						// Spawns units at random positions
						Unit = Instantiate(Units.Hard[RandomID].transform, new Vector3(30 + Units.Hard[RandomID].GetComponent<Unit>().SpawnOffset, 1, UnityEngine.Random.Range(-11, 11)), Quaternion.identity) as Transform;
					}
					// The wave's chance for medium
					else if (Chance < Waves[Game_Manager.CurrentWave].ChanceForHard + Waves[Game_Manager.CurrentWave].ChanceForMedium)
					{
						RandomID = UnityEngine.Random.Range(0, Units.Medium.Length);

						// Spawns units at random positions
						Unit = Instantiate(Units.Medium[RandomID].transform, new Vector3(30 + Units.Medium[RandomID].GetComponent<Unit>().SpawnOffset, 1, UnityEngine.Random.Range(-11, 11)), Quaternion.identity) as Transform;
					}
					else
					{
						// Spawns units at random positions
						Unit = Instantiate(Units.Easy[RandomID].transform, new Vector3(30 + Units.Easy[RandomID].GetComponent<Unit>().SpawnOffset, 1, UnityEngine.Random.Range(-11, 11)), Quaternion.identity) as Transform;
					}

					// Gives the spawned unit the proper tag to identify it
					Unit.gameObject.tag = "Enemy_Unit";
					// Enemies are made solid colliders whatever the prefab's setting.
					Unit.GetComponent<Collider>().isTrigger = false;
					// Unit info
					Unit Uinfo = Unit.GetComponent<Unit>();
					Uinfo.PlayerUnit = false;

					// If placed unit is static
					if (Unit.GetComponent<Unit>().Static)
					{
						Game_Manager.Enemy_StaticAliveUnits++;
					}

					// Removes one enemy from the count
					Game_Manager.EnemiesToSpawn--;

					// Sets the timer
					timer = Waves[Game_Manager.CurrentWave].SpawnTime;
				}

				// Removes time from the timer
				else
				{
					// The timer runs at double speed, so a SpawnTime of 4 gives one spawn every 2
					// seconds.
					timer -= Time.deltaTime * 2;
				}
			}
			// Else -> verify no player units and no enemy units (The game will only proceed if no units left!)
			else if (GameObject.FindGameObjectsWithTag("Enemy_Unit").Length <= 0 && GameObject.FindGameObjectsWithTag("Player_Unit").Length - Game_Manager.Player_StaticAliveUnits <= 0)
			{
				// If there is more waves
				if (Game_Manager.CurrentWave != Game_Manager.Waves - 1)
				{
					// Increase to the next wave
					Game_Manager.CurrentWave++;
					// Game_Manager.Waves must not exceed this array's length, or this index runs
					// past the end.
					Game_Manager.EnemiesToSpawn = Waves[Game_Manager.CurrentWave].Enemies;
					// The game pauses between waves and the speed-up is cleared.
					Game_Manager.IsPause = true;
					Game_Manager.IsSpedUp = false;

					// 20% chance for more coins and 80% chance for less
					if (UnityEngine.Random.Range(0, 100) > 80)
					{
						Game_Manager.PlayerCurrency += UnityEngine.Random.Range(75, 125);
					}
					else
					{
						Game_Manager.PlayerCurrency += UnityEngine.Random.Range(50, 75);
					}

					// Destroys the projectiles
					GameObject[] Projectiles = GameObject.FindGameObjectsWithTag("Projectile");

					for (int i = 0; i < Projectiles.Length; i++)
					{
						Destroy(Projectiles[i]);
					}
				}
				else
				{
					Game_Manager.IsPause = true;
					Game_Manager.PlayerWon = true;
					Game_Manager.IsSpedUp = false;

					// Destroys the projectiles
					GameObject[] Projectiles = GameObject.FindGameObjectsWithTag("Projectile");

					for (int i = 0; i < Projectiles.Length; i++)
					{
						Destroy(Projectiles[i]);
					}
				}
			}
		}
	}
}
