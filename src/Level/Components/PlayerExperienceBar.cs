/*
 * Animates the experience bar toward the latest total each frame. It fills the bar by the progress
 * between the previous and next level thresholds and shows the level reached by the animated
 * value.
 */
using Game.Level.Model;
using TMPro;
using UnityEngine;

namespace Game.Level.Components
{
  public class PlayerExperienceBar : MonoBehaviour
  {
    public float smoothTime = 0.2f;
    public RectTransform experienceImage;
    public TextMeshProUGUI levelLabel;

    /// <summary>
    /// Must be set through SetTarget before the first Update, because both per-frame methods read
    /// it.
    /// </summary>
    private ExperienceTarget _target;

    private float _shownValue;
    private float _targetValue;
    private float _velocity;

    // Update is called once per frame
    private void Update()
    {
      ResizeExperience();
      UpdateLevelText();
    }

    private void ResizeExperience()
    {
      _shownValue = Mathf.SmoothDamp(
        current: _shownValue,
        target: _targetValue,
        currentVelocity: ref _velocity,
        smoothTime: smoothTime
      );

      var next = _target.GetNextTarget(_shownValue);
      var previous = _target.GetPreviousTarget(_shownValue);

      // Example: with a previous threshold of 100, a next threshold of 200 and a shown value of
      // 150, the ratio is 0.5 and the bar is half full.
      var ratio = (_shownValue - previous) / (next - previous);

      experienceImage.anchorMax = new Vector2(ratio, 0.5f);
    }

    private void UpdateLevelText()
    {
      // The label shows one more than GetLevel, so a GetLevel result of 0 displays as 1.
      var level = _target.GetLevel(_shownValue) + 1;
      levelLabel.text = level.ToString();
    }

    public void SetTarget(ExperienceTarget target)
    {
      _target = target;
    }

    public void SetValue(float value)
    {
      _targetValue = value;
    }
  }
}
