/*
 * Runs the in-game match loop each frame. It counts down controller vibration, checks score-based
 * win and loss, and decides when a wave is over by inspecting tagged enemy and player units. It
 * also drives the pause, speed-up and result windows. Match state lives in public static fields
 * that other components read and change, and the score, currency and wave texts are rewritten from
 * them every frame. Continue awards rewards on a win, returns to the menu and calls ResetGame,
 * which restores the static state and destroys all units and projectiles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using XInputDotNetPure;
 
public class Game_Manager : MonoBehaviour
{
    public static int PlayerCurrency;
    /// <summary>
    /// Both scores start at 100 and ResetGame restores them to 100; reaching zero or below ends the
    /// match.
    /// </summary>
    public static int PlayerPoints = 100;
    public static int EnemyPoints = 100;

    /// <summary>
    /// CurrentWave is a zero-based index into AI_Units.Waves, so the last wave is Waves - 1 and the
    /// counter shows CurrentWave + 1, e.g. "1/2".
    /// </summary>
    public static int Waves = 2;
    public static int CurrentWave;

    /// <summary>
    /// True between waves; cleared by Space, joystick button 1 or NextRound.
    /// </summary>
    public static bool IsPause;
    public static bool PlayerWon;
    public static bool EnemyWon;

    /// <summary>
    /// Values 1 and 2 raise the unit price and the coin prize; any other value keeps the defaults
    /// of 9 and 6.
    /// </summary>
    public static int Difficulty;

    //Game UI
    public GameObject PlayerScore_Object;
    public GameObject EnemyScore_Object;
    public GameObject PlayerCurrency_Object;
    public GameObject CurrentWave_Object;
    public GameObject NextRound_Object;

    public GameObject PlayerWon_Object;
    public GameObject EnemyWon_Object;

    /// <summary>
    /// Toggled together by DisableGameUI and EnableGameUI.
    /// </summary>
    public GameObject[] AllUIElements;

    /// <summary>
    /// Loaded from the current AI_Units wave entry; when it is zero and no enemy units remain, the
    /// game runs at time scale 8.
    /// </summary>
    public static int EnemiesToSpawn;
    public static int Player_StaticAliveUnits;
    public static int Enemy_StaticAliveUnits;

    public static bool IsSpedUp;

    //Coins
    public int CoinPrize = 6;

    public static bool ControllerVibrating;
    /// <summary>
    /// Drained at half the scaled frame time, so a value of 1 lasts about two seconds at time scale
    /// 1.
    /// </summary>
    public static float VibrateTime;

    void Update()
    {
        if(ControllerVibrating == true)
        {
            if(VibrateTime > 0)
            {
                VibrateTime -= Time.deltaTime * 0.5f;
                GamePad.SetVibration(PlayerIndex.One, 0.5f, 0.5f);
            }
            else
            {
                VibrateTime = 0f;
                GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                // Clearing the flag means the zero vibration is sent only once.
                ControllerVibrating = false;
            }
        }

        if(Scenes_Manager.InMenu == false) //Ingame
        {
            //Win/Lose condition
            if(EnemyPoints <= 0)
            {
                // Clamped so the score text never shows a negative value; both checks run
                // independently, so both result flags can become true in the same frame.
                EnemyPoints = 0;
                PlayerWon = true;
            }
            
            if(PlayerPoints <= 0)
            {
                PlayerPoints = 0;
                EnemyWon = true;
            }
            
            
            // Used only to judge whether the player can still afford a unit, e.g. on difficulty 2
            // a currency of 12 is below 13, so the wave can end.
            int PriceForNewUnit = 9;
            

            if(Difficulty == 1)
            {
                PriceForNewUnit = 12;
            }
            if(Difficulty == 2)
            {
                PriceForNewUnit = 13;
            }

            // A wave ends when enemies remain, the player has no units and cannot buy one, and the
            // enemy still has points; then every enemy unit must also be Static.
            if(GameObject.FindGameObjectsWithTag("Enemy_Unit").Length > 0 && GameObject.FindGameObjectsWithTag("Player_Unit").Length <= 0 && PlayerCurrency < PriceForNewUnit && EnemyPoints > 0)
            {
                bool AllEnemyUnitsStatic = true;
                
                foreach(GameObject g in GameObject.FindGameObjectsWithTag("Enemy_Unit"))
                {
                    if(g.GetComponent<Unit>().Static == false)
                    {
                        AllEnemyUnitsStatic = false;
                    }
                }

                if(AllEnemyUnitsStatic == true)
                {
                    //check if end of level or new wave
                    if(CurrentWave != Waves - 1)
                    {
                        CurrentWave += 1;
                        // AI_Units.Waves must hold at least Waves entries for this index to be
                        // valid.
                        EnemiesToSpawn = GameObject.Find("Enviroment").GetComponent<AI_Units>().Waves[CurrentWave].Enemies;
                        IsPause = true;
                        IsSpedUp = false;

                        // Random.Range with ints excludes the maximum, so 81 to 99 (19 of 100
                        // values) gives a bonus of 75 to 124, otherwise 50 to 74.
                        if(Random.Range(0,100) > 80)
                        {
                            PlayerCurrency += Random.Range(75, 125);
                        }
                        else
                        {
                            PlayerCurrency += Random.Range(50, 75);
                        }
                        


                        //Destroy all projectiles
                        foreach(GameObject g in GameObject.FindGameObjectsWithTag("Projectile"))
                        {
                            Destroy(g);
                        }
                    }
                    else
                    {
                        IsPause = true;
                        // Being stuck on the last wave counts as a loss.
                        EnemyWon = true;
                        IsSpedUp = false;
                        foreach(GameObject g in GameObject.FindGameObjectsWithTag("Projectile"))
                        {
                            Destroy(g);
                        }
                    }
                }
            }
            
            if(PlayerWon == true) //Player won
            {
                DisableGameUI();
                PlayerWon_Object.SetActive(true);
                
                if(Difficulty == 1)
                {
                    // Difficulty 0 keeps the default prize of 6.
                    CoinPrize = 8;
                }
                if(Difficulty == 2)
                {
                    CoinPrize = 10;
                }
                
                GameObject.Find("InGame").transform.Find("Window_PlayerWon").Find("Coins").GetComponent<Text>().text = "COINS: " + CoinPrize;
                
                if(GetComponent<Player_Controller>().UseGamepad == true)
                {
                    // Focusing the Continue button lets a controller press it.
                    EventSystem.current.SetSelectedGameObject(GameObject.Find("InGame").transform.Find("Window_PlayerWon").Find("Continue").gameObject);
                }
            }
            else
            {
                PlayerWon_Object.SetActive(false);
            }
            
            if(EnemyWon == true) //Enemy won
            {
                DisableGameUI();
                EnemyWon_Object.SetActive(true);
            }
            else
            {
                EnemyWon_Object.SetActive(false);
            }

            PlayerScore_Object.GetComponent<Text>().text = PlayerPoints + "";
            EnemyScore_Object.GetComponent<Text>().text = EnemyPoints + "";
            PlayerCurrency_Object.GetComponent<Text>().text = PlayerCurrency + "";
            CurrentWave_Object.GetComponent<Text>().text = (CurrentWave+1) + "/" + Waves;

            //End Of Wave
            if(IsPause == true)
            {
                // The next-round prompt stays hidden while a result window is shown.
                if(PlayerWon == false && EnemyWon == false)
                {
                    NextRound_Object.SetActive(true);
                }
                
                // The same key that ends the pause toggles speed-up when not paused; since only
                // one branch runs per frame, a single release cannot do both.
                if(Input.GetKeyUp(KeyCode.Space) || (GetComponent<Player_Controller>().UseGamepad == true && Input.GetKeyUp(KeyCode.JoystickButton1)))
                {
                    IsPause = false;
                }
            }
            else
            {
                NextRound_Object.SetActive(false);

                if(GameObject.FindGameObjectsWithTag("Enemy_Unit").Length <= 0 && EnemiesToSpawn <= 0)
                {
                    // Fast-forwards while no enemy is left on the field and none remain to spawn.
                    Time.timeScale = 8f;
                }
                else
                {
                    if(IsSpedUp == true)
                    {
                        Time.timeScale = 3f;
                    }
                    else
                    {
                        Time.timeScale = 1f;
                    }

                    if(Input.GetKeyUp(KeyCode.Space) || (GetComponent<Player_Controller>().UseGamepad == true && Input.GetKeyUp(KeyCode.JoystickButton1)))
                    {
                        if(IsSpedUp == true)
                        {
                            IsSpedUp = false;
                        }
                        else
                        {
                            IsSpedUp = true;
                        }
                    }
                    
                }
            }

            if(Input.GetKeyUp(KeyCode.Escape))
            {
                // Progress is saved before the application quits.
                Player_Data.SaveData();
                Application.Quit();
            }

            // The object sits at height 25 in game and at the origin in the menu.
            transform.position = new Vector3(0,25,0);
        }
        else //In menu
        {
            DisableGameUI();
            transform.position = new Vector3(0,0,0);
        }
    }

    public void DisableGameUI()
    {
        for(int i = 0; i < AllUIElements.Length;i++)
        {
            AllUIElements[i].SetActive(false);
        }
    }

    public void EnableGameUI()
    {
        for(int i = 0; i < AllUIElements.Length;i++)
        {
            AllUIElements[i].SetActive(true);
        }
    }

    public void NextRound()
    {
        IsPause = false;
    }

    /// <summary>
    /// On a win, adds CoinPrize to the player's coins and raises the level by one; either way it
    /// returns to the menu and resets the match.
    /// </summary>
    public void Continue(bool won)
    {
        if(won == true)
        {
            Player_Stats.PlayerCoins += CoinPrize;
            Player_Stats.PlayerLevel++;
        }

        Scenes_Manager.InMenu = true;
        ResetGame();
    }

    
    
    /// <summary>
    /// ResetGame sets every entry to 1, so this array must be assigned before the first reset.
    /// </summary>
    public static int[] UnitLevels;
    
    
    /// <summary>
    /// Restores the static match state to its starting values, refreshes the menu and player UI,
    /// and destroys every tagged unit and projectile.
    /// </summary>
    private void ResetGame()
    {
        DisableGameUI();
        
        CurrentWave = 0;
        PlayerPoints = 100;
        EnemyPoints = 100;

        Player_StaticAliveUnits = 0;
        Enemy_StaticAliveUnits = 0;

        GetComponent<Scenes_Manager>().UpdateUI();
        
        GetComponent<Player_Controller>().UpdateUI();

        // Reloads the enemy count for the first wave, matching CurrentWave = 0.
        EnemiesToSpawn = GameObject.Find("Enviroment").GetComponent<AI_Units>().Waves[0].Enemies;
        
        Player_Controller.Units_Selected = 0;

        PlayerWon = false;
        EnemyWon = false;

        Player_Controller.CanGainCoins = true;
        Player_Controller.CanSpawnMech = true;
        // The mech counters restart, with 15 units needed toward the next mech.
        Player_Controller.UnitsToMech = 15;
        Player_Controller.CurrentUnitsToMech = 0;


        // All objects are collected first and then destroyed in separate loops.
        GameObject[] allUnits_Player = GameObject.FindGameObjectsWithTag("Player_Unit");
        GameObject[] allUnits_Enemy = GameObject.FindGameObjectsWithTag("Enemy_Unit");
            
        GameObject[] allProjectiles = GameObject.FindGameObjectsWithTag("Projectile");
        

        for(int i = 0; i < UnitLevels.Length; i++)
        {
            UnitLevels[i] = 1;
        }
        

        for (int i = 0; i < allUnits_Player.Length; i++)
        {
            Destroy(allUnits_Player[i]);
        }
        for (int i = 0; i < allUnits_Enemy.Length; i++)
        {
            Destroy(allUnits_Enemy[i]);
        }
        for (int i = 0; i < allProjectiles.Length; i++)
        {
            Destroy(allProjectiles[i]);
        }
    }
}
