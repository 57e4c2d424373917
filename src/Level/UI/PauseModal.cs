using Game.Level.Components;
using UnityEngine;

namespace Game.Level.UI
{
    /// <summary>
    /// The modal PauseController opens; its resume button calls Resume.
    /// </summary>
    public class PauseModal : MonoBehaviour
    {
        public PauseController pause;

        public void Resume()
        {
            this.pause.ResumeGame();
        }
    }
}
