/*
 * Extends Battery with a second, accepted copy of the status and with learned recharge and
 * discharge time estimates. Each device reading reaches OnStatusUpdated. When the reading differs
 * from the accepted one, the accepted status moves to the previous slot and the reading replaces
 * it. UpdateRateEstimate may then amend it, and subscribers are told. LoadEstimates, SaveEstimates
 * and Dispose move the estimates to and from TimeEstimateStore, keyed by UniqueID.
 */
using System;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Win32;

internal sealed class BatteryMonitor : Battery, IBattery, IProfiledBattery, IDisposable
{
	/// <summary>
	/// Starts with an empty handler so that raising the event needs no null check when nobody is
	/// registered.
	/// </summary>
	private event EventHandler<BatteryStatusEventArgs> BatteryStatusUpdated = (sender, e) => { };
	protected RechargeTimeEstimate rechargeEstimate = new RechargeTimeEstimate();
	protected DischargeTimeEstimate dischargeEstimate = new DischargeTimeEstimate();
	/// <summary>
	/// These are paired five-slot windows of elapsed hours and capacity change, filled together one
	/// sample at a time, and they feed the measured rate.
	/// </summary>
	private CircularBuffer<double> dischargeTempHours = new CircularBuffer<double>(5);
	private CircularBuffer<double> dischargeTempCapacity = new CircularBuffer<double>(5);

	public BatteryMonitor()
		: base() { }
	public BatteryMonitor(string Instance)
		: base(Instance) { }

	public void RegisterForBatteryStatus(EventHandler<BatteryStatusEventArgs> handler) { BatteryStatusUpdated += handler; }
	public void UnregisterForBatteryStatus(EventHandler<BatteryStatusEventArgs> handler) { BatteryStatusUpdated -= handler; }

	/// <summary>
	/// Hides the base Status: the base keeps the raw last reading, while this field keeps the
	/// accepted one, which UpdateRateEstimate may amend.
	/// </summary>
	private BatteryUpdateStatus _status;
	public new BatteryUpdateStatus Status { get { return _status; } }
	public void SetCurrentStatus(BatteryUpdateStatus NewStatus) { _status = NewStatus; }

	private BatteryUpdateStatus _previousStatus;
	public BatteryUpdateStatus GetPreviousStatus() { return _previousStatus; }
	public void SetPreviousStatus(BatteryUpdateStatus value) { _previousStatus = value; }

	public TimeEstimate GetRechargeProfile() { return this.rechargeEstimate; }
	public TimeEstimate GetDischargeProfile() { return this.dischargeEstimate; }

	public int GetRawSecondsRemaining() { return this.Status.RawSecondsRemaining; }
	public int GetDischargeSecondsRemaining() { return dischargeEstimate.EstimateTimeRemaining(); }
	public int GetSecondsRemaining() { return this.Status.RawSecondsRemaining; }
	public int GetRechargeSecondsRemaining() { return rechargeEstimate.EstimateTimeRemaining(); }
	/// <summary>
	/// Prefers the learned full runtime; otherwise it divides full capacity by rate as hours. For
	/// example, 50000 / -10000 is 5 hours, or 18000 seconds after Math.Abs. A zero rate gives 0,
	/// and a result past the int range throws OverflowException.
	/// </summary>
	public int GetEstimatedSecondsRemaining()
	{
		int result = dischargeEstimate.GetFullRuntime();
		if (result > 0)
			return result;
		else
		{
			if (Status.Rate != 0)
				return checked((int)Math.Abs(((double)Status.FullCapacity / Status.Rate * 3600.0)));
			else
				return 0;
		}
	}

	public ItemIdentity GetScheme() { return dischargeEstimate.GetScheme(); }

	protected override void OnStatusUpdated()
	{
		DebugLog.LogMethod();
		base.OnStatusUpdated();

		// An unchanged reading neither shifts the previous status nor raises the event; the old
		// accepted status must reach the previous slot first because UpdateRateEstimate reads
		// both.
		if (!base.Status.Equals(this.Status))
		{
			SetPreviousStatus(this.Status);
			SetCurrentStatus(base.Status);
			UpdateRateEstimate();
			DebugLog.Log(DebugLog.LogLevel.Info, "( Battery has updated )");
			this.BatteryStatusUpdated(this, new BatteryStatusEventArgs(this.Status));
		}
	}

	#region battery stuff

