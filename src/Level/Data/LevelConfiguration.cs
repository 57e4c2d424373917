/*
 * Keeps how many rooms of each type one level should have and gives them as the
 * Dictionary<RoomType, int> shape that RandomLevelGenerator takes.
 */
using Game.Level.Model;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Level.Data
{
    /// <summary>
    /// How many rooms of each type one level has.
    /// </summary>
    public class LevelConfiguration : ScriptableObject
    {
        public int entrance;
        public int easy;
        public int medium;
        public int hard;
        public int treasure;
        public int exit;

        /// <summary>
        /// Every one of the six types gets a key, with zero included, and each call builds a new
        /// dictionary, so changing it leaves these fields untouched.
        /// </summary>
        public Dictionary<RoomType, int> GetRoomCount()
        {
            return new Dictionary<RoomType, int>
            {
                { RoomType.Entrance, this.entrance },
                { RoomType.Easy, this.easy },
                { RoomType.Medium, this.medium },
                { RoomType.Hard, this.hard },
                { RoomType.Treasure, this.treasure },
                { RoomType.Exit, this.exit }
            };
        }
    }
}
