/*
 * Plays a scene transition by setting the Animator's "Active" bool: StartTransition turns it on
 * and FinishTransition turns it off.
 */
using UnityEngine;

namespace Game.Core.Components
{
    [RequireComponent(typeof(Animator))]
    public class SceneTransition : MonoBehaviour
    {
        public void StartTransition()
        {
            this.SetActive(true);
        }

        public void FinishTransition()
        {
            this.SetActive(false);
        }

        private void SetActive(bool active)
        {
            this.GetComponent<Animator>().SetBool("Active", active);
        }
    }
}
