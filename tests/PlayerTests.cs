/*
 * Checks player movement, mana, combat, death and respawn, the pause menu and owner-only views by
 * pressing input controls, setting axis values and stepping the host, then reading the rigidbody,
 * animator triggers and fields such as manaAmount. Body and Animator are shortcuts to the player's
 * components, and Remote spawns a second player owned by client 1, so the owner's view can be
 * compared with what a remote copy shows. Many checks trace concrete numbers: speeds, mana costs
 * and per-step regeneration.
 */
using System.Linq;
using Unity.Multiplayer.Samples.Utilities.ClientAuthority;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The player: jobs 14 to 23, then movement's and combat's rules.
/// </summary>
public class PlayerTests : Session
{
    /// <summary>
    /// Input control paths handed to Press and Release.
    /// </summary>
    private const string Jump = "<Keyboard>/space", Dash = "<Keyboard>/leftShift", Attack = "<Mouse>/leftButton", Menu = "<Keyboard>/escape";

    private static Rigidbody2D Body(Component player) => player.GetComponent<Rigidbody2D>();
    private static Animator Animator(Component player) => player.GetComponent<Animator>();

    private static GameObject Remote()
    {
        GameObject remote = Object.Instantiate(NetworkManager.Singleton.PlayerPrefab);
        // Client 1 owns this copy, so the local host is not its owner; one step lets it finish
        // spawning.
        remote.GetComponent<NetworkObject>().SpawnWithOwnership(1);
        Host.Step();
        return remote;
    }

    [Fact]
    public void PlayerWalksJumpsAndDashes()
    {
        PlayerMovements player = Level();
        Host.Axis("Horizontal", 1);
        Host.Step(10);
        // Ten steps with full right input move x from -10.5 to -8.5, 0.2 per step, and face right;
        // Vector3 == allows Unity's small tolerance.
        Assert.True(player.transform.position == new Vector3(-8.5f, -3, 0));
        Assert.True(player.transform.localScale.x > 0);

        Host.Axis("Horizontal", -1);
        Press(Jump);
        // Jumping with left held gives 10 horizontal and 15 vertical speed and turns the player
        // left.
        Assert.Equal(new Vector2(-10, 15), Body(player).velocity);
        Assert.NotNull(GameObject.Find("JumpFX(Clone)"));
        Assert.True(player.transform.localScale.x < 0);
        Host.Axis("Horizontal", 0);
        player.manaAmount = 100;
        // A dash takes 50 of 100 mana and drives x at -28.9 in the facing direction; after 0.25 s
        // it ends with velocity zeroed.
        Press(Dash);
        Assert.True(player._isDashing);
        Assert.Equal(50, player.manaAmount);
        Assert.Equal(-28.9f, Body(player).velocity.x, 3);
        Seconds(0.25f);
        Assert.False(player._isDashing);
        Assert.Equal(Vector2.zero, Body(player).velocity);
        // Putting the player back on the ground spawns the landing effect.
        player.transform.position = new Vector3(-10.5f, -3, 0);
        Host.Step();
        Assert.NotNull(GameObject.Find("LandFx(Clone)"));
    }

    [Fact]
    public void WallSlideCapsTheFallAndWallJumpPushesAway()
    {
        PlayerMovements player = Level();
        // Falling at -10 while pressing toward the wall at x = -22.9 caps the fall at -2 and sets
        // IsWallSliding.
        player.transform.position = new Vector3(-22.9f, 0, 0);
        Body(player).velocity = new Vector2(0, -10);
        Host.Axis("Horizontal", -1);
        Host.Step(2);
        Assert.Equal(-2, Body(player).velocity.y);
        Assert.True(player._animator.GetBool("IsWallSliding"));

        Press(Jump);
        // The wall jump pushes away at 8 and up at 15; 0.12 s later the held left input drives x
        // again at -10.
        Assert.Equal(new Vector2(8, 15), Body(player).velocity);
        Seconds(0.12f);
        Assert.Equal(-10, Body(player).velocity.x);
    }

