/*
 * Event data that carries a license validation status code, which the constructor sets once and
 * handlers can only read.
 */
using System;

namespace BatteryBar.Utilities.Licensing
{
	public class PlimusLicenseValidationEventArgs : EventArgs
	{
		public PlimusLicenseValidationEventArgs(PlimusStatusCode statusCode)
		{
			SetStatusCode(statusCode);
		}

		private PlimusStatusCode m_statusCode;
		public PlimusStatusCode StatusCode
		{
			get { return m_statusCode; }
		}
		/// <summary>
		/// Private, so only the constructor can assign it.
		/// </summary>
		private void SetStatusCode(PlimusStatusCode e)
		{
			m_statusCode = e;
		}
	}
}
