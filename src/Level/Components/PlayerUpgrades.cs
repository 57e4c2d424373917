/*
 * Stores the player's upgrade levels by type, treats any missing type as level 0, and raises
 * onUpgrade each time a level increases. The same dictionary is handed to the persistent
 * LevelResult, so the levels can still be read there after the level ends. Other components read
 * the levels directly or as multipliers through Pow.
 */
using System;
using System.Collections.Generic;
using Game.Level.Commands;
using Game.Level.UI;
using Game.Upgrades.Data;
using Game.Upgrades.Model;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Level.Components
{
  public class PlayerUpgrades : MonoBehaviour
  {
    public UpgradeCollection collection;
    public UpgradeModal modalPrefab;

    public UnityEvent<UpgradeType> onUpgrade;

    private readonly Dictionary<UpgradeType, int> _upgrades = new();

    public Dictionary<UpgradeType, int> Values => _upgrades;

    public void Awake()
    {
      // Assigns the dictionary reference rather than a copy, so later increases also appear in
      // LevelResult.
      LevelResult.Get().Upgrades = _upgrades;
    }

    public void IncreaseUpgradeLevel(UpgradeType type)
    {
      _upgrades[type] = GetUpgradeLevel(type) + 1;
      onUpgrade.Invoke(type);
    }

    public int GetUpgradeLevel(UpgradeType type)
    {
      if (!_upgrades.ContainsKey(type)) return 0;
      return _upgrades[type];
    }

    public bool HasUpgrade(UpgradeType type)
    {
      return GetUpgradeLevel(type) > 0;
    }

    public float Pow(UpgradeType type, float value)
    {
      // Example: a value of 1.25 at level 2 returns 1.5625; at level 0 the result is 1, which
      // leaves the base unchanged.
      return (float) Math.Pow(value, GetUpgradeLevel(type));
    }

    [ContextMenu("Open Upgrade Modal")]
    public void OpenModal()
    {
      var command = new SelectPlayerUpgrade(this);
      command.Execute();
    }
  }
}
