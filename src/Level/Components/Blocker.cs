using UnityEngine;

namespace Game.Level.Components
{
  /// <summary>
  ///   Closes a room side that has a connection but no facing neighbour.
  /// </summary>
  public class Blocker : MonoBehaviour
  {
    public Direction direction;

    public enum Direction
    {
      Vertical,
      Horizontal
    }
  }
}
