using System;
using System.Xml.Serialization;
using System.Web.Services.Protocols;

using Microsoft.Win32;

namespace BatteryBar.Utilities.Batteries {
	/// <summary>
	/// Per-percent discharge timing: a tally of recent durations plus the time this percent was
	/// entered.
	/// </summary>
	public class PercentTime {
		WeightedMovingAverageInt _averages;
		DateTime? _lastTimeChange;
		int _lastValueAdded;
		public PercentTime() {
			// Keeps at most 10 samples, going by the constructor argument.
			_averages = new WeightedMovingAverageInt(10);
			_lastTimeChange = null;
		}
		/// <summary>
		/// AverageTime is calculated for each percent, and is a measure of how long this percent has been taken to discharge.
		/// </summary>
		public int AverageTime {
			get { return this._averages.GetCurrentAverageInt(); }
		}
		public int LastValueAdded {
			get { return this._lastValueAdded; }
			set { this._lastValueAdded = value; }
		}
		public int Count {
			get { return this._averages.CountSamples(); }
		}
		public DateTime? LastTimeChange {
			get { return this._lastTimeChange; }
			set { this._lastTimeChange = value; }
		}

		public void PercentChanged(DateTime? lastTimeChanged) {

			// LastTimeChanged coming in is usually from value stored in the serialized data.
			if (lastTimeChanged.HasValue) {
				TimeSpan ts = DateTime.Now.Subtract(lastTimeChanged.Value);

				this.AddInValue(ts.TotalSeconds);
			}
			// Set the last change to now, ready to acc the time it stays here.
			this._lastTimeChange = DateTime.Now;
		}
		public void PercentChanged(double? seconds) {
			if (seconds.HasValue) {
				AddInValue(seconds.Value);
			}
			this._lastTimeChange = DateTime.Now;
		}
		public void LoadData(int Average, int Count) {
			// Only load in values that are valid...
			// If the machine was left running for too long it slowed right down.
			// This then starts correcting the huge number the machine was running
			// at.
			if ((Average >= 15 && Average <= 1200) || Average == 0) {
				this._averages.LoadData(Average, Count);
				this._lastValueAdded = Average;
			}
		}
		/// <summary>
		/// Adds a value to the currently data collected by the laptop 
		/// for this percent of battery.
		/// </summary>
		void AddInValue(double seconds) {
			// Only load in values that are valid...
			// If the machine was left running for too long it slowed right down.
			// This then starts correcting the huge number the machine was running
			// at.
			if ((seconds >= 15 && seconds <= 20 * 60) || seconds == 0) {
				DebugLog.Log(DebugLog.LogLevel.Debug, "Added Time for : " + seconds);
				this._averages.Add((int)seconds);
				this._lastValueAdded = (int)seconds;
			}
		}
	}
}
