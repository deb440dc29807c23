namespace BatteryBar.Utilities.Controls
{
    /// <summary>
    /// The direction a progress bar fills in.
    /// </summary>
    public enum VistaProgressBarStyle { Horizontal, Vertical }

    /// <summary>
    /// The colour of a progress bar's fill.
    /// </summary>
    public enum VistaProgressBarTheme { Default, Green, Red, Blue }
}
