/*
 * Xunit facts that place each enemy type near the player made by Level() and check its behaviour
 * through rigidbody velocities, animator triggers, clones found by name and health values. Chaser
 * puts a Rigidbody2D, a BoxCollider2D and the AI script on a new object tagged Enemy. Boss moves
 * the player to Scenes.Boss1Position, steps twice, then places the object tagged Boss1 relative to
 * the player. Time is moved on with Seconds and Host.Step between assertions, so each expected
 * value depends on how far the run has been stepped at that point.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Enemies: jobs 24 to 33, each enemy chasing the hosted player in the level.
/// </summary>
public class EnemyTests : Session
{
    /// <summary>
    /// Set by Level() in the constructor; xUnit builds a new instance for each fact, so each test
    /// starts from its own level.
    /// </summary>
    private readonly PlayerMovements _player;

    public EnemyTests()
    {
        _player = Level();
    }

    /// <summary>
    /// The offset is taken from the player's position at the time of the call, with z 0: a player
    /// at (1, 2, 0) and NearPlayer(5, 0) give (6, 2, 0).
    /// </summary>
    private Vector3 NearPlayer(float x, float y) => _player.transform.position + new Vector3(x, y, 0);

    private T Chaser<T>(Vector3 position) where T : AI
    {
        var enemy = new GameObject(typeof(T).Name) { tag = "Enemy" };
        enemy.transform.position = position;
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<BoxCollider2D>();
        // Added last, so the Rigidbody2D and BoxCollider2D are already on the object when
        // AddComponent wakes it.
        return enemy.AddComponent<T>();
    }

    private GameObject Boss(Vector3 offset)
    {
        _player.transform.position = Scenes.Boss1Position;
        // FindWithTag skips inactive objects, so the boss must be active after these two steps, or
        // the lookup gives null and the next line throws.
        Host.Step(2);
        GameObject boss = GameObject.FindWithTag("Boss1");
        boss.transform.position = NearPlayer(offset.x, offset.y);
        return boss;
    }

    /// <summary>
    /// Throws NullReferenceException when the object has no Rigidbody2D, because GetComponent then
    /// gives null.
    /// </summary>
    private static Vector2 Velocity(Component component) => component.GetComponent<Rigidbody2D>().velocity;

    [Fact]
    public void ZombieChasesAndJumpsWhenStalledOrOnAPlayer()
    {
        var zombie = Chaser<ZombieAI>(NearPlayer(5, 0));
        Seconds(1.1f);
        // The zombie starts 5 to the right of the player, so chasing shows as a negative x
        // velocity; its y velocity is expected to be 10, and 20 one step after it is put on the
        // player's spot.
        Assert.True(Velocity(zombie).x < 0);
        Assert.Equal(10, Velocity(zombie).y);

        zombie.transform.position = _player.transform.position;
        Host.Step();
        Assert.Equal(20, Velocity(zombie).y);
    }

    [Fact]
    public void ArcherChasesThenShootsWithinRange()
    {
        var archer = Chaser<ArcherAI>(NearPlayer(5, 0));
        var arrow = new GameObject("Arrow");
        arrow.AddComponent<Rigidbody2D>();
        Host.Set(archer, "arrowPrefab", Host.Prefab(arrow), "jumpEnabled", false);
        Seconds(1.1f);
        Assert.True(Velocity(archer).x < 0);
        Assert.Null(GameObject.Find("Arrow(Clone)"));

        // With range 10, the player, who started 5 away, is within reach, so one step is expected
        // to fire an arrow moving at (-5, 0).
        archer.range = 10;
        Host.Step();
        Assert.Equal(new Vector2(-5, 0), Velocity(GameObject.Find("Arrow(Clone)").transform));
        // FindObjectsOfType skips inactive objects, so only arrows still active are counted.
        int Arrows() => Object.FindObjectsOfType<Rigidbody2D>().Count(body => body.gameObject.name == "Arrow(Clone)");
        // One arrow after 1.2 s, a second by 1.3 s, and only one left 0.8 s later, so the first is
        // gone by then.
        Seconds(1.2f);
        Assert.Equal(1, Arrows());
        Seconds(0.1f);
        Assert.Equal(2, Arrows());
        Seconds(0.8f);
        Assert.Equal(1, Arrows());
    }

    [Fact]
    public void GhostFliesStraightAtTheTarget()
    {
        var ghost = Chaser<GhostAI>(NearPlayer(4, 3));
        Seconds(1.1f);
        float before = Vector3.Distance(ghost.transform.position, _player.transform.position);
        Host.Step(10);

        // Ten steps are expected to close the distance by 0.8, compared to 3 decimal places.
        Assert.Equal(before - 0.8f, Vector3.Distance(ghost.transform.position, _player.transform.position), 3);
    }

    [Fact]
    public void PlatformerJumpsToAHigherTargetThroughAPlatformThenWaits()
    {
        var platform = Object.FindObjectsOfType<BoxCollider2D>().First(c => c.CompareTag("OneWayPlatform"));
        _player.transform.position = platform.transform.position + new Vector3(0, 3, 0);
        var platformer = Chaser<PlatformerAI>(platform.transform.position + new Vector3(0, -1.5f, 0));
        // Freezing y keeps the platformer below the platform, so the y velocity it sets can be
        // read while its height stays fixed.
        platformer.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
        Seconds(1.1f);
        // Expected to read 14, to still be 14 after another 1.8 s, and to be 28 after 0.2 s more.
        Assert.Equal(14, Velocity(platformer).y);

        Seconds(1.8f);
        Assert.Equal(14, Velocity(platformer).y);
        Seconds(0.2f);
        Assert.Equal(28, Velocity(platformer).y);
    }

    [Fact]
    public void DroneFacesMatchesHeightAndShootsUntilItDies()
    {
        Enemy drone = Drone(NearPlayer(5, 2));
        var animator = drone.GetComponent<Animator>();
        Seconds(2.1f);

        // The drone starts 5 to the right of the player, so a y angle of 180 turns it toward the
        // player's side.
        Assert.Equal(180, drone.transform.rotation.eulerAngles.y);
        Assert.True(drone.transform.position.y < _player.transform.position.y + 2);
        Assert.Equal(new[] { "Attack" }, animator.triggers);
        Vector2 shot = Velocity(GameObject.Find("DroneProjectile(Clone)").transform);
        Assert.True(shot.x < -1.9f);
        Seconds(1.25f);
        Assert.Equal(2, animator.triggers.Count);

        drone.TakeDmg(10);
        Vector3 position = drone.transform.position;
        _player.transform.position += new Vector3(0, 3, 0);
        // After the kill the player is moved up 3, and the drone is expected to stay at the
        // position it had when it died.
        Seconds(0.3f);
        Assert.True(drone.transform.position == position);
    }

    [Fact]
    public void BossSwitchesBetweenMeleeAndRangedAttacks()
    {
        GameObject boss = Boss(new Vector3(2, 1, 0));
        var ai = boss.GetComponent<BossAI>();
        Seconds(1.02f);
        Host.Set(ai, "_meleeAttackCooldown", 0f);
        Host.Step();
        Assert.Contains("CacAttack", boss.GetComponent<Animator>().triggers);
        Assert.Contains("Death", _player._animator.triggers);
        Assert.True(Vector3.Distance(boss.transform.position, _player.transform.position) < 2.2f);

        Host.Set(ai, "_attackType", 1, "_shootAttackCooldown", 0f);
        Host.Step();
        Assert.Contains("RangeAttack", boss.GetComponent<Animator>().triggers);
        GameObject projectile = GameObject.Find("BossProjectile(Clone)");
        Vector2 toPlayer = (_player.transform.position - boss.transform.position).normalized * 10;
        Assert.True(Velocity(projectile.transform) == toPlayer);
    }

    [Fact]
    public void EnemyDiesAtExactlyZeroHealth()
    {
        Enemy drone = Drone(NearPlayer(5, 2));
        Host.Step();
        drone.TakeDmg(9);
        // Nine damage leaves the drone enabled with one sound played; one more point disables the
        // drone and its collider and adds Destroy after two Hit triggers.
        Assert.True(drone.enable);
        Assert.Single(drone.GetComponent<AudioSource>().played);

        drone.TakeDmg(1);
        Assert.False(drone.enable);
        Assert.False(drone.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(new[] { "Hit", "Hit", "Destroy" }, drone.GetComponent<Animator>().triggers);
        Seconds(0.3f);
        // Uses Object's == operator, which is true for null once the object is destroyed; the
        // drone is expected to last past 0.3 s and be gone by 0.5 s.
        Assert.True(drone != null);
        Seconds(0.2f);
        Assert.True(drone == null);
    }

    [Fact]
    public void BossHealthBarFollowsDamageAndItsDeathShowsVictory()
    {
        var boss = Boss(new Vector3(20, 0, 0)).GetComponent<BossScripts>();
        boss.TakeDmg(99);
        // The stub's Slider clamps every value to minValue..maxValue, 0 to 1 unless changed, so
        // any value set at or above 1 reads back as 1.
        Assert.Equal(1, Field<UnityEngine.UI.Slider>(boss, "healthbar").value);

        boss.TakeDmg(1);
        Assert.False(boss.enabled || boss.GetComponent<BoxCollider2D>().enabled);
        Seconds(0.9f);
        // The victory menu is expected to stay inactive 0.9 s after the boss dies and to be active
        // by 1.1 s.
        Assert.False(Child("Player(Clone)/PlayerUI/VictoryMenu").activeSelf);
        Seconds(0.2f);
        Assert.True(Child("Player(Clone)/PlayerUI/VictoryMenu").activeSelf);
        Assert.True(boss == null);
    }

    [Fact]
    public void EnemyProjectilesKillAPlayerUnlessDashingAndPassTheBoss()
    {
        GameObject prefab = Field<GameObject>(Drone(NearPlayer(30, 0)).GetComponent<DroneAI>(), "projectilePrefab");
        GameObject boss = Boss(new Vector3(20, 0, 0));
        var projectile = Object.Instantiate(prefab, boss.transform.position, Quaternion.identity).GetComponent<Rigidbody2D>();
        Host.Step(2);
        Assert.False(projectile.IsTouching(boss.GetComponent<Collider2D>()));
        Assert.True(projectile.GetComponent<ProjectilesBehaviour>() != null);

        // A shot spawned on the player after left shift is pressed must not cause Death, while one
        // spawned 0.3 s later must, and is destroyed in the same step.
        Host.Press("<Keyboard>/leftShift");
        Host.Step();
        Object.Instantiate(prefab, _player.transform.position, Quaternion.identity);
        Host.Step();
        Assert.DoesNotContain("Death", _player._animator.triggers);

        Seconds(0.3f);
        GameObject shot = Object.Instantiate(prefab, _player.transform.position, Quaternion.identity);
        Host.Step();
        Assert.Contains("Death", _player._animator.triggers);
        Assert.True(shot == null);
    }

    [Fact]
    public void PlayerProjectileHurtsEnemiesAndTheBoss()
    {
        GameObject prefab = Field<GameObject>(_player.GetComponent<PlayerCombat>(), "projectilePrefab");
        GameObject boss = Boss(new Vector3(20, 0, 0));
        Enemy drone = Drone(NearPlayer(5, 2));
        Host.Step();
        Object.Instantiate(prefab, drone.transform.position, Quaternion.identity);
        Object.Instantiate(prefab, boss.transform.position, Quaternion.identity);
        Host.Step();

        Assert.Equal(-10, drone.currentHealth);
        Assert.Equal(98, boss.GetComponent<BossScripts>().currentHealth);
    }
}
