/*
 * Spawns copies of a projectile prefab at this object, one for each enabled slot in a direction
 * array. The slots are spread evenly over a full circle, starting at the given velocity.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Level.Components
{
  public class ShootingProjectiles : MonoBehaviour
  {
    public static readonly bool[] DefaultDirections = {true};

    public List<ProjectileController> Shoot(
      ProjectileController prefab,
      Vector2 velocity,
      bool[] directions = null)
    {
      // A null array means a single forward shot.
      directions = directions ?? DefaultDirections;
      var projectiles = new List<ProjectileController>();

      for (var i = 0; i < directions.Length; i++)
      {
        var shouldShoot = directions[i];
        if (!shouldShoot) continue;

        // Example: with 8 slots, index 2 is rotated 90 degrees; with 4 slots, the same index would
        // be rotated 180.
        var angle = (float) i / directions.Length * 360;
        var rotation = Quaternion.Euler(0, 0, angle);

        var newVelocity = rotation * velocity;
        // Turns the projectile so its up axis follows the velocity, on top of the prefab's own
        // rotation.
        var newRotation = prefab.transform.rotation *
                          Quaternion.LookRotation(Vector3.forward,
                                                  newVelocity);

        // Projectiles are parented to this object's parent, so they do not move with the shooter.
        var projectile = Instantiate(prefab,
                                     transform.position,
                                     newRotation,
                                     transform.parent);

        projectile.Shoot(newVelocity);
        projectile.source = gameObject;
        projectiles.Add(projectile);
      }

      return projectiles;
    }
  }
}
