using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(Health))]
  public class EnemyDeath : MonoBehaviour
  {
    public int experience;

    private Health _health;
    private bool _dead;

    private void Awake()
    {
      _health = GetComponent<Health>();
    }

    private void Update()
    {
      // _dead makes the reward run once, even though health stays at zero until the object leaves.
      if (_health.IsAlive || _dead) return;

      GiveExperience();
      Destroy(gameObject);
      _dead = true;
    }

    private void GiveExperience()
    {
      var player = GameObject.FindWithTag("Player");
      if (player != null) player.GetComponent<PlayerExperience>().Add(experience);
    }
  }
}
