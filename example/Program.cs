// The start. In Unity a scene and its prefabs start these scripts; they are not written, so this
// program plays the editor's part (the assets and the scene) and the player's (input and contacts)
// through the engine stand-in in stubs/, and prints what the game's own objects did.
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Game.Core.Components;
using Game.Level.Components;
using Game.Level.Data;
using Game.Level.Model;
using Game.Level.UI;
using Game.Upgrades.Data;
using Game.Upgrades.Model;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VFX;
using Console = System.Console;
using Room = Game.Level.Components.Room;

/// <summary>
/// The assets and the scene of one stage, as the editor would hold them.
/// </summary>
public class Demo
{
    /// <summary>
    /// Each clip fills one sound slot: spawn goes to the stage's StageSoundEffects and the other
    /// four to PlayerSoundEffects; the names only tell them apart.
    /// </summary>
    public readonly AudioClip spawnClip = new AudioClip { name = "spawn" };
    public readonly AudioClip hitClip = new AudioClip { name = "hit" };
    public readonly AudioClip experienceClip = new AudioClip { name = "experience" };
    public readonly AudioClip levelUpClip = new AudioClip { name = "level up" };
    public readonly AudioClip walkingClip = new AudioClip { name = "walking" };

    /// <summary>
    /// Health can be taken three times and Attack Damage twice; the constructor makes Health the
    /// parent of Attack Damage.
    /// </summary>
    public readonly Upgrade healthUpgrade = MakeUpgrade("Health", UpgradeType.Health, 3);
    public readonly Upgrade attackUpgrade = MakeUpgrade("Attack Damage", UpgradeType.AttackDamage, 2);
    public readonly UpgradeCollection upgrades = ScriptableObject.CreateInstance<UpgradeCollection>();
    public readonly Environment environment = ScriptableObject.CreateInstance<Environment>();
    /// <summary>
    /// MakeLevel gives both levels one entrance and one exit. The first adds one Easy and one
    /// Medium room, the second two Medium rooms, so Main passes through exactly two exits.
    /// </summary>
    public readonly List<LevelConfiguration> levels = new List<LevelConfiguration>
    {
        MakeLevel(easy: 1, medium: 1), MakeLevel(easy: 0, medium: 2)
    };

    public readonly GameObject enemyPrefab = Host.Prefab("Enemy");
    public readonly GameObject playerPrefab = Host.Prefab("Player");
    /// <summary>
    /// The prefab is held as its ProjectileController, the type that PlayerShooting.prefab is
    /// assigned below.
    /// </summary>
    public readonly ProjectileController projectilePrefab = Host.Prefab("Projectile").AddComponent<ProjectileController>();

    /// <summary>
    /// The UpgradeModal property and Main's PauseModal checks search only this object's children,
    /// so a modal counts as open only once it sits under this object.
    /// </summary>
    public readonly GameObject canvas = new GameObject("Canvas") { tag = "Canvas" };
    public readonly CinemachineVirtualCamera virtualCamera = new GameObject("Virtual Camera").AddComponent<CinemachineVirtualCamera>();
    public readonly SceneTransition transition;
    public readonly StageController stage;
    public readonly PauseController pause = new GameObject("Pause").AddComponent<PauseController>();

    /// <summary>
    /// The enemy, environment, projectile and player prefabs are completed before the stage object
    /// exists. The stage's fields are set last, all before any Run advances a frame.
    /// </summary>
    public Demo()
    {
        attackUpgrade.parents.Add(healthUpgrade);
        upgrades.upgrades.AddRange(new[] { healthUpgrade, attackUpgrade });

        MakeEnemy();
        MakeEnvironment();
        projectilePrefab.gameObject.AddComponent<Rigidbody2D>();
        projectilePrefab.gameObject.AddComponent<Collider2D>().isTrigger = true;
        projectilePrefab.damage = 10;
        projectilePrefab.maxDistance = 30;
        MakePlayer();

        var pauseModal = Host.Prefab("Pause Modal").AddComponent<PauseModal>();
        // Must match the name Main passes to Input.Press.
        pause.pauseInput = "Pause";
        pause.modalPrefab = pauseModal;

        var transitionObject = new GameObject("Scene Transition");
        transitionObject.AddComponent<Animator>();
        transition = transitionObject.AddComponent<SceneTransition>();

        var stageObject = new GameObject("Stage");
        stageObject.AddComponent<AudioSource>();
        // StageSoundEffects shares its object with this AudioSource, whose oneShots PrintLevel
        // counts as spawn sounds.
        stageObject.AddComponent<StageSoundEffects>().spawnAudioClip = spawnClip;
        stage = stageObject.AddComponent<StageController>();
        stage.playerPrefab = playerPrefab;
        stage.environment = environment;
        stage.virtualCamera = virtualCamera;
        stage.sceneTransition = transition;
        stage.levels = levels;
    }

