/*
 * Writes one upgrade choice per text label and passes the player's pick or dismissal out through
 * Unity events. Open reads upgradeChoices, so that list must be filled before Open runs.
 */
using Game.Upgrades.Data;
using Game.Upgrades.Model;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Level.UI
{
    /// <summary>
    /// Shows the upgrade choices, one per label. A choice button calls Select with its index.
    /// </summary>
    public class UpgradeModal : MonoBehaviour
    {
        public List<TextMeshProUGUI> labels;

        /// <summary>
        /// Matched to labels by index; extra choices beyond the label count are never shown.
        /// </summary>
        public List<Choice> upgradeChoices;
        public UnityEvent<UpgradeType> onSelect;
        public UnityEvent onClose;

        public class Choice
        {
            public Upgrade upgrade;
            /// <summary>
            /// Shown over upgrade.levels, as in "Health (1/3)".
            /// </summary>
            public int level;

            public Choice(Upgrade upgrade, int level)
            {
                this.upgrade = upgrade;
                this.level = level;
            }
        }

        /// <summary>
        /// Labels without a choice are left empty.
        /// </summary>
        public void Open()
        {
            for (int i = 0; i < this.labels.Count; i++)
            {
                Choice choice = i < this.upgradeChoices.Count ? this.upgradeChoices[i] : null;
                // For an upgrade named Health with 3 levels and level 1, this gives "Health
                // (1/3)".
                this.labels[i].text = choice == null ? "" : $"{choice.upgrade.name} ({choice.level}/{choice.upgrade.levels})";
            }
        }

        public void Select(int index)
        {
            // Only the upgrade's type goes out, not the Upgrade or its level; the index must be
            // within upgradeChoices.
            this.onSelect.Invoke(this.upgradeChoices[index].upgrade.type);
        }

        public void Close()
        {
            this.onClose.Invoke();
        }
    }
}
