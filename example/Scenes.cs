using System.Collections.Generic;
using TMPro;
using Unity.Multiplayer.Samples.Utilities.ClientAuthority;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The engine's part: each scene as a plain placeholder with the objects, components and serialized
/// fields that the scripts read, and the prefabs they instantiate. Art is left blank.
/// </summary>
public static class Scenes
{
    public const int GroundLayer = 3, PlayerLayer = 6, EnemyLayer = 7, SpawnerLayer = 8, RoomLayer = 9, WallLayer = 10, SpawnPointLayer = 11;
    public static readonly Vector3 Level2Position = new Vector3(998, -3.5f, 0), Boss1Position = new Vector3(-394.9693f, -14.59973f, 0);

    /// <summary>
    /// RoomMapGenerator scales rooms, doors and layouts by 6.5, and PlayerMovements keeps the player
    /// at 1.2225 x 1.2135, mirrored when it faces left: their children's local positions are given
    /// in those units.
    /// </summary>
    private const float RoomScale = 6.5f, PlayerScaleX = 1.2225f, PlayerScaleY = 1.2135f;

    /// <summary>
    /// Registers the scenes and makes the objects kept across them.
    /// </summary>
    public static void Boot()
    {
        Host.Scene("Menu", Menu);
        Host.Scene("Lobby", Lobby);
        Host.Scene("CharacterSelection", CharacterSelection);
        Host.Scene("DemoBackGroundParallax", Level);
        Host.Load(() =>
        {
            Make("NetworkManager").AddComponent<NetworkManager>().PlayerPrefab = Player();
            Make("GameMultiplayer").AddComponent<GameMultiplayer>();
            Make("GameLobby").AddComponent<GameLobby>();
        });
    }

    private static void Menu()
    {
        Transform canvas = Make("Canvas").transform;
        Host.Set(Make("LobbyUI", canvas).AddComponent<LobbyUI>(), "CreateGame", MakeButton(canvas, "CreateGame"), "JoinGame", MakeButton(canvas, "JoinGame"));
        Host.Set(Make("TestingNetcodeUI", canvas).AddComponent<TestingNetcodeUI>(), "startHostButton", MakeButton(canvas, "StartHost"), "startClientButton", MakeButton(canvas, "StartClient"));
        SettingsPanel(canvas);
        GameObject hand = Make("RunningHand", canvas);
        Host.Set(hand.AddComponent<RunningHand>(), "runningHandAnim", hand.AddComponent<Animator>(), "image", Make("HandImage", hand.transform));
    }

    private static void Lobby()
    {
        Transform canvas = Make("Canvas").transform;
        Transform create = Make("LobbyCreateUI", canvas).transform;
        var lobbyCreateUI = Host.Set(create.gameObject.AddComponent<LobbyCreateUI>(), "createButton", MakeButton(create, "Create"), "lobbyNameInputField", Make("LobbyName", create).AddComponent<TMP_InputField>());
        Host.Set(Make("RealLobbyUI", canvas).AddComponent<RealLobbyUI>(), "mainMenuButton", MakeButton(canvas, "MainMenu"), "createLobbyButton", MakeButton(canvas, "CreateLobby"),
            "joinLobbyButton", MakeButton(canvas, "JoinLobby"), "_lobbyCreateUI", lobbyCreateUI, "joinCodeInputField", Make("JoinCode", canvas).AddComponent<TMP_InputField>());
        Make("ConnectingUI", canvas).AddComponent<ConnectingUI>();
        Transform response = Make("ConnectionResponseUI", canvas).transform;
        Host.Set(response.gameObject.AddComponent<ConnectionResponseUI>(), "messageText", Text(response, "Message"), "closeButton", MakeButton(response, "Close"));
    }

    private static void CharacterSelection()
    {
        Transform canvas = Make("Canvas").transform;
        Host.Set(Make("CharacterSelectReady").AddComponent<CharacterSelectReady>(), "playerCountText", Text(canvas, "PlayerCount"));
        Host.Set(Make("CharacterSelectUI", canvas).AddComponent<CharacterSelectUI>(), "readyButton", MakeButton(canvas, "Ready"), "lobbyNameText", Text(canvas, "LobbyName"),
            "lobbyCodeText", Text(canvas, "LobbyCode"), "newButtonSprite", new Sprite());
    }

