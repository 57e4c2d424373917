/*
 * Fires player projectiles at the nearest enemy on a repeating timer, with each volley shaped by
 * the upgrades owned. Each cycle waits one interval, finds the closest object tagged Enemy, and
 * fires one burst per ExtraProjectiles level plus one, spaced a quarter interval apart. Each burst
 * can fan out into as many as eight directions. Every projectile gets its damage, range and
 * attributes computed when it is fired, plus a hit listener that turns damage into healing while
 * AttackHealing is owned.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Level.Model;
using Game.Upgrades.Model;
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(ShootingProjectiles))]
  [RequireComponent(typeof(PlayerUpgrades))]
  [RequireComponent(typeof(Health))]
  public class PlayerShooting : MonoBehaviour
  {
    public ProjectileController prefab;
    public float speed = 1;
    public float interval = 1f;

    public float criticalChance = 0.025f;
    public float criticalDamage = 2f;
    public float attackHealth = 0.1f;

    public float damageUpgrade = 1f;
    public float speedUpgrade = 1f;
    public float distanceUpgrade = 1f;
    
    public float criticalChanceUpgrade = 2f;
    public float criticalDamageUpgrade = 1f;
    
    public float fullHealthUpgrade = 1f;
    
    private Rigidbody2D _body;
    private PlayerUpgrades _upgrades;
    private ShootingProjectiles _shooting;
    private Health _health;
    /// <summary>
    /// A single generator per component supplies the critical-hit rolls.
    /// </summary>
    private System.Random _random = new();
    
    private void Awake()
    {
      _body = GetComponent<Rigidbody2D>();
      _upgrades = GetComponent<PlayerUpgrades>();
      _shooting = GetComponent<ShootingProjectiles>();
      _health = GetComponent<Health>();
    }

    // Start is called before the first frame update
    private void Start()
    {
      StartCoroutine(ShootContinuously());
    }

    /// <summary>
    /// Yielding the nested coroutine makes the next interval start only after the whole burst
    /// sequence has finished.
    /// </summary>
    private IEnumerator ShootContinuously()
    {
      while (true)
      {
        yield return new WaitForSeconds(interval);
        yield return ShootTowardsEnemy();
      }
    }

    private IEnumerator ShootTowardsEnemy()
    {
      // Created once per volley and reused between its bursts.
      var pause = new WaitForSeconds(interval * 0.25f);
      var directionToEnemy = FindClosestEnemy();

      // A zero direction means no enemy was found, and the volley is skipped. An enemy at exactly
      // the player's position also yields zero.
      if (directionToEnemy == Vector2.zero) yield break;

      // Every projectile in the volley shares this aimed velocity, which is then rotated per slot
      // by ShootingProjectiles.
      var velocity = directionToEnemy.normalized * GetProjectileSpeed();
      var count = GetProjectileCount();

      // Example: ExtraProjectiles level 2 gives three bursts, with a pause after each one, the
      // last included.
      for (var i = 0; i < count; i++)
      {
        var projectiles = _shooting.Shoot(
          prefab: prefab,
          velocity: velocity,
          directions: GetShootingDirections()
        );

        foreach (var projectile in projectiles)
        {
          // Damage is computed for each projectile separately, so each one makes its own critical
          // roll.
          projectile.damage = GetProjectileDamage();
          projectile.maxDistance = GetProjectileDistance();
          projectile.attributes = GetProjectileAttributes();
          projectile.onHit.AddListener(HandleProjectileHit);
        }

        yield return pause;
      }
    }

    private Vector2 FindClosestEnemy()
    {
      // Each enemy must have a Rigidbody2D, because its position is read from one. Distances are
      // compared squared, which keeps the same order without square roots.
      var enemies = GameObject.FindGameObjectsWithTag("Enemy");
      var current = _body.position;
      var direction = Vector2.zero;

      var distance = float.PositiveInfinity;

      foreach (var enemy in enemies)
      {
        var delta = enemy.GetComponent<Rigidbody2D>().position - current;
        var sqrMagnitude = delta.sqrMagnitude;

        if (sqrMagnitude >= distance) continue;
        
        direction = delta;
        distance = sqrMagnitude;
      }

      return direction;
    }

    /// <summary>
    /// ShootingProjectiles reads this array as eight slots 45 degrees apart, starting at the aim
    /// direction: index 0 is forward, odd indices are the diagonals, 2 and 6 are the sides at 90
    /// and 270 degrees, and 4 is straight back.
    /// </summary>
    private bool[] GetShootingDirections()
    {
      var side = _upgrades.HasUpgrade(UpgradeType.SideProjectiles);
      var back = _upgrades.HasUpgrade(UpgradeType.BackProjectile);
      var diagonal = _upgrades.HasUpgrade(UpgradeType.DiagonalProjectiles);
      
      return new[]
      {
        true,
        diagonal,
        side,
        diagonal,
        back,
        diagonal,
        side,
        diagonal
      };
    }

    private int GetProjectileDamage()
    {
      // Starts from the prefab's damage. Each Pow factor is the upgrade base raised to the upgrade
      // level; for example, a damageUpgrade of 1.5 at level 2 multiplies damage by 2.25.
      float damage = prefab.damage;
      
      //Attack damage upgrade is present
      if (_upgrades.HasUpgrade(UpgradeType.AttackDamage))
        damage *= _upgrades.Pow(UpgradeType.AttackDamage,
                                damageUpgrade);

      //Full health attack upgrade is present and health is full
      if (_upgrades.HasUpgrade(UpgradeType.FullHealthAttack) && _health.IsFull)
        damage *= _upgrades.Pow(UpgradeType.FullHealthAttack,
                                fullHealthUpgrade);
      
      //Critical chance
      var chance = criticalChance *
                   _upgrades.Pow(UpgradeType.CriticalChance,
                                 criticalChanceUpgrade);

      //Generates critical
      if (_random.NextDouble() < chance)
      {
        // The roll above succeeds with probability criticalChance times criticalChanceUpgrade to
        // the power of the CriticalChance level, for example 0.025 * 2^2 = 0.1 at level 2. The
        // critical multiplier grows additively: criticalDamage 2 plus CriticalDamage level 1 times
        // 1 gives 3.
        var critical = criticalDamage +
                       _upgrades.GetUpgradeLevel(UpgradeType.CriticalDamage) * 
                       criticalDamageUpgrade;
        
        damage *= critical;
      }

      // Truncates toward zero only after every multiplier has been applied.
      return (int) damage;
    }

    private float GetProjectileSpeed()
    {
      return speed * _upgrades.Pow(UpgradeType.AttackSpeed,
                                   speedUpgrade);
    }

    private float GetProjectileDistance()
    {
      // Range scales from the prefab's own maxDistance.
      return prefab.maxDistance * _upgrades.Pow(UpgradeType.AttackRadius,
                                                distanceUpgrade);
    }

    private int GetProjectileCount()
    {
      // Level 0 gives a single burst.
      return _upgrades.GetUpgradeLevel(UpgradeType.ExtraProjectiles) + 1;
    }

    private List<ProjectileAttribute> GetProjectileAttributes()
    {
      var attributes = new List<ProjectileAttribute>();

      if (_upgrades.HasUpgrade(UpgradeType.EnemyStun))
        attributes.Add(ProjectileAttribute.Stun);

      return attributes;
    }

    /// <summary>
    /// Runs as the onHit listener of each fired projectile. For example, damage 40 with
    /// attackHealth 0.1 heals 4; the cast drops the fraction, so damage below 10 heals nothing.
    /// </summary>
    private void HandleProjectileHit(ProjectileController projectile,
                                     ProjectileTarget target)
    {
      if (_upgrades.HasUpgrade(UpgradeType.AttackHealing))
      {
        //Converts the damage of the projectile into health.
        var health = (int) (projectile.damage * attackHealth);
        _health.Increment(health);
      }
    }
  }
}
