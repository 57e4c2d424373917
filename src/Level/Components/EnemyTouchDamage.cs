using UnityEngine;

namespace Game.Level.Components
{
  /// <summary>
  ///   The damage a player takes from touching this enemy.
  /// </summary>
  [RequireComponent(typeof(Health))]
  public class EnemyTouchDamage : MonoBehaviour
  {
    public int value;

    /// <summary>
    ///   Damage the player sends back with the ReflectDamage upgrade.
    /// </summary>
    public void Reflect(int damage)
    {
      GetComponent<Health>().Decrement(damage);
    }
  }
}
