using Game.Level.Model;
using NaughtyAttributes;
using UnityEngine;

namespace Game.Level.Components
{
  /// <summary>
  ///   This component describes an object that has a life value.
  ///   Whenever any integer value is increment or decremented
  ///   the health bar is updated.
  ///   <br />
  ///   Updating the health bar is the only action that this component
  ///   does.
  /// </summary>
  public class Health : MonoBehaviour
  {
    public int maxValue = 100;
    public BaseHealthBar healthBar;

    private int _currentValue;

    /// <summary>
    ///   Returns true if this health has an integer value greater than 0.
    /// </summary>
    public bool IsAlive => _currentValue > 0;

    /// <summary>
    ///   Returns true if the current value of this health equals its max value.
    /// </summary>
    public bool IsFull => _currentValue == maxValue;
    
    /// <summary>
    ///   Initializes the current value, as it requires the max value present
    ///   in instance variables.
    /// </summary>
    public void Awake()
    {
      _currentValue = maxValue;
    }

    /// <summary>
    ///   Shows the initial value on the health bar, if one is set.
    /// </summary>
    public void Start()
    {
      UpdateHealthBar();
    }
    
    /// <summary>
    /// Current moves by the same delta as max, so missing health is kept: 80/100 set to 120 becomes
    /// 100/120. Current is not clamped here, so 30/100 set to 50 gives -20/50.
    /// </summary>
    public void SetMaxValue(int value)
    {
      var delta = value - maxValue;
      
      _currentValue += delta;
      maxValue += delta;

      UpdateHealthBar();
    }

    /// <summary>
    ///   Increment or Decrements the <em>current value</em>.
    ///   Use positive numbers to add up and negative numbers to subtract.
    /// </summary>
    /// <param name="delta">The value to add or subtract</param>
    public void UpdateCurrentValue(int delta)
    {
      // Current always stays within 0..maxValue, so overhealing stops at full and overkill stops
      // at zero.
      _currentValue = Mathf.Clamp(
        value: _currentValue + delta,
        min: 0,
        max: maxValue);

      UpdateHealthBar();
    }

    /// <summary>
    ///   Adds up to the current value.
    /// </summary>
    public void Increment(int n)
    {
      UpdateCurrentValue(n);
    }

    /// <summary>
    ///   Subtracts from the current value.
    /// </summary>
    public void Decrement(int n)
    {
      UpdateCurrentValue(-n);
    }

    private void UpdateHealthBar()
    {
      // The health bar is optional; without one, only the value changes.
      if (healthBar == null) return;

      healthBar.SetSize(_currentValue, maxValue);
    }
  }
}
