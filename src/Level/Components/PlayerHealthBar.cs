/*
 * Draws the player's health as a fraction of the maximum and eases the bar width toward the newest
 * ratio each frame.
 */
using UnityEngine;

namespace Game.Level.Components
{
  public class PlayerHealthBar : BaseHealthBar
  {
    public float smoothTime = 0.2f;
    public RectTransform healthImage;

    /// <summary>
    /// Both values start at 1, so the bar begins full.
    /// </summary>
    private float _shownValue = 1;
    private float _targetValue = 1;
    private float _velocity;

    private void Update()
    {
      _shownValue = Mathf.SmoothDamp(
        current: _shownValue,
        target: _targetValue,
        currentVelocity: ref _velocity,
        smoothTime: smoothTime
      );

      healthImage.anchorMax = new Vector2(_shownValue, 0.5f);
    }

    public override void SetSize(int current, int max)
    {
      // The float cast avoids integer division; for example, 50 of 140 gives about 0.36.
      _targetValue = (float)current / max;
    }
  }
}
