/*
 * Plays the spawn clip through the required AudioSource; PlayOneShot lets the clip overlap any
 * sound already playing.
 */
using UnityEngine;

namespace Game.Level.Components
{
    [RequireComponent(typeof(AudioSource))]
    public class StageSoundEffects : MonoBehaviour
    {
        public AudioClip spawnAudioClip;

        private AudioSource _audioSource;

        private void Awake()
        {
            this._audioSource = this.GetComponent<AudioSource>();
        }

        public void PlaySpawn()
        {
            this._audioSource.PlayOneShot(this.spawnAudioClip);
        }
    }
}
