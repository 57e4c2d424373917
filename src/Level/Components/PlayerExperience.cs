/*
 * Accumulates the player's experience, scales each gain by the ExperienceMultiplier upgrade, and
 * passes the total to the experience bar. When a gain moves the total into a higher level of the
 * ExperienceTarget, an upgrade modal opens after a one-second delay, together with the level-up
 * sound.
 */
using System.Collections;
using Game.Level.Model;
using Game.Upgrades.Model;
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(PlayerUpgrades))]
  [RequireComponent(typeof(PlayerSoundEffects))]
  public class PlayerExperience : MonoBehaviour
  {
    public float baseValue;
    public float addValue;
    public float upgrade = 1.25f;
    public PlayerExperienceBar playerBar;

    private float _currentValue;
    private PlayerUpgrades _upgrades;
    private PlayerSoundEffects _sfx;
    private ExperienceTarget _target;
  
    private void Awake()
    {
      _upgrades = GetComponent<PlayerUpgrades>();
      _sfx = GetComponent<PlayerSoundEffects>();

      // The bar receives this same ExperienceTarget instance, so both compute levels from the same
      // thresholds.
      _target = new ExperienceTarget(baseValue, addValue);
      playerBar.SetTarget(_target);

      UpdateBarValue();
    }

    public void Add(int value)
    {
      // The level before the gain is compared with the level after it to detect a level-up.
      var checkpoint = _target.GetLevel(_currentValue);
      // Example: with upgrade 1.25 and multiplier level 2, a gain of 10 adds 10 * 1.5625 = 15.625.
      _currentValue += value * _upgrades.Pow(UpgradeType.ExperienceMultiplier,
                                             upgrade);

      // A gain that crosses several levels at once still starts only one modal.
      if (_target.GetLevel(_currentValue) > checkpoint)
        StartCoroutine(OpenUpgradeModal());

      UpdateBarValue();
      _sfx.PlayGainExperience();
    }

    private void UpdateBarValue()
    {
      playerBar.SetValue(_currentValue);
    }

    private IEnumerator OpenUpgradeModal()
    {
      yield return new WaitForSeconds(1);

      _sfx.PlayLevelUp();
      _upgrades.OpenModal();
    }
  }
}
