/*
 * Offers the player a choice of upgrades in a modal. Execute pauses the game, spawns the modal
 * under the object tagged "Canvas", fills it with up to three random upgrades that are unlocked
 * and not yet maxed, and subscribes to its events. Selecting an upgrade raises its level and
 * closes the modal; HandleClose destroys the modal and resumes the game.
 */
using Game.Core;
using Game.Level.Components;
using Game.Level.UI;
using Game.Upgrades.Data;
using Game.Upgrades.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Level.Commands
{
    public class SelectPlayerUpgrade : ICommand
    {
        private PlayerUpgrades _playerUpgrades;

        private UpgradeModal _upgradeModal;

        private System.Random _random = new System.Random();

        public SelectPlayerUpgrade(PlayerUpgrades playerUpgrades)
        {
            this._playerUpgrades = playerUpgrades;
        }

        public void Execute()
        {
            Game.Core.Game.Pause();

            GameObject canvas = GameObject.FindWithTag("Canvas");
            this._upgradeModal = GameObject.Instantiate(this._playerUpgrades.modalPrefab, canvas.transform);
            this._upgradeModal.upgradeChoices = PickUpgrades();
            this._upgradeModal.onSelect.AddListener(HandleSelect);
            this._upgradeModal.onClose.AddListener(HandleClose);
            this._upgradeModal.Open();
        }

        private void HandleSelect(UpgradeType type)
        {
            this._playerUpgrades.IncreaseUpgradeLevel(type);
            this._upgradeModal.Close();
        }

        private void HandleClose()
        {
            UnityEngine.Object.Destroy(this._upgradeModal.gameObject);
            Game.Core.Game.Resume();
        }

        private List<UpgradeModal.Choice> PickUpgrades()
        {
            // Ordering by a fresh random key per element shuffles the eligible upgrades; Take(3)
            // then keeps at most three, or fewer if fewer qualify.
            return this._playerUpgrades.collection.upgrades
                .Where((upgrade) => IsUpgradeUnlocked(upgrade) && !IsFullyUpgraded(upgrade))
                .OrderBy(_ => this._random.Next())
                .Take(3)
                .Select((upgrade) => new UpgradeModal.Choice(upgrade, this._playerUpgrades.GetUpgradeLevel(upgrade.type)))
                .ToList();
        }

        private bool IsUpgradeUnlocked(Upgrade upgrade)
        {
            // An upgrade with no parents counts as unlocked, since All on an empty sequence
            // returns true.
            return upgrade.parents.All((parent) => this._playerUpgrades.HasUpgrade(parent.type));
        }

        private bool IsFullyUpgraded(Upgrade upgrade)
        {
            // Once the player's level reaches upgrade.levels, the upgrade is left out of the
            // choices.
            return this._playerUpgrades.GetUpgradeLevel(upgrade.type) >= upgrade.levels;
        }
    }
}
