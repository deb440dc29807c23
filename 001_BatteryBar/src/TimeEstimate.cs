using System;
using System.Xml.Serialization;

/// <summary>
/// Extends IXmlSerializable, so each estimate reads and writes its own XML content.
/// </summary>
internal interface TimeEstimate : IXmlSerializable
{
	/// <summary>
	/// A handler added here must be removed with UnsubscribeChanged.
	/// </summary>
	void SubscribeChanged(EventHandler handler);

	void UnsubscribeChanged(EventHandler handler);

	BatteryMonitor GetStatus();

	void SetStatus(BatteryMonitor status);

	byte GetChargePercent();

	void SetChargePercent(byte percent);

	int GetCurrentRate();

	uint GetFullCapacity();

	ItemIdentity GetPowerState();

	void SetPowerState(ItemIdentity state);

	int GetVoltage();

	double GetRateAt(int index);

	int GetTimeRemaining(int index);

	void Start();

	void Stop();
}
