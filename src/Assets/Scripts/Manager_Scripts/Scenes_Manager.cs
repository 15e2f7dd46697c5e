/*
 * Runs the main menu by showing and hiding groups of GameObjects for the difficulty buttons, the
 * upgrade panels and the settings elements, and by keeping their labels in step with Player_Stats.
 * Start loads saved data through Player_Data before the first UpdateUI, then hides every
 * sub-panel. Update shows or hides the whole menu each frame from the static InMenu flag, so
 * Play_Difficulty leaves the menu just by clearing that flag. Upgrades spend
 * Player_Stats.PlayerCoins at a cost of (level + 1) * 6, up to level 10. Choosing a difficulty
 * hands control to Game_Manager through its static fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class Scenes_Manager : MonoBehaviour
{
    /// <summary>
    /// Read every frame by Update; it starts true so the menu is visible on the first frame, and
    /// Play_Difficulty sets it to false.
    /// </summary>
    public static bool InMenu = true;

    /// <summary>
    /// Flipped by Sound_Toggle and shown as ON or OFF on the settings sound button by UpdateUI.
    /// </summary>
    public static bool SoundOn = true;
    

    /// <summary>
    /// Switched on or off as one group by EnableMenuUI and DisableMenuUI.
    /// </summary>
    public GameObject[] AllUIElements;
    
    /// <summary>
    /// Indexed 0 to 2 throughout, so it needs at least three entries; entry 0 receives gamepad
    /// focus in Play.
    /// </summary>
    public GameObject[] PlayButtons;
    /// <summary>
    /// Indexed 0 to 4 in the order attack damage, attack speed, attack range, unit HP, energy
    /// efficiency; each panel needs "Level/Text" and "Upgrade/Text" children for UpdateUI.
    /// </summary>
    public GameObject[] UpgradePanels;
    /// <summary>
    /// Entry 0 must hold a "Sound_Button" child with a "Text" child, which UpdateUI and Settings
    /// look up by name.
    /// </summary>
    public GameObject[] SettingsUIElements;
    
    

	void Start ()
    {
        // Loading first means the first UpdateUI shows the saved coins, level and upgrade levels.
        Player_Data.LoadData();
        // GameObject.Find only returns active objects, so "Menu" must be active when this runs or
        // the lookup fails.
        UpdateUI();

        //Start Button
        PlayButtons[0].SetActive(false);
        PlayButtons[1].SetActive(false);
        PlayButtons[2].SetActive(false);


        //Upgrades
        UpgradePanels[0].SetActive(false);
        UpgradePanels[1].SetActive(false);
        UpgradePanels[2].SetActive(false);
        UpgradePanels[3].SetActive(false);
        UpgradePanels[4].SetActive(false);

        //Settings
        for(int i = 0; i < SettingsUIElements.Length; i++)
        {
            SettingsUIElements[i].SetActive(false);
        }

        // Expects a Player_Controller on this same GameObject.
        if(GetComponent<Player_Controller>().UseGamepad == true)
        {
            // Gives gamepad navigation a starting button, because nothing is selected otherwise.
            EventSystem.current.SetSelectedGameObject(GameObject.Find("Menu").transform.Find("Play").gameObject, null);
        }
    }
	
	void Update ()
    {

        // The state is reapplied every frame, so while InMenu is true any AllUIElements entry
        // hidden elsewhere becomes active again on the next frame.
        if(InMenu == true)
        {
            EnableMenuUI();
        }
        else
        {
            DisableMenuUI();
        }
	}

    /// <summary>
    /// Also hides the difficulty buttons, which EnableMenuUI does not bring back, so on a later
    /// return to the menu they stay hidden until Play is pressed again.
    /// </summary>
    public void DisableMenuUI()
    {
        for(int i = 0; i < AllUIElements.Length;i++)
        {
            AllUIElements[i].SetActive(false);
        }

        //Disable Start buttons
        PlayButtons[0].SetActive(false);
        PlayButtons[1].SetActive(false);
        PlayButtons[2].SetActive(false);
    }

    public void EnableMenuUI()
    {
        for(int i = 0; i < AllUIElements.Length;i++)
        {
            AllUIElements[i].SetActive(true);
        }
    }
    
    /// <summary>
    /// Play, Laboratory and Settings each show one group and hide the other two, so only one
    /// sub-panel is open at a time.
    /// </summary>
    public void Play()
    {
        //Enable Start Buttons
        PlayButtons[0].SetActive(true);
        PlayButtons[1].SetActive(true);
        PlayButtons[2].SetActive(true);

        //Disable Upgrades
        UpgradePanels[0].SetActive(false);
        UpgradePanels[1].SetActive(false);
        UpgradePanels[2].SetActive(false);
        UpgradePanels[3].SetActive(false);
        UpgradePanels[4].SetActive(false);

        //Disable Settings
        for(int i = 0; i < SettingsUIElements.Length; i++)
        {
            SettingsUIElements[i].SetActive(false);
        }

        if(GetComponent<Player_Controller>().UseGamepad == true)
        {
            EventSystem.current.SetSelectedGameObject(PlayButtons[0]);
        }
    }

    public void Laboratory()
    {
        //Disable Start
        PlayButtons[0].SetActive(false);
        PlayButtons[1].SetActive(false);
        PlayButtons[2].SetActive(false);

        //Enable Upgrades
        UpgradePanels[0].SetActive(true);
        UpgradePanels[1].SetActive(true);
        UpgradePanels[2].SetActive(true);
        UpgradePanels[3].SetActive(true);
        UpgradePanels[4].SetActive(true);

        for(int i = 0; i < SettingsUIElements.Length; i++)
        {
            SettingsUIElements[i].SetActive(false);
        }

        if(GetComponent<Player_Controller>().UseGamepad == true)
        {
            EventSystem.current.SetSelectedGameObject(UpgradePanels[0].transform.Find("Upgrade").gameObject);
        }

        // Refreshes the labels so the costs match the current coins and levels.
        UpdateUI();
    }

    public void Settings()
    {
        //Disable Start
        PlayButtons[0].SetActive(false);
        PlayButtons[1].SetActive(false);
        PlayButtons[2].SetActive(false);

        //Disable Upgrades
        UpgradePanels[0].SetActive(false);
        UpgradePanels[1].SetActive(false);
        UpgradePanels[2].SetActive(false);
        UpgradePanels[3].SetActive(false);
        UpgradePanels[4].SetActive(false);

        //Enable Settings
        for(int i = 0; i < SettingsUIElements.Length; i++)
        {
            SettingsUIElements[i].SetActive(true);
        }

        if(GetComponent<Player_Controller>().UseGamepad == true)
        {
            EventSystem.current.SetSelectedGameObject(SettingsUIElements[0].transform.Find("Sound_Button").gameObject);
        }

        UpdateUI();
    }

    public void Exit()
    {
        // Saves before quitting so coins and upgrades bought since the last save are kept.
        Player_Data.SaveData();
        Application.Quit();
    }

    
    //Play Buttons
    public void Play_Difficulty(int d)
    {
        // d is expected to be 0, 1 or 2; any other value still starts the game but leaves
        // PlayerCurrency as it was.
        GetComponent<Game_Manager>().EnableGameUI();
        Game_Manager.Difficulty = d;
        InMenu = false;

        // The run begins paused.
        Game_Manager.IsPause = true;

        // For example, d = 2 (Hard) starts with 100 currency, against 150 on Easy.
        if(d == 0) //Easy
        {
            Game_Manager.PlayerCurrency = 150;
        }
        if(d == 1) //Normal
        {
            Game_Manager.PlayerCurrency = 125;
        }
        if(d == 2) //Hard
        {
            Game_Manager.PlayerCurrency = 100;
        }

        // Every unit level goes back to 1 at the start of each run.
        for(int i = 0; i < Game_Manager.UnitLevels.Length; i++)
        {
            Game_Manager.UnitLevels[i] = 1;
        }
     
        GetComponent<Player_Controller>().UpdateUI();
    }

    //Upgrades
    public void Upgrade_AttackDamage()
    {
        // The cost is (level + 1) * 6, so level 0 to 1 costs 6 and level 9 to 10 costs 60, for 330
        // coins to max one upgrade. At level 10, or without enough coins, nothing changes and the
        // labels are not refreshed.
        if(Player_Stats.AttackDamageUpgradeLevel < 10 && Player_Stats.PlayerCoins >= (Player_Stats.AttackDamageUpgradeLevel + 1) * 6)
        {
            // The coins are taken before the increment, so the price uses the old level.
            Player_Stats.PlayerCoins -= ((Player_Stats.AttackDamageUpgradeLevel + 1) * 6);
            Player_Stats.AttackDamageUpgradeLevel ++;
            
            UpdateUI();
        }
    }

    /// <summary>
    /// Same rule as Upgrade_AttackDamage, applied to the attack speed level.
    /// </summary>
    public void Upgrade_AttackSpeed()
    {
        if(Player_Stats.AttackSpeedUpgradeLevel < 10 && Player_Stats.PlayerCoins >= (Player_Stats.AttackSpeedUpgradeLevel + 1) * 6)
        {
            Player_Stats.PlayerCoins -= ((Player_Stats.AttackSpeedUpgradeLevel + 1) * 6);
            Player_Stats.AttackSpeedUpgradeLevel ++;
            
            UpdateUI();
        }
    }

    /// <summary>
    /// Same rule, applied to the attack range level.
    /// </summary>
    public void Upgrade_AttackRange()
    {
        if(Player_Stats.AttackRangeUpgradeLevel < 10 && Player_Stats.PlayerCoins >= (Player_Stats.AttackRangeUpgradeLevel + 1) * 6)
        {
            Player_Stats.PlayerCoins -= ((Player_Stats.AttackRangeUpgradeLevel + 1) * 6);
            Player_Stats.AttackRangeUpgradeLevel ++;
            
            UpdateUI();
        }
    }

    /// <summary>
    /// Same rule, applied to the unit HP level.
    /// </summary>
    public void Upgrade_UnitHP()
    {
        if(Player_Stats.UnitHPUpgradeLevel < 10 && Player_Stats.PlayerCoins >= (Player_Stats.UnitHPUpgradeLevel + 1) * 6)
        {
            Player_Stats.PlayerCoins -= ((Player_Stats.UnitHPUpgradeLevel + 1) * 6);
            Player_Stats.UnitHPUpgradeLevel ++;
            
            UpdateUI();
        }
    }

    /// <summary>
    /// Same rule, applied to the energy efficiency level.
    /// </summary>
    public void Upgrade_EnergyEfficiency()
    {
        if(Player_Stats.EnergyEfficiencyUpgradeLevel < 10 && Player_Stats.PlayerCoins >= (Player_Stats.EnergyEfficiencyUpgradeLevel + 1) * 6)
        {
            Player_Stats.PlayerCoins -= ((Player_Stats.EnergyEfficiencyUpgradeLevel + 1) * 6);
            Player_Stats.EnergyEfficiencyUpgradeLevel ++;
            
            UpdateUI();
        }
    }

    //Settings
    public void Sound_Toggle()
    {
        if(SoundOn == true)
        {
            SoundOn = false;
        }
        else
        {
            SoundOn = true;
        }

        // Refreshes the labels so the sound button shows the new ON or OFF state.
        UpdateUI();
    }

    //UI Updates
    public void UpdateUI()
    {
        // The Coins and Level labels are found by name under the active "Menu" object each time,
        // not cached.
        GameObject.Find("Menu").transform.Find("Coins").Find("Text").GetComponent<Text>().text = "COINS: " + Player_Stats.PlayerCoins;
        GameObject.Find("Menu").transform.Find("Level").Find("Text").GetComponent<Text>().text = "LEVEL " + Player_Stats.PlayerLevel;

        //Upgrades UI
        UpgradePanels[0].transform.Find("Level").Find("Text").GetComponent<Text>().text = Player_Stats.AttackDamageUpgradeLevel + "/10";
        UpgradePanels[1].transform.Find("Level").Find("Text").GetComponent<Text>().text = Player_Stats.AttackSpeedUpgradeLevel + "/10";
        UpgradePanels[2].transform.Find("Level").Find("Text").GetComponent<Text>().text = Player_Stats.AttackRangeUpgradeLevel + "/10";
        UpgradePanels[3].transform.Find("Level").Find("Text").GetComponent<Text>().text = Player_Stats.UnitHPUpgradeLevel + "/10";
        UpgradePanels[4].transform.Find("Level").Find("Text").GetComponent<Text>().text = Player_Stats.EnergyEfficiencyUpgradeLevel + "/10";

        // The button shows the price of the next level, for example level 3 gives "UPGRADE 24"; at
        // level 10 it shows "MAX", which matches the cap in the Upgrade methods.
        if(Player_Stats.AttackDamageUpgradeLevel < 10)
        {
            UpgradePanels[0].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "UPGRADE " + ((Player_Stats.AttackDamageUpgradeLevel + 1) * 6);
        }
        else
        {
            UpgradePanels[0].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "MAX";
        }
        if(Player_Stats.AttackSpeedUpgradeLevel < 10)
        {
            UpgradePanels[1].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "UPGRADE " + ((Player_Stats.AttackSpeedUpgradeLevel + 1) * 6);
        }
        else
        {
            UpgradePanels[1].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "MAX";
        }
         if(Player_Stats.AttackRangeUpgradeLevel < 10)
        {
            UpgradePanels[2].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "UPGRADE " + ((Player_Stats.AttackRangeUpgradeLevel + 1) * 6);
        }
        else
        {
            UpgradePanels[2].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "MAX";
        }
        if(Player_Stats.UnitHPUpgradeLevel < 10)
        {
            UpgradePanels[3].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "UPGRADE " + ((Player_Stats.UnitHPUpgradeLevel + 1) * 6);
        }
        else
        {
            UpgradePanels[3].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "MAX";
        }
        if(Player_Stats.EnergyEfficiencyUpgradeLevel < 10)
        {
            UpgradePanels[4].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "UPGRADE " + ((Player_Stats.EnergyEfficiencyUpgradeLevel + 1) * 6);
        }
        else
        {
            UpgradePanels[4].transform.Find("Upgrade").Find("Text").GetComponent<Text>().text = "MAX";
        }



        //Settings UI
        if(SoundOn == true)
        {
            SettingsUIElements[0].transform.Find("Sound_Button").Find("Text").GetComponent<Text>().text = "ON";
        }
        else
        {
            SettingsUIElements[0].transform.Find("Sound_Button").Find("Text").GetComponent<Text>().text = "OFF";
        }
    }

    public void ResetProgress()
    {
        // DeleteAll removes every PlayerPrefs key for the application, not only the keys
        // Player_Data writes.
        PlayerPrefs.DeleteAll();
        // Reloads Player_Stats from the emptied PlayerPrefs before the labels are redrawn.
        Player_Data.LoadData();
        UpdateUI();
    }
}
