/*
 * Checks rules of the level model and of the player components. ModelRuleTests use the generator,
 * grid and experience target directly, without a stage, while PlayerRuleTests start from a
 * StageTest demo to check the upgrade modal's choices, invincibility timing, back and diagonal
 * projectile directions, and how criticals and the full-health bonus combine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Level.Components;
using Game.Level.Model;
using Game.Upgrades.Data;
using Game.Upgrades.Model;
using UnityEngine;
using Xunit;
using Room = Game.Level.Model.Room;

public class ModelRuleTests
{
    private static readonly Connections[] Sides = { Connections.North, Connections.East, Connections.South, Connections.West };

    [Fact]
    public void GeneratorPlacesExactCountsReachableFromTheEntranceOrGivesUp()
    {
        var rooms = new[] { new Room(0, 15, RoomType.Entrance), new Room(0, 15, RoomType.Easy), new Room(0, 5, RoomType.Easy), new Room(0, 10, RoomType.Easy), new Room(0, 4, RoomType.Exit) };
        var count = new Dictionary<RoomType, int> { { RoomType.Entrance, 1 }, { RoomType.Easy, 6 }, { RoomType.Hard, 0 }, { RoomType.Exit, 1 } };
        // Generation is random, so twenty runs each check the entrance at (0, 0), exact room
        // counts and reachability.
        for (int i = 0; i < 20; i++)
        {
            var grid = new RandomLevelGenerator(rooms, count).Generate();
            var cells = grid.GetFilledCoordinates().ToList();
            Assert.Equal(RoomType.Entrance, grid.GetRoom(new Coordinates(0, 0)).Type);
            Assert.Equal(new[] { 1, 6, 1 }, new[] { RoomType.Entrance, RoomType.Easy, RoomType.Exit }.Select(t => cells.Count(c => grid.GetRoom(c).Type == t)));

            var reached = new HashSet<Coordinates> { new Coordinates(0, 0) };
            // Each pass adds every neighbour reached through a connection; ToList ends the walk
            // before reached changes, and the loop stops once a pass adds nothing.
            while (reached.SelectMany(c => Sides.Where(d => grid.HasConnection(c, d)).Select(d => Step(c, d))).ToList().Count(reached.Add) > 0)
            {
            }

            Assert.Equal(cells.Count, reached.Count);
        }

        var deadEnd = new[] { new Room(0, 0, RoomType.Entrance), new Room(0, 15, RoomType.Exit) };
        var generator = new RandomLevelGenerator(deadEnd, new Dictionary<RoomType, int> { { RoomType.Entrance, 1 }, { RoomType.Exit, 1 } });
        // An entrance with connection value 0 leaves no place for the exit, so Generate must
        // throw.
        Assert.Throws<InvalidOperationException>(() => generator.Generate());
    }

    [Fact]
    public void GridConnectsOnlyRoomsThatFaceEachOther()
    {
        var grid = new LevelGrid();
        grid.SetRoom(new Coordinates(0, 0), new Room(0, (int)(Connections.East | Connections.North), RoomType.Entrance));
        grid.SetRoom(new Coordinates(1, 0), new Room(0, (int)Connections.West, RoomType.Easy));
        grid.SetRoom(new Coordinates(0, 1), new Room(0, (int)Connections.North, RoomType.Easy));

        Assert.True(grid.HasConnection(new Coordinates(0, 0), Connections.East));
        Assert.True(grid.HasConnection(new Coordinates(1, 0), Connections.West));
        // North fails because (0, 1) opens only north, not back south; South fails because no room
        // lies there.
        Assert.False(grid.HasConnection(new Coordinates(0, 0), Connections.North));
        Assert.False(grid.HasConnection(new Coordinates(0, 0), Connections.South));
        Assert.False(grid.HasConnection(new Coordinates(0, 1), Connections.South));
    }

    [Fact]
    public void ExperienceThresholdsAreRunningSums()
    {
        var target = new ExperienceTarget(10, 5);

        // Each gap is 5 more than the last, 10, 15, 20, giving thresholds 10, 25 and 45; reaching
        // a threshold is the next level, so 24.9 is level 1 and 25 is level 2.
        Assert.Equal(new[] { 0, 1, 1, 2, 3 }, new[] { 9.9f, 10, 24.9f, 25, 45 }.Select(target.GetLevel));
        Assert.Equal((0f, 10f), (target.GetPreviousTarget(0), target.GetNextTarget(0)));
        Assert.Equal((25f, 45f), (target.GetPreviousTarget(30), target.GetNextTarget(30)));
    }

    private static Coordinates Step(Coordinates c, Connections d)
    {
        return d switch
        {
            Connections.North => new Coordinates(c.x, c.y + 1),
            Connections.East => new Coordinates(c.x + 1, c.y),
            Connections.South => new Coordinates(c.x, c.y - 1),
            _ => new Coordinates(c.x - 1, c.y)
        };
    }
}

public class PlayerRuleTests : StageTest
{
    [Fact]
    public void ModalOffersAtMostThreeUnlockedUpgradesBelowTheirLastLevel()
    {
        // Four one-level upgrades added before the first frame join the list the stage starts
        // with.
        var extra = new[] { UpgradeType.Defense, UpgradeType.AttackSpeed, UpgradeType.AttackRadius, UpgradeType.EnemyStun }.Select(type =>
        {
            var upgrade = ScriptableObject.CreateInstance<Upgrade>();
            upgrade.type = type;
            upgrade.levels = 1;
            return upgrade;
        });
        demo.upgrades.upgrades.AddRange(extra);
        Host.Step(0.05f);
        // Health taken three times and Defense once reach their last levels, leaving four
        // candidates from which every modal must show three distinct ones.
        for (int i = 0; i < 3; i++) Upgrades.IncreaseUpgradeLevel(UpgradeType.Health);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.Defense);

        // Ten rounds, because the three are picked at random.
        for (int i = 0; i < 10; i++)
        {
            Upgrades.OpenModal();
            var choices = demo.UpgradeModal.upgradeChoices;
            Assert.Equal(3, choices.Distinct().Count());
            Assert.Subset(new HashSet<UpgradeType> { UpgradeType.AttackDamage, UpgradeType.AttackSpeed, UpgradeType.AttackRadius, UpgradeType.EnemyStun }, choices.Select(c => c.upgrade.type).ToHashSet());
            demo.UpgradeModal.Close();
            Host.Step(0.05f);
        }
    }

    [Fact]
    public void InvincibilityFollowsEvenZeroDamageAndLastsLongerWithItsUpgrade()
    {
        Host.Step(0.05f);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.ExtraInvincibility);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.Defense);
        var damage = Player.GetComponent<PlayerDamage>();

        // One point of damage returns 0 yet still starts invincibility.
        Assert.Equal(0, damage.ReceiveDamage(1));
        Host.Step(1.5f);
        Assert.Equal(0, damage.ReceiveDamage(20));
        Host.Step(0.6f);
        // 20 is blocked at 1.5 s but lands at 2.1 s as 16 after Defense, so the upgraded
        // invincibility ends in between.
        Assert.Equal(16, damage.ReceiveDamage(20));
    }

    [Fact]
    public void BackAndDiagonalUpgradesFillTheirSlotsTurnedTowardsFlight()
    {
        Host.Step(0.05f);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.BackProjectile);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.DiagonalProjectiles);
        // Speed 1 makes each velocity a unit vector, so the checks work on directions alone.
        Player.GetComponent<PlayerShooting>().speed = 1;
        Enemy(0, 5);
        Host.Step(1);

        var projectiles = demo.stage.GetComponentsInChildren<ProjectileController>();
        var angles = projectiles.Select(p => p.GetComponent<Rigidbody2D>().velocity).Select(v => (int)Math.Round(Math.Atan2(v.y, v.x) * 180 / Math.PI + 360) % 360);
        // The main shot points up at the enemy (90), the back shot down (270) and the diagonals at
        // 45, 135, 225 and 315; adding 360 before % 360 keeps negative atan2 angles in range.
        Assert.Equal(new[] { 45, 90, 135, 225, 270, 315 }, angles.Order());
        // Each projectile is rotated so its local up axis points along its flight.
        Assert.All(projectiles, p => Assert.True((Vector2)(p.transform.rotation * new Vector3(0, 1)) == p.GetComponent<Rigidbody2D>().velocity.normalized));
    }

    [Fact]
    public void CriticalsMultiplyDamageAndFullHealthAttackNeedsFullHealth()
    {
        Host.Step(0.05f);
        var shooting = Player.GetComponent<PlayerShooting>();
        shooting.criticalChance = 1;
        shooting.fullHealthUpgrade = 2;
        Upgrades.IncreaseUpgradeLevel(UpgradeType.CriticalDamage);
        Upgrades.IncreaseUpgradeLevel(UpgradeType.FullHealthAttack);
        // Losing one point takes the player off full health, so the full-health bonus drops out
        // and only the certain critical multiplies the damage.
        Player.GetComponent<Health>().Decrement(1);
        Enemy(0, 5);
        Host.Step(1);

        Assert.Equal(30, demo.stage.GetComponentsInChildren<ProjectileController>().Single().damage);
    }
}
