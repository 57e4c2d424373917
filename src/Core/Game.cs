/*
 * Pauses and resumes the whole game by setting Unity's global time scale to zero or one, and
 * records the state in a static flag.
 */
using UnityEngine;

namespace Game.Core
{
    public class Game
    {
        public static bool Paused { get; private set; }

        public static void Pause()
        {
            Time.timeScale = 0;
            Game.Paused = true;
        }

        public static void Resume()
        {
            Time.timeScale = 1.0f;
            Game.Paused = false;
        }
    }
}
