/*
 * Pairs a text string with a SizeF size, both starting empty.
 */
using BatteryBar.Utilities;
using System.Drawing;

internal sealed class AxisMarkData
{
	public string Text = string.Empty;

	public System.Drawing.SizeF TextSize = System.Drawing.SizeF.Empty;
}
