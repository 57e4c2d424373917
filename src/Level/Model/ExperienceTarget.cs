namespace Game.Level.Model
{
    /// <summary>
    /// Level k to k + 1 takes baseValue + k * addValue points; the thresholds are their running sums.
    /// With 10 and 5 they are 10, 25, 45 and so on.
    /// </summary>
    public class ExperienceTarget
    {
        private readonly float _baseValue;
        private readonly float _addValue;

        public ExperienceTarget(float baseValue, float addValue)
        {
            this._baseValue = baseValue;
            this._addValue = addValue;
        }

        /// <summary>
        /// The number of thresholds at or below value.
        /// </summary>
        public int GetLevel(float value)
        {
            int level = 0;
            while (this.GetThreshold(level + 1) <= value) level++;
            return level;
        }

        public float GetPreviousTarget(float value)
        {
            return this.GetThreshold(this.GetLevel(value));
        }

        public float GetNextTarget(float value)
        {
            return this.GetThreshold(this.GetLevel(value) + 1);
        }

        private float GetThreshold(int level)
        {
            return level * this._baseValue + level * (level - 1) / 2f * this._addValue;
        }
    }
}