    /// <summary>
    /// The level: the generator with its prefabs (rooms share one placeholder per type, the ending
    /// room of the first level exits to the second, the others to the boss) and the upgrade pickups.
    /// </summary>
    private static void Level()
    {
        GameObject drone = Drone();
        GameObject[] doors = { Door("NorthDoor"), Door("SouthDoor"), Door("EastDoor"), Door("WestDoor") };
        GameObject startingRoom = RoomPrefab("StartingRoom", drone, 0), defaultRoom = RoomPrefab("DefaultRoom", drone, 2);
        var generator = Make("RoomMapGenerator").AddComponent<RoomMapGenerator>();
        generator.industryRoom = new[] { startingRoom, defaultRoom, RoomPrefab("EndingRoom", drone, 0, Exit(true)) };
        generator.metalRoom = generator.stoneRoom = new[] { startingRoom, defaultRoom, RoomPrefab("EndingRoom", drone, 0, Exit(false)) };
        generator.industryDoors = generator.metalDoors = generator.stoneDoors = doors;
        generator.industryLayouts = generator.metalLayouts = generator.stoneLayouts = new List<GameObject> { Layout() };
        Host.Set(generator, "textSeed", Text(Make("Canvas").transform, "Seed"), "randomSeed", true, "BossRoom", BossRoom(),
            "startingPositionsList", new[] { new Vector2(0, 0), new Vector2(1000, 0), new Vector2(2000, 0) },
            "nbDefaultRoomsList", new[] { 4, 5, 6 }, "gridSizeList", new[] { 7, 7, 7 }, "sizeRoomList", new[] { 1f, 1f, 1f },
            "backgroundList", new[] { Room.Background.Industry, Room.Background.Metal, Room.Background.Stone });
        Pickup(UpgradeType.ManaMax, 990);
        Pickup(UpgradeType.ManaRegen, 985);
    }

    private static GameObject RoomPrefab(string name, GameObject enemy, int spawners, GameObject exit = null)
    {
        GameObject room = Make(name);
        room.layer = RoomLayer;
        Box(room, 19, 8, true);
        var detector = room.AddComponent<RoomPlayerDetector>();
        detector.enemyLayers = 1 << EnemyLayer;
        detector.spawnerLayers = 1 << SpawnerLayer;
        detector.minimapIcon = Inactive(Make("MinimapIcon", room.transform));
        Host.Set(detector, "background", Make("Background", room.transform), "enemy", enemy);
        Box(Make("Ground", room.transform, 0, -1.5f / RoomScale), 28, 1).gameObject.layer = GroundLayer;
        Box(Make("LeftWall", room.transform, -13.5f / RoomScale, 0), 1, 15.5f).gameObject.layer = WallLayer;
        Box(Make("RightWall", room.transform, 13.5f / RoomScale, 0), 1, 15.5f).gameObject.layer = WallLayer;
        Box(Make("SpawnPoint", room.transform), 1, 1, true).gameObject.layer = SpawnPointLayer;
        for (int i = 0; i < spawners; i++)
        {
            Box(Make("Spawner", room.transform, (8 * i - 4) / RoomScale, 2 / RoomScale), 1, 1, true).gameObject.layer = SpawnerLayer;
        }
        exit?.transform.SetParent(room.transform, false);
        return Host.Prefab(room);
    }

    private static GameObject Door(string name)
    {
        GameObject door = Make(name);
        Make("Door", door.transform);
        Inactive(Make("MinimapIcon", door.transform));
        return Host.Prefab(door);
    }

    private static GameObject Layout()
    {
        GameObject layout = Make("Layout");
        GameObject platform = Make("OneWayPlatform", layout.transform, 0, -1 / RoomScale);
        platform.tag = "OneWayPlatform";
        platform.layer = GroundLayer;
        Box(platform, 4, 0.5f);
        return Host.Prefab(layout);
    }

    private static GameObject Exit(bool toLevel2)
    {
        GameObject exit = Make("Exit");
        Box(exit, 1, 2, true);
        Host.Set(exit.AddComponent<ExitColliderScript>(), "gotolevel2", toLevel2, "gotoboss", !toLevel2, "level2position", Level2Position, "targetPosition", Boss1Position);
        return exit;
    }

    private static void Pickup(UpgradeType type, float x)
    {
        GameObject pickup = Make(type + "Upgrade", null, x, -3);
        Box(pickup, 1, 1);
        Host.Set(pickup.AddComponent<Upgrade>(), "upgradeType", type);
    }

