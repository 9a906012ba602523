using UnityEngine;

//Represents the sounds produced by player and Medusa that can hurt enemies/player.
public class SoundBlast : MonoBehaviour {
    
    private bool medusaHit;
    private bool playerHit;
    
    [SerializeField]
    private float strength = 30;
    [SerializeField]
    private Type type = Type.Minor;
    
    public enum Type {
        Major, Minor, Stone, Medusa, Menu
    }
    
    void Update()
    {
        //This class applies damage/stun on overlap with the appropriate object, so that just in case an item is too quick, it can still hit it.
        if (type == Type.Medusa)
        {
            if (!playerHit && Vector3.Distance(transform.position, Player.instance.transform.position) < transform.localScale.x / 2)
            {
                Player.instance.TakeDamage(25);
                playerHit = true;
            }
        }
        else if (type != Type.Menu && !medusaHit)
        {
            foreach (var gorgon in Gorgon.all)
            {
                if (Vector3.Distance(transform.position, gorgon.transform.position) < transform.localScale.x / 2)
                {
                    gorgon.OnInterceptedSound(strength);
                    medusaHit = true;
                    break;
                }
            }
        }
    }
}
