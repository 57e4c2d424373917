/*
 * Plays the assigned visual effect once when the object starts.
 */
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Level.Components
{
  public class SpawnVFX : MonoBehaviour
  {
    public VisualEffect visualEffect;

    private void Start()
    {
      PlayParticle();
    }

    private void PlayParticle()
    {
      visualEffect.Play();
    }
  }
}
