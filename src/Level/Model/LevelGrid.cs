/*
 * Maps grid cells to generator rooms and answers whether two neighbouring cells are joined. Next
 * and Opposite are the step and opposite-side helpers that RandomLevelGenerator also uses when
 * placing rooms. A cell holds at most one room.
 */
using System.Collections.Generic;

namespace Game.Level.Model
{
    /// <summary>
    /// The rooms of a level by cell.
    /// </summary>
    public class LevelGrid
    {
        /// <summary>
        /// Coordinates is a struct without its own Equals, so keys compare by the values of x and
        /// y.
        /// </summary>
        private readonly Dictionary<Coordinates, Room> _rooms = new Dictionary<Coordinates, Room>();

        public IEnumerable<Coordinates> GetFilledCoordinates()
        {
            return this._rooms.Keys;
        }

        /// <summary>
        /// Returns null for an empty cell.
        /// </summary>
        public Room GetRoom(Coordinates coordinates)
        {
            return this._rooms.TryGetValue(coordinates, out Room room) ? room : null;
        }

        public void SetRoom(Coordinates coordinates, Room room)
        {
            // Setting a filled cell again replaces its room.
            this._rooms[coordinates] = room;
        }

        /// <summary>
        /// True when this cell's room opens toward direction and the neighbour's room opens back.
        /// </summary>
        public bool HasConnection(Coordinates coordinates, Connections direction)
        {
            Room room = this.GetRoom(coordinates);
            Room neighbour = this.GetRoom(Next(coordinates, direction));
            // Both sides must open: a room opening east next to one with no west side gives false,
            // and so does an empty cell on either side.
            return room != null && neighbour != null && room.HasConnection(direction) && neighbour.HasConnection(Opposite(direction));
        }

        internal static Coordinates Next(Coordinates coordinates, Connections direction)
        {
            switch (direction)
            {
                case Connections.North: return new Coordinates(coordinates.x, coordinates.y + 1);
                case Connections.East: return new Coordinates(coordinates.x + 1, coordinates.y);
                case Connections.South: return new Coordinates(coordinates.x, coordinates.y - 1);
                // Any value other than North, East and South steps west, West included.
                default: return new Coordinates(coordinates.x - 1, coordinates.y);
            }
        }

        internal static Connections Opposite(Connections direction)
        {
            switch (direction)
            {
                case Connections.North: return Connections.South;
                case Connections.East: return Connections.West;
                case Connections.South: return Connections.North;
                // As in Next, anything that is not North, East or South is treated as West.
                default: return Connections.East;
            }
        }
    }
}
