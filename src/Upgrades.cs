/*
 * Turns this object into an upgrade pickup. Its collider is set to a trigger, and when a
 * Player-tagged collider enters, that player's PlayerMovements entry for this upgradeType is set
 * to true and the pickup destroys itself.
 */
using Unity.Netcode;
using UnityEngine;



public enum UpgradeType
{
    DashAttack,
    Projectile,
    DoubleJump,
    Uppercut,
    ManaRegen,
    ManaMax
}

public class Upgrade : MonoBehaviour
{
    private GameObject self;
    private Collider2D collider;
    [SerializeField] private UpgradeType upgradeType;
    private GameObject player;
    private PlayerMovements playerMovements;

    private void Awake()
    {
        collider = GetComponent<Collider2D>();
        // Forcing a trigger means the pickup does not block movement and OnTriggerEnter2D is
        // raised on contact.
        collider.isTrigger = true;
        player = GameObject.FindWithTag("Player");
        if (player != null)
        {
            playerMovements = player.GetComponent<PlayerMovements>();
        }
    }

    void OnTriggerEnter2D(Collider2D upgrade)
    {
        if (upgrade.CompareTag("Player"))
        {
            // The upgrade goes to whichever player touched the pickup, not to the player looked up
            // in Awake.
            upgrade.GetComponent<PlayerMovements>().Upgrades[upgradeType] = true;
            Destroy(gameObject);
        }
    }
}
