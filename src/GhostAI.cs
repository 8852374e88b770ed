/*
 * Enemy that moves its transform straight at the target at speed units per second and never
 * attacks.
 */
using UnityEngine;

public class GhostAI : AI {
    protected override void Move() {
        transform.position = Vector3.MoveTowards(transform.position, Target.transform.position, speed * Time.deltaTime);
    }

    protected override void Attack() {
    }

    protected override void Spawn() {
    }
}
