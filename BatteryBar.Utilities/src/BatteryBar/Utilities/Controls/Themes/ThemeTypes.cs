using System;
using System.Drawing;

namespace BatteryBar.Utilities.Controls.Themes
{
    /// <summary>
    /// The look a theme shows for the battery's state.
    /// </summary>
    public enum ThemeState { Default, Discharging, LowBattery, CriticalBattery, Charging }

    /// <summary>
    /// The mouse look of the meter: the plain front frame, hovered or pressed.
    /// </summary>
    public enum DisplayState { None, Hover, Pressed }

    /// <summary>
    /// Something a theme part is drawn for: its size, the folder its images come from, and a
    /// signal that drawn images are out of date.
    /// </summary>
    public interface IThemeParent
    {
        event EventHandler RefreshImageRequired;

        Size Size { get; }

        string ThemePath { get; }
    }

    /// <summary>
    /// A parent that also knows what the meter shows.
    /// </summary>
    public interface IThemeDisplayParent : IThemeParent
    {
        string Text { get; }

        Percent Percent { get; }

        DisplayState DisplayState { get; }
    }

    /// <summary>
    /// A theme's description; the built-in theme has no file. Two entries are the same theme
    /// when they name the same file.
    /// </summary>
    public class ThemeInfo
    {
        public string Name { get; set; }

        public string Author { get; set; }

        public string Description { get; set; }

        public DateTime Date { get; set; }

        public Version Version { get; set; }

        public string ThemeFilename { get; set; }

        public override bool Equals(object obj)
        {
            ThemeInfo other = obj as ThemeInfo;
            return other != null && string.Equals(ThemeFilename ?? string.Empty, other.ThemeFilename ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (ThemeFilename ?? string.Empty).ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Element names of a theme file.
    /// </summary>
    internal static class ThemeElement
    {
        public const string NAME = "Name";
        public const string AUTHOR = "Author";
        public const string DESCRIPTION = "Description";
        public const string DATE = "Date";
        public const string VERSION = "Version";
        public const string STATES = "States";
        public const string STATES_DEFAULT = "Default";
        public const string STATES_DISCHARGING = "Discharging";
        public const string STATES_LOWBATTERY = "LowBattery";
        public const string STATES_CRITICALBATTERY = "CriticalBattery";
        public const string STATES_CHARGING = "Charging";
    }
}
