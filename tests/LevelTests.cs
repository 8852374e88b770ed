/*
 * Builds levels through the test session and checks the room map generator's output: room counts,
 * door agreement between neighbouring cells, minimap lookup, the lock-and-reset cycle of a room,
 * exits, the boss room and upgrade pickups. The helpers at the top read the generator's private
 * per-level grids by reflection and flatten each one to its occupied cells, so assertions inspect
 * the same data the scene was built from. Each test moves the player by setting its transform and
 * then steps the host, so the scene reacts before anything is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The level: jobs 9 to 13, then the generator's rules.
/// </summary>
public class LevelTests : Session
{
    /// <summary>
    /// Looked up again on every access, so after a scene reload it returns the new generator rather
    /// than a destroyed one.
    /// </summary>
    private static RoomMapGenerator Generator => Object.FindObjectOfType<RoomMapGenerator>();
    /// <summary>
    /// One two-dimensional grid per level, in the order whose room counts 6, 7 and 8 are checked
    /// below; reading it depends on the private field keeping the name _maps.
    /// </summary>
    private static Room[][,] Maps => Field<Room[][,]>(Generator, "_maps");

    /// <summary>
    /// Yields the first index i, the second index j and the room for each non-null cell, so an
    /// empty grid yields nothing; the door checks treat i as the east-west axis and j as the
    /// north-south axis.
    /// </summary>
    private static IEnumerable<(int i, int j, Room room)> Cells(Room[,] map)
    {
        return from i in Enumerable.Range(0, map.GetLength(0))
            from j in Enumerable.Range(0, map.GetLength(1))
            where map[i, j] != null
            select (i, j, map[i, j]);
    }

    /// <summary>
    /// Always four entries, in north, south, east, west order; an entry is null when that side has
    /// no door object.
    /// </summary>
    private static GameObject[] DoorObjects(Room room)
    {
        return new[] { room.NorthDoorGameObject, room.SouthDoorGameObject, room.EastDoorGameObject, room.WestDoorGameObject };
    }

    /// <summary>
    /// Throws from First when no default room clone exists; the two steps let the room react to the
    /// player before the caller looks at doors and enemies.
    /// </summary>
    private static RoomPlayerDetector EnterFirstDefaultRoom(PlayerMovements player)
    {
        RoomPlayerDetector room = Object.FindObjectsOfType<RoomPlayerDetector>().First(r => r.gameObject.name == "DefaultRoom(Clone)");
        player.transform.position = room.transform.position;
        Host.Step(2);
        return room;
    }

    [Fact]
    public void LevelGenerationBuildsEveryLevelFromTheSharedSeed()
    {
        Level(1234);
        // Recorded now so they can be compared with the positions rebuilt after the reload below.
        Vector3[] rooms = Object.FindObjectsOfType<RoomPlayerDetector>().Select(r => r.transform.position).ToArray();

        Assert.Equal("1234", Text("Canvas/Seed"));
        // 6 + 7 + 8 = 21 occupied cells, matching the 21 room detectors counted below.
        Assert.Equal(new[] { 6, 7, 8 }, Maps.Select(map => Cells(map).Count()));
        Assert.All(Maps, map => Assert.Equal(Room.Type.Starting, map[3, 3].RoomType));
        Assert.All(Maps, map => Assert.Single(Cells(map), cell => cell.room.RoomType == Room.Type.Ending));
        Assert.Equal(21, rooms.Length);
        Assert.Equal(15, Object.FindObjectsOfType<BoxCollider2D>().Count(c => c.CompareTag("OneWayPlatform")));
        // Vector3 == compares within Unity's small tolerance, hence Assert.True rather than
        // Assert.Equal.
        Assert.True(Object.FindObjectOfType<BossRoomPlayerDetector>().transform.position == Scenes.Boss1Position);

        Load("DemoBackGroundParallax");
        // The reload must rebuild identical positions in the same order, because the seed is
        // unchanged.
        Assert.Equal(rooms, Object.FindObjectsOfType<RoomPlayerDetector>().Select(r => r.transform.position));
    }

    [Fact]
    public void OpenDoorsMatchTheirNeighboursAndEachClosedSideHasADoor()
    {
        Level();
        // Thirty seeds, 3000 to 3029; the seed is set before each reload so every map is
        // regenerated from it.
        for (int seed = 3000; seed < 3030; seed++)
        {
            CharacterSelectReady.Instance.randomSeed.Value = seed;
            Load("DemoBackGroundParallax");
            foreach (Room[,] map in Maps)
            {
                // GetLength(0) bounds both axes, so each grid is treated as square.
                int size = map.GetLength(0);
                foreach (var (i, j, room) in Cells(map))
                {
                    // A side is open only when the neighbour lies inside the grid and has the
                    // opposite side open; a cell with j = size - 1 must therefore have its north
                    // side closed.
                    Assert.Equal(room.NorthDoor, j + 1 < size && map[i, j + 1]?.SouthDoor == true);
                    Assert.Equal(room.SouthDoor, j > 0 && map[i, j - 1]?.NorthDoor == true);
                    Assert.Equal(room.EastDoor, i + 1 < size && map[i + 1, j]?.WestDoor == true);
                    Assert.Equal(room.WestDoor, i > 0 && map[i - 1, j]?.EastDoor == true);
                    // Each closed side must carry a door object and each open side must have none.
                    Assert.Equal(new[] { !room.NorthDoor, !room.SouthDoor, !room.EastDoor, !room.WestDoor }, DoorObjects(room).Select(door => door != null));
                }
            }
        }
    }

    [Fact]
    public void MinimapReadsARoomPositionBackToItsCell()
    {
        Level(5);

        foreach (Room room in Maps.SelectMany(Cells).Select(cell => cell.room))
        {
            GameObject[] doors = DoorObjects(room).Where(door => door != null).ToArray();
            // One door's position is enough: the generator maps it back to the room's cell and
            // activates child 1 of every door of that room.
            Generator.ShowDoorsInMiniMap(doors[0].transform.position);
            Assert.All(doors, door => Assert.True(door.transform.GetChild(1).gameObject.activeSelf));
        }
        // A point outside every cell is rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => Generator.ShowDoorsInMiniMap(new Vector3(500, 500, 0)));
    }

    [Fact]
    public void PerLevelListsOfDifferentLengthsThrow()
    {
        Level();
        // A two-entry list differs in length from the other per-level lists, so Start must refuse
        // with this exact message.
        Host.Set(Generator, "nbDefaultRoomsList", new[] { 4, 5 });

        Exception error = Assert.Throws<Exception>(() => Generator.Start());
        Assert.Equal("The number of levels is not the same for all the lists", error.Message);
    }

    [Fact]
    public void EnteringARoomLocksItUntilItsEnemiesDie()
    {
        PlayerMovements player = Level();
        RoomPlayerDetector room = EnterFirstDefaultRoom(player);
        // Fetched once; after the drones die its entries compare equal to null because Unity
        // reports destroyed objects as null.
        var doors = Field<GameObject[]>(Generator, "_closedDoors");
        // Finds the grid room whose door objects sit at the entered detector's position.
        Room cell = Maps.SelectMany(Cells).Select(c => c.room).First(r => DoorObjects(r).Any(d => d != null && d.transform.position == room.transform.position));

        Assert.False(Field<GameObject>(room, "background").activeSelf);
        Assert.True(room.minimapIcon.activeSelf);
        Assert.All(DoorObjects(cell).Where(d => d != null), door => Assert.True(door.transform.GetChild(1).gameObject.activeSelf));
        // Every closed door sits at the entered room's position.
        Assert.All(doors, door => Assert.True(door != null && door.transform.position == room.transform.position));
        DroneAI[] drones = Object.FindObjectsOfType<DroneAI>();
        Assert.Equal(2, drones.Length);
        // Both drones spawn under the room's Spawner object.
        Assert.All(drones, drone => Assert.Equal("Spawner", drone.transform.parent.gameObject.name));

        foreach (DroneAI drone in drones)
        {
            // Ten damage each kills both drones; one step later every closed door is destroyed.
            drone.GetComponent<Enemy>().TakeDmg(10);
        }
        Host.Step();
        Assert.All(doors, door => Assert.True(door == null));
    }

    [Fact]
    public void LeavingARoomWithEnemiesAliveResetsIt()
    {
        PlayerMovements player = Level();
        RoomPlayerDetector room = EnterFirstDefaultRoom(player);
        var doors = Field<GameObject[]>(Generator, "_closedDoors");
        // (-10.5, -3, 0) lies outside the room, so the player leaves while the drones are alive.
        player.transform.position = new Vector3(-10.5f, -3, 0);
        Host.Step();

        Assert.Empty(Object.FindObjectsOfType<DroneAI>());
        Assert.All(doors, door => Assert.True(door == null));
        // The flag is cleared, so the room counts as not yet entered.
        Assert.False(room.hasAlreadyEntered);
    }

    [Fact]
    public void ExitsMoveThePlayerToLevel2AndToTheBoss()
    {
        PlayerMovements player = Level();
        // Sorted by x: exits[0], the smaller x, leads to level 2 and also grants the Projectile
        // upgrade; exits[1] leads to the boss.
        ExitColliderScript[] exits = Object.FindObjectsOfType<ExitColliderScript>().OrderBy(e => e.transform.position.x).ToArray();
        player.transform.position = exits[0].transform.position;
        Host.Step();

        Assert.True(player.transform.position == Scenes.Level2Position);
        Assert.True(player.Upgrades[UpgradeType.Projectile]);
        player.transform.position = exits[1].transform.position;
        Host.Step();
        Assert.True(player.transform.position == Scenes.Boss1Position);
    }

    [Fact]
    public void BossRoomSpawnsTheBossAndRemovesItAfterThePlayerLeaves()
    {
        PlayerMovements player = Level();
        var bossRoom = Object.FindObjectOfType<BossRoomPlayerDetector>();
        player.transform.position = Scenes.Boss1Position;
        Host.Step();
        GameObject boss = GameObject.FindWithTag("Boss1");

        // Entering closes the boss door and the boss spawns under the spawn point.
        Assert.True(Field<GameObject>(bossRoom, "bossDoor").activeSelf);
        Assert.Same(Field<GameObject>(bossRoom, "bossSpawnPoint").transform, boss.transform.parent);
        // A second object tagged Player entering the room must not spawn a second boss.
        var other = new GameObject("OtherPlayer") { tag = "Player" };
        other.AddComponent<BoxCollider2D>();
        other.AddComponent<Rigidbody2D>().position = Scenes.Boss1Position;
        Host.Step();
        Assert.Single(Object.FindObjectsOfType<BossAI>());

        player.transform.position = new Vector3(-10.5f, -3, 0);
        Host.Step();
        Assert.False(Field<GameObject>(bossRoom, "bossDoor").activeSelf);
        player.transform.position = Scenes.Boss1Position;
        // After re-entering and leaving again, the boss still exists 1.4 s later but is gone by
        // 1.6 s.
        Host.Step();
        player.transform.position = new Vector3(-10.5f, -3, 0);
        Host.Step();
        Seconds(1.4f);
        Assert.True(boss != null);
        Seconds(0.2f);
        Assert.True(boss == null);
        Assert.Empty(Object.FindObjectsOfType<BossAI>());
    }

    [Fact]
    public void UpgradePickupsTurnTheirUpgradeOnAndDisappear()
    {
        PlayerMovements player = Level();
        GameObject pickup = GameObject.Find("ManaMaxUpgrade");
        player.transform.position = pickup.transform.position;
        Host.Step();

        Assert.True(player.Upgrades[UpgradeType.ManaMax]);
        Assert.True(pickup == null);
        // With ManaMax, ten moving steps raise mana from 100 to 114.4, 1.44 per step, and thirty
        // more stop at the 150 cap.
        player.manaAmount = 100;
        Host.Axis("Horizontal", 1);
        Host.Step(10);
        Assert.Equal(114.4f, player.manaAmount, 3);
        Host.Step(30);
        Host.Axis("Horizontal", 0);
        Host.Step(2);
        Assert.Equal(150, player.manaAmount);

        GameObject second = GameObject.Find("ManaRegenUpgrade");
        // A second player spawned on the regen pickup receives ManaRegen while the first does not:
        // a pickup goes only to the player touching it.
        var other = Object.Instantiate(NetworkManager.Singleton.PlayerPrefab, second.transform.position, Quaternion.identity).GetComponent<PlayerMovements>();
        Host.Step();
        Assert.True(other.Upgrades[UpgradeType.ManaRegen]);
        Assert.False(player.Upgrades[UpgradeType.ManaRegen]);
    }

    [Fact]
    public void AnUpgradeAwakeBeforeAnyPlayerGoesToThePlayerTouchingIt()
    {
        // The Upgrade is added before any player exists and nothing sets its type, yet touching it
        // still grants DashAttack.
        var pickup = new GameObject("Pickup");
        pickup.AddComponent<BoxCollider2D>();
        pickup.AddComponent<Upgrade>();
        PlayerMovements player = Player();
        player.transform.position = pickup.transform.position;
        Host.Step();

        Assert.True(player.Upgrades[UpgradeType.DashAttack]);
        Assert.True(pickup == null);
    }
}