    /// <summary>
    /// These lookups search again on every read, so they follow objects as they appear and
    /// disappear; Player is null once no object has the tag, which Main's last line checks.
    /// </summary>
    public GameObject Player => GameObject.FindWithTag("Player");

    public GameObject[] Enemies => GameObject.FindGameObjectsWithTag("Enemy");

    /// <summary>
    /// Null until some LevelController sits under the stage; callers such as PrintLevel do not
    /// check for that.
    /// </summary>
    public LevelController Level => stage.GetComponentsInChildren<LevelController>().FirstOrDefault();

    public UpgradeModal UpgradeModal => canvas.GetComponentsInChildren<UpgradeModal>().FirstOrDefault();

    /// <summary>
    /// Advances the frames of that many seconds, delivering each projectile's contact with an enemy
    /// it reaches.
    /// </summary>
    public void Run(float seconds, float frame = 0.05f)
    {
        // The 0.001 margin absorbs float drift in t. Run(0.05) runs one frame, since 0.05 < 0.049
        // fails. Run(0.5) runs ten frames even when ten added 0.05 steps come out just under 0.5.
        for (float t = 0; t < seconds - 0.001f; t += frame)
        {
            Host.Step(frame);
            // Only projectiles under the stage are checked, after the frame has moved them.
            foreach (var projectile in stage.GetComponentsInChildren<ProjectileController>())
            {
                // A hit means transform centres less than one unit apart; FirstOrDefault picks a
                // single enemy, so one projectile reaches at most one enemy per frame.
                var enemy = Enemies.FirstOrDefault(e => (e.transform.position - projectile.transform.position).magnitude < 1);
                // Sent to the projectile's object with the enemy's collider, in the shape of a
                // physics trigger contact.
                if (enemy != null) projectile.gameObject.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
            }
        }
    }

    /// <summary>
    /// The player's collider entering a trigger.
    /// </summary>
    public void Enter(Component trigger)
    {
        // Used for the SpawnTrigger and the LevelExit; Player must exist, since its collider is
        // read without a null check.
        trigger.gameObject.SendMessage("OnTriggerEnter2D", Player.GetComponent<Collider2D>());
    }

    /// <summary>
    /// The player touching an enemy, as the player's physics reports it.
    /// </summary>
    public void Touch(GameObject enemy)
    {
        // A single stay message built from both rigidbodies; nothing repeats it on later frames.
        Player.SendMessage("OnCollisionStay2D", new Collision2D(enemy.GetComponent<Rigidbody2D>(), Player.GetComponent<Rigidbody2D>()));
    }

    private static Upgrade MakeUpgrade(string name, UpgradeType type, int levels)
    {
        var upgrade = ScriptableObject.CreateInstance<Upgrade>();
        upgrade.name = name;
        upgrade.type = type;
        upgrade.levels = levels;
        return upgrade;
    }

