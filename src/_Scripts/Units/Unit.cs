/*
 * Drives one battlefield unit on either the player's side or the enemy side. Start rolls a
 * difficulty tier, scales stats from upgrade levels or tier, spawns a floating health-bar cube and
 * shrinks the unit so that Update can grow it in. Each frame Update moves the unit along x
 * (sidestepping in z around allies ahead), searches by tag for foes in range, then fires
 * Projectile_Basic cubes or lunges for melee, while supports pay currency on a timer instead.
 * Melee damage lands in OnTriggerEnter during a lunge, and other units write CurrentHP,
 * inDamagedAnimation and beenHitOnce on their targets.
 */
using UnityEngine;

public class Unit : MonoBehaviour {

    public bool PlayerUnit;
    public bool Static;
    public bool Mech;

    public int ID;
    public string Name;
    [Header("Basic Attributes")]
    public int HP;
    public float MovementSpeed;
    public float AttackSpeed;
    public float AttackRange;  
    public int MeleeDamage;

    [Header("Projectile Attributes")]
    public bool ProjectileType;
    public int ProjectileDamage;
    public int ProjectileSpeed;
    public int ProjectileKnockback;

    [Header("Support Attributes")]
    public bool SupportType;
    public bool SupportOverTime;
    public bool SupportAreaBuff;
    public float SupportOverTimeAmount;
    public float SupportAreaBuffAmount;
    public int SupportCurrency;

    [Header("Other Attributes")]
    public int TowerDamage;
    public int PlacementPrice;

    [Header("Others")]
    public float MaxPosition;
    public float SpawnOffset;

    [System.NonSerialized]
    public float CurrentHP;
    [System.NonSerialized]
    public GameObject Target;
    [System.NonSerialized]
    public bool inFight;
    [System.NonSerialized]
    public bool inAttackAnimation;
    [System.NonSerialized]
    public bool endingAttackAnimation;
    [System.NonSerialized]
    public bool enemyInRange;
    [System.NonSerialized]
    public bool inDamagedAnimation;
    [System.NonSerialized]
    public bool reverseAnimation;
    [System.NonSerialized]
    public bool finishedSetupAnimation;
    [System.NonSerialized]
    public bool beenHitOnce;

    /// <summary>
    /// Where a melee lunge began; after contact the unit eases back here.
    /// </summary>
    private Vector3 positionBeforeAnimation;
    private Vector3 targetPosition;
    private Vector3 targetScale;

    /// <summary>
    /// Countdown to the next attack, or for supports to the next payout; reloaded from AttackSpeed
    /// or SupportOverTimeAmount.
    /// </summary>
    private float attackTimer;

    [System.NonSerialized]
    public int DifficultyLevel = 1;
    [System.NonSerialized]
    public bool isReady = true;

    /// <summary>
    /// Sidestep direction in z (-1, 0 or 1), recomputed each frame from the raycasts.
    /// </summary>
    private float zmovement;

    private RaycastHit hit;

    [System.NonSerialized]
    public GameObject HealthBar;
    public GameObject Halo;
    public Material ProjectileMaterial;

    [System.NonSerialized]
    public Vector3 initialScale;

