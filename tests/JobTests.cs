/*
 * Drives a demo stage frame by frame through Host.Step and demo.Run and checks what the game
 * leaves in its components: spawning, level exits, movement, shooting, projectiles, damage,
 * health, experience, upgrades, modals, spawn triggers and scene loads. StageTest gives each test
 * a fresh host and demo, so nothing carries between tests. Most tests first step 0.05 s so the
 * player and first level exist before Player or demo.Level is read. Timed asserts depend on the
 * exact step sizes. Destroyed objects are checked with == null, since a destroyed Unity object
 * still compares equal to null while a variable holds it.
 */
using System;
using System.Linq;
using Game.Level.Components;
using Game.Level.Model;
using Game.Level.UI;
using Game.Upgrades.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VFX;
using Xunit;
using Object = UnityEngine.Object;
using Room = Game.Level.Components.Room;

public class JobTests : StageTest
{
    [Fact]
    public void StageStartSpawnsThePlayerAndTheFirstLevel()
    {
        // One short frame is enough for the stage to put the player under itself, point the camera
        // at it and build Level 1.
        Host.Step(0.05f);

        Assert.True(Player.transform.parent == demo.stage.transform);
        Assert.True(demo.virtualCamera.Follow == Player.transform);
        Assert.Equal("Level 1", demo.Level.gameObject.name);
        // Comparing the whole one-shot list means the spawn clip must play exactly once and
        // nothing else may play on the stage at start.
        Assert.Equal(new[] { demo.spawnClip }, demo.stage.GetComponent<AudioSource>().oneShots);
    }

    [Fact]
    public void ExitLeadsToTheNextLevelThenFromTheLastToTheUpgradeTree()
    {
        Host.Step(0.05f);
        var first = demo.Level;
        // Moving the player off the stage origin lets the later check show that the next level
        // puts it back at the stage position.
        Player.transform.position = new Vector3(3, 3);
        demo.Enter(first.GetComponentsInChildren<LevelExit>()[0]);
        // At 0.2 s the transition animator is Active, but the old level is only gone 0.5 s later,
        // so the swap waits behind the transition.
        demo.Run(0.2f);
        Assert.True(demo.transition.GetComponent<Animator>().GetBool("Active"));

        demo.Run(0.5f);
        Assert.True(first == null);
        Assert.Equal("Level 2", demo.Level.gameObject.name);
        Assert.Equal(4, demo.Level.GetComponentsInChildren<Room>().Length);
        Assert.Equal(demo.stage.transform.position, Player.transform.position);
        Assert.Equal(1, Time.timeScale);
        Assert.False(demo.transition.GetComponent<Animator>().GetBool("Active"));
        // Two one-shots: the spawn clip from the start plus one more when Level 2 begins.
        Assert.Equal(2, demo.stage.GetComponent<AudioSource>().oneShots.Count);

        var second = demo.Level;
        demo.Enter(second.GetComponentsInChildren<LevelExit>()[0]);
        demo.Run(0.5f);
        // Level 2 is the last level, so its exit loads the upgrade tree scene instead of a third
        // level, and the load clears the player.
        Assert.Equal("Upgrade Tree", SceneManager.loadedScene);
        Assert.True(second == null);
        Assert.Null(Player);
    }

    [Fact]
    public void PlayerAtZeroHealthEndsTheStage()
    {
        Host.Step(0.05f);
        // 1000 is far past the player's health, so it reaches zero; half a second later the
        // upgrade tree has been loaded.
        Player.GetComponent<Health>().Decrement(1000);
        demo.Run(0.5f);

        Assert.Equal("Upgrade Tree", SceneManager.loadedScene);
        Assert.Null(Player);
    }

