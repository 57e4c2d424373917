/*
 * Builds a LevelGrid from a list of room models and a count per type. Generate retries whole
 * layouts on fresh grids, up to 100 times. Each attempt places rooms in a fixed order: the
 * Entrance copies, the shuffled middle types, then the Exit copies. Each room goes on a random
 * open cell beside one already placed. The one Random is kept across attempts, so a retry draws a
 * new shuffle and new picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Level.Model
{
    /// <summary>
    /// Places the counted rooms one at a time: the first Entrance at (0,0), then each room on an
    /// empty cell that a placed room opens toward, with a connection facing back, so every room can
    /// be reached. The Exit comes last. A layout that gets stuck is started again.
    /// </summary>
    public class RandomLevelGenerator
    {
        private const int MaxAttempts = 100;

        private static readonly Connections[] Directions = { Connections.North, Connections.East, Connections.South, Connections.West };

        private readonly List<Room> _rooms;
        private readonly Dictionary<RoomType, int> _count;

        private System.Random _random = new System.Random();

        public RandomLevelGenerator(IEnumerable<Room> rooms, Dictionary<RoomType, int> count)
        {
            // The models are copied into a list once, so they are filtered again for each type
            // without enumerating the caller's sequence again.
            this._rooms = rooms.ToList();
            this._count = count;
        }

        public LevelGrid Generate()
        {
            for (int attempt = 0; attempt < MaxAttempts; attempt++)
            {
                LevelGrid grid = new LevelGrid();
                if (this.TryPlaceRooms(grid)) return grid;
            }

            throw new InvalidOperationException($"No level layout found in {MaxAttempts} attempts");
        }

        private bool TryPlaceRooms(LevelGrid grid)
        {
            // Easy, Medium, Hard, Treasure and any other non-end type are repeated by their
            // counts, then shuffled by random sort keys. Counts of 1 Easy and 1 Medium give either
            // Easy, Medium or Medium, Easy.
            List<RoomType> middle = this._count.Keys
                .Where((type) => type != RoomType.Entrance && type != RoomType.Exit)
                .SelectMany(this.Repeat)
                .OrderBy(_ => this._random.Next())
                .ToList();

            foreach (RoomType type in this.Repeat(RoomType.Entrance).Concat(middle).Concat(this.Repeat(RoomType.Exit)))
            {
                List<Room> models = this._rooms.Where((room) => room.Type == type).ToList();
                // With no room yet, every model of the type is an option at (0,0). Otherwise each
                // open side of a placed room toward an empty cell is paired with each model
                // opening back. A cell reachable from two placed rooms appears once per side, so
                // it is drawn more often.
                List<(Coordinates, Room)> options = grid.GetFilledCoordinates().Any()
                    ? (from coordinates in grid.GetFilledCoordinates()
                       from direction in Directions
                       where grid.GetRoom(coordinates).HasConnection(direction)
                       let next = LevelGrid.Next(coordinates, direction)
                       where grid.GetRoom(next) == null
                       from model in models
                       where model.HasConnection(LevelGrid.Opposite(direction))
                       select (next, model)).ToList()
                    : models.Select((model) => (new Coordinates(0, 0), model)).ToList();

                // Fails the attempt when no model of this type fits anywhere. For example, an Exit
                // model that opens only south needs a placed room with an open north side and an
                // empty cell above it.
                if (options.Count == 0) return false;

                (Coordinates cell, Room room) = options[this._random.Next(options.Count)];
                grid.SetRoom(cell, room);
            }

            return true;
        }

        private IEnumerable<RoomType> Repeat(RoomType type)
        {
            // A type missing from the count repeats zero times.
            return Enumerable.Repeat(type, this._count.GetValueOrDefault(type));
        }
    }
}
