/*
 * Activates the nearest parent SpawnArea when a collider tagged with triggerTag enters this
 * object's trigger collider.
 */
using System;
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(Collider2D))]
  public class SpawnTrigger : MonoBehaviour
  {
    public string triggerTag = "Player";

    private void OnTriggerEnter2D(Collider2D other)
    {
      if (other.CompareTag(triggerTag)) TriggerArea();
    }

    private void TriggerArea()
    {
      var area = GetComponentInParent<SpawnArea>();

      // A trigger outside any SpawnArea is a setup error, so it throws instead of doing nothing.
      if (area == null)
        throw new Exception("Spawn area component not found in any parent");

      area.Trigger();
    }
  }
}
