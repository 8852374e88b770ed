/*
 * Teleport trigger for players. With gotolevel2 set it moves them to level2position and enables
 * their projectile; with gotoboss set it moves them to targetPosition.
 */
using UnityEngine;

public class ExitColliderScript : MonoBehaviour
{
    [SerializeField]
    private Vector3 targetPosition;
    [SerializeField]
    private Vector3 level2position;
    [SerializeField]
    private bool gotolevel2;
    [SerializeField]
    private bool gotoboss;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            if(gotolevel2)
            {
                col.gameObject.transform.position = level2position;
                col.gameObject.GetComponentInChildren<PlayerMovements>().EnableProjectile();
            }
            // With both flags set, the boss position wins because it is applied last.
            if(gotoboss)
            {
                col.gameObject.transform.position = targetPosition;
            }
        }
    }
}
