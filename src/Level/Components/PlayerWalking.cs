/*
 * Moves the player from the Horizontal and Vertical input axes at a speed raised by the
 * WalkingSpeed upgrade, and holds still while the game is paused. The Speed animator parameter and
 * the walking sound follow the body's actual velocity.
 */
using Game.Upgrades.Model;
using UnityEngine;

namespace Game.Level.Components
{
  [RequireComponent(typeof(PlayerSoundEffects))]
  [RequireComponent(typeof(Animator))]
  public class PlayerWalking : Walking
  {
    public float speed;
    public float multiplier = 1.2f;

    private PlayerUpgrades _upgrades;
    private PlayerSoundEffects _sfx;
    private Animator _animator;

    protected override void Awake()
    {
      base.Awake();
      _upgrades = GetComponent<PlayerUpgrades>();
      _sfx = GetComponent<PlayerSoundEffects>();
      _animator = GetComponent<Animator>();
    }

    protected override void Update()
    {
      base.Update();

      // Reads the body's real velocity rather than the input, and the 0.05 threshold keeps tiny
      // drift from counting as walking.
      var mag = Body.velocity.magnitude;

      _animator.SetFloat("Speed", mag);
      _sfx.SetWalking(mag > 0.05f);
    }

    protected override Vector2 GetVelocity()
    {
      if (Core.Game.Paused) return Vector2.zero;

      var x = Input.GetAxis("Horizontal");
      var y = Input.GetAxis("Vertical");

      var direction = new Vector2(x, y);
      // Clamping stops diagonal input from being faster than straight input; (1, 1) becomes about
      // (0.71, 0.71).
      direction = Vector2.ClampMagnitude(direction, 1);

      return direction * GetWalkingSpeed();
    }

    private float GetWalkingSpeed()
    {
      // Without a PlayerUpgrades component, the base speed is used.
      if (_upgrades == null) return speed;

      var level = _upgrades.GetUpgradeLevel(UpgradeType.WalkingSpeed);
      // Example: a multiplier of 1.2 at level 2 gives 1.44 times the base speed.
      return (float) (speed * System.Math.Pow(multiplier, level));
    }
  }
}
