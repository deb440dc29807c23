using System.Drawing;

namespace BatteryBar.Solo {
	/// <summary>Stores BatteryBarSolo settings.</summary>
	internal static class Settings {
		/// <summary>Gets the always on top.</summary>
		/// <value>The always on top.</value>
		public static bool AlwaysOnTop {
			get { return Utilities.Settings.Setting.GetSetting("BatteryBarSolo/AlwaysOnTop", true); }
			set { Utilities.Settings.Setting.SaveSetting("BatteryBarSolo/AlwaysOnTop", value); }
		}
		
		/// <summary>Gets the size.</summary>
		/// <value>The size.</value>
		public static Size Size {
			// Default window size of 100 by 36 when no size has been stored.
			get { return Utilities.Settings.Setting.GetSetting("BatteryBarSolo/Size", new Size(100, 36)); }
			set { Utilities.Settings.Setting.SaveSetting("BatteryBarSolo/Size", value); }
		}

		/// <summary>Gets the location.</summary>
		/// <value>The location.</value>
		public static Point Location {
			// Point.Empty is the default when no location has been saved.
			get { return Utilities.Settings.Setting.GetSetting("BatteryBarSolo/Location", Point.Empty); }
			set { Utilities.Settings.Setting.SaveSetting("BatteryBarSolo/Location", value); }
		}

		/// <summary>Saves this instance.</summary>
		public static void Save() {
			// Setters only stage values; nothing is persisted until Save is called.
			Utilities.Settings.Setting.Save();
		}
	}
}
