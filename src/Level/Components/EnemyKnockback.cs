using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(Rigidbody2D))]
  public class EnemyKnockback : MonoBehaviour
  {
    public float strength = 1f;

    /// <summary>
    ///   Pushes the enemy strength units along the (normalized) direction.
    /// </summary>
    public void KnockBack(Vector2 direction)
    {
      GetComponent<Rigidbody2D>().position += direction * strength;
    }
  }
}
