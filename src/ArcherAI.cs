/*
 * Ranged enemy that walks toward the target and stops once within range. While in range it fires
 * an arrow straight at the target every 1.25 seconds, and it hops once whenever its horizontal
 * speed stalls.
 */
using System;
using UnityEngine;

public class ArcherAI: AI {
    public float range = 1;
    
    public bool jumpEnabled = true;
    public int jumpForce = 500;
    private bool _hasTriedJump;
    private float attackCooldown;
    [SerializeField]
    private GameObject arrowPrefab; 

    private bool isInRange => Vector3.Distance(transform.position, Target.transform.position) < range;

    private void Jump() {
        Rigidbody2D.AddForce(Vector2.up * jumpForce);
    }

    protected override void Move() {
        Vector3 targetPosition = Target.transform.position;

        // Inside range the velocity is zeroed every frame before the push below adds one small
        // step, so the archer barely creeps forward while shooting.
        if(isInRange) Rigidbody2D.velocity = Vector2.zero;

        // Accelerates toward the target by speed per second until horizontal speed reaches speed;
        // with speed 4, it stops adding once velocity.x passes -4 or 4.
        if(targetPosition.x < transform.position.x && Rigidbody2D.velocity.x > speed * Vector2.left.x) 
            Rigidbody2D.velocity += Vector2.left * (speed * Time.deltaTime);
        else if(targetPosition.x > transform.position.x && Rigidbody2D.velocity.x < speed * Vector2.right.x) 
            Rigidbody2D.velocity += Vector2.right * (speed * Time.deltaTime);

        if (jumpEnabled is false) return;
        // Stalled means under 10% of speed, which is 0.4 with speed 4. _hasTriedJump allows one
        // jump per stall and is rearmed once the archer moves faster again.
        if (Math.Abs(Rigidbody2D.velocity.x) < 0.1 * speed)
        {
            if (_hasTriedJump is false)
            {
                Jump();
                _hasTriedJump = true;
            }
        }
        else
        {
            _hasTriedJump = false;
        }
    }

    protected override void Attack() {
        // The first arrow flies as soon as the target is in range, then one every 1.25 seconds.
        if(isInRange && attackCooldown <= 0) {
            attackCooldown = 1.25f;
            Vector3 origin = transform.position;
            Vector3 direction = Target.transform.position - origin;
  
            // Create the Bullet from the Bullet Prefab
            var projectile = Instantiate(arrowPrefab, origin, Quaternion.identity);
            // Arrows travel at 5 units per second toward where the target stood when fired.
            projectile.GetComponent<Rigidbody2D>().velocity = direction.normalized * 5;
            // The arrow expires after 2 seconds.
            Destroy(projectile, 2);


            return;
        }
        attackCooldown -= Time.deltaTime;
    }

    protected override void Spawn() {
    }
}
