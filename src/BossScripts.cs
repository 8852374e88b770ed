using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Health, health bar and death for the boss; on death, victory is shown to the first object tagged
/// Player.
/// </summary>
public class BossScripts : MonoBehaviour
{

    public int currentHealth;
    [SerializeField]
    private int maxHealth = 100;

    [SerializeField]
    private Slider healthbar;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private Rigidbody2D _enemyRB;

    [SerializeField]
    private GameObject enemy;

    [SerializeField]
    private AudioSource _bossAudioSource;

    [SerializeField]
    private AudioClip _bossHitSound;
    [SerializeField]
    private AudioClip _bossDeathSound;

    [SerializeField]
    private AudioClip _bossSpawnSound;



    // Start is called before the first frame update
    void Start()
    {
        currentHealth = maxHealth;
        healthbar.value = maxHealth;
        _bossAudioSource.clip = _bossSpawnSound;
        _bossAudioSource.Play();
    }

    //methode pour infliger des degats au jouer, est appeler par le script playerCombat
    public void TakeDmg(int damage)
    {
        // Health can go below zero; the slider value is clamped to its own range.
        currentHealth -= damage;
        healthbar.value = currentHealth;
        _animator.SetTrigger("Hit");
        // The Hit trigger fires even on the killing blow, alongside Destroy.
        if (currentHealth <= 0)
        {
            Death();
        }
        else
        {
            _bossAudioSource.clip = _bossHitSound;
            _bossAudioSource.Play();
        }
    }

    //Pour que l'enemi soit detruit que apres son animation de destructiion
    private IEnumerator DelayedDestroy()
    {
        yield return new WaitForSeconds(1.0f);
        // VictoryUI is shown only for the first Player object found.
        GameObject.FindWithTag("Player").GetComponentInChildren<PlayerUI>().VictoryUI();
        Destroy(enemy);
    }

    //gere tous ce qui arrive apres que l'enemi meurt
    private void Death()
    {
        Debug.Log("Enemy died!");
        _bossAudioSource.clip = _bossDeathSound;
        _bossAudioSource.Play();
        StartCoroutine(DelayedDestroy());
        // A heavier body while the death animation plays.
        _enemyRB.mass = 4;
        _animator.SetTrigger("Destroy");
        GetComponent<Collider2D>().enabled = false;
        // Disabling the collider and this script stops further hits; the coroutine still runs
        // because the GameObject stays active.
        this.enabled = false;
    }
}
