using System;

namespace BatteryBar.Utilities
{
    /// <summary>
    /// Class to create a weighted moving average based on either a given weight or the number of samples
    /// </summary>
    internal class WeightedMovingAverageFloat
    {
        /// <summary>
        /// Null until the first sample or LoadData, which lets callers tell "no data" apart from an
        /// average of zero.
        /// </summary>
        private float? _average;
        private int _periodSet;
        private int _periodCurrent;

        /// <summary>
        /// Initializes the calculator based given a correct period
        /// </summary>
        /// <param name="period">The weighting period to use</param>
        public WeightedMovingAverageFloat(int period)
        {
            _periodSet = period;
            _periodCurrent = 0;
            _average = null;
        }

        /// <summary>
        /// Adds the new sample to the calculator and calculates a new average
        /// </summary>
        /// <param name="sample">An new sample to add to the calculator</param>
        public void Add(float sample)
        {
            Add(sample, -1);
        }

        /// <summary>
        /// Adds the new sample to the calculator and calculates a new average
        /// </summary>
        /// <param name="sample">An new sample to add to the calculator</param>
        /// <param name="weight">Weight to calculate with or set to -1 to use number of samples</param>
        public void Add(float sample, float weight)
        {
            // Verify that the passed weight is correct
            if (weight.CompareTo(0) <= 0 || weight.CompareTo(1) >= 0)
                weight = -1;

            // Check if this is the first average to be calculated
            if (_average == null)
                _average = sample;

            // Check if we are using an initialized period or using an uninitialized one
            // For example, if we are using a period of 5 and we only have three samples, the weight/period is 1 / 3, instead of 1 / 5
            if (_periodCurrent < _periodSet)
                _periodCurrent++;

            // With no valid weight the factor is 2 / (n + 1), where n is capped at the period.
            // With period 5 the first sample gets 1 (the average is the sample), the second 2/3
            // and the third 0.5; from the fifth sample on it stays at 1/3.
            if (weight.CompareTo(-1) == 0)
                _average = CalculateWMA(sample, _average.Value, 2 / (_periodCurrent + 1.0f));
            else
                _average = CalculateWMA(sample, _average.Value, weight);
        }

        /// <summary>
        /// Clears the current calculator samples and puts it in a fresh state
        /// </summary>
        public void ClearSamples()
        {
            // The period is kept, so a cleared calculator goes through the same warm-up as a new
            // one.
            _average = null;
            _periodCurrent = 0;
        }

        /// <summary>
        /// Gets the current number of samples in the calculator
        /// </summary>
        public int CountSamples()
        {
            return _periodCurrent;
        }

        /// <summary>
        /// Gets the current average
        /// </summary>
        /// <returns>The current average</returns>
        public float GetCurrentAverageFloat()
        {
            // Returns 0 when there is no data; use GetCurrentAverageNullable to tell that case
            // apart from a real zero.
            if (_average == null)
                return 0.0f;
            else
                return _average.Value;
        }

        /// <summary>
        /// Gets the current average
        /// </summary>
        /// <returns>The current average</returns>
        public float? GetCurrentAverageNullable()
        {
            return _average;
        }

        /// <summary>
        /// Gets the current sample size
        /// </summary>
        /// <returns>The current sample size</returns>
        public int GetCurrentSampleSize()
        {
            return _periodSet;
        }

        /// <summary>
        /// Loads averages information into the average calculator
        /// </summary>
        /// <param name="averageSample">The current average from the calculator</param>
        /// <param name="numberSamples">The current number of samples the calculator has</param>
        public void LoadData(float averageSample, int numberSamples)
        {
            _average = averageSample;
            // The sample count is not capped here, so a count above the period stays until
            // ClearSamples.
            _periodCurrent = numberSamples;
        }

        /// <summary>
        /// Calculates the weighted moving average as dictated by the number of samples loaded
        /// </summary>
        /// <param name="value">The current sample value</param>
        /// <param name="avg">The current WMA value/next sample</param>
        /// <returns>The new WMA</returns>
        private float CalculateWMA(float value, float avg)
        {
            return CalculateWMA(value, avg, 2 / (_periodCurrent + 1.0f));
        }

        /// <summary>
        /// Calculates the weighted moving average as dictated by the specified weight
        /// </summary>
        /// <param name="value">The current sample value</param>
        /// <param name="avg">The current average/next sample</param>
        /// <param name="weight">The weight to use in calculations</param>
        /// <returns>The new WMA</returns>
        private float CalculateWMA(float value, float avg, float weight)
        {
            // For example, weight 0.5, sample 10 and average 20 give 5 + 10 = 15.
            float currentWeightValue = weight * value;
            float currentWeightAverage = (1f - weight) * avg;
            return currentWeightValue + currentWeightAverage;
        }
    }
}
