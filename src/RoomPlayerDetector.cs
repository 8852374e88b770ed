/*
 * Controls one room's encounter. Every frame it scans the area around the room for enemies and
 * enemy spawners, then asks RoomMapGenerator to open doors based on the enemy count and whether
 * the player is inside. The player's first entry closes the doors, spawns an enemy at each spawner
 * and reveals the minimap icons. Leaving while enemies remain removes DroneAI enemies, reopens the
 * doors and resets the room so the next entry spawns enemies again.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;

public class RoomPlayerDetector : MonoBehaviour
{
    List<Collider2D> EnemyList = new List<Collider2D>();
    List<Collider2D> SpawnerList = new List<Collider2D>();

    public bool istriggered = false;
    public bool hasAlreadyEntered = false;
    public int numberOfEnnemies = 0;

    [SerializeField] private GameObject background;

    public LayerMask enemyLayers;
    public LayerMask spawnerLayers;

    [SerializeField] private GameObject enemy;

    public GameObject minimapIcon;

    private void Update()
    {
        Vector3 _pos = transform.position;
        // The corners are x ± 9.5 and y ± 4 around the room's position, so the scanned area is 19
        // wide and 8 tall.
        EnemyList = Physics2D.OverlapAreaAll(new Vector2(_pos.x - 9.5f, _pos.y + 4), new Vector2(_pos.x + 9.5f, _pos.y - 4), enemyLayers).ToList();
        SpawnerList = Physics2D.OverlapAreaAll(new Vector2(_pos.x - 9.5f, _pos.y + 4), new Vector2(_pos.x + 9.5f, _pos.y - 4), spawnerLayers).ToList();
        numberOfEnnemies = EnemyList.Count;
        // Doors open once a room the player is in has no enemies left, and also while enemies are
        // present and the player is not inside.
        if (numberOfEnnemies == 0 && istriggered)
        {
            FindObjectOfType<RoomMapGenerator>().OpenDoors();
        }
        if (numberOfEnnemies != 0 && !istriggered)
        {
            FindObjectOfType<RoomMapGenerator>().OpenDoors();
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {

        if (col.gameObject.CompareTag("Player"))
        {
            Debug.Log(transform.root.gameObject.name + transform.root.gameObject.transform.position);
            Debug.Log("Player enters the room");
            background.SetActive(false);
            istriggered = true;
            if (!hasAlreadyEntered)
            {
                FindObjectOfType<RoomMapGenerator>().CloseDoors(transform.root.gameObject);
                hasAlreadyEntered = true;
                // SpawnEnnemis uses the spawner list from the latest Update scan, and each enemy
                // is parented to its spawner's transform.
                SpawnEnnemis();
                minimapIcon.SetActive(true);
                FindObjectOfType<RoomMapGenerator>().ShowDoorsInMiniMap(transform.position);
                
            }
        }
    }

    public void SpawnEnnemis()
    {
        foreach (Collider2D col in SpawnerList)
        {
            Instantiate(enemy, col.transform);
        }
    }

    public void DespawnEnnemis()
    {
        // This removes every DroneAI in the scene, not only those inside this room's area.
        var enemies = FindObjectsOfType<DroneAI>();
        foreach (DroneAI screenObject in enemies)
        {

            Destroy(screenObject.gameObject);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawCube(this.gameObject.transform.position + new Vector3(0.7f, 0, 0), new Vector3(19.5f, 8, 5));
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Enemy"))
        {
            Debug.Log("Un ennemi en moins");
        }
        if (other.gameObject.CompareTag("Player"))
        {

            istriggered = false;
            if (numberOfEnnemies != 0)
            {
                DespawnEnnemis();
                FindObjectOfType<RoomMapGenerator>().OpenDoors();
                hasAlreadyEntered = false;
            }
        }
    }
}
