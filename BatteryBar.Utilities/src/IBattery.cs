/*
 * Contract for a disposable battery handle that exposes its device path, validity, status and
 * details, which UpdateStatus refreshes and Reset clears.
 */
using System;
using BatteryBar.Utilities.Batteries;

internal interface IBattery : IDisposable
{
	#region Public Properties

	string DevicePath { get; }

	bool IsValid { get; }

	BatteryUpdateStatus Status { get; }

	BatteryDetails Details { get; }

	string UniqueID { get; set; }

	#endregion Public Properties

	#region Public Methods

	void UpdateStatus(bool forceUpdate);

	void Reset();

	#endregion Public Methods
}
