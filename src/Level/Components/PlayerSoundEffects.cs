/*
 * Plays one-shot player sounds for hits, experience gain and level-up on a single AudioSource. The
 * source's main clip is used for walking, which is started and stopped only when the walking state
 * changes.
 */
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(AudioSource))]
  public class PlayerSoundEffects : MonoBehaviour
  {
    public AudioClip hitAudioClip;
    public AudioClip gainExperienceAudioClip;
    public AudioClip levelUpAudioClip;
    public AudioClip walkingAudioClip;
    
    private AudioSource _audioSource;
    private bool _walking;

    private void Awake()
    {
      _audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
      // Setting the walking clip as the main clip makes Play and Stop in SetWalking act on it,
      // while the one-shot sounds play alongside it.
      _audioSource.clip = walkingAudioClip;
    }

    public void PlayHit()
    {
      _audioSource.PlayOneShot(hitAudioClip);
    }

    public void PlayGainExperience()
    {
      _audioSource.PlayOneShot(gainExperienceAudioClip);
    }

    public void PlayLevelUp()
    {
      _audioSource.PlayOneShot(levelUpAudioClip);
    }

    public void SetWalking(bool walking)
    {
      // Only a change of state calls Stop or Play, so passing the same value every frame does not
      // restart the clip.
      if (_walking && !walking) _audioSource.Stop();
      else if (!_walking & walking) _audioSource.Play();

      _walking = walking;
    }
  }
}
