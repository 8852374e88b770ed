/*
 * Handles a hazard projectile's trigger hits. It stops colliding with Boss1 objects and passes
 * through a player who is dashing; any other player hit destroys the projectile and calls
 * PlayerDeath on that player's PlayerCombat.
 */
using Unity.Netcode;
using UnityEngine;

public class ProjectilesBehaviour : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    private void OnTriggerEnter2D(Collider2D col)
    {
        Debug.Log("Hit "+ col.gameObject.name);
        if (col.gameObject.CompareTag("Boss1"))
        {
            Physics2D.IgnoreCollision(col, GetComponent<Collider2D>(), true);
        }
        if (col.gameObject.CompareTag("Player"))
        {
            if (col.GetComponent<PlayerCombat>().script._isDashing)
            {
                // Ignoring the collision instead of destroying the projectile lets it keep flying
                // after passing through a dashing player.
                Physics2D.IgnoreCollision(col, GetComponent<Collider2D>(), true);
            }
            else
            {
                Destroy(gameObject);
                Debug.Log("Hit" + col.gameObject.name);
                col.GetComponent<PlayerCombat>().PlayerDeath();
            }
        }
    }
}
