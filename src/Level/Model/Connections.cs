namespace Game.Level.Model
{
    /// <summary>
    /// The sides of a room, as bits of the mask that Components.Room.Connections.Directions gives.
    /// </summary>
    public enum Connections
    {
        North = 1,
        East = 2,
        South = 4,
        West = 8
    }
}
