using Game.Level.Components;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Level.Data
{
    /// <summary>
    /// The prefabs and measures a level is built from. Rooms stand roomSize plus roomMargin apart;
    /// blockers sit roomPadding inside a room's edge.
    /// </summary>
    public class Environment : ScriptableObject
    {
        public List<Room> rooms;
        public List<Bridge> bridges;
        public List<Blocker> blockers;

        public Vector2 roomSize;
        public Vector2 roomMargin;
        public Vector2 roomPadding;
    }
}
