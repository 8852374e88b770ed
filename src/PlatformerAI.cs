/*
 * Ground enemy that chases the target horizontally. When the target is higher, it jumps only if a
 * OneWayPlatform lies within 2 units straight above.
 */
using UnityEngine;

public class PlatformerAI : AI {
    public float jumpForce = 700;
    public float jumpCooldown = 2;
    private bool _isJumping = false;

    protected override void Spawn() {
    }

    protected override void Move() {
        Vector3 targetPosition = Target.transform.position;

        var self = transform;
        Vector3 position = self.position;
        float rayLength = 2;
        Debug.DrawRay(position, Vector2.up * rayLength, Color.red);

        // The push toward the target is only added while speed in that direction is below speed.
        if(targetPosition.x < position.x && Rigidbody2D.velocity.x > speed * Vector2.left.x) 
            Rigidbody2D.velocity += Vector2.left * (speed * Time.deltaTime);
        else if(targetPosition.x > position.x && Rigidbody2D.velocity.x < speed * Vector2.right.x) 
            Rigidbody2D.velocity += Vector2.right * (speed * Time.deltaTime);


        // The 0.1 margin ignores small height differences. _isJumping blocks further jumps until
        // ResetJump runs jumpCooldown seconds later.
        if (!_isJumping && targetPosition.y > position.y + 0.1f)
        {
            var raycastHit2Ds = Physics2D.RaycastAll(position, Vector2.up, rayLength);
            foreach (var hit in raycastHit2Ds)
            {
                // Only the first matching platform hit triggers a single jump; break stops any
                // further force this frame.
                if (hit.collider.gameObject.CompareTag("OneWayPlatform"))
                {
                    Rigidbody2D.AddForce(Vector2.up * jumpForce);
                    _isJumping = true;
                    Invoke(nameof(ResetJump), jumpCooldown);
                    break;
                }
            }
        } 
    }

    private void ResetJump()
    {
        _isJumping = false;
    }

    protected override void Attack() {
    }
}
