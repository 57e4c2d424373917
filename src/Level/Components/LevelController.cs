/*
 * Builds the level once at startup by running a GenerateLevel command over the environment, with
 * generated content parented under this object and the room count taken from the configuration.
 */
using Game.Level.Commands;
using Game.Level.Data;
using UnityEngine;

namespace Game.Level.Components
{
  public class LevelController : MonoBehaviour
  {
    public Environment environment;
    public LevelConfiguration configuration;

    public void Start()
    {
      var command = new GenerateLevel(environment);
      command.SetParent(transform);
      command.SetCount(configuration.GetRoomCount());
      command.Execute();
    }
  }
}
