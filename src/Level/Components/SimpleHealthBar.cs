/*
 * Draws a health bar from two sprites whose widths grow linearly with health points, so a larger
 * maximum makes a longer bar. The fill eases toward the current value each frame.
 */
using UnityEngine;

namespace Game.Level.Components
{
  public class SimpleHealthBar : BaseHealthBar
  {
    public float minSize = 0.1f;
    public float pointSize = 0.1f;
    public float smoothTime = 0.2f;

    public SpriteRenderer backgroundSprite;
    public SpriteRenderer fillSprite;

    private int _maxValue;
    private float _shownValue;
    private float _targetValue;
    private float _velocity;

    public void Update()
    {
      _shownValue = Mathf.SmoothDamp(
        current: _shownValue,
        target: _targetValue,
        currentVelocity: ref _velocity,
        smoothTime: smoothTime
      );

      SetShownValue(_shownValue);
    }

    public override void SetSize(int current, int max)
    {
      // The target is kept in raw points rather than as a ratio, because widths are computed per
      // point.
      _targetValue = current;

      // The first call, made while no max is stored yet, jumps straight to the value instead of
      // animating up from zero.
      if (_maxValue == 0)
      {
        _shownValue = current;
        SetShownValue(_shownValue);
      }

      // The background is resized only when the max changes.
      if (max != _maxValue)
      {
        _maxValue = max;
        SetMaxValue(max);
      }
    }

    private void SetMaxValue(int max)
    {
      // Example: a max of 100 with pointSize 0.1 and minSize 0.1 gives a width of 10.1.
      backgroundSprite.size = new Vector2(max * pointSize + minSize,
                                          backgroundSprite.size.y);

      // Both sprites are placed at minus half the background width along x, so they shift together
      // whenever the max changes.
      var position = new Vector3(x: backgroundSprite.size.x * -0.5f,
                                 y: 0,
                                 z: 0);

      backgroundSprite.transform.localPosition = position;
      fillSprite.transform.localPosition = position;
    }

    private void SetShownValue(float value)
    {
      fillSprite.size = new Vector2(value * pointSize + minSize,
                                    fillSprite.size.y);
    }
  }
}