    /// <summary>
    /// Runs once before the first Update, so every stat change here is in place before movement,
    /// searching or attacking begins.
    /// </summary>
    void Start()
    {
        //Difficulty Rarity
        if (Random.Range(0, 100) > 99 - Player_Stats.PlayerLevel * 10)
        {
            // Random.Range(0, 100) gives 0 to 99, so each roll passes with chance PlayerLevel * 10
            // percent (10% at level 1, never at level 0, always at level 10); each tier needs all
            // earlier rolls, so at level 2 tier 4 has 0.2^3 = 0.8% chance.
            DifficultyLevel = 2;
            if(Random.Range(0, 100) > 99 - Player_Stats.PlayerLevel * 10)
            {
                DifficultyLevel = 3;
                if (Random.Range(0, 100) > 99 - Player_Stats.PlayerLevel * 10)
                {
                    DifficultyLevel = 4;
                }
            }
        }

        //Set Stats
        if (PlayerUnit)
        {
            // Gains are per upgrade level plus per unit level above 1; UnitHPUpgradeLevel 2 with
            // UnitLevels[ID] 3 adds 20 + 20 = 40 HP.
            HP += 10  * Player_Stats.UnitHPUpgradeLevel + (Game_Manager.UnitLevels[ID] - 1) * 10;
            if (!SupportType)
            {
                MeleeDamage += 5 * Player_Stats.AttackDamageUpgradeLevel + (Game_Manager.UnitLevels[ID] - 1) * 5;
                ProjectileDamage += 5 * Player_Stats.AttackDamageUpgradeLevel + (Game_Manager.UnitLevels[ID] - 1) * 5;
                AttackSpeed += 0.2f * Player_Stats.AttackSpeedUpgradeLevel + (Game_Manager.UnitLevels[ID] - 1) * 0.2f;
                AttackRange += 0.3f * Player_Stats.AttackRangeUpgradeLevel + (Game_Manager.UnitLevels[ID] - 1) * 0.3f;
                // Non-support player units hide the halo; supports keep it as the ring that the
                // payout timer widens.
                Halo.GetComponent<Renderer>().enabled = false;
            }else
            {
                if(SupportCurrency > 0)
                {
                    // Only supports that already produce currency gain one more per unit level
                    // above 1.
                    SupportCurrency += Game_Manager.UnitLevels[ID] - 1;
                }
            }
        }else
        {            
            if (!SupportType)
            {
                // Each tier above 1 adds half the base value, truncated by the int cast; base HP
                // 25 at tier 3 gains 2 * 12 = 24, giving 49.
                HP += (DifficultyLevel - 1) * (int)(HP / 2f);
                MeleeDamage += (DifficultyLevel - 1) * (int)(MeleeDamage / 2f);
                MovementSpeed += (DifficultyLevel - 1) * 0.25f;
                ProjectileDamage += (DifficultyLevel - 1) * (int)(ProjectileDamage / 2f);
                AttackSpeed += (DifficultyLevel - 1) * 0.3f;
                AttackRange += (DifficultyLevel - 1) * 0.4f;
            }
            GetComponent<Renderer>().material.color = new Color(0, 0.25f, 1);
            // Applied when an enemy crosses the field edge, where it is subtracted from
            // PlayerPoints.
            TowerDamage *= 5;
        }
        if (!PlayerUnit)
        {
            // Enemy halo color marks the tier (red, blue, green, yellow) and is fainter for
            // supports.
            float haloAlpha = 0.7f;
            if (SupportType)
            {
                haloAlpha = 0.2f;
            }
            if (DifficultyLevel == 1)
            {
                Halo.GetComponent<Renderer>().material.color = new Color(Color.red.r, Color.red.g, Color.red.b, haloAlpha);
            }
            if (DifficultyLevel == 2)
            {
                Halo.GetComponent<Renderer>().material.color = new Color(Color.blue.r, Color.blue.g, Color.blue.b, haloAlpha);
            }
            if (DifficultyLevel == 3)
            {
                Halo.GetComponent<Renderer>().material.color = new Color(Color.green.r, Color.green.g, Color.green.b, haloAlpha);
            }
            if (DifficultyLevel == 4)
            {
                Halo.GetComponent<Renderer>().material.color = new Color(Color.yellow.r, Color.yellow.g, Color.yellow.b, haloAlpha);
            }
        }
        else
        {
            Halo.GetComponent<Renderer>().material.color = new Color(Color.black.r, Color.black.g, Color.black.b, 0.15f);
            Halo.transform.localScale = new Vector3(1, 0.15f, 1);
        }

        CurrentHP = HP;
        // The first attack comes sooner than later ones: a third of AttackSpeed jittered by up to
        // 1, so AttackSpeed 3 gives a timer from 0.67 to 1.33.
        attackTimer = (AttackSpeed + Random.Range(-1f, 1f))/ 3f;
        if (MaxPosition != 0)
        {
            if (PlayerUnit)
            {
                // Jittered by up to 0.35 either way, then negated, so a configured 10 becomes
                // about -10 for player units, which walk toward +x.
                MaxPosition += Random.Range(-0.35f, 0.35f);
                MaxPosition *= -1;
            }else
            {
                MaxPosition += Random.Range(-0.35f, 0.35f);
            }
        }

       
        // The bar is a separate cube, not a child, so Update must move and size it every frame and
        // the death branch destroys it separately.
        HealthBar = GameObject.CreatePrimitive(PrimitiveType.Cube);
        HealthBar.transform.localScale = new Vector3(transform.localScale.x + 0.3f, 0.3f, 0.4f);
        HealthBar.name = "HealthBar";
        HealthBar.GetComponent<Renderer>().material = ProjectileMaterial;
        HealthBar.GetComponent<Renderer>().material.color = Color.green;
        HealthBar.GetComponent<Renderer>().enabled = false;

        initialScale = transform.localScale;

        // Starts tiny; Update's setup animation grows it back to initialScale.
        transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);

