/*
 * Room categories whose integers are set explicitly rather than by listing order.
 */
using System;

namespace Game.Level.Model
{
    [Serializable]
    public enum RoomType
    {
        Easy = 0,
        Medium = 3,
        Hard = 4,
        Treasure = 1,
        Entrance = 5,
        Exit = 2
    }
}
