using System;

namespace BatteryBar.Utilities
{
	/// <summary>
	/// Marked serializable so instances can be serialized, for example across application domain
	/// boundaries.
	/// </summary>
	[Serializable()]
	public class LockTimeoutException : Exception
	{
		/// <summary>
		/// Returns a string representation of the current exception.
		/// </summary>
		/// <returns>A string representation of the current exception.</returns>
        public override string ToString() {
            string toReturn;
            toReturn = base.ToString();
            return toReturn;
        }
	}
}
