/*
 * A mutable holder pairing a PowerAction with three boolean flags, each a plain read-write
 * property over its own field, with no validation.
 */
namespace BatteryBar.Utilities.PowerSchemes {
	public class PowerActionPolicy {
		PowerAction _Action;
		bool _AsCritical;
		bool _LockConsole;
		bool _Interactive;
		/// <summary>
		/// Until set, Action holds the enum's zero value and each flag is false.
		/// </summary>
		public PowerAction Action { get { return this._Action; } set { this._Action = value; } }
		public bool AsCritical { get { return this._AsCritical; } set { this._AsCritical = value; } }
		public bool LockConsole { get { return this._LockConsole; } set { this._LockConsole = value; } }
		public bool Interactive { get { return this._Interactive; } set { this._Interactive = value; } }
	}
}
