/*
 * Sets the player's maximum health from the Health upgrade level at start and again whenever that
 * upgrade is raised. While the RegenerateHealth upgrade is owned, it also restores a fixed amount
 * of health on a fixed interval.
 */
using System.Collections;
using Game.Upgrades.Model;
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(Health))]
  [RequireComponent(typeof(PlayerUpgrades))]
  public class PlayerHealth : MonoBehaviour
  {
    public int initialMaxHealth = 100;
    public int regeneratedHealth = 5;

    public float maxHealthUpgrade = 0.2f;
    public float regenerationInterval = 2f;

    private Health _health;
    private PlayerUpgrades _upgrades;

    public void Awake()
    {
      _health = GetComponent<Health>();
      _upgrades = GetComponent<PlayerUpgrades>();
      _upgrades.onUpgrade.AddListener(HandleUpgrade);
    }

    public void Start()
    {
      SetMaxHealthValue();
      StartCoroutine(RegenerateHealth());
    }

    private void HandleUpgrade(UpgradeType type)
    {
      if (type == UpgradeType.Health) SetMaxHealthValue();
    }

    private void SetMaxHealthValue()
    {
      var upgrade = _upgrades.GetUpgradeLevel(UpgradeType.Health);
      // Example: Health level 2 with maxHealthUpgrade 0.2 gives a factor of 1.4, so an initial 100
      // becomes 140.
      var factor = 1f + (upgrade * maxHealthUpgrade);
      var newMaxValue = (int)(initialMaxHealth * factor);
    
      // Health.SetMaxValue shifts current health by the same delta, so raising the maximum also
      // heals by that amount.
      _health.SetMaxValue(newMaxValue);
    }

    private IEnumerator RegenerateHealth()
    {
      // Runs for the component's lifetime and checks the upgrade on every tick, so regeneration
      // begins on the first tick after the upgrade is gained.
      while (true)
      {
        if (_upgrades.HasUpgrade(UpgradeType.RegenerateHealth))
          _health.Increment(regeneratedHealth);

        yield return new WaitForSeconds(regenerationInterval);
      }
    }
  }
}
