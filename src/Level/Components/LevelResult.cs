/*
 * Keeps a single LevelResult object that survives scene loads, so the upgrade levels reached
 * during a level can still be read after the scene changes.
 */
using System.Collections.Generic;
using Game.Upgrades.Model;
using UnityEngine;

namespace Game.Level.Components
{
  public class LevelResult : MonoBehaviour
  {
    public Dictionary<UpgradeType, int> Upgrades { get; set; } = new();

    public static LevelResult Get()
    {
      // An existing instance is reused first; only when none is found is a new object created and
      // marked DontDestroyOnLoad.
      var instance = (LevelResult)FindObjectOfType(typeof(LevelResult));
      if (instance != null) return instance;

      var gameObject = new GameObject("Level Result");
      instance = gameObject.AddComponent<LevelResult>();
      DontDestroyOnLoad(gameObject);

      return instance;
    }

    public static void Remove()
    {
      // Get creates an instance when none exists, so calling Remove with none present creates one
      // and then destroys it.
      Destroy(Get().gameObject);
    }
  }
}
