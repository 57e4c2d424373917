using UnityEngine;

namespace Game.Level.Components
{
  /// <summary>
  ///   What a Health shows its value on.
  /// </summary>
  public abstract class BaseHealthBar : MonoBehaviour
  {
    public abstract void SetSize(int current, int max);
  }
}