    private static GameObject Drone()
    {
        GameObject drone = Enemy("Drone", 1, out Rigidbody2D body, out Animator animator, out AudioSource audio);
        var enemy = Host.Set(drone.AddComponent<Enemy>(), "_animator", animator, "_enemyRB", body, "enemy", drone, "_enemyAudioSource", audio);
        Host.Set(drone.AddComponent<DroneAI>(), "_droneAnimator", animator, "projectilePrefab", Projectile<ProjectilesBehaviour>("DroneProjectile"), "enemyAudioSource", audio).enemyScript = enemy;
        return Host.Prefab(drone);
    }

    private static GameObject BossRoom()
    {
        GameObject room = Make("BossRoom");
        room.tag = "BossRoom";
        room.layer = RoomLayer;
        Box(room, 30, 15, true);
        Host.Set(room.AddComponent<BossRoomPlayerDetector>(), "bossDoor", Inactive(Make("BossDoor", room.transform, -14, 0)), "boss", Boss(),
            "bossSpawnPoint", Make("BossSpawnPoint", room.transform, 8, 0));
        return Host.Prefab(room);
    }

    private static GameObject Boss()
    {
        GameObject boss = Enemy("Boss", 3, out Rigidbody2D body, out Animator animator, out AudioSource audio);
        boss.tag = "Boss1";
        Host.AnimationEvent(animator, "CacAttack", "CacAtk");
        Host.AnimationEvent(animator, "RangeAttack", "Cast");
        var healthbar = Make("HealthBar", boss.transform).AddComponent<Slider>();
        healthbar.maxValue = 100;
        var bossScripts = Host.Set(boss.AddComponent<BossScripts>(), "healthbar", healthbar, "_animator", animator, "_enemyRB", body, "enemy", boss, "_bossAudioSource", audio);
        var ai = Host.Set(boss.AddComponent<BossAI>(), "_animator", animator, "projectilePrefab", Projectile<ProjectilesBehaviour>("BossProjectile"));
        ai.bossScript = bossScripts;
        ai.bossAudioSource = audio;
        ai.playerLayer = 1 << PlayerLayer;
        ai.attackpoint = Make("AttackPoint", boss.transform, -1, 0).transform;
        return Host.Prefab(boss);
    }

    private static GameObject Enemy(string name, float size, out Rigidbody2D body, out Animator animator, out AudioSource audio)
    {
        GameObject enemy = Make(name);
        enemy.tag = "Enemy";
        enemy.layer = EnemyLayer;
        body = enemy.AddComponent<Rigidbody2D>();
        Box(enemy, size, size);
        animator = enemy.AddComponent<Animator>();
        audio = enemy.AddComponent<AudioSource>();
        return enemy;
    }

    private static GameObject Projectile<T>(string name) where T : MonoBehaviour
    {
        GameObject projectile = Make(name);
        projectile.AddComponent<Rigidbody2D>();
        Box(projectile, 0.5f, 0.5f, true);
        projectile.AddComponent<SpriteRenderer>();
        projectile.AddComponent<T>();
        return Host.Prefab(projectile);
    }

