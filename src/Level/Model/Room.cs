using System;

namespace Game.Level.Model
{
    /// <summary>
    /// A room as the level generator sees it. Rooms with the same id, connections and type are
    /// equal.
    /// </summary>
    public class Room
    {
        private readonly int _id;
        private readonly int _connections;

        public Room(int id, int connections, RoomType type)
        {
            this._id = id;
            this._connections = connections;
            this.Type = type;
        }

        public RoomType Type { get; }

        public bool HasConnection(Connections direction)
        {
            return (this._connections & (int)direction) != 0;
        }

        public override bool Equals(object obj)
        {
            return obj is Room room && room._id == this._id && room._connections == this._connections && room.Type == this.Type;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this._id, this._connections, this.Type);
        }
    }
}