    /// <summary>
    /// Hard and Treasure stay at their default of zero, and every level gets exactly one entrance
    /// and one exit.
    /// </summary>
    private static LevelConfiguration MakeLevel(int easy, int medium)
    {
        var level = ScriptableObject.CreateInstance<LevelConfiguration>();
        level.entrance = 1;
        level.easy = easy;
        level.medium = medium;
        level.exit = 1;
        return level;
    }

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var child = new GameObject(name);
        // Assigning transform.parent keeps the new object's world position at the origin, which
        // would leave it offset by minus the parent's position; the next line then places it at
        // (x, y) relative to the parent.
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, y);
        return child;
    }

    private void MakeEnemy()
    {
        // Enemies, and through it Run, find enemies by this tag.
        enemyPrefab.tag = "Enemy";
        enemyPrefab.AddComponent<Rigidbody2D>();
        enemyPrefab.AddComponent<Collider2D>();
        var health = enemyPrefab.AddComponent<Health>();
        // With projectile damage 10, three hits add up to this maxValue of 30.
        health.maxValue = 30;
        // One unit above the enemy, with its background and fill sprites as its own children.
        var bar = Child(enemyPrefab, "Health Bar", 0, 1).AddComponent<SimpleHealthBar>();
        bar.backgroundSprite = Child(bar.gameObject, "Background").AddComponent<SpriteRenderer>();
        bar.fillSprite = Child(bar.gameObject, "Fill").AddComponent<SpriteRenderer>();
        health.healthBar = bar;
        enemyPrefab.AddComponent<EnemyTouchDamage>().value = 20;
        enemyPrefab.AddComponent<EnemyKnockback>();
        enemyPrefab.AddComponent<EnemyProjectileTarget>();
        // Each kill is worth 10 experience, the same as the player's baseValue.
        enemyPrefab.AddComponent<EnemyDeath>().experience = 10;
        enemyPrefab.AddComponent<SpawnVFX>().visualEffect = enemyPrefab.AddComponent<VisualEffect>();
    }

    private void MakeEnvironment()
    {
        // Following Environment, rooms stand 10 + 2 = 12 units apart on each axis.
        environment.roomSize = new Vector2(10, 10);
        environment.roomMargin = new Vector2(2, 2);
        environment.roomPadding = new Vector2(1, 1);

        // Entrance Room and Spawn Room open on all four sides, Corridor only north and south, and
        // Exit Room only south. The generator can therefore place the exit only directly north of
        // a room that opens north.
        MakeRoom("Entrance Room", RoomType.Entrance, true, true, true, true);
        MakeRoom("Corridor", RoomType.Medium, true, false, true, false);

        var spawnArea = Child(MakeRoom("Spawn Room", RoomType.Easy, true, true, true, true), "Spawn Area").AddComponent<SpawnArea>();
        Child(spawnArea.gameObject, "Trigger").AddComponent<Collider2D>().isTrigger = true;
        // The Trigger child is the only collider under the spawn area here, so index 0 puts
        // SpawnTrigger on it; that is the object Enter later sends its message to.
        spawnArea.GetComponentsInChildren<Collider2D>()[0].gameObject.AddComponent<SpawnTrigger>();
        // Two spawn points, two units up and two units left or right of the area, both using the
        // enemy prefab.
        Child(spawnArea.gameObject, "Spawn Point", -2, 2).AddComponent<SpawnPoint>().prefab = enemyPrefab;
        Child(spawnArea.gameObject, "Spawn Point", 2, 2).AddComponent<SpawnPoint>().prefab = enemyPrefab;

        var exit = Child(MakeRoom("Exit Room", RoomType.Exit, false, false, true, false), "Exit");
        exit.AddComponent<Collider2D>().isTrigger = true;
        exit.AddComponent<LevelExit>();

        // One bridge prefab and one blocker prefab for each of the two directions.
        foreach (var direction in new[] { Bridge.Direction.Vertical, Bridge.Direction.Horizontal })
        {
            var bridge = Host.Prefab($"{direction} Bridge").AddComponent<Bridge>();
            bridge.direction = direction;
            environment.bridges.Add(bridge);
            var blocker = Host.Prefab($"{direction} Blocker").AddComponent<Blocker>();
            // The cast works because both enums declare Vertical then Horizontal, with values 0
            // and 1.
            blocker.direction = (Blocker.Direction)direction;
            environment.blockers.Add(blocker);
        }
    }

    private GameObject MakeRoom(string name, RoomType type, bool north, bool east, bool south, bool west)
    {
        var room = Host.Prefab(name).AddComponent<Room>();
        room.type = type;
        room.connections.north = north;
        room.connections.east = east;
        room.connections.south = south;
        room.connections.west = west;
        environment.rooms.Add(room);
        return room.gameObject;
    }

    private void MakePlayer()
    {
        var player = playerPrefab;
        // EnemyDeath finds the player by this tag to give experience, and the Player property uses
        // it too.
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();

        var healthBar = Child(player, "Health Bar").AddComponent<PlayerHealthBar>();
        healthBar.healthImage = Child(healthBar.gameObject, "Fill").AddComponent<RectTransform>();
        player.AddComponent<Health>().healthBar = healthBar;

        var upgradeModal = Host.Prefab("Upgrade Modal").AddComponent<UpgradeModal>();
        // Three labels, so the modal can show up to three choices; Open leaves unused ones empty.
        for (int i = 0; i < 3; i++) upgradeModal.labels.Add(Child(upgradeModal.gameObject, $"Choice {i + 1}").AddComponent<TextMeshProUGUI>());
        var playerUpgrades = player.AddComponent<PlayerUpgrades>();
        playerUpgrades.collection = upgrades;
        playerUpgrades.modalPrefab = upgradeModal;

        player.AddComponent<PlayerHealth>();
        player.AddComponent<PlayerDamage>().invincibilityTime = 1;
        player.AddComponent<PlayerDeath>();
        var sfx = player.AddComponent<PlayerSoundEffects>();
        sfx.hitAudioClip = hitClip;
        sfx.gainExperienceAudioClip = experienceClip;
        sfx.levelUpAudioClip = levelUpClip;
        sfx.walkingAudioClip = walkingClip;

        var experienceBar = Child(player, "Experience Bar").AddComponent<PlayerExperienceBar>();
        experienceBar.experienceImage = Child(experienceBar.gameObject, "Fill").AddComponent<RectTransform>();
        experienceBar.levelLabel = Child(experienceBar.gameObject, "Level").AddComponent<TextMeshProUGUI>();
        var experience = player.AddComponent<PlayerExperience>();
        experience.baseValue = 10;
        experience.addValue = 5;
        experience.playerBar = experienceBar;

        player.AddComponent<PlayerWalking>().speed = 4;
        player.AddComponent<ShootingProjectiles>();
        var shooting = player.AddComponent<PlayerShooting>();
        shooting.prefab = projectilePrefab;
        shooting.speed = 10;
        player.AddComponent<PlayerProjectileTarget>();
        player.AddComponent<PlayerTouchDamage>();
    }
}

