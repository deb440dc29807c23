using System;
using System.Collections.Generic;
using System.IO;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities.Controls.Themes
{
    /// <summary>
    /// The installed themes, the built-in one and the theme files in the Themes folder beside the
    /// program, and the chosen one, which is remembered across restarts.
    /// </summary>
    public static class ThemeManager
    {
        private const string CurrentThemeKey = "Theme/Filename";

        public static string ThemesPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(ThemeManager).Assembly.Location), "Themes"); }
        }

        public static List<ThemeInfo> GetInstalledThemes()
        {
            List<ThemeInfo> themes = new List<ThemeInfo>();
            themes.Add(DefaultTheme.GetThemeInfo());
            if (Directory.Exists(ThemesPath))
            {
                foreach (string file in Directory.GetFiles(ThemesPath, "*.xml", SearchOption.AllDirectories))
                {
                    try
                    {
                        themes.Add(ReadInfo(file));
                    }
                    catch (Exception ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Warning, ex, "Not a theme: " + file);
                    }
                }
            }
            return themes;
        }

        /// <summary>
        /// The chosen theme; saved at once, so a later reload of the settings keeps it.
        /// </summary>
        public static ThemeInfo CurrentTheme
        {
            get
            {
                string file = Setting.GetSetting(CurrentThemeKey, string.Empty);
                if (string.IsNullOrEmpty(file))
                    return DefaultTheme.GetThemeInfo();
                try
                {
                    return ReadInfo(file);
                }
                catch (Exception ex)
                {
                    DebugLog.LogException(DebugLog.LogLevel.Warning, ex, "Theme unreadable: " + file);
                    ThemeInfo info = new ThemeInfo();
                    info.Name = Path.GetFileNameWithoutExtension(file);
                    info.ThemeFilename = file;
                    return info;
                }
            }
            set
            {
                Setting.SaveSetting(CurrentThemeKey, value == null ? string.Empty : value.ThemeFilename ?? string.Empty);
                Setting.Save();
            }
        }

        private static ThemeInfo ReadInfo(string file)
        {
            using (Theme theme = new Theme(file))
            {
                return theme.GetThemeInfo();
            }
        }
    }
}
