/*
 * Spawns the prefab of every child SpawnPoint the first time Trigger is called, parenting the
 * spawned objects under the enclosing LevelController.
 */
using UnityEngine;

namespace Game.Level.Components
{
  public class SpawnArea : MonoBehaviour
  {
    private bool _triggered;

    public void Trigger()
    {
      // Later triggers are ignored, so entering the area again spawns nothing more.
      if (_triggered) return;
      _triggered = true;

      // A LevelController must exist in a parent, because its transform becomes the parent of the
      // spawned objects.
      var controller = GetComponentInParent<LevelController>();
      foreach (var point in GetComponentsInChildren<SpawnPoint>())
        point.Spawn(controller.transform);
    }
  }
}
