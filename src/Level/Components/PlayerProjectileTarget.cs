/*
 * Sends projectile hits on the player through PlayerDamage and plays the hit sound only when
 * damage was applied, so hits during invincibility stay silent.
 */
using Game.Level.Model;
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(PlayerDamage))]
  [RequireComponent(typeof(PlayerSoundEffects))]
  public class PlayerProjectileTarget : ProjectileTarget
  {
    public override void HandleProjectile(ProjectileController projectile)
    {
      var received = GetComponent<PlayerDamage>()
        .ReceiveDamage(projectile.damage);
      
      if (received > 0) GetComponent<PlayerSoundEffects>().PlayHit();
    }
  }
}