    /// <summary>
    /// The player prefab, spawned by the NetworkManager for each client, with every player script
    /// and the children they read.
    /// </summary>
    private static GameObject Player()
    {
        GameObject player = Make("Player", null, -10.5f, -3);
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.transform.localScale = new Vector3(PlayerScaleX, PlayerScaleY, 1);
        player.AddComponent<NetworkObject>();
        player.AddComponent<ClientNetworkTransform>();
        player.AddComponent<Rigidbody2D>();
        BoxCollider2D collider = Box(player, 1, 2);
        var animator = player.AddComponent<Animator>();
        Host.AnimationEvent(animator, "Attack", "PlaySwordSwing");
        var sprite = player.AddComponent<SpriteRenderer>();
        var audio = player.AddComponent<AudioSource>();
        Make("JumpFX", player.transform);
        Make("LandFx", player.transform);

        var movements = player.AddComponent<PlayerMovements>();
        movements._animator = animator;
        movements.wallJumpForce = new Vector2(8, 15);
        movements.MiniMapSprite = Make("MiniMapSprite", player.transform);
        movements.MiniMapSprite.AddComponent<SpriteRenderer>();
        Host.Set(movements, "_movementAudioSource", audio, "groundCheck", Make("GroundCheck", player.transform, 0, -1 / PlayerScaleY).transform, "collisionMask", (LayerMask)(1 << GroundLayer),
            "wallCheck", Make("WallCheck", player.transform, 0.6f / PlayerScaleX, 0).transform, "wallLayer", (LayerMask)(1 << WallLayer));

        var combat = player.AddComponent<PlayerCombat>();
        combat.script = movements;
        combat.animator = animator;
        combat.attackpoint = Make("AttackPoint", player.transform, 1 / PlayerScaleX, 0).transform;
        combat.enemyLayers = 1 << EnemyLayer;
        Host.Set(combat, "combatSource", audio, "projectilePrefab", Projectile<PlayerProjectileBehaviour>("PlayerProjectile"), "playercollider", collider);

        var cameraController = player.AddComponent<CameraController>();
        cameraController.offset = new Vector3(0, 0, -10);
        cameraController.cameraHolder = Inactive(Make("CameraHolder", player.transform));
        cameraController.ownerPoint = Inactive(Make("OwnerPoint", player.transform));
        cameraController.playerSprite = sprite;
        Host.Set(cameraController, "roomLayer", (LayerMask)(1 << RoomLayer));

        var mana = player.AddComponent<ManaBehaviour>();
        mana.slider = Inactive(Make("ManaBar", player.transform));
        mana._slider = mana.slider.AddComponent<Slider>();
        Host.Set(mana, "_playerMovement", movements);
        player.AddComponent<MapCamera>().mapcamera = Inactive(Make("MapCamera", player.transform));
        Host.Set(player.AddComponent<PlayerOneWayPlatform>(), "playerCollider", collider);
        var spawnPoint = Host.Set(player.AddComponent<PlayerSpawnPoint>(), "script", combat, "SPLayer", (LayerMask)(1 << SpawnPointLayer), "player", player);

        Transform canvas = Make("PlayerUI", player.transform).transform;
        var ui = canvas.gameObject.AddComponent<PlayerUI>();
        Transform pause = Inactive(Make("PauseMenu", canvas)).transform;
        MakeButton(pause, "Resume", ui.Resume);
        MakeButton(pause, "Quit", ui.Quit);
        MakeButton(pause, "Respawn", ui.Respawn, movements.EnableInputs, combat.EnablePlayerCollider);
        MakeButton(pause, "Settings", ui.Settings);
        Host.Set(ui, "PauseMenu", pause.gameObject, "victoryMenu", Inactive(Make("VictoryMenu", canvas)), "settingsMenu", Inactive(SettingsPanel(canvas)), "uiSource", audio,
            "script", spawnPoint, "boss1", Boss1Position, "cheatButon1", MakeButton(pause, "GoToBoss1", ui.GoToBoss1).gameObject,
            "cheatButon2", MakeButton(pause, "GoToLevel2", ui.GoToLevel2).gameObject, "cheatButon3", MakeButton(pause, "Victory", ui.VictoryUI).gameObject);
        return Host.Prefab(player);
    }

    private static GameObject SettingsPanel(Transform parent)
    {
        GameObject panel = Make("SettingsMenu", parent);
        var settings = panel.AddComponent<SettingsMenu>();
        var resolution = Make("Resolution", panel.transform).AddComponent<TMP_Dropdown>();
        resolution.onValueChanged.AddListener(settings.SetResolution);
        Host.Set(settings, "resolutionDropdown", resolution);
        var fullScreen = Make("FullScreen", panel.transform).AddComponent<Toggle>();
        fullScreen.isOn = Screen.fullScreen;
        fullScreen.onValueChanged.AddListener(settings.SetFullScreen);
        settings.audioMixer = new AudioMixer();
        settings.volumeSlider = MakeSlider(panel.transform, "Volume", settings.SetVolume);
        settings.fxSlider = MakeSlider(panel.transform, "FXVolume", settings.SetFXVolume);
        settings.musicSlider = MakeSlider(panel.transform, "MusicVolume", settings.SetMusicVolume);
        MakeButton(panel.transform, "Save", settings.SaveSettings);
        MakeButton(panel.transform, "Load", settings.LoadSettings);
        return panel;
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    private static GameObject Inactive(GameObject gameObject)
    {
        gameObject.SetActive(false);
        return gameObject;
    }

    private static BoxCollider2D Box(GameObject gameObject, float width, float height, bool trigger = false)
    {
        var box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    private static TextMeshProUGUI Text(Transform parent, string name)
    {
        return Make(name, parent).AddComponent<TextMeshProUGUI>();
    }

    private static Button MakeButton(Transform parent, string name, params UnityAction[] calls)
    {
        var button = Make(name, parent).AddComponent<Button>();
        foreach (UnityAction call in calls)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }

    private static Slider MakeSlider(Transform parent, string name, UnityAction<float> call)
    {
        var slider = Make(name, parent).AddComponent<Slider>();
        slider.onValueChanged.AddListener(call);
        return slider;
    }
}
