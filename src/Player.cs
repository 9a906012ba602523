using UnityEngine;

public class Player : MonoBehaviour {

    public static Player instance;
    GameObject sword;
    GameObject shield;
    AttackBox attackBox;

    bool _hasSword;//Whether the player's scholarly sword is unlocked.
    public bool hasSword {
        get
        {
            return _hasSword;
        }

        set
        {
            _hasSword = value;
            sword.gameObject.SetActive(true);//The sword model is shown.
            HUD.instance.SetSword(value);//Sets the values in the HUD.
        }
    }
     
    bool _hasShield;//Whether the player's shield is unlocked.
    public bool hasShield {
        get
        {
            return _hasShield;
        }

        set
        {
            _hasShield = value;

            HUD.instance.SetShield(value);//Sets the values in the HUD.
        }
    }

    int _coins; //Amount of coins
    public int coins
    {
        get
        {
            return _coins;
        }

        set
        {
            _coins = value;

            HUD.instance.SetCoinCount(value);//Sets the current amount in the HUD.
        }
    }

    public int killCount;//Total Number of Gorgons slain, for end-game display.

    float attackTimer;

    float _time;//Amount of time played, for end-game display.
    public float time
    {
        get
        {
            return _time;
        }
    }

    float clapThreshold = 1;//Amount of time between claps
    float lastClapTimer = 10;

    [SerializeField]
    int maxHealth = 100;//Amount of health the player has

    //Variables
    int curHealth = 100;//Amount of health the player has left

    [SerializeField]
    float attackSpeed = 1;//Time it takes for the player to swing the sword.

    void Awake()
    {
        instance = this;
        sword = transform.FindChild("Sword").gameObject;
        shield = transform.FindChild("Shield").gameObject;
        attackBox = sword.GetComponent<AttackBox>();

        curHealth = maxHealth;//sets the players health to full
    }

    void Update()
    {
        _time += Time.deltaTime;//increments time as time passes
    }

    void LateUpdate()
    {
        lastClapTimer += Time.deltaTime;//increments clap timer as time passes
        //Claps
        if(lastClapTimer > clapThreshold)
        {
            if(Input.GetKeyDown("e"))
            {
                StartCoroutine(SoundBlastGenerator.instance.PerformClap(transform.position, SoundBlast.Type.Minor));//Minor clap produced with "e"
                lastClapTimer = 0;
            }
            else if (Input.GetKeyDown("q"))
            {
                StartCoroutine(SoundBlastGenerator.instance.PerformMajorClap(transform.position));//Major clap produced with "q"
                lastClapTimer = 0;
            }
        }
        //Shield
        if (hasShield && Input.GetMouseButtonDown(1)) //If player has shield and presses right click "RMB"
        {
            shield.SetActive(true);//The Shield appears on the player's arm
            sword.SetActive(false);//The Scholar's Sword model becomes inactive as it is replaced by the Shield model
        }
        else if (hasSword && Input.GetMouseButtonDown(0) && attackTimer <= 0)//If they have the sword and left click while not attacking
        {
            StartCoroutine(attackBox.Attack());//Sword is swung
            attackTimer = attackSpeed;//AttackTimer is positive, player cant attack until it is 0
        }

        if (hasShield && Input.GetMouseButtonUp(1))//If player has shield and releases right click
        {
            shield.gameObject.SetActive(false);//shield disappears
            if (hasSword)
            {
                sword.SetActive(true);//Sword model reappears if they have it
            }
        }
        //The attackTimer is lowered by the amount of time that passes
        if (attackTimer > 0)
            attackTimer -= Time.deltaTime;
    }

    //takeDamage is called when the player is hit
	public void TakeDamage(int dam)
    {
        if (hasShield && Input.GetMouseButton(1)) //If the player has a shield and right click is being held
            return; //player takes no damage
        curHealth -= dam;//The player's total health is reduced by the value of the attack
        HUD.instance.UpdateHealth(curHealth);//HUD reflects change

        if(curHealth <= 0)
        {
            Die();//if hp is 0, player is dead
        }
    }
    //Player has died
    public void Die()
    {
        PauseMenu.instance.GameOver(false);//Mostly Placeholder for a more robust player death animation
    }
}
