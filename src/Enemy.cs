using System.Collections;
using UnityEngine;

/// <summary>
/// Common health and death for ordinary enemies; the AI scripts read the enable flag.
/// </summary>
public class Enemy : MonoBehaviour
{
    public bool enable = true;

    public int currentHealth;

    [SerializeField]
    private int maxHealth = 10;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Rigidbody2D _enemyRB;

    [SerializeField]
    private GameObject enemy;

    [SerializeField]
    private GameObject _deathParticleObject;

    [SerializeField]
    private AudioSource _enemyAudioSource;

    [SerializeField]
    private AudioClip _enemyHitSound;
    [SerializeField]
    private AudioClip _enemyDeathSound;

    // Start is called before the first frame update
    void Start()
    {
        currentHealth = maxHealth;
    }


    //methode pour infliger des degats au jouer, est appeler par le script playerCombat
    public void TakeDmg(int damage)
    {
        // Health can go below zero; further hits stop only once the collider and script are
        // disabled.
        currentHealth -= damage;
        _animator.SetTrigger("Hit");
        if (currentHealth <= 0)
        {
            Death();
        }
        else
        {
            _enemyAudioSource.clip = _enemyHitSound;
            _enemyAudioSource.Play();
        }
    }

    //Pour que l'enemi soit detruit que apres son animation de destructiion
    private IEnumerator DelayedDestroy()
    {
        yield return new WaitForSeconds(0.4f);
        Destroy(enemy);
    }

    //gere tous ce qui arrive apres que l'enemi meurt
    private void Death()
    {
        // Cleared first so the AI stops moving and attacking at once.
        enable = false;
        Debug.Log("Enemy died!");
        _enemyRB.mass = 4;
        _enemyAudioSource.clip = _enemyDeathSound;
        _enemyAudioSource.Play();

        _animator.SetTrigger("Destroy");
        // The object is removed 0.4 seconds later, letting the death animation play.
        StartCoroutine(DelayedDestroy());
        GetComponent<Collider2D>().enabled = false;
 
        // The coroutine keeps running, since only this script is disabled, not its GameObject.
        this.enabled = false;
    }
}
