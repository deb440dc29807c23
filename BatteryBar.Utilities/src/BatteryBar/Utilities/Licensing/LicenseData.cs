/*
 * Holds a license record as a mutable struct and converts it to and from an encrypted string.
 * EncodedLicense writes the fields into a SerializableDictionary under one-letter keys, serializes
 * it to XML and passes the text to SettingsCipher.Encrypt; DecodeLicense decrypts, deserializes
 * and copies the values back. Status properties such as IsTrial, HasExpired and DaysRemaining are
 * recomputed from the fields on every read, and SignatureIsValid defers to ProductIdentity.
 * Because it is a struct, Clear and DecodeLicense change only the copy they are called on.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using DateInterval = Microsoft.VisualBasic.DateInterval;

namespace BatteryBar.Utilities.Licensing
{
	public struct LicenseData
	{
		private string _licenseKey;
		private string _name;
		private string _signature;
		private int _uses;
		private Timestamp? _expiration;
		private DateTime? _lastCheck;

		public string LicenseKey
		{
			get { return this._licenseKey; }
			set { this._licenseKey = value; }
		}

		public string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}

		public string Signature
		{
			get { return this._signature; }
			set { this._signature = value; }
		}

		public int Uses
		{
			get { return this._uses; }
			set { this._uses = value; }
		}

		public Timestamp? Expiration
		{
			get { return this._expiration; }
			set { this._expiration = value; }
		}

		public DateTime? LastCheck
		{
			get { return this._lastCheck; }
			set { this._lastCheck = value; }
		}

		/// <summary>
		/// The literal TRIAL marks a trial record, so it counts as having no key here while IsTrial
		/// is true.
		/// </summary>
		public bool HasLicenseKey => !string.IsNullOrEmpty(this.LicenseKey) && this.LicenseKey != "TRIAL";

		public bool IsTrial => this.LicenseKey == "TRIAL";

		/// <summary>
		/// With no expiration set the license never expires; the comparison is against UTC now.
		/// </summary>
		public bool HasExpired => this.Expiration.HasValue && this.Expiration.Value.DateTime <= DateTime.UtcNow;

		/// <summary>
		/// Null when no expiration is set, otherwise the day count from now to the expiration as
		/// computed by DateIntervalCalculator.
		/// </summary>
		public int? DaysRemaining => !this.Expiration.HasValue ? (int?)null : Convert.ToInt32(DateIntervalCalculator.GetDifference(DateInterval.Day, DateTime.UtcNow, this.Expiration.Value.DateTime));

		public bool SignatureIsValid
		{
			get
			{
				// Both key and signature must be non-empty before ProductIdentity is consulted;
				// otherwise the result is false.
				return !string.IsNullOrEmpty(this.LicenseKey) && !string.IsNullOrEmpty(this.Signature) ? ProductIdentity.SignatureIsValid(this) : false;
			}
		}

		public void Clear()
		{
			this.LicenseKey = null;
			this.Name = null;
			this.Signature = null;
			this.Expiration = null;
			this.LastCheck = null;
			this.Uses = 0;
		}

		public string EncodedLicense
		{
			get
			{
				// A record with only a name or last-check time still encodes as null, since key,
				// signature and expiration are all absent.
				if (string.IsNullOrEmpty(this.LicenseKey) && string.IsNullOrEmpty(this.Signature) && !this.Expiration.HasValue)
				{ return null; }

				SerializableDictionary dict = new SerializableDictionary(8);
				dict.Add("n", this.Name);
				dict.Add("l", this.LicenseKey);
				if (this.LastCheck.HasValue)
				{ dict.Add("x", this.LastCheck.Value.ToBinary().ToString()); }
				dict.Add("s", this.Signature);
				if (this.Expiration.HasValue)
				{ dict.Add("e", this.Expiration.Value.UnixTimestamp.ToString()); }

				XmlSerializer s = new XmlSerializer(typeof(SerializableDictionary));

				StringBuilder sb = new StringBuilder();
				System.Xml.XmlWriter xw = System.Xml.XmlWriter.Create(sb, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true });
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				// The empty namespace mapping keeps the root element free of namespace attributes;
				// DecodeLicense only accepts text that starts with <d> exactly.
				ns.Add(string.Empty, string.Empty);
				s.Serialize(xw, dict, ns);

				return SettingsCipher.Encrypt(sb.ToString());
			}
		}

		public void DecodeLicense(string encodedLicense)
		{
			// Null, empty or whitespace-only input clears every field.
			if (string.IsNullOrEmpty(encodedLicense) || string.IsNullOrEmpty(encodedLicense.Trim()))
			{
				this.Clear();
				return;
			}

			try
			{
				string s = SettingsCipher.Decrypt(encodedLicense);
				if (string.IsNullOrEmpty(s))
				{
					this.Clear();
					return;
				}

				// Text not wrapped in <d>...</d> leaves all fields unchanged rather than clearing
				// them.
				if (s.StartsWith("<d>") && s.EndsWith("</d>"))
				{
					XmlSerializer s2 = new XmlSerializer(typeof(SerializableDictionary));
					System.IO.StringReader reader = new System.IO.StringReader(s);
					SerializableDictionary dict = (SerializableDictionary)s2.Deserialize(reader);
					reader.Dispose();

					string data = null;
					// Missing l, n or s keys keep their previous values, while missing x or e keys
					// reset LastCheck and Expiration to null.
					if (dict.TryGetValue("l", out data))
					{ this.LicenseKey = data; }
					if (dict.TryGetValue("n", out data))
					{ this.Name = data; }
					if (dict.TryGetValue("s", out data))
					{ this.Signature = data; }
					if (dict.TryGetValue("x", out data))
					{
						long binaryTime;
						DateTime lastChecked;
						// Tries the binary form first, then ordinary date text; a failed parse
						// leaves MinValue, which the range check rejects along with future times.
						if (long.TryParse(data, out binaryTime))
						{ lastChecked = DateTime.FromBinary(binaryTime); }
						else
						{ DateTime.TryParse(data, out lastChecked); }
						
						if ((lastChecked > DateTime.MinValue) && (lastChecked <= DateTime.UtcNow))
						{ this.LastCheck = lastChecked; }
						else
						{ this.LastCheck = null; }
					}
					else
					{ this.LastCheck = null; }

					if (dict.TryGetValue("e", out data))
					{
						int unixTimestamp;
						// Tries Unix seconds first, then date text; text that fails both yields
						// null.
						if (int.TryParse(data, out unixTimestamp))
						{ this.Expiration = new Timestamp(unixTimestamp); }
						else
						{
							DateTime expiration;
							DateTime.TryParse(data, out expiration);
							if (expiration > DateTime.MinValue)
							{ this.Expiration = new Timestamp(expiration); }
							else
							{ this.Expiration = null; }
						}
					}
					else
					{ this.Expiration = null; }

				}
			}
			catch (Exception ex)
			{
				// Only decryption and XML errors are logged as warnings and clear the record; any
				// other exception propagates.
				if (ex is System.Security.Cryptography.CryptographicException || ex is System.Xml.XmlException)
				{
					DebugLog.LogException(DebugLog.LogLevel.Warning, ex);
					this.Clear();
				}
				else { throw; }
			}
		}
	}
}
