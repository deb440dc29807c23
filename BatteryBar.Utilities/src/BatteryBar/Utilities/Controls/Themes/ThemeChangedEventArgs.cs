/*
 * Event data that carries a ThemeInfo for a theme change; the ThemeInfo can still be replaced
 * after construction through its setter.
 */
using System;

namespace BatteryBar.Utilities.Controls.Themes
{
    public class ThemeChangedEventArgs : EventArgs
    {
        private ThemeInfo m_themeInfo;

        public ThemeChangedEventArgs(ThemeInfo themeInfo)
        {
            ThemeInfo = themeInfo;
        }

        public ThemeInfo ThemeInfo
        {
            get { return m_themeInfo; }
            set { m_themeInfo = value; }
        }
    }
}
