/*
 * Checks the first level's layout after the stage is moved to (100, 50), so positions are measured
 * from the level's origin. Rooms must sit on a 12-unit grid with the entrance at the origin, every
 * room must be reachable from it through openings that face each other, and bridges and blockers
 * must appear exactly where the openings say.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Level.Components;
using Game.Level.Model;
using UnityEngine;
using Xunit;
using Room = Game.Level.Components.Room;

public class LevelTests : StageTest
{
    private static readonly (int mask, int dx, int dy)[] Sides = { (1, 0, 1), (2, 1, 0), (4, 0, -1), (8, -1, 0) };

    [Fact]
    public void LevelStartBuildsConfiguredRoomsOnTheGridWithBridgesAndBlockers()
    {
        demo.stage.transform.position = new Vector3(100, 50);
        Host.Step(0.05f);

        var origin = demo.Level.transform.position;
        var rooms = demo.Level.GetComponentsInChildren<Room>();
        Assert.Equal(new[] { RoomType.Easy, RoomType.Exit, RoomType.Medium, RoomType.Entrance }, rooms.Select(r => r.type).OrderBy(t => (int)t));
        Assert.Equal(origin, rooms.Single(r => r.type == RoomType.Entrance).transform.position);

        var cells = new Dictionary<(int, int), Room>();
        foreach (var room in rooms)
        {
            // The cell comes from the offset divided by 12; the next line rejects a room off a
            // grid point, and Add rejects two rooms in one cell.
            var cell = ((int)((room.transform.position.x - origin.x) / 12), (int)((room.transform.position.y - origin.y) / 12));
            Assert.Equal(origin + new Vector3(cell.Item1 * 12, cell.Item2 * 12), room.transform.position);
            cells.Add(cell, room);
        }

        bool Facing((int x, int y) cell, int dx, int dy)
        {
            // The opening the neighbour needs: for east (1, 0) that is west, mask 8.
            var back = Sides.Single(s => s.dx == -dx && s.dy == -dy).mask;
            return cells.TryGetValue((cell.x + dx, cell.y + dy), out var neighbour) && (neighbour.connections.Directions & back) != 0;
        }

        var bridges = new List<Vector3>();
        var blockers = new List<Vector3>();
        foreach (var (cell, room) in cells)
        {
            foreach (var (mask, dx, dy) in Sides.Where(s => (room.connections.Directions & s.mask) != 0))
            {
                // An opening with no facing neighbour gets a blocker 4 units out; dx + dy > 0 only
                // for north and east, so each bridge, 6 units out, is counted once.
                if (!Facing(cell, dx, dy)) blockers.Add(room.transform.position + new Vector3(dx * 4, dy * 4));
                else if (dx + dy > 0) bridges.Add(room.transform.position + new Vector3(dx * 6, dy * 6));
            }
        }

        var reached = new HashSet<(int, int)> { (0, 0) };
        var queue = new Queue<(int x, int y)>(reached);
        while (queue.Count > 0)
        {
            var cell = queue.Dequeue();
            // cells[cell] cannot miss, as only cells Facing found in the dictionary are queued.
            foreach (var (mask, dx, dy) in Sides.Where(s => (cells[cell].connections.Directions & s.mask) != 0 && Facing(cell, s.dx, s.dy)))
            {
                if (reached.Add((cell.x + dx, cell.y + dy))) queue.Enqueue((cell.x + dx, cell.y + dy));
            }
        }

        Assert.Equal(cells.Count, reached.Count);
        Assert.Equal(Sorted(bridges), Sorted(demo.Level.GetComponentsInChildren<Bridge>().Select(b => b.transform.position)));
        Assert.Equal(Sorted(blockers), Sorted(demo.Level.GetComponentsInChildren<Blocker>().Select(b => b.transform.position)));
    }

    private static IEnumerable<string> Sorted(IEnumerable<Vector3> positions)
    {
        return positions.Select(p => p.ToString()).OrderBy(s => s);
    }
}
