namespace Game.Level.Model
{
    /// <summary>
    /// A cell of the level grid; x grows to the east, y to the north.
    /// </summary>
    public struct Coordinates
    {
        public int x;
        public int y;

        public Coordinates(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
