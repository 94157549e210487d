namespace NightTools.Timing
{
    /// <summary>
    /// Counts up the amounts it is ticked by until they reach its duration.
    /// </summary>
    public class Timer
    {
        private readonly float _duration;
        private float _elapsed;

        public Timer(float duration)
        {
            this._duration = duration;
        }

        public bool IsComplete
        {
            get { return this._elapsed >= this._duration; }
        }

        public void Tick(float amount)
        {
            this._elapsed += amount;
        }

        public void Finish()
        {
            this._elapsed = this._duration;
        }

        public void Reset()
        {
            this._elapsed = 0f;
        }
    }
}