	protected void UpdateRateEstimate()
	{
		DebugLog.LogMethod();
		// make sure at the minimum that battery information was updated
		if (this.GetPreviousStatus().Capacity != this.Status.Capacity && this.GetPreviousStatus().Capacity > 0
			&& this.Status.Capacity > 0 && (this.Status.Rate == 0 || Setting.ForceChargeRateEstimation))
		{
			// Samples count only while the power state stays the same; a change empties both
			// windows so that charging and discharging slopes never mix.
			if (this.GetPreviousStatus().SimplePowerState == this.Status.SimplePowerState)
			{
				double CapacityChange = (double)this.Status.Capacity - this.GetPreviousStatus().Capacity;
				if (CapacityChange != 0)
				{
					TimeSpan elapsed = this.Status.Timestamp.Subtract(this.GetPreviousStatus().Timestamp);

					// Only positive spans are stored, so the sum of hours used as a divisor stays
					// above zero.
					if (elapsed.TotalHours > 0)
					{
						this.dischargeTempHours.Add(elapsed.TotalHours);
						this.dischargeTempCapacity.Add(CapacityChange);

						// The rate is computed once the window is full and on each sample after
						// that. For example, five samples of -200 over 0.02 h each give -1000 /
						// 0.1 = -10000, truncated to int under checked.
						if (dischargeTempHours.Count == dischargeTempHours.Capacity)
						{
							int Rate = checked((int)(System.Linq.Enumerable.Sum(this.dischargeTempCapacity) / System.Linq.Enumerable.Sum(this.dischargeTempHours)));
							DebugLog.Log(DebugLog.LogLevel.Info, "Calculating Estimated Discharge Rate: {0} W / {1} H", System.Linq.Enumerable.Sum(this.dischargeTempCapacity), System.Linq.Enumerable.Sum(this.dischargeTempHours));
							DebugLog.Log(DebugLog.LogLevel.Info, "Updated Battery Rate From: {0} to {1}", this.Status.Rate, Rate);

							// The status is copied, amended and stored back with IsRateEstimated
							// set, which marks the rate as measured here rather than reported.
							BatteryUpdateStatus updated = this.Status;
							updated.Rate = Rate;
							updated.IsRateEstimated = true;

							SetCurrentStatus(updated);
						}
					}
				}
			}
			else
			{
				DebugLog.Log(DebugLog.LogLevel.Info, "Battery powerstate changed, clearing Discharge Queues");
				this.dischargeTempHours.Clear();
				this.dischargeTempCapacity.Clear();
			}
		}

		DebugLog.Log(DebugLog.LogLevel.Debug, "Battery PSS: {0}", this.Status.SimplePowerState);
		// This runs on every accepted change, not only after a measured rate: the estimate for the
		// current state advances and its remaining time goes into the accepted status.
		if (this.Status.SimplePowerState == BatteryStatusPowerState.Discharging)
		{
			dischargeEstimate.UpdateEstimate();

			BatteryUpdateStatus tmp = this.Status;
			tmp.EstimatedSecondsRemaining = dischargeEstimate.EstimateTimeRemaining();
			SetCurrentStatus(tmp);
		}
		else if (this.Status.SimplePowerState == BatteryStatusPowerState.Charging)
		{
			rechargeEstimate.UpdateEstimate();

			BatteryUpdateStatus tmp = this.Status;
			tmp.EstimatedSecondsRemaining = rechargeEstimate.EstimateTimeRemaining();
			SetCurrentStatus(tmp);
		}
	}
	#endregion

	/// <summary>
	/// Resets both learned estimates and empties the previous slot so that it no longer holds a
	/// pre-reset reading.
	/// </summary>
	public void ResetEstimates()
	{
		DebugLog.LogMethod();

		this.dischargeEstimate.ResetEstimates();
		this.rechargeEstimate.ResetEstimates();

		SetPreviousStatus(new BatteryUpdateStatus());
	}

	public void HandlePowerStateChange()
	{
		DebugLog.LogMethod();

		BatteryStatusPowerState _OldPowerState = GetPreviousStatus().SimplePowerState;
		if (_OldPowerState != this.Status.SimplePowerState)
		{
			// Online to discharging closes a discharge step and shows a bar that was hidden for a
			// full battery; the entry-assembly check limits this to hosts with no managed entry
			// assembly.
			if (GetPreviousStatus().SimplePowerState == BatteryStatusPowerState.Online && this.Status.SimplePowerState == BatteryStatusPowerState.Discharging)
			{
				DebugLog.Log(DebugLog.LogLevel.Info, "Battery is fully charged, completing estimated recharge...");

				this.dischargeEstimate.UpdateEstimate();
				DebugLog.Log(DebugLog.LogLevel.Info, "( ACTIVE: " + this.dischargeEstimate.GetPosition());

				if (Setting.HideBatteryBarOnFullBattery && Setting.BatteryBar != null && !Setting.BatteryBar.Visible && System.Reflection.Assembly.GetEntryAssembly() == null)
				{
					DebugLog.Log(DebugLog.LogLevel.Info, "Hide Battery Bar On Full Battery");
					API.ShowToolbar();
				}
			}
			else if (GetPreviousStatus().SimplePowerState == BatteryStatusPowerState.Charging && this.Status.SimplePowerState == BatteryStatusPowerState.Online)
			{
				// Charging to online closes a recharge step and hides a visible bar above 92
				// percent, under the same setting and host check.
				DebugLog.Log(DebugLog.LogLevel.Info, "Battery is done charging, continuing at {0}", this.Status.Percent);

				this.rechargeEstimate.UpdateEstimate();
				DebugLog.Log(DebugLog.LogLevel.Info, "( ACTIVE: " + this.rechargeEstimate.GetPosition());

				if (Setting.HideBatteryBarOnFullBattery && Setting.BatteryBar != null && Setting.BatteryBar.Visible && Status.Percent > 92
					&& System.Reflection.Assembly.GetEntryAssembly() == null)
				{
					DebugLog.Log(DebugLog.LogLevel.Info, "Hide Battery Bar On Full Battery");
					API.HideToolbar();
				}
			}
			// Any power-state change, including unmatched ones, ends with both estimates reset.
			this.ResetEstimates();
		}
	}

