#region

using System;
using System.Xml.Serialization;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Win32;

#endregion

namespace BatteryBar.Utilities.Batteries {
    /// <summary>
    ///     The time estimate for recharging
    /// </summary>
    [Serializable]
    [XmlRoot("TimeEstimate")]
    internal sealed class RechargeTimeEstimate : TimeEstimateBase {
        /// <summary>
        ///     Returns the total amount of time necessary to recharge from a certain percentage to 100
        /// </summary>
        /// <param name="floorPercentage">The current percentage to check</param>
        protected double SumAverageTimesAfter(int floorPercentage) {
            // Sums the average seconds of every percent above floorPercentage up to 100; the floor
            // percent itself is excluded. A negative floor is clamped so the loop starts at 1.
            double totalSecondsRemaining = 0;

            if (floorPercentage < 0)
                floorPercentage = 0;

            for (int i = floorPercentage + 1; i < _percents.Length; i++) {
                totalSecondsRemaining += GetAverageTime(i);
            }

            return totalSecondsRemaining;
        }

        /// <summary>
        ///     Returns an estimation of how long it will take to recharge fully (in seconds) if this battery is currently charging
        /// </summary>
        /// <returns>The full recharge time</returns>
        public override int EstimateTimeRemaining() {
            try {
                //Get Charging Information
                BatteryUpdateStatus status = GetCurrentBatteryStatus();

                double percentCharge = status.Percent;
                double totalSecondsRemaining = _cachedTimeRemaining;

                // -1 means no position has been recorded since construction or reset, so the
                // current whole percent is used as the starting point.
                if (_lastPosition < 0)
                    _lastPosition = (int) Math.Truncate(percentCharge);

                // Zero means no cached value; UpdateEstimate clears the cache whenever the
                // position changes, so the sum and scale are recomputed once per percent.
                if (_cachedTimeRemaining == 0)
                {
                    totalSecondsRemaining = SumAverageTimesAfter(_lastPosition);

                    try {
                        // The scale factor is the observed ratio of predicted to actual charge
                        // time. Dividing by it adjusts the historical sum, e.g. 3600 s with a
                        // factor of 1.2 gives 3000 s.
                        double threshholdAbs = Math.Abs(ComputeScaleFactor(totalSecondsRemaining));
                        if (threshholdAbs > 0)
                            totalSecondsRemaining = totalSecondsRemaining / threshholdAbs;
                        _cachedTimeRemaining = (int) Math.Abs(totalSecondsRemaining);
                    }
                    catch (ArgumentException) {}
                }

                //Take how much charged the battery is above the current whole number
                var percentAdjustment = percentCharge - Math.Truncate(percentCharge);

                //Subtract the percent that we're currently in to make sure that we have gone fully through this percent, so that any updates to it do not affect the batterybar's estimation
                double totalRechargeTime = totalSecondsRemaining - GetAverageTime((int) Math.Truncate(percentCharge)) * percentAdjustment;
                // The fraction already charged within the current percent is taken off its
                // average, e.g. 47.4% with a 60 s average removes 24 s.
                double timeRemaining = totalRechargeTime;

                if (percentCharge != 100) {
                    DebugLog.Log(DebugLog.LogLevel.Info, string.Format(ResourceStrings.DebugRemainingChargePercentText, percentCharge, timeRemaining / 60));
                }

                // Callers treat -1 as "unknown"; TimeToString shows it that way, so a failure
                // never yields a negative time.
                return Convert.ToInt32(Math.Abs(timeRemaining));
            }
            catch (Exception ex) {
                DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
                return - 1;
            }
        }

        /// <summary>
        /// Compares, for up to six earlier percents, the time predicted to go from that percent to
        /// the current one with the wall-clock time it actually took. Returns their mean ratio, or
        /// 1 when there are too few samples.
        /// </summary>
        protected double ComputeScaleFactor(double cachedTimeRemaining) {
            Double totalSeconds = TimeSpan.FromSeconds(cachedTimeRemaining)
                                                .TotalSeconds;

            Double threshhold = 0;
            Int32 counter = 0;

            //Max 6 Back 1 forward
            for (var i = (_lastPosition >= 7 ? _lastPosition - 6 : 1); i < (_lastPosition - 1) && i < _percents.Length; i++) {
                // The previous percent must have a different change time. Two equal stamps would
                // make a zero-length interval and a meaningless ratio.
                if (_percents[i] != null && _percents[i].LastTimeChange != null && _percents[i - 1].LastTimeChange != _percents[i].LastTimeChange) {
                    var seconds               = TimeSpan.FromSeconds(SumAverageTimesAfter(i));
                    // Predicted time from percent i to now is the sum from i to full minus the sum
                    // from the current position to full.
                    var predictedFullRuntime  = seconds.Subtract(TimeSpan.FromSeconds(totalSeconds));

                    var actualFullRuntime     = DateTime.Now.Subtract(_percents[i].LastTimeChange.Value);

                    var currentThreshhold = predictedFullRuntime.TotalSeconds / actualFullRuntime.TotalSeconds;

                    // Ratios of 3 or more are treated as outliers and left out of the average.
                    if (currentThreshhold < 3) {
                        threshhold += currentThreshhold;
                        counter++;
                    }

                    DebugLog.Log(DebugLog.LogLevel.Info, string.Format(ResourceStrings.DebugRechargeThreshold, _lastPosition, i, actualFullRuntime.ToString(), predictedFullRuntime.ToString(), currentThreshhold.ToString("0.000")));
                }
            }

            // At least four usable ratios are required; otherwise 1 is returned, which leaves the
            // estimate unscaled.
            threshhold = (counter > 3 ? threshhold / counter : 1);

            DebugLog.Log(DebugLog.LogLevel.Info, string.Format(ResourceStrings.DebugRechargeThresholdTotal, _lastPosition, threshhold));

            return threshhold;
        }
    }
}
