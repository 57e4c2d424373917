/*
 * Checks the player's Health every frame and, the first time it is no longer alive, asks the
 * parent StageController to finish the stage.
 */
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(PlayerUpgrades))]
  public class PlayerDeath : MonoBehaviour
  {
    private Health _health;
    private bool _dead;

    private void Awake()
    {
      _health = GetComponent<Health>();
    }

    // Update is called once per frame
    private void Update()
    {
      if (_health.IsAlive || _dead) return;

      FinishStage();
      // The flag stops FinishStage from being called again on later frames while health stays at
      // zero.
      _dead = true;
    }

    private void FinishStage()
    {
      var controller = GetComponentInParent<StageController>();
      if (controller != null) controller.FinishStage();
    }
  }
}
