/*
 * Describes a room by its type and by which of its four sides have connections.
 */
using System;
using Game.Level.Model;
using UnityEngine;

namespace Game.Level.Components
{
  public class Room : MonoBehaviour
  {
    public Connections connections;
    public RoomType type;

    [Serializable]
    public class Connections
    {
      public bool north;
      public bool east;
      public bool south;
      public bool west;

      /// <summary>
      /// Packs the sides into a bitmask with north 1, east 2, south 4 and west 8; for example,
      /// north plus south gives 5.
      /// </summary>
      public int Directions
      {
        get
        {
          var n = 0;

          if (north) n |= 0b0001;
          if (east) n |= 0b0010;
          if (south) n |= 0b0100;
          if (west) n |= 0b1000;

          return n;
        }
      }
    }
  }
}