        if (SupportType)
        {
            // Supports get a jittered payout interval, and their first payout waits one full
            // interval.
            SupportOverTimeAmount += Random.Range(-1f, 1f);
            attackTimer = SupportOverTimeAmount;
        }
    }

	void Update () {
        HealthBar.transform.position = transform.position + new Vector3(0, 0.5f, transform.localScale.z / 2 + 0.5f);
        // Width is the unit width plus 0.25, scaled by CurrentHP / HP; width 1 at half health
        // gives 1.25 * 0.5 = 0.625.
        HealthBar.transform.localScale = new Vector3((transform.localScale.x + 0.25f) / HP * CurrentHP, 0.3f, 0.3f);

        if (!finishedSetupAnimation)
        {
            if(transform.localScale.x < initialScale.x + 0.2f)
            {
                // The lerp aims 0.21 past initialScale but stops once past 0.2, since a lerp never
                // quite reaches its goal, then snaps to initialScale, giving a small overshoot
                // pop.
                transform.localScale = Vector3.Lerp(transform.localScale, initialScale + new Vector3(0.21f, 0.21f, 0.21f), Time.deltaTime * 18f);
            }else
            {
                finishedSetupAnimation = true;
                transform.localScale = initialScale;
            }                
        }

        if (Game_Manager.IsPause)
        {
            // Pausing clears the hit flag, so units outside a fight hide their bars.
            beenHitOnce=false;
        }
        if (!inFight)
        {
            if (!beenHitOnce)
            {
                HealthBar.GetComponent<Renderer>().enabled = false;
            }
            else
            {
                HealthBar.GetComponent<Renderer>().enabled = true;
            }
            Vector3 moveDir = Vector3.left;
            string friendTag = "Enemy_Unit";
            if (PlayerUnit)
            {
                moveDir = Vector3.right;
                friendTag = "Player_Unit";
            }

            // Three 2.5-long rays toward moveDir, from the -z edge, the +z edge and the center;
            // only the first that hits anything is examined, and an ally there sets the sidestep:
            // +z for the -z ray, -z for the other two.
            zmovement = 0;
            //Check in front of you
            if (Physics.Raycast(transform.position - new Vector3(0, 0, transform.localScale.z / 2 + 0.2f), moveDir, out hit, 2.5f))
            {
                if (hit.collider.tag == friendTag)
                    zmovement = 1;

            }
            else if (Physics.Raycast(transform.position + new Vector3(0, 0, transform.localScale.z / 2 + 0.2f), moveDir, out hit, 2.5f))
            {
                if (hit.collider.tag == friendTag)
                    zmovement = -1;                
            }
            else if (Physics.Raycast(transform.position, moveDir, out hit, 2.5f))//Check right next to you
            {
                if (hit.collider.tag == friendTag)
                {
                    zmovement = -1;
                }                
            }
            if (!Game_Manager.IsPause)
            {
                if (MaxPosition != 0)
                {
                    if (PlayerUnit)
                    {
                        if (transform.position.x < MaxPosition)
                        {
                            // Sideways speed is MovementSpeed / 0.8, that is 1.25 times forward
                            // speed.
                            transform.position += new Vector3(MovementSpeed * Time.deltaTime, 0, zmovement * MovementSpeed / 0.8f * Time.deltaTime);
                            isReady = false;
                        }
                        else
                        {
                            isReady = true;
                        }
                    }else
                    {
                        if (transform.position.x > MaxPosition)
                        {
                            transform.position += new Vector3(-MovementSpeed * Time.deltaTime, 0, zmovement * MovementSpeed / 0.8f * Time.deltaTime);
                            isReady = false;
                        }
                        else
                        {
                            isReady = true;
                        }
                    }
                }else
                {
                    if (PlayerUnit)
                    {
                        transform.position += new Vector3(MovementSpeed * Time.deltaTime, 0, zmovement * MovementSpeed / 0.8f * Time.deltaTime);
                    }
                    else
                    {
                        transform.position += new Vector3(-MovementSpeed * Time.deltaTime, 0, zmovement * MovementSpeed / 0.8f * Time.deltaTime);
                    }
                }
            }
            // Clears any rotation left by LookAt during a fight.
            transform.eulerAngles = Vector3.zero;
        }
        else
        {
            HealthBar.GetComponent<Renderer>().enabled = true;
            if (!inAttackAnimation && !Static)
            {
                // Faces the target except mid-lunge and for static units.
                transform.LookAt(targetPosition);
            }
            
        }
        // Supports and Mechs skip searching and attacking and go to the payout branch below.
        if (!SupportType && !Mech)
        {
            if (!inFight && isReady)
            {
                enemyInRange = false;
                GameObject[] g;
                if (PlayerUnit)
                {
                    g = GameObject.FindGameObjectsWithTag("Enemy_Unit");
                }
                else
                {
                    g = GameObject.FindGameObjectsWithTag("Player_Unit");
                }
                // Any foe within AttackRange plus half its x scale qualifies; the loop keeps the
                // last match, not the nearest, and snapshots its position and scale and this
                // unit's position.
                foreach (GameObject go in g)
                {
                    if (Vector3.Distance(transform.position, go.transform.position) < AttackRange + go.transform.localScale.x / 2f)
                    {
                        enemyInRange = true;
                        inFight = true;
                        Target = go.gameObject;
                        targetPosition = Target.transform.position;
                        targetScale = Target.transform.localScale;
                        positionBeforeAnimation = transform.position;
                    }
                }
            }
            // enemyInRange is only refreshed while out of a fight and ready, so during a fight the
            // earlier true keeps the fight going until Target is cleared.
            if (!enemyInRange)
            {
                inFight = false;
                Target = null;
            }
            //Unit Attack
            if (inFight)
            {
                if (attackTimer <= 0)
                {
                    //Attack
                    inAttackAnimation = true;
                    // Projectile units spawn a trigger cube whose Projectile_Basic carries target,
                    // side, damage and speed; melee units only set inAttackAnimation and deal
                    // damage on trigger contact.
                    if (ProjectileType)
                    {
                        GameObject OB_Projectile = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        OB_Projectile.transform.position = transform.position;
                        OB_Projectile.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
                        OB_Projectile.GetComponent<Renderer>().material = ProjectileMaterial;
                        if (PlayerUnit)
                        {
                            OB_Projectile.GetComponent<Renderer>().material.color = Color.green;
                        }
                        else
                        {
                            OB_Projectile.GetComponent<Renderer>().material.color = Color.red;
                        }
                        OB_Projectile.GetComponent<Collider>().isTrigger = true;
                        OB_Projectile.tag = "Projectile";

                        Projectile_Basic PB = OB_Projectile.AddComponent<Projectile_Basic>();

                        PB.Target = Target;
                        PB.PlayerProjectile = PlayerUnit;
                        PB.Damage = ProjectileDamage;
                        PB.Speed = ProjectileSpeed;
                    }                    
                    // The countdown runs at twice real time, so AttackSpeed 2 gives about one
                    // attack per second, jittered by up to 0.25 s.
                    attackTimer = AttackSpeed + Random.Range(-0.5f, 0.5f);
                }else
                {                    
                    attackTimer -= Time.deltaTime * 2;
                }
            }
            // Unity compares destroyed objects equal to null, so a killed target ends the fight
            // here as well as one that left range.
            if (Target == null)
            {                
                inFight = false;
                inAttackAnimation = false;
                endingAttackAnimation = false;
            }else
            {
                targetPosition = Target.transform.position;
                //Check if Target is not in Range
                if (Vector3.Distance(transform.position, Target.transform.position) > AttackRange + Target.transform.localScale.x / 2f)
                {
                    Target = null;
                }
            }

            //Melee Attack Animation
            if (!ProjectileType)
            {
                if (inAttackAnimation && Target)
                {
                    // Lunges toward a point half the target's x and y scale short in -x and -z
                    // until within half its width plus 0.25; damage lands in OnTriggerEnter only
                    // while inAttackAnimation is still set, then the unit returns.
                    if(Vector3.Distance(transform.position, targetPosition) > targetScale.x/2 + 0.25f)
                    {
                        if (!endingAttackAnimation)
                        {
                            transform.position = Vector3.Lerp(transform.position, targetPosition - new Vector3(targetScale.x/2, 0, targetScale.y / 2), Time.deltaTime * 8.0f);
                        }                        
                    }else
                    {
                        inAttackAnimation = false;
                        endingAttackAnimation = true;
                    }                    
                }
                if (endingAttackAnimation)
                {
                    // Eases back until within 0.1, then stores the current spot as the next lunge
                    // origin.
                    if (Vector3.Distance(transform.position, positionBeforeAnimation) > 0.1f)
                    {
                        transform.position = Vector3.Lerp(transform.position, positionBeforeAnimation, Time.deltaTime * 7.0f);
                    }else
                    {
                        endingAttackAnimation = false;
                        positionBeforeAnimation = transform.position;
                    }
                }
            }
        }        
        else
        {
            //Support Over time
            if (SupportOverTime)
            {                
                // Each interval, currency supports add SupportCurrency to PlayerCurrency and
                // refresh the UI; the halo widens 0.1 per second while waiting and resets on
                // payout, and pausing restarts the interval.
                if (!Game_Manager.IsPause)
                {
                    if (attackTimer <= 0)
                    {
                        if (SupportCurrency > 0)
                        {
                            Game_Manager.PlayerCurrency += SupportCurrency;
                            Camera.main.GetComponent<Player_Controller>().UpdateUI();
                        }
                        Halo.transform.localScale = new Vector3(1, 0.15f, 1);
                        attackTimer = SupportOverTimeAmount;
                    }
                    else
                    {
                        Halo.transform.localScale += new Vector3(Time.deltaTime * 0.1f, 0, Time.deltaTime * 0.1f);
                        attackTimer -= Time.deltaTime;
                    }
                }else
                {
                    attackTimer = SupportOverTimeAmount;
                    Halo.transform.localScale = new Vector3(1, 0.15f, 1);
                }
            }
        }
        // Crossing x = ±34 kills the unit and subtracts TowerDamage from the opposing side's
        // points; enemy crossings also set controller vibration with VibrateTime 0.5.
        if (transform.position.x < -34 || transform.position.x > 34)
        {
            CurrentHP = 0;
            if (PlayerUnit)
            {
                Game_Manager.EnemyPoints -= TowerDamage;
            }else
            {
                Game_Manager.PlayerPoints -= TowerDamage;
                Game_Manager.ControllerVibrating = true;
                Game_Manager.VibrateTime = 0.5f;
            }
        }


        if (inDamagedAnimation)
        {
            if (!reverseAnimation)
            {
                // Same overshoot technique as the setup pop: grow toward initialScale plus 0.31
                // until past 0.3, then shrink.
                if (transform.localScale.x < initialScale.x + 0.3f)
                {
                    transform.localScale = Vector3.Lerp(transform.localScale, initialScale + new Vector3(0.31f, 0.31f, 0.31f), Time.deltaTime * 14.0f);
                }
                else
                {
                    reverseAnimation = true;
                }
            }
            else
            {
                if (transform.localScale.x > initialScale.x)
                {
                    // Aims 0.01 below initialScale so the lerp can pass it and end the animation.
                    transform.localScale = Vector3.Lerp(transform.localScale, initialScale - new Vector3(0.01f, 0.01f, 0.01f), Time.deltaTime * 14.0f);
                }
                else
                {
                    transform.localScale = initialScale;
                    inDamagedAnimation = false;
                    reverseAnimation = false;
                }
            }            
        }
        

        if (CurrentHP <= 0)
        {
            // Killed enemies pay 1.25 times PlacementPrice, truncated, only if CanGainCoins and
            // they died at x above -16.5; a price of 10 pays 12.
            if (Player_Controller.CanGainCoins && !PlayerUnit)
            {
                if (transform.position.x > -16.5f)
                {
                    Game_Manager.PlayerCurrency += (int)(PlacementPrice*1.25f);
                }
            }

            if (Static)
            {
                if (PlayerUnit)
                {
                    Game_Manager.Player_StaticAliveUnits--;
                }else
                {
                    Game_Manager.Enemy_StaticAliveUnits--;
                }
            }

            // The bar is not a child, so it is destroyed with the unit here.
            Destroy(HealthBar);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Raises stats on a live unit from the current UnitLevels[ID]: HP gains 10 per level while
    /// other stats gain per level above 1, so level 3 adds 30 HP, 10 damage, 0.4 attack speed and
    /// 0.4 range.
    /// </summary>
    public void InGameUpgrade()
    {
        HP += Game_Manager.UnitLevels[ID] * 10;
        if (!SupportType)
        {
            MeleeDamage += (Game_Manager.UnitLevels[ID] - 1) * 5;
            ProjectileDamage += (Game_Manager.UnitLevels[ID] - 1) * 5;
            AttackSpeed += (Game_Manager.UnitLevels[ID] - 1) * 0.2f;
            AttackRange += (Game_Manager.UnitLevels[ID] - 1) * 0.2f;
        }
        else
        {
            if (SupportCurrency > 0)
            {
                SupportCurrency += 1;
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        string enemyTag = "Enemy_Unit";
        if (!PlayerUnit)
        {
            enemyTag = "Player_Unit";
        }

        // Damage goes to Target, not necessarily the foe touched: any foe collider met during a
        // lunge hurts Target, and the touched unit's scale is reset.
        if (inFight && col.gameObject.tag == enemyTag && Target != null && inAttackAnimation)
        {
            Target.GetComponent<Unit>().CurrentHP -= MeleeDamage;
            Target.GetComponent<Unit>().inDamagedAnimation = true;
            Target.GetComponent<Unit>().beenHitOnce = true;
            col.transform.localScale = col.GetComponent<Unit>().initialScale;
        }
        
        // A Mech sets CurrentHP to 0 on any touching foe, whatever its fight state.
        if (Mech)
        {
            if (col.gameObject.tag == enemyTag)
            {
                col.gameObject.GetComponent<Unit>().CurrentHP = 0;
            }
        }
    }
}
