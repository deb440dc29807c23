using System;
using System.Xml.Serialization;
using System.Web.Services.Protocols;

using Microsoft.Win32;

using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities.Batteries {
	[Serializable]
	[XmlRoot("TimeEstimate")]
	internal sealed class DischargeTimeEstimate : TimeEstimateBase {
		// Discharge estimates are odd to calculate, because they take a while to settle in before they're accurate.

		protected double SumRemainingSeconds(int startPercent) {
			// Speed of Laptop while using it.
			double timeSeconds = -1;
			// Returns -1 when startPercent is below the soft minimum. Otherwise the -1 start value
			// is added into the sum, so the result is one second short. Percents with no data
			// (negative average) add nothing.
			if (startPercent >= GetSoftMinimumPercent()) {
				for (int i = startPercent; i >= GetSoftMinimumPercent(); i--) {
					double value = GetAverageTime(i);
					if (value >= 0) {
						timeSeconds += value;
					}
				}
			}
			return timeSeconds;
		}
		/// <summary>
		/// Gets the full runtime in seconds
		/// </summary>
		public int GetFullRuntime() {
			// Cached once positive; a runtime of 0 or less is recomputed on every call.
			if (_cachedFullRuntime <= 0) {
				_cachedFullRuntime = (int)SumRemainingSeconds(100);
			}
			return _cachedFullRuntime;
		}
		/// <summary>
		/// Estimated time remaining in seconds.
		/// </summary>
		/// <remarks>
		/// If time remaining is in minutes, use result / 60.
		/// Discharge is used as the power saving indicator, because it seems to correlate the best to acutal runtimes and estimates
		/// </remarks>
		public override int EstimateTimeRemaining() {
			double timeSeconds, position;
			BatteryUpdateStatus status;
			try {
				status = GetCurrentBatteryStatus();
				// The fractional part is kept for the partial-percent term added below.
				position = (double)status.Percent;

				// Warning: Since this DischargeTimeEstimate class attempts to calc the remaining time without an OS estimate
				//          sometimes, it is very inaccurate (jumps to negative numbers or a few seconds to empty).
				//          At this point, this darts the whole remaining time estimate
				timeSeconds = _cachedTimeRemaining;
				// Warning: For some reason the string was getting results like "86.000000000001" which is clearly corrupt values of 86, and truncated most the time.  Casting to an int fixed it.
				if (_lastPosition < 0) {
					// *this bring up warnings from Code Analysis about System.Int32 silently casting to System.Double.  Ignore it, it is OK because the _lastPosition is positive.
					_lastPosition = (int)Math.Truncate(position);
				}

				// Summing and correcting is done once, while the cache is empty or non-positive;
				// later calls reuse the cache.
				if (_cachedTimeRemaining <= 0) {
					if (_lastPosition < GetSoftMinimumPercent()) {
						timeSeconds = 0;
					}
					else {
						timeSeconds = SumRemainingSeconds(_lastPosition);
						if (timeSeconds > 0) {
							// The speed of the laptop varies. Take the variation into account.
							// Guess the speed and correct for the  time.
							// Speed == Time / Amounts.
							// Amount == Time / Speed.
							//
							// Guess the speed for the last 6 percent and compare...
							try {
								// A factor above 1 means draining faster than history, so time
								// shrinks; e.g. 3600 s with factor 1.2 gives 3000 s.
								double guessLaptopSpeed = Math.Abs(GetCorrectionFactor(timeSeconds));
								if (!double.IsNaN(guessLaptopSpeed) && guessLaptopSpeed > 0) {
									timeSeconds /= guessLaptopSpeed;
								}
							}
							catch (ArgumentException) { }
						}
					}
					_cachedTimeRemaining = (int)timeSeconds;
				}

				if (_lastPosition >= GetSoftMinimumPercent() && timeSeconds >= 0) {
					// Add the sleeps etc time that is not counted in the percents.
					// *this bring up warnings from Code Analysis about System.Int32 silently casting to System.Double.  Ignore it, it is OK because the _lastPosition is positive.
					double postSeconds = position - Math.Truncate(position);
					// Example: position 42.5 and average 60 s for 42 adds 30 s.
					timeSeconds += GetAverageTime((int)Math.Truncate(position)) * postSeconds;
				}

				// The -1 sentinel is kept to mean unknown; everything else is made positive and
				// rounded.
				return timeSeconds == -1 ? -1 : Convert.ToInt32(Math.Abs(timeSeconds));
			}
			catch (Exception ex) {
				DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
				return -1;
			}
		}

		protected double GetCorrectionFactor(double timeSeconds) {
			// At 15% or below the history window is too short, so no correction is made.
			if (_lastPosition <= 15) {
				// Onye go down 15 percent, then try a guess...
				return 1;
			}
			TimeSpan ts = TimeSpan.FromSeconds(timeSeconds);

			int i;
			double multiplier;

			double totals = 0;
			double totalCounts = 0;

			// Walk up the values by 6, to speed up the charge guess.

			if (_lastPosition > 93) {
				i = 100;
			}
			else {
				i = _lastPosition + 6;
			}

			// Walks down from about six percents above the start percent, stopping two above it
			// and above the soft minimum.
			for (; i > (_lastPosition + 2) && i > GetSoftMinimumPercent() && i > 0; i--) {
				// Only add in positive values.
				if (this._percents[i] != null && this._percents[i].LastTimeChange != null) {
					// At i = 100 this reads index 101, which throws unless that slot exists; the
					// caller catches only ArgumentException.
					if ((i) + 1 <= 100 && this._percents[i + 1].LastTimeChange != null
						 && this._percents[i + 1].LastTimeChange.Value.ToString() == this._percents[i].LastTimeChange.Value.ToString()) {
						// All the charges end up at zero or full for a while, do not count these
						// charge holds.
						continue;
					}
					TimeSpan remainTimeSpan = TimeSpan.FromSeconds(SumRemainingSeconds(i)) - ts;
					// The ratio is remaining time predicted from percent i past the current
					// estimate, against real time since percent i last changed. Ratios of 3 or
					// more are dropped as outliers.
					multiplier = remainTimeSpan.TotalSeconds / DateTime.Now.Subtract(this._percents[i].LastTimeChange.Value).TotalSeconds;

					if (multiplier < 3) {
						totals += multiplier;
						totalCounts++;
					}

					DebugLog.Log(DebugLog.LogLevel.Info, "Start({0}), Current ({1}) Disch({4}) -> Time({2}) Prob({3})",
						 _lastPosition,
						 i,
						 DateTime.Now.Subtract(this._percents[i].LastTimeChange.Value).ToString(),
						 remainTimeSpan.ToString(),
						 multiplier.ToString(NumberFormats.NumberAsLongInt));
				}
			}
			// More than three samples are needed to trust the average; otherwise the factor is 1,
			// meaning no correction.
			multiplier = totalCounts > 3 ? totals / totalCounts : 1;
			DebugLog.Log(DebugLog.LogLevel.Info, "Discharge({0}) -> Multiplier ({1})", _lastPosition, multiplier);
			return multiplier;
		}
	}
}