public static class Program
{
    public static void Main()
    {
        // Called before the Demo creates any object.
        Host.Reset();
        var demo = new Demo();
        // PrintLevel reads Level and Player without null checks, so both must exist after this
        // first frame.
        demo.Run(0.05f);
        PrintLevel(demo);

        // Both axes stay at 1 for ten frames; the position and the walking sound are printed
        // before the axes return to 0.
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);
        demo.Run(0.5f);
        Console.WriteLine($"Walked up and right to {demo.Player.transform.position}, walking sound on: {demo.Player.GetComponent<AudioSource>().isPlaying}");
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        demo.Run(0.05f);

        // Uses the spawn trigger of the current level; Enemies then lists what the spawn points
        // produced.
        demo.Enter(demo.Level.GetComponentsInChildren<SpawnTrigger>()[0]);
        demo.Run(0.05f);
        Console.WriteLine($"Spawn trigger entered: enemies at {string.Join(", ", demo.Enemies.Select(e => e.transform.position))}");

        var enemyCount = demo.Enemies.Length;
        // Projectiles are kept by reference, so each object counts once however many iterations
        // see it.
        var fired = new HashSet<ProjectileController>(ReferenceEqualityComparer.Instance);
        // At most 200 frames of 0.05 seconds, ten seconds in all, stopping as soon as an upgrade
        // modal sits under the canvas.
        for (int i = 0; i < 200 && demo.UpgradeModal == null; i++)
        {
            // Gathered before each frame, so a projectile that appears and disappears between two
            // gatherings is not counted.
            fired.UnionWith(demo.stage.GetComponentsInChildren<ProjectileController>());
            demo.Run(0.05f);
            // A drop in the enemy count since the previous frame is reported as a death.
            if (demo.Enemies.Length < enemyCount) Console.WriteLine($"An enemy died; experience bar {Bar(demo)}");
            enemyCount = demo.Enemies.Length;
        }

