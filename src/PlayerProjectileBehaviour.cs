/*
 * Applies damage when a player projectile's trigger touches something: 20 to objects tagged Enemy
 * and 2 to objects tagged Boss1.
 */
using UnityEngine;

public class PlayerProjectileBehaviour : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Enemy"))
        {
            col.GetComponent<Enemy>().TakeDmg(20);
        }
        if (col.CompareTag("Boss1"))
        {
            col.GetComponent<BossScripts>().TakeDmg(2);
        }
    }
}
