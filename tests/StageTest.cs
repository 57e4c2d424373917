using System.Linq;
using Game.Level.Components;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene holding the example's stage, before its first frame.
/// </summary>
public abstract class StageTest
{
    protected readonly Demo demo;

    protected StageTest()
    {
        Host.Reset();
        Game.Core.Game.Resume();
        demo = new Demo();
    }

    protected GameObject Player => demo.Player;

    protected PlayerUpgrades Upgrades => Player.GetComponent<PlayerUpgrades>();

    protected GameObject Enemy(float x, float y)
    {
        return Object.Instantiate(demo.enemyPrefab, new Vector3(x, y), Quaternion.identity, demo.Level.transform);
    }

    protected int Played(AudioClip clip)
    {
        return Player.GetComponent<AudioSource>().oneShots.Count(c => c == clip);
    }

    /// <summary>
    /// Puts a bar on the object's Health that records what Health shows, starting now.
    /// </summary>
    protected static Bar HealthOf(GameObject gameObject)
    {
        var health = gameObject.GetComponent<Health>();
        health.healthBar = gameObject.AddComponent<Bar>();
        health.Increment(0);
        return (Bar)health.healthBar;
    }

    protected class Bar : BaseHealthBar
    {
        public int current;
        public int max;

        public override void SetSize(int current, int max)
        {
            this.current = current;
            this.max = max;
        }
    }
}
