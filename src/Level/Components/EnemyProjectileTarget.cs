/*
 * Turns a projectile's contact into damage: the enemy's Health drops by that projectile's damage.
 */
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(Health))]
  public class EnemyProjectileTarget : ProjectileTarget
  {
    public override void HandleProjectile(ProjectileController projectile)
    {
      GetComponent<Health>().Decrement(projectile.damage);
    }
  }
}
