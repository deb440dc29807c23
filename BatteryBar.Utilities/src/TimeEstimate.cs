/*
 * Contract for a battery time estimator that serializes itself as XML, reads from a
 * BatteryMonitor, keeps an average time and a sample count for each index, and lets callers
 * subscribe to data-change notifications.
 */
using System;
using System.Xml.Serialization;

internal interface TimeEstimate : IXmlSerializable
{
	/// <summary>
	/// A handler added here must be removed with RemoveDataChangedHandler.
	/// </summary>
	void AddDataChangedHandler(EventHandler handler);

	void RemoveDataChangedHandler(EventHandler handler);

	BatteryMonitor GetBatteryStatusSource();

	void SetBatteryStatusSource(BatteryMonitor status);

	byte GetSoftMinimumPercent();

	void SetSoftMinimumPercent(byte percent);

	int GetPosition();

	uint GetUpdateCount();

	ItemIdentity GetScheme();

	void SetScheme(ItemIdentity state);

	int EstimateTimeRemaining();

	double GetAverageTime(int index);

	int GetSampleCount(int index);

	void ResetEstimates();

	void UpdateEstimate();
}
