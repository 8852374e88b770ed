/*
 * Boss enemy that alternates between two modes. In chase mode (_attackType 0) it walks straight at
 * the target and sets a melee trigger. In ranged mode (1) it only lines up vertically and sets a
 * ranged trigger. A self-restarting coroutine flips the mode at random intervals. Attack only sets
 * animator triggers and cooldowns; the overlap hit and the projectile spawn happen in the public
 * CacAtk and Cast.
 */
using UnityEngine;
using System.Collections;
using System;

public class BossAI : AI
{
    public int minCooldownAttack = 1;
    public int maxCooldownAttack = 3;
    public float meleeRange = 3;
    public float shootRange = 7;
    public float meleeAttackCooldown = 1;
    public float shootAttackCooldown = 1;
    private float _meleeAttackCooldown = 1;
    private float _shootAttackCooldown = 1;

    [SerializeField]
    private Animator _animator;
    public BossScripts bossScript;

    public AudioSource bossAudioSource;
    public AudioClip bossMeleeAttackSound;
    public AudioClip bossShootAttackSound;

    private System.Random _random = new System.Random();
    private int _attackType;
    private Collider2D _targetCollider;
    private Collider2D _selfCollider;

    float _attackRange = 3.5f;

    public LayerMask playerLayer;

    public Transform attackpoint;

    [SerializeField]
    private GameObject projectilePrefab;

    protected override void Spawn() {
        _targetCollider = Target.GetComponent<Collider2D>();
        _selfCollider = GetComponent<Collider2D>();
        // The seed is the time of day in seconds, from 0 to 86399.
        _random = new System.Random(
           DateTime.Now.Hour * 3600 +
           DateTime.Now.Minute * 60 +
           DateTime.Now.Second
        );
        StartCoroutine(ChangeAttackMode());
    }

    private IEnumerator ChangeAttackMode()
    {
        // Next excludes its upper bound, so with the defaults 1 and 3 the wait is 1 or 2 whole
        // seconds. The XOR then toggles the mode between 0 and 1.
        yield return new WaitForSeconds(_random.Next(minCooldownAttack, maxCooldownAttack));
        _attackType ^= 1;
        StartCoroutine(ChangeAttackMode());
    }

    void Flip()
    {
        facingRight = !facingRight;
        transform.Rotate(0f, 180f, 0f);
        Debug.Log("Flip");
    }

    protected override void Move() {
        Vector3 targetPosition = Target.transform.position;
        var self = transform;
        // Turns the boss with a 180° Y rotation whenever the target is on the side it is not
        // facing.
        if (self.position.x > targetPosition.x && !facingRight)
        {
            Flip();
        }
        if (self.position.x < targetPosition.x && facingRight)
        {
            Flip();
        }

        if (_attackType == 1)
        {
            var velocity = Rigidbody2D.velocity;
            // In ranged mode it only slides vertically, at half speed, toward the target's height,
            // and only while horizontally within shootRange.
            if (Math.Abs(self.position.x - targetPosition.x) < shootRange)
            {
                transform.position = Vector3.MoveTowards(
                    self.position,
                    new Vector3(self.position.x, targetPosition.y, self.position.z),
                    0.5f * speed * Time.deltaTime
                );
            }

            if (Vector3.Distance(transform.position, Target.transform.position) < shootRange)
            {
                // Damps the velocity by 20% per second; it snaps to zero only when both components
                // are under 0.1 in size.
                Rigidbody2D.velocity = Math.Abs(velocity.x) < 0.1f && Math.Abs(velocity.y) < 0.1f ? Vector2.zero : velocity - velocity * (0.2f * Time.deltaTime);
            }


            return;
        }

        // Chase mode bypasses the rigidbody and moves the transform directly at speed units per
        // second.
        transform.position = Vector3.MoveTowards(self.position, targetPosition, speed * Time.deltaTime);
        Debug.DrawLine(self.position, targetPosition, Color.red);
    }

    protected override void Attack() {

        // Both cooldowns tick every frame regardless of mode. After a mode switch, the other
        // attack can fire at once if its cooldown has already run out.
        _meleeAttackCooldown -= Time.deltaTime;
        _shootAttackCooldown -= Time.deltaTime;
        // Melee only checks horizontal distance, so a target above or below the boss within
        // meleeRange still triggers it.
        if (_attackType == 0 && Math.Abs(transform.position.x - Target.transform.position.x) < meleeRange && _meleeAttackCooldown <= 0)
        {
            _meleeAttackCooldown = meleeAttackCooldown;
            _animator.SetTrigger("CacAttack");
            bossAudioSource.PlayOneShot(bossMeleeAttackSound);

        }
        if (_attackType == 1 && Math.Abs(transform.position.x - Target.transform.position.x) < shootRange && _shootAttackCooldown <= 0)
        {
            _shootAttackCooldown = shootAttackCooldown;
            _animator.SetTrigger("RangeAttack");

        }
        
    }


    //pour déclencher l'attaque en cas de colision avec le player
    public void CacAtk() {

        // Hits every collider on playerLayer within 3.5 units of attackpoint; the gizmo below
        // draws this same circle.
        Collider2D[] hitTarget = Physics2D.OverlapCircleAll(attackpoint.position, _attackRange, playerLayer);
        foreach (Collider2D target in hitTarget) {
            Debug.Log("Melee attack ehoooooh");
            target.GetComponent<PlayerCombat>().PlayerDeath();
            
        }
    }


    public void Cast() {
        Vector3 origin = transform.position;
        Vector3 direction = Target.transform.position - origin;


        // Create the Bullet from the Bullet Prefab
        var projectile = Instantiate(projectilePrefab, transform.position + new Vector3(0, 2, 0), Quaternion.identity);
        var velocity = projectile.GetComponent<Rigidbody2D>().velocity;
        var sr = projectile.GetComponent<SpriteRenderer>();
        velocity = direction.normalized * 10f;
        projectile.GetComponent<Rigidbody2D>().velocity = velocity;


        bossAudioSource.PlayOneShot(bossShootAttackSound);

        // Rotates the projectile so its local x axis points along the flight direction.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        projectile.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        Destroy(projectile, 4);
    }


    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(attackpoint.position, _attackRange);
    }

}
