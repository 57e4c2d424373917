using UnityEngine;

namespace Game.Level.Components
{
  /// <summary>
  ///   Walkway between two facing rooms. Vertical bridges join north and
  ///   south neighbours, horizontal ones east and west.
  /// </summary>
  public class Bridge : MonoBehaviour
  {
    public Direction direction;

    public enum Direction
    {
      Vertical,
      Horizontal
    }
  }
}
