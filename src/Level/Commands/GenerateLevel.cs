/*
 * Builds a level in the scene from an environment asset. Each room prefab in the environment gets
 * a model keyed to it, a random generator lays those models out on a grid, and the matching
 * prefabs are instantiated at grid positions under a parent transform. Where a room's doorway
 * meets a grid connection, a random bridge is placed between the rooms; otherwise a random blocker
 * seals the doorway. SetParent and SetCount must be called before Execute, because Execute passes
 * the counts to the generator and reads the parent's position.
 */
using Game.Core;
using Game.Level.Components;
using Game.Level.Data;
using Game.Level.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Level.Commands
{
    public class GenerateLevel : ICommand
    {
        private Data.Environment _environment;
        private Transform _parent;
        /// <summary>
        /// Room counts per type, passed unchanged to RandomLevelGenerator; set through SetCount.
        /// </summary>
        private Dictionary<RoomType, int> _count;

        /// <summary>
        /// One instance is reused for every bridge and blocker pick on this command.
        /// </summary>
        private System.Random _random = new System.Random();

        /// <summary>
        /// Maps each room model back to the prefab it was built from, so cells on the generated
        /// grid can be turned back into prefabs.
        /// </summary>
        private Dictionary<Model.Room, Components.Room> _rooms;

        public GenerateLevel(Data.Environment environment)
        {
            this._environment = environment;
            // Built once in the constructor, so every Execute on this instance reuses the same
            // model keys.
            this._rooms = CreateRoomModels();
        }

        public void SetParent(Transform parent)
        {
            this._parent = parent;
        }

        public void SetCount(Dictionary<RoomType, int> count)
        {
            this._count = count;
        }

        public void Execute()
        {
            // Only the models go to the generator; the prefabs are looked up again from the
            // dictionary when instantiating.
            RandomLevelGenerator levelGenerator = new RandomLevelGenerator(this._rooms.Keys, this._count);
            LevelGrid grid = levelGenerator.Generate();

            this.InstantiateObjects(grid);
        }

        private Dictionary<Model.Room, Components.Room> CreateRoomModels()
        {
            Dictionary<Model.Room, Components.Room> rooms = new Dictionary<Model.Room, Components.Room>();

            foreach (Components.Room room in this._environment.rooms)
            {
                // The model carries the prefab's door directions and its room type; the first
                // argument is always 0 here.
                Model.Room model = new Model.Room(0, room.connections.Directions, room.type);
                // The indexer is used rather than Add, so a repeated key overwrites the earlier
                // prefab instead of throwing.
                rooms[model] = room;
            }

            return rooms;
        }

        private void InstantiateObjects(LevelGrid grid)
        {
            Vector2 roomSize = this._environment.roomSize;
            Vector2 roomMargin = this._environment.roomMargin;
            Vector2 roomPadding = this._environment.roomPadding;
            Vector3 offset = this._parent.position;

            foreach (Coordinates coordinates in grid.GetFilledCoordinates())
            {
                Model.Room roomModel = grid.GetRoom(coordinates);
                // Every room on the grid must match a key of this dictionary, or the lookup throws
                // KeyNotFoundException.
                Components.Room room = this._rooms[roomModel];
                // Cells are spaced by room size plus margin: with size (10, 8), margin (2, 2) and
                // the parent at the origin, cell (3, -1) lands at (36, -10).
                Vector3 position = new Vector3(offset.x + (roomSize.x + roomMargin.x) * coordinates.x, offset.y + (roomSize.y + roomMargin.y) * coordinates.y, offset.z);
                UnityEngine.Object.Instantiate(room, position, Quaternion.identity, this._parent);

                // North
                if (roomModel.HasConnection(Connections.North))
                {
                    // Bridges are placed only from the north and east sides, while south and west
                    // get blockers only, so a link shared by two rooms gets a single bridge as
                    // long as the grid reports connections symmetrically.
                    if (grid.HasConnection(coordinates, Connections.North))
                    {
                        Bridge bridge = PickRandomBridge(Bridge.Direction.Vertical);
                        // Half of size plus margin is the midpoint between two cell centers, so
                        // the bridge sits in the gap between the rooms.
                        Vector3 bridgePosition = position + new Vector3(0, (roomSize.y + roomMargin.y) / 2f);
                        UnityEngine.Object.Instantiate(bridge, bridgePosition, Quaternion.identity, this._parent);
                    }
                    else
                    {
                        Blocker blocker = PickRandomBlocker(Blocker.Direction.Vertical);
                        // Blockers sit just inside the room edge: with a height of 8 and a padding
                        // of 1, the blocker is 3 above the center.
                        Vector3 blockerPosition = position + new Vector3(0, roomSize.y / 2f - roomPadding.y, 0);
                        UnityEngine.Object.Instantiate(blocker, blockerPosition, Quaternion.identity, this._parent);
                    }
                }

                // East
                if (roomModel.HasConnection(Connections.East))
                {
                    if (grid.HasConnection(coordinates, Connections.East))
                    {
                        Bridge bridge = PickRandomBridge(Bridge.Direction.Horizontal);
                        Vector3 bridgePosition = position + new Vector3((roomSize.x + roomMargin.x) / 2f, 0);
                        UnityEngine.Object.Instantiate(bridge, bridgePosition, Quaternion.identity, this._parent);
                    }
                    else
                    {
                        Blocker blocker = PickRandomBlocker(Blocker.Direction.Horizontal);
                        Vector3 blockerPosition = position + new Vector3(roomSize.x / 2f - roomPadding.x, 0f, 0f);
                        UnityEngine.Object.Instantiate(blocker, blockerPosition, Quaternion.identity, this._parent);
                    }
                }

                // South
                if (roomModel.HasConnection(Connections.South) && !grid.HasConnection(coordinates, Connections.South))
                {
                    Blocker blocker = PickRandomBlocker(Blocker.Direction.Vertical);
                    // Subtracted, mirroring the north blocker below the room center.
                    Vector3 blockerPosition = position - new Vector3(0, roomSize.y / 2f - roomPadding.y);
                    UnityEngine.Object.Instantiate(blocker, blockerPosition, Quaternion.identity, this._parent);
                }

                // West
                if (roomModel.HasConnection(Connections.West) && !grid.HasConnection(coordinates, Connections.West))
                {
                    Blocker blocker = PickRandomBlocker(Blocker.Direction.Horizontal);
                    Vector3 blockerPosition = position - new Vector3(roomSize.x / 2f - roomPadding.x, 0);
                    UnityEngine.Object.Instantiate(blocker, blockerPosition, Quaternion.identity, this._parent);
                }
            }
        }

        private Bridge PickRandomBridge(Bridge.Direction direction)
        {
            // Filtered again on every call; if no bridge has this direction, Next(0) returns 0 and
            // indexing the empty list throws.
            List<Bridge> bridges = this._environment.bridges.Where((bridge) => bridge.direction == direction).ToList();
            return bridges[this._random.Next(bridges.Count)];
        }

        private Blocker PickRandomBlocker(Blocker.Direction direction)
        {
            List<Blocker> blockers = this._environment.blockers.Where((blocker) => blocker.direction == direction).ToList();
            // Makes the same uniform choice as PickRandomBridge, among the blockers of the
            // requested direction.
            return blockers[this._random.Next(blockers.Count)];
        }
    }
}
