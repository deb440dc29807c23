/*
 * Carries an exception and an optional message as event data; both are set only through the
 * constructor by private setters and are exposed read-only.
 */
using System;

namespace BatteryBar.Utilities
{
	public class ExceptionEventArgs : EventArgs
	{
		private Exception _Exception;
		private string _Message;

		public ExceptionEventArgs(Exception ex, string message = null)
		{
			this.SetException(ex);
			this.SetMessage(message);
		}

		public Exception Exception => this._Exception;

		private void SetException(Exception e)
		{ this._Exception = e; }

		public string Message => this._Message;

		private void SetMessage(string e)
		{ this._Message = e; }

	}
}
