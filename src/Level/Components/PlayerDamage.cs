/*
 * Applies incoming damage to the player's Health, reduced by the Defense upgrade level, and then
 * makes the player invincible for a time that grows with the ExtraInvincibility upgrade. Hits that
 * arrive during that window are ignored and report zero, which callers use to decide whether a hit
 * counted.
 */
using System.Collections;
using Game.Level.Model;
using Game.Upgrades.Model;
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(Health))]
  [RequireComponent(typeof(PlayerUpgrades))]
  [RequireComponent(typeof(Animator))]
  public class PlayerDamage : MonoBehaviour
  {
    public float invincibilityTime;
    public float defenseUpgrade = 0.2f;
    
    private Health _health;
    private Animator _animator;
    private bool _invincible;

    // Start is called before the first frame update
    private void Start()
    {
      _health = GetComponent<Health>();
      _animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Returns the damage actually applied after defense, or 0 while invincible.
    /// </summary>
    public int ReceiveDamage(int damage)
    {
      if (_invincible) return 0;

      var defense = GetDefense();
      // Example: 30 damage with Defense level 2 and defenseUpgrade 0.2 gives 30 * 0.6 = 18, and
      // the cast truncates any fraction. Defense is not capped here, so at level 5 the factor
      // reaches zero.
      var actual = (int) (damage * (1 - defense));
      
      _health.Decrement(actual);
      // Invincibility starts on every accepted hit, even one whose damage truncated to zero.
      StartCoroutine(GrantInvincibility());

      return actual;
    }

    private IEnumerator GrantInvincibility()
    {
      SetInvincible(true);
      yield return new WaitForSeconds(GetInvincibilityTime());
      SetInvincible(false);
    }

    private void SetInvincible(bool value)
    {
      _invincible = value;
      _animator.SetBool("Invincible", value);
    }

    private float GetInvincibilityTime()
    {
      // Level 0 gives the base time and each upgrade level adds one more multiple, so level 2
      // gives three times invincibilityTime.
      var level = GetComponent<PlayerUpgrades>()
        .GetUpgradeLevel(UpgradeType.ExtraInvincibility) + 1;
      return invincibilityTime * level;
    }

    private float GetDefense()
    {
      var upgrades = GetComponent<PlayerUpgrades>();
      return defenseUpgrade * upgrades.GetUpgradeLevel(UpgradeType.Defense);
    }
  }
}