        Console.WriteLine($"The player shot {fired.Count} projectiles, damage {string.Join(", ", fired.Select(p => p.damage))}");
        demo.Run(0.5f);
        Console.WriteLine($"Level up: experience bar {Bar(demo)}; upgrade modal offers {string.Join(", ", demo.UpgradeModal.labels.Select(l => $"\"{l.text}\""))}");
        // Read before Select, because UpgradeModal is looked up afresh and may no longer find the
        // modal after the choice.
        var choice = demo.UpgradeModal.upgradeChoices[0].upgrade.name;
        // Select passes on only the chosen upgrade's type, through onSelect.
        demo.UpgradeModal.Select(0);
        demo.Run(1);
        Console.WriteLine($"Chose {choice}; upgrades now {Upgrades()}; experience bar {Bar(demo)}; player health {Health(demo)}");

        // Guarded, since the kills may have removed every enemy.
        if (demo.Enemies.Length > 0)
        {
            demo.Touch(demo.Enemies[0]);
            demo.Run(0.5f);
            Console.WriteLine($"Touched an enemy: player health {Health(demo)}, invincible: {demo.Player.GetComponent<Animator>().GetBool("Invincible")}");
        }

        Input.Press("Pause");
        demo.Run(0.05f);
        Console.WriteLine($"Paused: time scale {Time.timeScale}, modal open: {demo.canvas.GetComponentsInChildren<PauseModal>().Length == 1}");
        demo.canvas.GetComponentsInChildren<PauseModal>()[0].Resume();
        demo.Run(0.05f);
        Console.WriteLine($"Resumed: time scale {Time.timeScale}");

        // The first exit leads to the second level, which is then printed.
        demo.Enter(demo.Level.GetComponentsInChildren<LevelExit>()[0]);
        demo.Run(1);
        PrintLevel(demo);

        // The second exit is the last of the two levels, so the stage ends here.
        demo.Enter(demo.Level.GetComponentsInChildren<LevelExit>()[0]);
        demo.Run(1);
        Console.WriteLine($"Stage over: scene \"{SceneManager.loadedScene}\" loaded; player gone: {demo.Player == null}; level result holds {Upgrades()}");
    }

    private static void PrintLevel(Demo demo)
    {
        // Counts oneShots on the stage's AudioSource as the spawn sounds played so far.
        Console.WriteLine($"{demo.Level.gameObject.name} built; player at {demo.Player.transform.position}, camera follows it: {demo.virtualCamera.Follow == demo.Player.transform}, spawn sounds {demo.stage.GetComponent<AudioSource>().oneShots.Count}");
        foreach (var room in demo.Level.GetComponentsInChildren<Room>()) Console.WriteLine($"  {room.gameObject.name} at {room.transform.position}");
        foreach (var bridge in demo.Level.GetComponentsInChildren<Bridge>()) Console.WriteLine($"  {bridge.gameObject.name} at {bridge.transform.position}");
        foreach (var blocker in demo.Level.GetComponentsInChildren<Blocker>()) Console.WriteLine($"  {blocker.gameObject.name} at {blocker.transform.position}");
    }

    private static string Bar(Demo demo)
    {
        var bar = demo.Player.GetComponentsInChildren<PlayerExperienceBar>()[0];
        // anchorMax.x is the fill fraction, printed with at most two decimals, such as 0.5 or
        // 0.33.
        return $"{bar.experienceImage.anchorMax.x:0.##} of level {bar.levelLabel.text}";
    }

    private static string Health(Demo demo)
    {
        // Reads the first player health bar only, formatted like the experience bar.
        return $"{demo.Player.GetComponentsInChildren<PlayerHealthBar>()[0].healthImage.anchorMax.x:0.##} of the bar";
    }

    private static string Upgrades()
    {
        // Each entry prints as its key followed by its value, taken from LevelResult.Get() at the
        // moment of the call.
        return string.Join(", ", LevelResult.Get().Upgrades.Select(u => $"{u.Key} {u.Value}"));
    }
}
