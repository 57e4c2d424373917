/*
 * Runs a stage as a sequence of levels. On Start it spawns the player, builds the first level and
 * plays the spawn sound. Leaving a level either advances to the next one behind a transition
 * animation or, after the last level, destroys everything and loads the "Upgrade Tree" scene;
 * FinishStage goes to that scene whatever the level. Each level is a child GameObject whose
 * LevelController is given a configuration and the shared environment.
 */
using Cinemachine;
using Game.Core.Components;
using Game.Level.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Level.Components
{
    public class StageController : MonoBehaviour
    {
        public GameObject playerPrefab;
        public Environment environment;
        public CinemachineVirtualCamera virtualCamera;
        public SceneTransition sceneTransition;

        public List<LevelConfiguration> levels;

        private GameObject _player;

        private LevelController _levelController;
        private StageSoundEffects _sfx;

        private int _levelIndex = 0;

        /// <summary>
        /// True when the current index is the last entry: with three levels, that is index 2.
        /// </summary>
        private bool IsFinalLevel => this._levelIndex + 1 == this.levels.Count;

        public void ExitLevel()
        {
            if (IsFinalLevel)
            {
                this.StartCoroutine(UpgradeTreeCoroutine());
            }
            else
            {
                this.StartCoroutine(NextLevelCoroutine());
            }
        }

        public void FinishStage()
        {
            this.StartCoroutine(UpgradeTreeCoroutine());
        }

        private void Awake()
        {
            this._sfx = this.GetComponent<StageSoundEffects>();
        }

        private void Start()
        {
            this.CreatePlayer();
            this.CreateLevel(this._levelIndex);
            this._sfx.PlaySpawn();
        }

        private IEnumerator NextLevelCoroutine()
        {
            this.sceneTransition.StartTransition();
            // WaitForSeconds runs on scaled time, which is why the pause below comes after this
            // wait and is lifted before the next one.
            yield return new WaitForSeconds(0.4f);

            Game.Core.Game.Pause();

            this.DestroyLevel();
            this.ResetPlayerPosition();
            // Pre-increment, so the new index is used for this build and for later IsFinalLevel
            // checks.
            this.CreateLevel(++this._levelIndex);

            Game.Core.Game.Resume();

            yield return new WaitForSeconds(0.2f);

            this.sceneTransition.FinishTransition();
            this._sfx.PlaySpawn();
        }

        private IEnumerator UpgradeTreeCoroutine()
        {
            this.sceneTransition.StartTransition();
            yield return new WaitForSeconds(0.4f);

            this.DestroyLevel();
            this.DestroyPlayer();
            SceneManager.LoadScene("Upgrade Tree");

        }

        private void CreateLevel(int index)
        {
            // Level names are one-based: index 0 becomes "Level 1".
            GameObject levelGameObject = new GameObject($"Level {index + 1}");
            levelGameObject.transform.parent = this.transform;

            this._levelController = levelGameObject.AddComponent<LevelController>();
            // The modulo wraps indexes past the end of the list: with two configurations, index 2
            // reuses the first.
            LevelConfiguration configuration = this.levels[index % this.levels.Count];
            this._levelController.configuration = configuration;
            this._levelController.environment = this.environment;
        }

        private void DestroyLevel()
        {
            Destroy(this._levelController.gameObject);
        }

        private void CreatePlayer()
        {
            this._player = Instantiate(this.playerPrefab, this.transform);
            this.virtualCamera.Follow = this._player.transform;
        }

        private void ResetPlayerPosition()
        {
            this._player.transform.position = this.transform.position;
        }

        private void DestroyPlayer()
        {
            Destroy(this._player);
        }
    }
}
