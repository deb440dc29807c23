using BatteryBar.Utilities;
using System.Drawing;

/// <summary>
/// Caption text together with its measured size.
/// </summary>
internal sealed class LabelMetrics
{
	public string Caption = string.Empty;

	public System.Drawing.SizeF Extent = System.Drawing.SizeF.Empty;
}
