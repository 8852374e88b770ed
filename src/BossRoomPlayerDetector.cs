using UnityEngine;

public class BossRoomPlayerDetector : MonoBehaviour
{
    [SerializeField]
    private GameObject bossDoor;
    [SerializeField]
    private GameObject boss;
    [SerializeField]
    private GameObject bossSpawnPoint;

    bool isBossAlive = false;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            // Every player entering the trigger closes the door; one entering while no boss is alive
            // spawns the boss under the spawn point.
            bossDoor.SetActive(true);
            if (!isBossAlive)
            {
                isBossAlive = true;
                Instantiate(boss, this.bossSpawnPoint.transform);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            isBossAlive = false;
            bossDoor.SetActive(false);
            // Any player leaving reopens the door and removes every tagged boss after 1.5 seconds.
            DespawnBoss();
        }
    }
    private void DespawnBoss()
    {
        // Every object tagged Boss1 is removed, so a boss spawned on a quick re-entry goes too.
        foreach (var bossInstance in GameObject.FindGameObjectsWithTag("Boss1"))
        {
            Destroy(bossInstance, 1.5f);
        }
    }

}
