/*
 * The set of Upgrade assets kept together as one ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Upgrades.Data
{
    public class UpgradeCollection : ScriptableObject
    {
        public List<Upgrade> upgrades;
    }
}
