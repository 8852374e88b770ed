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
            // Every player entering the trigger closes the door and spawns another boss under the
            // spawn point.
            bossDoor.SetActive(true);
            isBossAlive = true;
            Instantiate(boss, this.bossSpawnPoint.transform);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            isBossAlive = false;
            bossDoor.SetActive(false);
            // Any player leaving reopens the door and removes one tagged boss after 1.5 seconds.
            DespawnBoss();
        }
    }
    private void DespawnBoss()
    {
        // Only the first object tagged Boss1 is found, so extra bosses stay.
        var bossInstance = GameObject.FindGameObjectWithTag("Boss1");
        if (bossInstance != null)
        {
            Destroy(bossInstance, 1.5f);
        }
    }

}
