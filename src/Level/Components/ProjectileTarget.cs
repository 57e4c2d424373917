/*
 * Base type for anything a projectile can hit; ProjectileController calls HandleProjectile on
 * contact.
 */
using UnityEngine;

namespace Game.Level.Components
{
  public abstract class ProjectileTarget : MonoBehaviour
  {
    public abstract void HandleProjectile(ProjectileController projectile);
  }
}
