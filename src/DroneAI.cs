/*
 * Flying enemy that acts only while its Enemy component is enabled. It turns to face the player,
 * rises or sinks to the player's height when horizontally close, and otherwise flies straight at
 * the player. Within range it fires a slow projectile at the player every 1.25 seconds.
 */
using UnityEngine;

public class DroneAI : AI
{
    public float range = 7;
    private float attackCooldown = 1;
    [SerializeField]
    private Animator _droneAnimator;
    public AudioClip droneAttackSound;
    public AudioClip droneDeathSound;

    public AudioClip droneHitSound;
    public Enemy enemyScript;
    private Collider2D _targetCollider;
    private Collider2D _selfCollider;
    [SerializeField]
    private GameObject projectilePrefab;

    protected override void Spawn() {
        _targetCollider = Target.GetComponent<Collider2D>();
        _selfCollider = GetComponent<Collider2D>();
    }

    private bool isInRange => Vector3.Distance(transform.position, Target.transform.position) < range;

    void Flip()
    {
        facingRight = !facingRight;
        transform.Rotate(0f, 180f, 0f);
        Debug.Log("Flip");
    }

    protected override void Move() {
        // Once Enemy.Death clears enable, both movement and attacks stop.
        if(enemyScript.enable){
            Vector3 PlayerPosition = Target.transform.position;
            Vector3 targetPosition = transform.position;

            Debug.DrawLine(targetPosition, PlayerPosition, Color.red);

            if (targetPosition.x > PlayerPosition.x && facingRight)
            {
                Flip();
            }
            if (targetPosition.x < PlayerPosition.x && !facingRight)
            {
                Flip();
            }
            var velocity = Rigidbody2D.velocity;
            // When horizontally within range, the drone only adjusts its height at half speed and
            // returns, skipping the branches below.
            if(Mathf.Abs(targetPosition.x - PlayerPosition.x) < range)
            {
                transform.position = Vector3.MoveTowards(targetPosition, new Vector3(targetPosition.x, PlayerPosition.y, targetPosition.z),  0.5f * speed * Time.deltaTime);
                return;
            }
            if(isInRange)
            {
                // need to progressively stop not instant full stop
                Rigidbody2D.velocity = velocity.x < 0.1f && velocity.y < 0.1f ? Vector2.zero : velocity - velocity * (0.5f * Time.deltaTime);
                return;
            }

            // Farther away, the transform moves directly toward the player at speed units per
            // second.
            transform.position = Vector3.MoveTowards(targetPosition, PlayerPosition, speed * Time.deltaTime);
            Debug.DrawLine(targetPosition, PlayerPosition, Color.red);
        } 
    }

    protected override void Attack() {
        if(enemyScript.enable){
            // The cooldown counts down in every frame without a shot, in or out of range. Once
            // about a second has passed since spawning, the first shot comes as soon as the player
            // enters range.
            if(isInRange && attackCooldown <= 0) {
                attackCooldown = 1.25f;
                Vector3 origin = transform.position;
                Vector3 direction = Target.transform.position - origin;

                _droneAnimator.SetTrigger("Attack");

                // Create the projectile from the projectile Prefab
                var projectile = Instantiate(projectilePrefab, origin, Quaternion.identity);
                var rb2d = projectile.GetComponent<Rigidbody2D>();
                var sr = projectile.GetComponent<SpriteRenderer>();
                var velocity = rb2d.velocity;
  
                // Set the velocity of the projectile based on the direction vector
                velocity = direction.normalized * 2f;;
                rb2d.velocity = velocity;

                enemyAudioSource.PlayOneShot(droneAttackSound);
                
                // Calculate the angle of rotation based on the direction vector
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                projectile.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

                
                // Check if the projectile hits the player
                if (rb2d.IsTouching(_targetCollider))
                {
                    Debug.Log("Projectile hit player");
                    Destroy(projectile);
                }

                // Any projectile still alive is removed 2 seconds after firing, so it covers at
                // most about 4 units.
                Destroy(projectile, 2);
                return;
                }
                attackCooldown-= Time.deltaTime;
        }
    }
}