    [Fact]
    public void CoyoteTimeAndJumpBufferEachLastAFifthOfASecond()
    {
        PlayerMovements player = Level();
        // Starting two units up, the player falls for five steps and can still jump.
        player.transform.position += new Vector3(0, 2, 0);
        Host.Step(5);
        Press(Jump);
        Assert.Equal(15, Body(player).velocity.y);

        Body(player).velocity = Vector2.zero;
        // Fifteen steps in the air is too late to jump at once, but the press made three steps
        // before landing is kept and fires on touchdown.
        Host.Step(15);
        Press(Jump);
        Assert.Equal(0, Body(player).velocity.y);
        Host.Step(3);
        player.transform.position = new Vector3(-10.5f, -3, 0);
        Host.Step();
        Assert.Equal(15, Body(player).velocity.y);

        Body(player).velocity = Vector2.zero;
        Host.Step(15);
        Press(Jump);
        // A press made ten steps before landing has expired by touchdown.
        Host.Step(10);
        player.transform.position = new Vector3(-10.5f, -3, 0);
        Host.Step();
        Assert.Equal(0, Body(player).velocity.y);
    }

    [Fact]
    public void ReleasingJumpHalvesTheRise()
    {
        PlayerMovements player = Level();
        Press(Jump);
        Release(Jump);

        // Releasing while rising halves 15 to 7.5 and clears HasJumped.
        Assert.Equal(7.5f, Body(player).velocity.y);
        Assert.False(player._animator.GetBool("HasJumped"));
    }

    [Fact]
    public void DashCostsFiftyManaAndIsRefusedUnderFifty()
    {
        PlayerMovements player = Level();
        // 49 is refused and 50 is accepted, leaving 0: the limit is inclusive.
        player.manaAmount = 49;
        Press(Dash);
        Assert.False(player._isDashing);
        Assert.Equal(49, player.manaAmount);

        player.manaAmount = 50;
        Press(Dash);
        Assert.True(player._isDashing);
        Assert.Equal(0, player.manaAmount);
    }

    [Fact]
    public void ManaIsCappedAndRegeneratesOnlyWhileMoving()
    {
        PlayerMovements player = Level();
        player.manaAmount = 120;
        // Mana above 100 is brought back to 100 in one step, and ten steps standing still leave 40
        // unchanged.
        Host.Step();
        Assert.Equal(100, player.manaAmount);
        player.manaAmount = 40;
        Host.Step(10);
        Assert.Equal(40, player.manaAmount);

        Host.Axis("Horizontal", 1);
        Host.Step(10);
        // Moving adds 1.44 per step (40 → 54.4); with ManaRegen it adds 2.4 per step (54.4 →
        // 78.4).
        Assert.Equal(54.4f, player.manaAmount, 3);
        player.Upgrades[UpgradeType.ManaRegen] = true;
        Host.Step(10);
        Assert.Equal(78.4f, player.manaAmount, 3);
    }

