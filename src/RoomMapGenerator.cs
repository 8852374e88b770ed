/*
 * Builds a procedural grid of rooms for each level at startup and spawns their prefabs, then
 * answers runtime queries about which level and room a world position lies in. Start generates the
 * levels one by one by setting _currentLevel, the shared index that every per-level getter reads,
 * so any method using those getters works on whichever level was set last. Each level goes through
 * CreateRooms and PlaceRooms (breadth-first growth from the grid centre), then CloseOutsideDoors
 * (keeping only doors that meet a matching door), then InstantiateMap. ShowDoorsInMiniMap and
 * CloseDoors first reset _currentLevel through GetLevelByPosition and then read the map.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Unity.Netcode;
using Unity.Netcode.Components;
using System.Linq;

/// <summary>
/// Holds one grid cell's door flags, its type, and the door blocker objects spawned for its closed
/// sides. The flags change during placement and are trimmed afterwards, so they only describe the
/// final layout after CloseOutsideDoors has run.
/// </summary>
public class Room
{
    public enum Type
    {
        Starting,
        Default,
        Ending
    }

    /// <summary>
    /// Chooses which prefab family (room, doors and layouts) GetGameObject returns for a level.
    /// </summary>
    public enum Background
    {
        Industry,
        Metal,
        Stone,
    }

    public bool NorthDoor { get; set; }
    public bool SouthDoor { get; set; }
    public bool EastDoor { get; set; }
    public bool WestDoor { get; set; }

    public GameObject NorthDoorGameObject { get; set; }
    public GameObject SouthDoorGameObject { get; set; }
    public GameObject EastDoorGameObject { get; set; }
    public GameObject WestDoorGameObject { get; set; }


    public Type RoomType { get; }
    
    /// <summary>
    /// Makes a Default room with one to four door draws. Draws can repeat, so the room always has
    /// at least one door but may have fewer than it drew; for example, three draws of 0, 0, 2 open
    /// only North and East.
    /// </summary>
    public Room(System.Random random)
    {
        RoomType = Type.Default;
        int result = random.Next(1, 5);
        NorthDoor = false;
        SouthDoor = false;
        EastDoor = false;
        WestDoor = false;
        for (int i = 0; i < result; i++)
        {
            int n = random.Next(4);
            SetDoorTrue(n);
        }
    }

    public Room(Type type, bool northDoor, bool southDoor, bool eastDoor, bool westDoor)
    {
        NorthDoor = northDoor;
        SouthDoor = southDoor;
        EastDoor = eastDoor;
        WestDoor = westDoor;
        RoomType = type;
    }

    /// <summary>
    /// Maps 0 to North, 1 to South, 2 to East and 3 to West, and ignores any other number. This
    /// method only ever opens doors.
    /// </summary>
    public void SetDoorTrue(int number)
    {
        switch (number)
        {
            case 0:
                NorthDoor = true;
                break;
            case 1:
                SouthDoor = true;
                break;
            case 2:
                EastDoor = true;
                break;
            case 3:
                WestDoor = true;
                break;
        }
    }
};




public class RoomMapGenerator : MonoBehaviour
{

    /// <summary>
    /// When randomSeed is on, multiplayer takes the seed from the networked CharacterSelectReady
    /// value so that all peers build the same map. Otherwise a time-based seed is used.
    /// </summary>
    [SerializeField] bool multiplayer = true;
    [Header("Debug")]
    [SerializeField] private TextMeshProUGUI textSeed;
    [SerializeField] private int seed;
    [SerializeField] private bool randomSeed;
    private System.Random _random;

    /// <summary>
    /// The five per-level arrays are all indexed by _currentLevel and must have the same length,
    /// which Start checks; that length is the number of levels.
    /// </summary>
    [Header("General")]
    [SerializeField] private Vector2[] startingPositionsList = new Vector2[3];
    [SerializeField] private int[] nbDefaultRoomsList = new int[3];
    [SerializeField] private int[] gridSizeList = new int[3];
    [SerializeField] private float[] sizeRoomList = new float[3];
    [SerializeField] private Room.Background[] backgroundList = new Room.Background[3];

    private int _currentLevel;

    /// <summary>
    /// Holds one square Room grid per level; a null cell is empty space.
    /// </summary>
    private Room[][,] _maps;

    private int GetNbLevels()
    {
        return startingPositionsList.Length;
    }

    private Vector2 GetStartingPosition()
    {
        return startingPositionsList[_currentLevel];
    }

    private Room[,] GetMap()
    {
        return _maps[_currentLevel];
    }

    private int GetNbDefaultRooms()
    {
        return nbDefaultRoomsList[_currentLevel];
    }

    private int GetGridSize()
    {
        return gridSizeList[_currentLevel];
    }

    private float GetSizeRoom()
    {
        return sizeRoomList[_currentLevel];
    }

    private Room.Background GetBackground()
    {
        return backgroundList[_currentLevel];
    }

    private void SetMap(Room[,] map)
    {
        _maps[_currentLevel] = map;
    }

    /// <summary>
    /// Room prefab arrays are indexed 0 Starting, 1 Default and 2 Ending, the order in which
    /// GetGameObject reads them.
    /// </summary>
    [Header("Rooms")]
    public GameObject[] industryRoom = new GameObject[3];
    public GameObject[] metalRoom = new GameObject[3];
    public GameObject[] stoneRoom = new GameObject[3];

    /// <summary>
    /// Door prefab arrays are indexed 0 North, 1 South, 2 East and 3 West, matching both
    /// InstantiateMap and CloseDoors.
    /// </summary>
    [Header("Doors")]
    public GameObject [] industryDoors = new GameObject[4];
    public GameObject[] metalDoors = new GameObject[4];
    public GameObject[] stoneDoors = new GameObject[4];

    /// <summary>
    /// Layout prefabs go only into Default rooms, with one picked at random for each room.
    /// </summary>
    [Header("Layouts")]
    public List<GameObject> industryLayouts = new List<GameObject>();
    public List<GameObject> metalLayouts = new List<GameObject>();
    public List<GameObject> stoneLayouts = new List<GameObject>();

    [SerializeField] private GameObject BossRoom ;
    /// <summary>
    /// If the level lists differ in length, Start throws before anything is generated.
    /// </summary>
    public void Start()
    {
        if (startingPositionsList.Length != nbDefaultRoomsList.Length || nbDefaultRoomsList.Length != gridSizeList.Length || gridSizeList.Length != sizeRoomList.Length || sizeRoomList.Length != backgroundList.Length)
        {
            throw new Exception("The number of levels is not the same for all the lists");
        }

        int nbLEvels = startingPositionsList.Length;
        _maps = new Room[nbLEvels][,];

        // After this loop _currentLevel is left at the last level until a later position lookup
        // changes it.
        for (int i = 0; i < nbLEvels; i++)
        {
            _currentLevel = i;
            GenerateMap();
        }

        GenerateBossRoom();


    }

    public void Update()
    {
    }

    private void GenerateMap()
    {

        int gridSize = GetGridSize();
        
        if (randomSeed)
        {                
            // The seed is replaced on every level pass. In multiplayer it comes from the shared
            // network value; otherwise it is drawn from a generator seeded with the sum of the
            // current time fields.
            seed = multiplayer ? CharacterSelectReady.Instance.randomSeed.Value : new System.Random(DateTime.Now.Day + DateTime.Now.Hour + DateTime.Now.Minute + DateTime.Now.Second + DateTime.Now.Millisecond).Next();
        }
        // Adding the level index gives each level its own sequence from one seed; for example,
        // seed 100 gives generators 100, 101 and 102 for three levels.
        _random = new System.Random(seed + _currentLevel);

        SetMap(new Room[gridSize, gridSize]);

        // The order matters: doors are trimmed only after every room is placed and before
        // instantiation, because InstantiateMap spawns a blocker on each side whose flag is false.
        CreateRooms();
        CloseOutsideDoors();

        InstantiateMap();
        // After Start finishes, the text shows the seed of the last level generated.
        textSeed.text = $"{seed}";

        Debug.Log(seed.ToString()+" Info seed 2 ");
        

    }


    /// <summary>
    /// Spawns the boss room once at a fixed world position, separate from the level grids.
    /// </summary>
    private void GenerateBossRoom()
    {
        GameObject bossroom = Instantiate(BossRoom);
        bossroom.transform.position = new Vector3(-394.9693f, -14.59973f, 0);
    }

    /// <summary>
    /// Queues the default rooms with the ending room last, so the ending room is placed last, and
    /// starts placement with the starting room at the grid centre; for example, a grid of 7 puts it
    /// at (3, 3). The starting room is open only East and West, so the first neighbours grow
    /// sideways.
    /// </summary>
    private void CreateRooms()
    {
        Room startingRoom = new Room(Room.Type.Starting, false, false, true, true);
        Room endingRoom = new Room(Room.Type.Ending, true, true, true, true);
        Queue<Room> rooms = new Queue<Room>();
        Queue<(int, int, Room)> queue;

        for (int i = 0; i < GetNbDefaultRooms(); i++)
        {
            rooms.Enqueue(new Room(_random));
        }
        rooms.Enqueue(endingRoom);

        queue = new Queue<(int, int, Room)>();
        queue.Enqueue((GetGridSize() / 2, GetGridSize() / 2, startingRoom));

        PlaceRooms(queue, rooms);
    }

    /// <summary>
    /// Places rooms breadth-first. Each dequeued entry takes its cell, and each open side that
    /// leads to an empty in-bounds cell pulls the next room, gives it the matching door, and queues
    /// it at that cell. When the queue empties while rooms remain, a placed room is reopened so
    /// that growth can restart from it. The loop repeats until every room is placed.
    /// </summary>
    private void PlaceRooms(Queue<(int, int, Room)> queue, Queue<Room> rooms)
    {
        int gridSize = GetGridSize();
        Room[,] map = GetMap();
        do
        {
            while (queue.Count > 0)
            {
                var (i, j, room) = queue.Dequeue();

                // Two rooms already placed can both queue rooms for the same empty cell; the
                // second room to arrive goes back into rooms and does not overwrite the first.
                if (map[i, j] != null)
                {
                    rooms.Enqueue(room);
                    continue;
                }

                map[i, j] = room;


                // Raising j means north. This matches MapCoordinatesToUnityPosition, where a
                // higher y index gives a higher world y.
                if (rooms.Count > 0 && room.NorthDoor && j + 1 < gridSize)
                {
                    if (map[i, j + 1] == null)
                    {
                        Room tmp = rooms.Dequeue();
                        tmp.SouthDoor = true;
                        queue.Enqueue((i, j + 1, tmp));
                    }
                }
                if (rooms.Count > 0 && room.SouthDoor && j - 1 >= 0)
                {
                    if (map[i, j - 1] == null)
                    {
                        Room tmp = rooms.Dequeue();
                        tmp.NorthDoor = true;
                        queue.Enqueue((i, j - 1, tmp));
                    }
                }
                if (rooms.Count > 0 && room.EastDoor && i + 1 < gridSize)
                {
                    if (map[i + 1, j] == null)
                    {
                        Room tmp = rooms.Dequeue();
                        tmp.WestDoor = true;
                        queue.Enqueue((i + 1, j, tmp));
                    }
                }
                if (rooms.Count > 0 && room.WestDoor && i - 1 >= 0)
                {
                    if (map[i - 1, j] == null)
                    {
                        Room tmp = rooms.Dequeue();
                        tmp.EastDoor = true;
                        queue.Enqueue((i - 1, j, tmp));
                    }
                }

            }

            // This is reached when no queued cell is left but rooms remain, for example because
            // every open door faces the grid edge or an occupied cell.
            if (rooms.Count > 0)
            {
                Debug.Log("patch");
                List<(int, int, Room)> v = new();
                for (int i = 0; i < gridSize; i++)
                {
                    for (int j = 0; j < gridSize; j++)
                    {
                        if (map[i, j] != null)
                        {
                            if (map[i, j].RoomType != Room.Type.Starting)
                            {
                                v.Add((i, j, map[i, j]));
                            }
                        }
                    }
                }

                // This log call also draws from _random, which advances the generator; removing it
                // would change every map built from a given seed.
                Debug.Log(v.Count.ToString() + " " + _random.Next(v.Count).ToString());
                var (randomx, randomy, selected) = v[_random.Next(v.Count)];
                // The added door may be one the room already has. Re-queuing still lets the room
                // open onto any empty neighbour through all of its doors.
                selected.SetDoorTrue(_random.Next(4));
                queue.Enqueue((randomx, randomy, selected));
                // Clearing the cell lets the dequeue step place the room again, where it would
                // otherwise treat the cell as occupied and push the room back into rooms.
                map[randomx, randomy] = null;

            }
        } while (rooms.Count > 0);
    }

    /// <summary>
    /// A side stays open only when the neighbour has the matching door, so a pair survives only if
    /// both flags were true. Scan order does not change the result. A side facing the grid edge is
    /// closed.
    /// </summary>
    private void CloseOutsideDoors()
    {
        int gridSize = GetGridSize();
        Room[,] map = GetMap();
        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                if (map[i, j] == null)
                {
                    continue;
                }

                if (j + 1 >= gridSize || map[i, j + 1] == null || !map[i, j + 1].SouthDoor)
                {
                    map[i, j].NorthDoor = false;
                }
                if (j - 1 < 0 || map[i, j - 1] == null || !map[i, j - 1].NorthDoor)
                {
                    map[i, j].SouthDoor = false;
                }
                if (i + 1 >= gridSize || map[i + 1, j] == null || !map[i + 1, j].WestDoor)
                {
                    map[i, j].EastDoor = false;
                }
                if (i - 1 < 0 || map[i - 1, j] == null || !map[i - 1, j].EastDoor)
                {
                    map[i, j].WestDoor = false;
                }
            }
        }
    }
    /// <summary>
    /// Works in reverse to CloseOutsideDoors: a side is opened whenever the neighbour has the
    /// matching door, so a pair ends up open if either of its flags was set.
    /// </summary>
    private void OpenNeighbourDoors()
    {
        int gridSize = GetGridSize();
        Room[,] map = GetMap();
        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                if (map[i, j] == null)
                {
                    continue;
                }

                if (j - 1 >= 0)
                    if (map[i, j - 1] != null && map[i, j - 1].NorthDoor)
                        map[i, j].SouthDoor = true;
                if (j + 1 < gridSize)
                    if (map[i, j + 1] != null && map[i, j + 1].SouthDoor)
                        map[i, j].NorthDoor = true;
                if (i - 1 >= 0)
                    if (map[i - 1, j] != null && map[i - 1, j].EastDoor)
                        map[i, j].WestDoor = true;
                if (i + 1 < gridSize)
                    if (map[i + 1, j] != null && map[i + 1, j].WestDoor)
                        map[i, j].EastDoor = true;
            }
        }
    }

    /// <summary>
    /// Returns the room prefab for the type, the background's door array, and the layouts only for
    /// Default rooms. Returning null for other types makes InstantiateMap skip layouts. ToArray
    /// copies the list on every call, and an unknown background throws.
    /// </summary>
    private (GameObject, GameObject[], GameObject[]) GetGameObject(Room.Type type, Room.Background background)
    {
        return background switch
        {
            Room.Background.Industry => (
                type switch
                {
                    Room.Type.Starting => industryRoom[0],
                    Room.Type.Default => industryRoom[1],
                    Room.Type.Ending => industryRoom[2],
                    _ => null,
                },
                industryDoors,
                type == Room.Type.Default ? industryLayouts.ToArray() : null
            ),
            Room.Background.Metal => (
                type switch
                {
                    Room.Type.Starting => metalRoom[0],
                    Room.Type.Default => metalRoom[1],
                    Room.Type.Ending => metalRoom[2],
                    _ => null,
                },
                metalDoors,
                type == Room.Type.Default ? metalLayouts.ToArray() : null
            ),
            Room.Background.Stone => (
                type switch
                {
                    Room.Type.Starting => stoneRoom[0],
                    Room.Type.Default => stoneRoom[1],
                    Room.Type.Ending => stoneRoom[2],
                    _ => null,
                },
                stoneDoors,
                type == Room.Type.Default ? stoneLayouts.ToArray() : null
            ),
            _ => throw new Exception("Error in GetGameObject"),
        };
    }

    /// <summary>
    /// For each occupied cell, spawns the room prefab, a door blocker on every side whose flag is
    /// false, and one random layout for Default rooms. The blockers are stored on the Room for
    /// ShowDoorsInMiniMap. Layout picks also draw from _random, so they depend on the seed.
    /// </summary>
    private void InstantiateMap()
    {
        int gridSize = GetGridSize();
        Room[,] map = GetMap();
        var background = GetBackground();

        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                if (map[i, j] == null)
                {
                    continue;
                }

                (GameObject roomPrefab, GameObject[] doors, GameObject[] layouts) = GetGameObject(map[i, j].RoomType, background);

                GameObject room = SimplifiedInstantiate(roomPrefab, i, j);
                if (doors != null)
                {
                    if (map[i, j].NorthDoor == false)
                    {
                        map[i, j].NorthDoorGameObject = SimplifiedInstantiate(doors[0], i, j);
                    }
                    if (map[i, j].SouthDoor == false)
                    {
                        map[i, j].SouthDoorGameObject = SimplifiedInstantiate(doors[1], i, j);
                    }
                    if (map[i, j].EastDoor == false)
                    {
                        map[i, j].EastDoorGameObject = SimplifiedInstantiate(doors[2], i, j);
                    }
                    if (map[i, j].WestDoor == false)
                    {
                        map[i, j].WestDoorGameObject = SimplifiedInstantiate(doors[3], i, j);
                    }
                }

                if (layouts != null)
                {
                    SimplifiedInstantiate(layouts[_random.Next(layouts.Length)], i, j);
                }
            }
        }
    }

    /// <summary>
    /// Converts a grid cell to a world position, centred so that cell (gridSize/2, gridSize/2)
    /// lands on the level's starting position plus the fixed (-10.5, -3) offset. For example, with
    /// gridSize 5, sizeRoom 1 and start (0, 0), cell (4, 2) gives x = (4-2)*28 - 10.5 = 45.5 and y
    /// = (2-2)*15.5 - 3 = -3.
    /// </summary>
    private Vector3 MapCoordinatesToUnityPosition(int x, int y)
    {
        var startingPosition = GetStartingPosition();
        float sizeRoom = GetSizeRoom();
        int gridSize = GetGridSize();

        float x0 = -10.5f;
        float y0 = -3f;

        var squareWidth = 28 * sizeRoom;
        var squareHeight = 15.5f * sizeRoom;

        var offsetX = x0;
        var offsetY = y0;

        var posX = (x - gridSize / 2) * squareWidth + offsetX + startingPosition.x;
        var posY = (y - gridSize / 2) * squareHeight + offsetY + startingPosition.y;

        return new Vector3(posX, posY, 0);
    }

    /// <summary>
    /// Places a prefab at the cell's world position and scales it to 6.5 * sizeRoom on x and y,
    /// with z set to 0. GetComponentInChildren searches the object itself first, so the root's own
    /// Transform is the one scaled.
    /// </summary>
    GameObject SimplifiedInstantiate(GameObject prefab, int x, int y)
    {
        float sizeRoom = GetSizeRoom();
        var instance = Instantiate(prefab, MapCoordinatesToUnityPosition(x, y), Quaternion.identity);
        if (instance.GetComponentInChildren<Transform>() != null)
        {
            instance.GetComponentInChildren<Transform>().localScale = new Vector3(6.5f * sizeRoom, 6.5f * sizeRoom, 0);
        }

        return instance;
    }

    private bool IsTherePath(int xEndingRoom, int yEndingRoom)
    {

        return true;
    }

    /// <summary>
    /// Checks each level's box, from the world position of cell (0, 0) to that of the far corner
    /// cell, and returns the first level containing the position. As a side effect it leaves
    /// _currentLevel on the matched level, or on the last level when it throws.
    /// </summary>
    private int GetLevelByPosition(Vector3 position)
    {
        for (int i = 0; i < GetNbLevels(); i++)
        {
            _currentLevel = i;
            int gridSize = GetGridSize();
            Vector3 firstRoomPosition = MapCoordinatesToUnityPosition(0, 0);
            Vector3 lastRoomPosition = MapCoordinatesToUnityPosition(gridSize - 1, gridSize - 1);
            if (position.x >= firstRoomPosition.x && position.x <= lastRoomPosition.x && position.y >= firstRoomPosition.y && position.y <= lastRoomPosition.y)
            {
                return i;
            }
        }
        throw new ArgumentException("This position does not belong to any level");
    }

    /// <summary>
    /// Reverses the grid-to-world mapping to find the room under a position, then activates child 1
    /// of the blocker on each closed side. The (-10.5, -3) offset is not subtracted, and rounding
    /// absorbs it while it stays under half a room. For example, with sizeRoom 1, gridSize 5 and
    /// start (0, 0), position (45.5, -3) gives x = 45.5/28 + 2 = 3.6, which rounds to 4, and y =
    /// -3/15.5 + 2 = 1.8, which rounds to 2, so the cell is (4, 2).
    /// </summary>
    public void ShowDoorsInMiniMap(Vector3 vector3)
    {

        Vector3 newVector3 = new Vector3(vector3.x, vector3.y, 0);
        _currentLevel = GetLevelByPosition(vector3); 
        Room[,] map = GetMap();
        Vector2 startingPosition = GetStartingPosition();
        int gridSize = GetGridSize();
        float sizeRoom = GetSizeRoom();
        float x0 = -10.5f;
        float y0 = -3f;
        float squareWidth = 28 * sizeRoom;
        float squareHeight = 15.5f * sizeRoom;

        newVector3.x -= startingPosition.x;
        newVector3.y -= startingPosition.y;

        newVector3.x /= squareWidth;
        newVector3.y /= squareHeight;

        newVector3.x += gridSize / 2;
        newVector3.y += gridSize / 2;

        Room room = map[(int)Math.Round(newVector3.x), (int)Math.Round(newVector3.y)];

        // InstantiateMap spawned a blocker for every side whose flag is false, so each reference
        // used here was set during generation.
        if (room.NorthDoor == false)
        {
            room.NorthDoorGameObject.transform.GetChild(1).gameObject.SetActive(true);
        }
        if (room.SouthDoor == false)
        {
            room.SouthDoorGameObject.transform.GetChild(1).gameObject.SetActive(true);

        }
        if (room.EastDoor == false)
        {
            room.EastDoorGameObject.transform.GetChild(1).gameObject.SetActive(true);

        }
        if (room.WestDoor == false)
        {
            room.WestDoorGameObject.transform.GetChild(1).gameObject.SetActive(true);

        }

    }

    /// <summary>
    /// Holds the four blockers from the latest CloseDoors call; each new call replaces the array.
    /// </summary>
    private GameObject[] _closedDoors;
    /// <summary>
    /// Spawns all four door prefabs of the level's background at the collider's position. The
    /// centre cell is read only to call GetGameObject, since the door array depends on the
    /// background alone.
    /// </summary>
    public void CloseDoors(GameObject collider)
    {
        _currentLevel = GetLevelByPosition(collider.transform.position);
        Room[,] map = GetMap();
        int gridSize = GetGridSize();
        float sizeRoom = GetSizeRoom();
        var background = GetBackground();

        GameObject[] doors = GetGameObject(map[gridSize / 2, gridSize / 2].RoomType, background).Item2;


        Debug.Log(collider.name);
        var pos = collider.transform.position;
        _closedDoors = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            var instance = Instantiate(doors[i], new Vector3(pos.x, pos.y, 0), Quaternion.identity);
            if (instance.GetComponentInChildren<Transform>() != null)
            {
                instance.GetComponentInChildren<Transform>().localScale = new Vector3(6.5f * sizeRoom, 6.5f * sizeRoom, 0);
            }
            _closedDoors[i] = instance;
        }
    }

    /// <summary>
    /// Destroys the blockers made by the last CloseDoors call, and does nothing before the first
    /// call.
    /// </summary>
    public void OpenDoors()
    {
        if (_closedDoors == null)
        {
            return;
        }

        foreach(GameObject door in _closedDoors)
        {
            Destroy(door);
        }
    }
}
