/*
 * Base class for enemy behaviours. After spawnTime seconds it finds the Player-tagged object,
 * caches the Rigidbody2D and calls Spawn. From then on, subclasses get Move and Attack every
 * frame.
 */
using System.Collections;
using UnityEngine;

public abstract class AI : MonoBehaviour
{
    public float speed = 4;
    protected GameObject Target;
    protected Rigidbody2D Rigidbody2D;


    [SerializeField]
    protected AudioSource enemyAudioSource;
    public float spawnTime = 1f;
    protected bool facingRight = true;

    protected abstract void Move();
    protected abstract void Attack();
    protected abstract void Spawn();

    public void Start(){
        // if started booting disabled ignore
        if(!this.isActiveAndEnabled)
            return;
        StartCoroutine(OnSpawn());
    }

    IEnumerator OnSpawn() {
        yield return new WaitForSeconds(spawnTime);
        Target = GameObject.FindWithTag("Player");
        Rigidbody2D = GetComponent<Rigidbody2D>();
        Spawn();
    }

    private void Update() {
        // Target stays null until OnSpawn finishes, so nothing moves or attacks during the spawn
        // delay.
        if(Target != null){
            Move();
            Attack();
        }
    }
}