    [Fact]
    public void MeleeAttackHurtsEnemiesAndTheBossAndFiresTheProjectileUpgrade()
    {
        PlayerMovements player = Level();
        Enemy right = Drone(player.transform.position + new Vector3(1, 0, 0)), left = Drone(player.transform.position + new Vector3(-1, 0, 0));
        player.manaAmount = 0;
        Press(Attack);

        Assert.Contains("Attack", player._animator.triggers);
        // Facing right, only the right drone is hit, dropping to -10 while the left keeps 10, and
        // mana rises from 0 to 40.
        Assert.Equal(new[] { -10, 10 }, new[] { right.currentHealth, left.currentHealth });
        Assert.Equal(40, player.manaAmount);
        Host.Axis("Horizontal", -1);
        Host.Step();
        Host.Axis("Horizontal", 0);
        // Turning left for one step and waiting out the 0.4 s cooldown lets the next attack reach
        // the left drone.
        Seconds(0.4f);
        Press(Attack);
        Assert.Equal(-10, left.currentHealth);

        player.transform.position = Scenes.Boss1Position;
        Host.Step();
        var boss = GameObject.FindWithTag("Boss1").GetComponent<BossScripts>();
        boss.transform.position = player.transform.position + new Vector3(-1, 0, 0);
        player.EnableProjectile();
        Seconds(0.4f);
        player.manaAmount = 40;
        Press(Attack);
        // With the projectile upgrade, a hit on the boss leaves it at 90, mana goes from 40 to 60,
        // and a projectile flies left at 10.
        Assert.Equal(90, boss.currentHealth);
        Assert.Equal(60, player.manaAmount);
        GameObject projectile = GameObject.Find("PlayerProjectile(Clone)");
        Assert.Equal(new Vector2(-10, 0), projectile.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void AttackWaitsForTheCooldownAndTheEndOfADash()
    {
        PlayerMovements player = Level();
        Press(Attack);
        Host.Step(5);
        Press(Attack);
        Assert.Single(player._animator.triggers, "Attack");

        Seconds(0.4f);
        Press(Dash);
        Press(Attack);
        Assert.Single(player._animator.triggers, "Attack");
        Seconds(0.22f);
        Press(Attack);
        Assert.Equal(2, player._animator.triggers.Count(t => t == "Attack"));
    }

    [Fact]
    public void BossMeleeKillsThePlayer()
    {
        PlayerMovements player = Level();
        player.manaAmount = 10;
        player.transform.position = Scenes.Boss1Position;
        Host.Step();
        GameObject boss = GameObject.FindWithTag("Boss1");
        // With the boss 4.5 units to the left and 1.1 s elapsed, its melee attack kills the
        // player.
        boss.transform.position = player.transform.position + new Vector3(-4.5f, 0, 0);
        Seconds(1.1f);
        boss.GetComponent<BossAI>().CacAtk();

        Assert.Contains("Death", player._animator.triggers);
        // Death freezes the body, blocks input, disables the collider and refills mana to 100.
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, Body(player).constraints);
        Assert.False(player._canReceiveInputs);
        Assert.False(player.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(100, player.manaAmount);
    }

    [Fact]
    public void RespawnReturnsToTheLastSpawnPoint()
    {
        PlayerMovements player = Level();
        // Being moved far away and then dying still respawns at (-10.5, -3, 0); rotation-only
        // constraints, input and collider all come back.
        player.transform.position = new Vector3(-40, 30, 0);
        Host.Step();
        player.GetComponent<PlayerCombat>().PlayerDeath();
        Press(Menu);
        Click("Player(Clone)/PlayerUI/PauseMenu/Respawn");
        Host.Step();

        Assert.True(player.transform.position == new Vector3(-10.5f, -3, 0));
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, Body(player).constraints);
        Assert.True(player._canReceiveInputs);
        Assert.True(player.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void PauseMenuOpensClosesTeleportsAndQuits()
    {
        PlayerMovements player = Level();
        GameObject pause = Child("Player(Clone)/PlayerUI/PauseMenu");
        Press(Menu);
        // The first press shows the menu and cursor and plays one sound, with GoToBoss1 hidden;
        // the second press hides both again.
        Assert.True(pause.activeSelf && Cursor.visible);
        Assert.False(Child("Player(Clone)/PlayerUI/PauseMenu/GoToBoss1").activeSelf);
        Assert.Single(player.GetComponent<AudioSource>().played);
        Press(Menu);
        Assert.False(pause.activeSelf || Cursor.visible);

        Press(Menu);
        Click("Player(Clone)/PlayerUI/PauseMenu/Resume");
        Assert.False(pause.activeSelf);
        Click("Player(Clone)/PlayerUI/PauseMenu/Settings");
        Assert.True(Child("Player(Clone)/PlayerUI/SettingsMenu").activeSelf);
        Click("Player(Clone)/PlayerUI/PauseMenu/GoToBoss1");
        Assert.True(player.transform.position == Scenes.Boss1Position);
        Click("Player(Clone)/PlayerUI/PauseMenu/GoToLevel2");
        // GoToLevel2 puts the player at (998, -3.5, 0).
        Assert.True(player.transform.position == new Vector3(998, -3.5f, 0));
        Click("Player(Clone)/PlayerUI/PauseMenu/Victory");
        Assert.True(Child("Player(Clone)/PlayerUI/VictoryMenu").activeSelf);

        // Quit destroys the player, stops the server and returns to the Menu scene.
        Click("Player(Clone)/PlayerUI/PauseMenu/Quit");
        Host.Step();
        Assert.True(player == null);
        Assert.False(NetworkManager.Singleton.IsServer);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void ManaBarShowsTheOwnersMana()
    {
        PlayerMovements player = Player();
        player.manaAmount = 40;
        Host.Step();

        Assert.True(Child("Player(Clone)/ManaBar").activeSelf);
        // The bar shows mana over 100: 40 gives 0.4.
        Assert.Equal(0.4f, Child("Player(Clone)/ManaBar").GetComponent<UnityEngine.UI.Slider>().value);
    }

    [Fact]
    public void CameraIsTheOwnersAndEasesTowardTheRoom()
    {
        PlayerMovements player = Level();
        GameObject camera = Child("Player(Clone)/CameraHolder");
        Assert.True(camera.activeSelf && Child("Player(Clone)/OwnerPoint").activeSelf);
        Vector3 target = new Vector3(-10.5f, -3, -10);
        Host.Step(50);
        float distance = Vector3.Distance(camera.transform.position, target);
        Host.Step(50);
        // The camera eases in: fifty more steps leave it within 40% of the earlier distance to the
        // target at z -10, yet still over 0.1 away.
        Assert.InRange(Vector3.Distance(camera.transform.position, target), 0.1f, distance * 0.4f);

        player.transform.position = Scenes.Boss1Position;
        Host.Step(400);
        // In the boss room the camera settles within 1 unit of a point 15 back on z.
        Assert.InRange(Vector3.Distance(camera.transform.position, Scenes.Boss1Position + new Vector3(0, 0, -15)), 0, 1);

        GameObject remote = Remote();
        // A remote copy is drawn at 40% alpha, keeps its camera off and is tagged OnlinePlayer.
        Assert.Equal(0.4f, remote.GetComponent<SpriteRenderer>().color.a);
        Assert.False(remote.GetComponent<CameraController>().cameraHolder.activeSelf);
        Assert.Equal("OnlinePlayer", remote.tag);
    }

    [Fact]
    public void MinimapShowsWhileTheControlIsHeld()
    {
        Player();
        Press("<Keyboard>/tab");
        // The map camera stays on only while tab is held.
        Assert.True(Child("Player(Clone)/MapCamera").activeSelf);
        Host.Step(5);
        Release("<Keyboard>/tab");
        Assert.False(Child("Player(Clone)/MapCamera").activeSelf);
    }

    [Fact]
    public void OneWayPlatformIsIgnoredForAQuarterSecond()
    {
        PlayerMovements player = Level();
        var platform = Object.FindObjectsOfType<BoxCollider2D>().First(c => c.CompareTag("OneWayPlatform"));
        player.transform.position = platform.transform.position;
        Host.Step();
        Assert.True(Body(player).IsTouching(platform));

        // Pressing down drops contact with the platform; contact returns after 0.25 s.
        Press("<Keyboard>/s");
        Host.Step();
        Assert.False(Body(player).IsTouching(platform));
        Seconds(0.25f);
        Assert.True(Body(player).IsTouching(platform));
    }

    [Fact]
    public void OwnerCommitsItsOwnTransform()
    {
        PlayerMovements player = Player();

        // Only the owner may commit its transform; the remote copy owned by client 1 may not.
        Assert.True(player.GetComponent<ClientNetworkTransform>().CanCommitToTransform);
        Assert.False(Remote().GetComponent<ClientNetworkTransform>().CanCommitToTransform);
    }
}
