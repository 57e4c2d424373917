/*
 * While the player stays in contact with an object that has EnemyTouchDamage, applies that enemy's
 * touch damage to the player on every contact step. It can also knock the enemy back, and it
 * reflects part of the damage actually taken back to the enemy.
 */
using Game.Upgrades.Model;
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(PlayerDamage))]
  [RequireComponent(typeof(PlayerUpgrades))]
  [RequireComponent(typeof(PlayerSoundEffects))]
  public class PlayerTouchDamage : MonoBehaviour
  {
    public float reflectDamageUpgrade = 0.5f;
    
    private PlayerUpgrades _upgrades;
    private PlayerDamage _damage;
    private PlayerSoundEffects _sfx;

    private void Awake()
    {
      _upgrades = GetComponent<PlayerUpgrades>();
      _damage = GetComponent<PlayerDamage>();
      _sfx = GetComponent<PlayerSoundEffects>();
    }

    private void OnCollisionStay2D(Collision2D col)
    {
      var enemy = col.gameObject.GetComponent<EnemyTouchDamage>();
      if (enemy == null) return;

      if (_upgrades.HasUpgrade(UpgradeType.EnemyKnockback))
      {
        var knockback = col.gameObject.GetComponent<EnemyKnockback>();
        if (knockback != null)
        {
          // Points from the player toward the enemy, because col.rigidbody is the enemy's body and
          // otherRigidbody is the player's.
          var direction = col.rigidbody.position - col.otherRigidbody.position;
          // Knockback is applied even when the damage below is ignored because of invincibility.
          knockback.KnockBack(direction.normalized);
        }
      }

      var value = _damage.ReceiveDamage(enemy.value);
      // During invincibility ReceiveDamage returns 0, so continuous contact deals damage only once
      // per invincibility window.
      if (value <= 0) return;

      _sfx.PlayHit();

      var upgradeLevel = _upgrades.GetUpgradeLevel(UpgradeType.ReflectDamage);
      // Example: ReflectDamage level 2 with a factor of 0.5 reflects 1.0 times the damage, so
      // taking 18 sends 18 back. At level 0 the result is zero and nothing is reflected.
      var damage = (int) (upgradeLevel * reflectDamageUpgrade * value);

      if (damage > 0) enemy.Reflect(damage);
    }
  }
}