	#region battery recharge/discharge estimation
	DateTime lastProfileProcess = DateTime.UtcNow;

	/// <summary>
	/// This is the data-changed handler of both estimates; it logs the minutes since its last call
	/// and saves the estimates.
	/// </summary>
	private void OnProfileProcess(object value, EventArgs args)
	{
		double minutesElapsed = DateTime.UtcNow.Subtract(lastProfileProcess).TotalMinutes;
		DebugLog.Log(DebugLog.LogLevel.Info, "( PROFILE Processed: {0} after {1} minutes )", DateTime.UtcNow.ToLongTimeString(), minutesElapsed.ToString());
		lastProfileProcess = DateTime.UtcNow;

		SaveEstimates();
	}

	public void LoadEstimates()
	{
		DebugLog.LogMethod();
		ItemIdentity data = null;

		// With separate profiles per power scheme, the active scheme selects which stored profile
		// is read; an InvalidOperationException is logged and leaves data null.
		try
		{ if (Setting.UseSeparateBatteryProfilesPerPowerScheme) data = PowerSchemeNative.GetActiveScheme(); }
		catch (InvalidOperationException ex)
		{ DebugLog.LogException(DebugLog.LogLevel.Error, ex, "Invalid Global Power Scheme Extension"); }

		if (rechargeEstimate != null)
			rechargeEstimate.RemoveDataChangedHandler(new EventHandler(OnProfileProcess));
		// Reads by UniqueID, which Reset sets during construction; the cast throws if the store
		// returns another estimate type.
		rechargeEstimate = (RechargeTimeEstimate)TimeEstimateStore.ReadEstimate(this.UniqueID, TimeEstimateStore.EstimateKind.Recharge, data);
		rechargeEstimate.SetBatteryStatusSource(this);

		if (dischargeEstimate != null)
			dischargeEstimate.RemoveDataChangedHandler(new EventHandler(OnProfileProcess));
		dischargeEstimate = (DischargeTimeEstimate)TimeEstimateStore.ReadEstimate(this.UniqueID, TimeEstimateStore.EstimateKind.Discharge, data);
		dischargeEstimate.SetBatteryStatusSource(this);

		// Handlers are attached only after both estimates are replaced and linked.
		rechargeEstimate.AddDataChangedHandler(new EventHandler(OnProfileProcess));
		dischargeEstimate.AddDataChangedHandler(new EventHandler(OnProfileProcess));
	}

	public void SaveEstimates()
	{
		DebugLog.LogMethod();

		// Null estimates become empty ones so that the store always receives both kinds before the
		// document is saved once.
		if (rechargeEstimate == null)
		{
			DebugLog.Log(DebugLog.LogLevel.Error, "( Recharge Estimate is null, creating new instance )");
			rechargeEstimate = new RechargeTimeEstimate();
		}
		if (dischargeEstimate == null)
		{
			DebugLog.Log(DebugLog.LogLevel.Error, "( Discharge Estimate is null, creating new instance )");
			dischargeEstimate = new DischargeTimeEstimate();
		}

		TimeEstimateStore.SaveEstimate(this.UniqueID, rechargeEstimate, TimeEstimateStore.EstimateKind.Recharge);
		TimeEstimateStore.SaveEstimate(this.UniqueID, dischargeEstimate, TimeEstimateStore.EstimateKind.Discharge);

		TimeEstimateStore.SaveDocument();
	}

	public override void Dispose()
	{
		// Saves only if either estimate recorded an update, and does so before base.Dispose
		// releases the device.
		if (rechargeEstimate.GetUpdateCount() > 0u || dischargeEstimate.GetUpdateCount() > 0u)
			SaveEstimates();

		base.Dispose();
	}

	#endregion
}