    [Fact]
    public void AxesWalkThePlayerAtItsUpgradedSpeed()
    {
        Host.Step(0.05f);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.WalkingSpeed);
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);
        Host.Step(0.1f);
        Host.Step(0.1f);

        var moved = (Vector2)Player.transform.position;
        // x equal to y puts the path at 45 degrees; its length 0.48 is the 4.8 Speed parameter
        // times one 0.1 s step.
        Assert.Equal(0.48f, moved.magnitude, 4);
        Assert.Equal(moved.x, moved.y, 4);
        Assert.Equal(4.8f, Player.GetComponent<Animator>().GetFloat("Speed"), 4);
        Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
        Assert.True(Player.GetComponent<AudioSource>().isPlaying);

        Input.SetAxis("Horizontal", -1);
        Host.Step(0.1f);
        Assert.False(Player.GetComponent<SpriteRenderer>().flipX);

        // With the game paused, the next frame reports zero Speed and stops the player's audio.
        Game.Core.Game.Pause();
        Host.Step(0.1f);
        Assert.Equal(0, Player.GetComponent<Animator>().GetFloat("Speed"));
        Assert.False(Player.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void VolleysFlyAtTheClosestEnemyWithTheUpgrades()
    {
        Host.Step(0.05f);
        var shooting = Player.GetComponent<PlayerShooting>();
        // A zero critical chance removes the random factor, and the set multipliers fix damage,
        // speed and range for the asserts.
        shooting.criticalChance = 0;
        shooting.damageUpgrade = 1.5f;
        shooting.fullHealthUpgrade = 2;
        shooting.speedUpgrade = 2;
        shooting.distanceUpgrade = 2;
        foreach (var type in new[] { UpgradeType.SideProjectiles, UpgradeType.ExtraProjectiles, UpgradeType.AttackDamage, UpgradeType.FullHealthAttack, UpgradeType.AttackSpeed, UpgradeType.AttackRadius, UpgradeType.EnemyStun })
        {
            Upgrades.IncreaseUpgradeLevel(type);
        }

        Host.Step(1);
        Assert.Empty(demo.stage.GetComponentsInChildren<ProjectileController>());

        Enemy(-20, 0);
        Enemy(0, 10);
        Host.Step(1);
        var volley = demo.stage.GetComponentsInChildren<ProjectileController>();
        // The enemy at (0, 10) is nearer than the one at (-20, 0), so the main shot goes up at
        // speed 20 and the side shots leave at right angles; sorting the strings ignores spawn
        // order.
        Assert.Equal(new[] { "(-20, 0)", "(0, 20)", "(20, 0)" }, volley.Select(p => p.GetComponent<Rigidbody2D>().velocity.ToString()).OrderBy(v => v));
        // The player is at full health, so the full-health multiplier counts in the damage of
        // every projectile.
        Assert.All(volley, p => Assert.Equal((30, 60f, ProjectileAttribute.Stun), (p.damage, p.maxDistance, p.attributes.Single())));

        Host.Step(0.25f);
        Assert.Equal(6, demo.stage.GetComponentsInChildren<ProjectileController>().Length);
    }

    [Fact]
    public void ProjectileHitsTargetsPassesItsShooterAndTriggersAndEnds()
    {
        Host.Step(0.05f);
        var enemy = Enemy(5, 0);
        var enemyHealth = HealthOf(enemy);
        var shoot = Player.GetComponent<ShootingProjectiles>();
        var projectile = shoot.Shoot(demo.projectilePrefab, new Vector2(10, 0))[0];
        var healthOnHit = -1;
        // The listener stores the enemy's recorded health at hit time, or -2 if the hit goes to
        // any other target.
        projectile.onHit.AddListener((p, target) => healthOnHit = target == enemy.GetComponent<ProjectileTarget>() ? enemyHealth.current : -2);
        Host.Step(0.1f);
        Assert.Equal(new Vector2(1, 0), projectile.GetComponent<Rigidbody2D>().position);

        projectile.gameObject.SendMessage("OnTriggerEnter2D", Player.GetComponent<Collider2D>());
        projectile.gameObject.SendMessage("OnTriggerEnter2D", demo.Level.GetComponentsInChildren<LevelExit>()[0].GetComponent<Collider2D>());
        Host.Step(0.1f);
        Assert.False(projectile == null);

        projectile.gameObject.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
        Host.Step(0.1f);
        // 20 is the enemy's health as the bar held it when onHit ran, and the hit also destroys
        // the projectile.
        Assert.Equal(20, healthOnHit);
        Assert.True(projectile == null);

        var wall = shoot.Shoot(demo.projectilePrefab, new Vector2(10, 0))[0];
        wall.gameObject.SendMessage("OnTriggerEnter2D", new GameObject("Wall").AddComponent<Collider2D>());
        var spent = shoot.Shoot(demo.projectilePrefab, new Vector2(10, 0))[0];
        // The wall trigger destroys its projectile; the untouched one survives 2.9 s, 29 units at
        // speed 10, and is gone by 3.1 s.
        Host.Step(2.9f);
        Assert.True(wall == null);
        Assert.False(spent == null);
        Host.Step(0.2f);
        Assert.True(spent == null);
    }

    [Fact]
    public void PlayerProjectilesDamageEnemiesThatGiveExperienceOnceWhenKilled()
    {
        Host.Step(0.05f);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.AttackHealing);
        Player.GetComponent<PlayerShooting>().criticalChance = 0;
        Player.GetComponent<PlayerShooting>().attackHealth = 0.5f;
        var playerHealth = HealthOf(Player);
        Player.GetComponent<Health>().Decrement(50);
        var enemy = Enemy(5, 0);
        var enemyHealth = HealthOf(enemy);

        demo.Run(1.5f);
        Assert.Equal(20, enemyHealth.current);
        // Health rising from 50 to 55 while the enemy loses health comes from the attack-healing
        // upgrade with its 0.5 share.
        Assert.Equal(55, playerHealth.current);

        enemy.GetComponent<Health>().Decrement(20);
        demo.Run(0.2f);
        Assert.True(enemy == null);
        Assert.Equal(1, Played(demo.experienceClip));
        demo.Run(1);
        // The kill played the experience clip once; a second later that experience has raised a
        // level and the upgrade modal is open.
        Assert.NotNull(demo.UpgradeModal);
    }

    [Fact]
    public void DamageIsReducedThenBlockedWhileInvincibleWithKnockbackAndReflection()
    {
        Host.Step(0.05f);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.Defense);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.EnemyKnockback);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.ReflectDamage);
        var health = HealthOf(Player);
        var enemy = Enemy(3, 0);
        var enemyHealth = HealthOf(enemy);

        demo.Touch(enemy);
        // 84 is 100 less a 20-point touch cut to 16 by Defense; the enemy loses health to
        // reflection, and the hit clip plays once.
        Assert.Equal((84, 22, 1), (health.current, enemyHealth.current, Played(demo.hitClip)));
        Assert.Equal(new Vector2(4, 0), enemy.GetComponent<Rigidbody2D>().position);
        Assert.True(Player.GetComponent<Animator>().GetBool("Invincible"));

        // A second touch and a projectile during invincibility change nothing but the enemy's
        // position, which knockback still pushes from x 4 to x 5.
        demo.Touch(enemy);
        var projectile = Object.Instantiate(demo.projectilePrefab);
        projectile.gameObject.SendMessage("OnTriggerEnter2D", Player.GetComponent<Collider2D>());
        Assert.Equal((84, 22, 1), (health.current, enemyHealth.current, Played(demo.hitClip)));
        Assert.Equal(new Vector2(5, 0), enemy.GetComponent<Rigidbody2D>().position);

        Host.Step(1);
        // One second later invincibility has ended, so the next projectile lands: 84 less 8 is 76,
        // and the hit clip counts two.
        Assert.False(Player.GetComponent<Animator>().GetBool("Invincible"));
        Object.Instantiate(demo.projectilePrefab).gameObject.SendMessage("OnTriggerEnter2D", Player.GetComponent<Collider2D>());
        Assert.Equal((76, 2), (health.current, Played(demo.hitClip)));
    }

    [Fact]
    public void HealthClampsAndDrivesItsBarsWithMaxAndRegenerationFromUpgrades()
    {
        Host.Step(0.05f);
        var health = Player.GetComponent<Health>();
        health.Decrement(50);
        demo.Run(2);
        // Half a bar after losing 50 shows a max of 100, and two seconds bring no regeneration
        // without its upgrade.
        Assert.Equal(0.5f, Player.GetComponentsInChildren<PlayerHealthBar>()[0].healthImage.anchorMax.x, 2);

        var bar = HealthOf(Player);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.Health);
        // The Health upgrade adds 20 to both max and current, 50 becoming 70 of 120; regeneration
        // later adds 5 over two seconds.
        Assert.Equal((70, 120), (bar.current, bar.max));
        Upgrades.IncreaseUpgradeLevel(UpgradeType.RegenerateHealth);
        demo.Run(2);
        Assert.Equal(75, bar.current);

        var enemyBar = Enemy(0, 0).GetComponentsInChildren<SimpleHealthBar>()[0];
        Host.Step(0.05f);
        enemyBar.GetComponentInParent<Health>().Decrement(10);
        demo.Run(2);
        Assert.Equal(3.1f, enemyBar.backgroundSprite.size.x, 4);
        // The fill starts at -1.55, half of the 3.1 background width, so it grows from the left
        // edge.
        Assert.Equal(-1.55f, enemyBar.fillSprite.transform.localPosition.x, 4);
        Assert.Equal(2.1f, enemyBar.fillSprite.size.x, 2);

        health.Increment(1000);
        Assert.Equal((120, true), (bar.current, health.IsFull));
        health.Decrement(1000);
        Assert.Equal((0, false), (bar.current, health.IsAlive));
    }

    [Fact]
    public void ExperienceFillsTheBarAndALevelOpensTheModalASecondLater()
    {
        Host.Step(0.05f);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.ExperienceMultiplier);
        Player.GetComponent<PlayerExperience>().Add(16);
        Assert.Equal(1, Played(demo.experienceClip));

        demo.Run(0.9f);
        var bar = Player.GetComponentsInChildren<PlayerExperienceBar>()[0];
        Assert.Equal(2f / 3, bar.experienceImage.anchorMax.x, 2);
        Assert.Equal("2", bar.levelLabel.text);
        // 0.9 s after the gain, the bar and level label already show the new level, but the modal
        // and the level-up clip are still pending.
        Assert.Null(demo.UpgradeModal);
        Assert.Equal(0, Played(demo.levelUpClip));

        demo.Run(0.1f);
        Assert.NotNull(demo.UpgradeModal);
        Assert.Equal(1, Played(demo.levelUpClip));
    }

    [Fact]
    public void ChosenUpgradeRaisesItsLevelAndClosingResumes()
    {
        Host.Step(0.05f);
        var health = HealthOf(Player);
        Upgrades.OpenModal();
        var modal = demo.UpgradeModal;
        Assert.True(modal.transform.parent == demo.canvas.transform);
        Assert.True(Game.Core.Game.Paused);
        // Only Health is offered at first; the other two label slots stay empty.
        Assert.Equal(new[] { "Health (0/3)", "", "" }, modal.labels.Select(l => l.text));

        modal.Select(0);
        Host.Step(0.05f);
        Assert.Equal(1, Upgrades.GetUpgradeLevel(UpgradeType.Health));
        Assert.Equal(120, health.max);
        Assert.True(modal == null);
        Assert.Equal(1, Time.timeScale);

        Upgrades.OpenModal();
        // Attack Damage now appears beside Health, so taking Health makes it available; empty
        // labels are dropped and the rest sorted.
        Assert.Equal(new[] { "Attack Damage (0/2)", "Health (1/3)" }, demo.UpgradeModal.labels.Select(l => l.text).Where(t => t != "").OrderBy(t => t));
    }

    [Fact]
    public void PauseButtonOpensOneModalUntilResumed()
    {
        Host.Step(0.05f);
        Input.Press("Pause");
        Host.Step(0.05f);
        Input.Press("Pause");
        Host.Step(0.05f);
        var modals = demo.canvas.GetComponentsInChildren<PauseModal>();
        Assert.Single(modals);
        Assert.Equal(0, Time.timeScale);

        modals[0].Resume();
        Host.Step(0.05f);
        Assert.Empty(demo.canvas.GetComponentsInChildren<PauseModal>());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PlayerEnteringASpawnTriggerSpawnsItsAreaOnce()
    {
        Host.Step(0.05f);
        var trigger = demo.Level.GetComponentsInChildren<SpawnTrigger>()[0];
        var area = trigger.GetComponentInParent<SpawnArea>();
        trigger.gameObject.SendMessage("OnTriggerEnter2D", demo.canvas.AddComponent<Collider2D>());
        Assert.Empty(demo.Enemies);

        demo.Enter(trigger);
        // Entering twice still spawns one enemy per spawn point, in the order of the points.
        demo.Enter(trigger);
        var points = area.GetComponentsInChildren<SpawnPoint>().Select(p => p.transform.position.ToString());
        Assert.Equal(points, demo.Enemies.Select(e => e.transform.position.ToString()));
        Assert.All(demo.Enemies, e => Assert.True(e.transform.parent == demo.Level.transform));
        Host.Step(0.05f);
        Assert.All(demo.Enemies, e => Assert.Equal(1, e.GetComponent<VisualEffect>().playCount));

        var stray = new GameObject("Stray Trigger");
        stray.AddComponent<SpawnTrigger>();
        // A trigger outside any SpawnArea makes Enter throw; Assert.Throws accepts exactly
        // Exception, not a subtype.
        Assert.Throws<Exception>(() => demo.Enter(stray.transform));
    }

    [Fact]
    public void LevelResultHoldsThePlayersUpgradesAcrossSceneLoads()
    {
        Host.Step(0.05f);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.Defense);
        var result = LevelResult.Get();
        SceneManager.LoadScene("Upgrade Tree");
        Host.Step(0.05f);

        Assert.Null(Player);
        // The same LevelResult survives the load and still holds the Defense level; Remove
        // destroys it by the next frame.
        Assert.Same(result, LevelResult.Get());
        Assert.Equal(1, result.Upgrades[UpgradeType.Defense]);
        LevelResult.Remove();
        Host.Step(0.05f);
        Assert.True(result == null);
    }

    [Fact]
    public void TransitionSetsActiveAndGamePauseStopsScaledTime()
    {
        demo.transition.StartTransition();
        Assert.True(demo.transition.GetComponent<Animator>().GetBool("Active"));
        demo.transition.FinishTransition();
        Assert.False(demo.transition.GetComponent<Animator>().GetBool("Active"));

        Game.Core.Game.Pause();
        Assert.Equal((0f, true), (Time.timeScale, Game.Core.Game.Paused));
        Game.Core.Game.Resume();
        Assert.Equal((1f, false), (Time.timeScale, Game.Core.Game.Paused));
    }
}
