using UnityEngine;

namespace Game.Level.Components
{
  /// <summary>
  ///   Triggers the level exit if a player collides with this trigger.
  /// </summary>
  public class LevelExit : MonoBehaviour
  {
    private void OnTriggerEnter2D(Collider2D col)
    {
      if (col.CompareTag("Player")) ExitLevel();
    }

    private void ExitLevel()
    {
      // The exit must sit under a StageController; otherwise touching it does nothing.
      var controller = GetComponentInParent<StageController>();
      if (controller == null) return;

      controller.ExitLevel();
    }
  }
}
