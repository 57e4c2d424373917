/*
 * Pauses the game when the configured input button is pressed and shows a pause modal under the
 * object tagged Canvas; resuming unpauses the game and destroys that modal.
 */
using Game.Level.UI;
using NaughtyAttributes;
using UnityEngine;

namespace Game.Level.Components
{
  public class PauseController : MonoBehaviour
  {
    [InputAxis] public string pauseInput;
    public PauseModal modalPrefab;

    private PauseModal _modal;

    private void Update()
    {
      if (Input.GetButtonDown(pauseInput)) PauseGame();
    }

    public void PauseGame()
    {
      // The modal reference serves as the paused flag, so further presses while a modal is open do
      // nothing.
      if (_modal != null) return;

      Core.Game.Pause();

      var canvasObject = GameObject.FindWithTag("Canvas");
      _modal = Instantiate(modalPrefab, canvasObject.transform);
      _modal.pause = this;
    }

    public void ResumeGame()
    {
      if (_modal == null) return;

      Core.Game.Resume();
      // Once the modal is destroyed, Unity's null check on _modal succeeds again, so PauseGame can
      // open a new one.
      Destroy(_modal.gameObject);
    }
  }
}
