using Game.Upgrades.Model;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Upgrades.Data
{
    /// <summary>
    /// An upgrade of the tree: it can be taken levels times, once every parent has been taken.
    /// </summary>
    public class Upgrade : ScriptableObject
    {
        public UpgradeType type;
        public int levels;
        public List<Upgrade> parents;
    }
}
