/*
 * Ground enemy that accelerates horizontally toward the target, hops once whenever it stalls, and
 * also hops each time it collides with the player.
 */
using System;
using UnityEngine;

public class ZombieAI : AI {
    
    public int jumpForce = 500;
    private bool _hasTriedJump;
    protected override void Spawn() {
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log("Collision detected!");
        // Contact with the player adds the same upward force as a stall jump.
        if (collision.gameObject.CompareTag("Player"))
        {
            Debug.Log("Collision detected with player!");
            Jump();
        }
    }

    private void Jump() {
        Rigidbody2D.AddForce(Vector2.up * jumpForce);
    }

    protected override void Move() {
        Vector3 targetPosition = Target.transform.position;

        if(targetPosition.x < transform.position.x && Rigidbody2D.velocity.x > speed * Vector2.left.x) 
            Rigidbody2D.velocity += Vector2.left * (speed * Time.deltaTime);
        else if(targetPosition.x > transform.position.x && Rigidbody2D.velocity.x < speed * Vector2.right.x) 
            Rigidbody2D.velocity += Vector2.right * (speed * Time.deltaTime);
        // Stalled means horizontal speed under 10% of speed. _hasTriedJump limits this to one jump
        // until the zombie moves faster again, so it does not push up every frame while stalled.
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
    }
}
