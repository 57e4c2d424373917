/*
 * Instantiates its prefab at this point's position and rotation, under the given parent.
 */
using UnityEngine;

namespace Game.Level.Components
{
  public class SpawnPoint : MonoBehaviour
  {
    public GameObject prefab;

    public void Spawn(Transform parent)
    {
      Instantiate(prefab,
                  transform.position,
                  transform.rotation,
                  parent);
    }
  }
}
