namespace BatteryBar.Utilities
{
    /// <summary>
    /// Class to create a weighted moving average based on either a given weight or the number of samples
    /// </summary>
    internal class WeightedMovingAverageInt
    {
        /// <summary>
        /// Integer front end; every sample is converted to float, and the averaging happens in the
        /// float calculator.
        /// </summary>
        private WeightedMovingAverageFloat _wmaFloat;

        /// <summary>
        /// Initializes the calculator based given a correct period
        /// </summary>
        /// <param name="period">The weighting period to use</param>
        public WeightedMovingAverageInt(int period)
        {
            _wmaFloat = new WeightedMovingAverageFloat(period);
        }

        /// <summary>
        /// Adds the new sample to the calculator and calculates a new average
        /// </summary>
        /// <param name="sample">An new sample to add to the calculator</param>
        public void Add(int sample)
        {
            _wmaFloat.Add(sample);
        }

        /// <summary>
        /// Adds the new sample to the calculator and calculates a new average
        /// </summary>
        /// <param name="sample">An new sample to add to the calculator</param>
        /// <param name="weight">Weight to calculate with or set to -1 to use number of samples</param>
        public void Add(int sample, float weight)
        {
            _wmaFloat.Add(sample, weight);
        }

        /// <summary>
        /// Clears the current calculator samples and puts it in a fresh state
        /// </summary>
        public void ClearSamples()
        {
            _wmaFloat.ClearSamples();
        }

        /// <summary>
        /// Gets the current number of samples in the calculator
        /// </summary>
        public int CountSamples()
        {
            return _wmaFloat.CountSamples();
        }

        /// <summary>
        /// Gets the current average
        /// </summary>
        /// <returns>The current average</returns>
        public int GetCurrentAverageInt()
        {
            // The cast truncates toward zero, so 4.9 becomes 4 and -4.9 becomes -4.
            return (int)_wmaFloat.GetCurrentAverageFloat();
        }

        /// <summary>
        /// Gets the current average
        /// </summary>
        /// <returns>The current average</returns>
        public int? GetCurrentAverageNullable()
        {
            float? val = _wmaFloat.GetCurrentAverageNullable();
            // Keeps null when there is no data instead of turning it into 0.
            return val == null ? (int?)null : ((int)val);
        }

        /// <summary>
        /// Gets the current sample size
        /// </summary>
        /// <returns>The current sample size</returns>
        public int GetCurrentSampleSize()
        {
            return _wmaFloat.GetCurrentSampleSize();
        }

        /// <summary>
        /// Loads averages information into the average calculator
        /// </summary>
        /// <param name="averageSample">The current average from the calculator</param>
        /// <param name="numberSamples">The current number of samples the calculator has</param>
        public void LoadData(int averageSample, int numberSamples)
        {
            // A loaded integer average loses any fraction the float average had before it was
            // saved.
            _wmaFloat.LoadData(averageSample, numberSamples);
        }
    }
}
