/*
 * Handles a networked player's melee swing, projectile, death and combat sounds. Update reads
 * attack input for the owning client only, outside the cooldown, and just sets the Attack trigger;
 * PlaySwordSwing does the hit test, damage and mana gain on the shared PlayerMovements script.
 * PlayerDeath and the freeze helpers change that script's rigidbody and input state.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Unity.Netcode;

public class PlayerCombat : NetworkBehaviour
{
    // Input

    public PlayerMovements script;

    [FormerlySerializedAs("_animator")]
    // References
    public Animator animator;

    [FormerlySerializedAs("_attackpoint")]
    public Transform attackpoint;

    
    public LayerMask enemyLayers;

    // Fonctionnalité temporaire du range de l'attaque simple

    private float _attackRange = 1f;

    // Attacking

    private float _attackRate = 2.5f;
    /// <summary>
    /// Time after which the next attack press counts; with _attackRate 2.5 the gap is 1 / 2.5 = 0.4
    /// seconds.
    /// </summary>
    private float _nextAttackTime = 0f;

    // Hit sound 

    [FormerlySerializedAs("audioSource")][SerializeField] [FormerlySerializedAs("_audioSource")]private AudioSource combatSource;
    public AudioClip swordSwing;
    public AudioClip playerProjectile;
    public AudioClip playerDeath;

    [SerializeField][FormerlySerializedAs("_projectilePrefab")] private GameObject projectilePrefab;
    private PlayerActionsControls _playerActionsControls;

    [SerializeField] private BoxCollider2D playercollider;

    private void Awake()
    {
        // Created in Awake so it already exists when OnEnable calls Enable on it.
        _playerActionsControls = new PlayerActionsControls();
    }

    private void OnEnable()
    {
        _playerActionsControls.Enable();
    }

    private void OnDisable()
    {
        _playerActionsControls.Disable();
    }

    void Update()
    {
        if (Time.time >= _nextAttackTime)
        {
            // Non-owner instances return here, so they never attack or move _nextAttackTime.
            if (!IsOwner) return;
        
            if (script._canReceiveInputs) {
                if (_playerActionsControls.Land.Attack.WasPressedThisFrame() && script._canAttack)
                {
                    Attack();
                    // A press during the 0.4 second cooldown is ignored, not queued.
                    _nextAttackTime = Time.time + 1f / _attackRate;
                }
            }
        } 
    }

    public void FreezePosition() {
        // Rotation stays frozen along with both position axes; UnFreezePosition goes back to
        // rotation only.
        script._rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
    }

    public void UnFreezePosition() {
        script._rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

    public void PlayerDeath()
    {
        combatSource.clip = playerDeath;
        combatSource.Play();
        animator.SetTrigger("Death");
        FreezePosition();
        script.DisableInputs();
        // The dead player stops colliding until EnablePlayerCollider turns the collider back on.
        playercollider.enabled = false;
        script.ManaMax();
        
    }
    public void EnablePlayerCollider()
    {
        playercollider.enabled = true;
    }
    void PlaySwordSwing()
    {
        combatSource.clip = swordSwing;
        combatSource.Play();
        Collider2D[] hitEnemies = Physics2D.OverlapCircleAll(attackpoint.position, _attackRange, enemyLayers);
        // With the upgrade, a projectile fires on every swing, whether or not anything was hit.
        if (script.Upgrades[UpgradeType.Projectile])
        {
            ProjectileAttack();
        }
        foreach(Collider2D enemy in hitEnemies)
        {
            // The boss takes 10 damage and gives 20 mana; any other collider on enemyLayers is
            // treated as an Enemy taking 20 and giving 40, so two enemies in range give 80 mana.
            if (enemy.CompareTag("Boss1"))
            {
                Debug.Log("Boss hitted !");
                 enemy.GetComponent<BossScripts>().TakeDmg(10);
                script.manaAmount += 20;
            }
            else
            {
                Debug.Log("Enemy hit !");
                 enemy.GetComponent<Enemy>().TakeDmg(20); 
                script.manaAmount += 40;
            }

        }
    }

    void Attack()
    {
        animator.SetTrigger("Attack");
    }

    void OnDrawGizmosSelected() // Affiche le range de l'attaque du joueurs lorsqu'on le séléctionne
    {   
        if (attackpoint == null) 
            return;

        Gizmos.DrawWireSphere(attackpoint.position, _attackRange);
    }

    void ProjectileAttack()
    {   
       GameObject projectile = Instantiate(projectilePrefab, transform.position, Quaternion.identity); // Crée un projectile
        // Facing comes from the sign of localScale.x: positive goes right, anything else goes
        // left.
        Vector3 direction = transform.localScale.x > 0 ? Vector3.right : Vector3.left; //Flip
        projectile.GetComponent<SpriteRenderer>().flipX = transform.localScale.x < 0; // Flip point 2
        projectile.GetComponent<Rigidbody2D>().velocity = new Vector2(direction.x * 10f, 0); //Envoie le projectile dans la direction du joueur
        
        combatSource.clip = playerProjectile;
        combatSource.Play();
        
        // At 10 units per second, 0.5 seconds gives about 5 units of travel.
        Destroy(projectile, 0.5f); // Le détruit après 0.5 seconde
    }
}
