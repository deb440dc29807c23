/*
 * Checks a license key against a remote license service over HTTP and registers or moves this
 * machine's activation. ValidateLicense sends a VALIDATE request with the current machine ID and,
 * depending on the returned status, follows up with RegisterLicense, or with UnregisterLicense for
 * the old machine ID and then RegisterLicense. Every request goes through PlimusValidation, which
 * sends the action, a fixed product id, the key and the machine ID as query parameters and turns
 * the XML reply into a PlimusValidationResponse. Network and XML failures are logged and become
 * responses instead of exceptions.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Xml;

namespace BatteryBar.Utilities.Licensing
{
    internal class PlimusLicense
    {
        public PlimusLicense()
        {
        }

        /// <summary>
        /// Returns Unknown without contacting the service when no machine ID is available.
        /// </summary>
        public PlimusStatusCode ValidateLicense(string licenseCode)
        {
            DebugLog.LogMethod();

            if (string.IsNullOrEmpty(SystemInfo.GetMachineID()))
            {
                return PlimusStatusCode.Unknown;
            }
            
            PlimusStatusCode returnValue = PlimusStatusCode.Unknown;
            PlimusValidationResponse plimusResp = PlimusValidation(ValidationType.VALIDATE, licenseCode, SystemInfo.GetMachineID());
            switch (plimusResp.StatusCode)
            {
                case PlimusStatusCode.Success:
                    {
                        // A success that reports httpStatusCode 0 triggers a REGISTER request for
                        // the current machine ID, and that request's status replaces the result.
                        // Any other success is returned unchanged.
                        if (plimusResp.PlimusHttpStatusCode == 0 && plimusResp.PlimusHttpStatusCode.HasValue)
                        { 
                            plimusResp = RegisterLicense(licenseCode, SystemInfo.GetMachineID());
                        }
                        returnValue = plimusResp.StatusCode;
                        break;
                    }
                // Example: the service rejects the current machine ID. If unregistering the old ID
                // succeeds, the REGISTER status is returned. If it fails, or GetOldMachineId is
                // empty so UnregisterLicense answers Unknown locally, plimusResp is left as it was
                // and Error_InvalidMachine is returned.
                case PlimusStatusCode.Error_InvalidMachine:
                    {
                        DebugLog.Log("SystemInfo.GetMachineId not match! Try to unregister old machine-id and register current one");
                        var resp = UnregisterLicense(licenseCode, SystemInfo.GetOldMachineId());
                        if (resp.StatusCode == PlimusStatusCode.Success)
                        {
                            plimusResp = RegisterLicense(licenseCode, SystemInfo.GetMachineID());
                        }
                        returnValue = plimusResp.StatusCode;
                        break;
                    }
                default:
                    {
                        returnValue = plimusResp.StatusCode;
                        break;
                    }
            }
            return returnValue;
        }

        /// <summary>
        /// An empty machine ID is answered locally with Unknown, without sending a request.
        /// </summary>
        public PlimusValidationResponse UnregisterLicense(string licenseCode, string machineId)
        {
            DebugLog.LogMethod();

            return string.IsNullOrEmpty(machineId) ? new PlimusValidationResponse { StatusCode = PlimusStatusCode.Unknown } : PlimusValidation(ValidationType.UNREGISTER, licenseCode, machineId);
        }
        
        /// <summary>
        /// Only a successful REGISTER reply leads to the second registration through
        /// LicenseValidator. Exceptions from that call are logged and not rethrown, so the returned
        /// status reflects only the first service.
        /// </summary>
        public PlimusValidationResponse RegisterLicense(string licenseCode, string machineId)
        {
            DebugLog.LogMethod();

            if (string.IsNullOrEmpty(machineId))
            {
                return new PlimusValidationResponse { StatusCode = PlimusStatusCode.Unknown };
            }
            PlimusValidationResponse resp = PlimusValidation(ValidationType.REGISTER, licenseCode, machineId);
            if (resp.StatusCode == PlimusStatusCode.Success)
            {
                try
                {
                    // will Register through webservice
                    var validator = new MelneLin.LicenseValidator();
                    validator.registerHardwareID("BatteryBar", licenseCode, machineId);
                }
                catch (WebException ex)
                {
                    DebugLog.LogException(ex);
                    DebugLog.LogObject(ex);
                }
                catch (Exception ex)
                {
                    DebugLog.LogException(ex);
                }
            }
            return resp;
        }

        /// <summary>
        /// The enum names are already upper case, so VALIDATE, REGISTER and UNREGISTER are sent as
        /// written.
        /// </summary>
        private PlimusValidationResponse PlimusValidation(ValidationType action, string licenseKey, string machineId)
        {
            WebClient webclient = new WebClient();
            NameValueCollection queryItems = new NameValueCollection(4)
            {
                { "action", action.ToString().ToUpper() },
                { "productid", "YOUR_PRODUCT_ID" },
                { "licensekey", licenseKey },
                { "machineid", machineId }
            };

            string response = string.Empty;
            try
            {
                webclient.QueryString = queryItems;
                // DownloadString sends a GET request carrying the query parameters above and
                // returns the body as text.
                response = webclient.DownloadString("http://sp1.trialpay.com/phealth/get_license_state.asp");
                DebugLog.Log("<- " + response.Trim());
            }
            catch (WebException we)
            {
                // A network failure returns a default-valued response whose StatusCode is the
                // enum's zero value, not the Unknown set below.
                DebugLog.Log(we.ToString());
                return new PlimusValidationResponse();
            }
            catch (Exception ex)
            {
                // Any other failure is only logged. The response stays empty, so LoadXml below
                // throws and the method returns a default-valued response.
                DebugLog.LogException(ex);
            }

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(response);
            }
            catch (XmlException xe)
            {
                DebugLog.LogException(xe);
                return new PlimusValidationResponse();
            }

            // Starting from Unknown means a reply with no status element reports Unknown. The
            // nullable counters stay null unless their element appears.
            var plimusResp = new PlimusValidationResponse { StatusCode = PlimusStatusCode.Unknown };
            if (doc.DocumentElement.HasChildNodes)
            {
                // Only the direct children of the root are read. Unknown elements are skipped and
                // a repeated element overwrites the earlier value.
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "status":
                            {
                                try
                                {
                                    // Matches the status text to a PlimusStatusCode name, ignoring
                                    // case. Text that cannot be parsed is logged and leaves
                                    // StatusCode at Unknown.
                                    plimusResp.StatusCode = (PlimusStatusCode)Enum.Parse(typeof(PlimusStatusCode), node.InnerText, true);
                                }
                                catch (Exception ex)
                                {
                                    DebugLog.LogException(ex);
                                }
                                break;
                            }
                        case "activations":
                            {
                                try
                                {
                                    // Convert.ToInt32 on non-numeric text throws FormatException,
                                    // which is logged and leaves the field null. The same holds
                                    // for the next two elements.
                                    plimusResp.PlimusActivations = Convert.ToInt32(node.InnerText);
                                }
                                catch (Exception ex)
                                {
                                    DebugLog.LogException(ex);
                                }
                                break; 
                            }
                        case "maxAllowed":
                            {
                                try
                                {
                                    plimusResp.MaxActivationAllowed = Convert.ToInt32(node.InnerText);
                                }
                                catch (Exception ex)
                                {
                                    DebugLog.LogException(ex);
                                }
                                break;
                            }
                        case "httpStatusCode":
                            {
                                try
                                {
                                    plimusResp.PlimusHttpStatusCode = Convert.ToInt32(node.InnerText);
                                }
                                catch (Exception ex)
                                {
                                    DebugLog.LogException(ex);
                                }
                                break;
                            }
                    }
                }
            }
            DebugLog.LogObject(plimusResp);
            return plimusResp;
        }

        /// <summary>
        /// Because this is a value type, assignments such as plimusResp = RegisterLicense(...) copy
        /// the whole response. A default instance has a zero StatusCode and null counters.
        /// </summary>
        internal struct PlimusValidationResponse
        {
            private PlimusStatusCode _statusCode;
            /// <remarks>
            /// <para>
            /// Value of response [/objectData/activations] can be:
            /// </para>
            /// <para>
            /// 'null' indicates that the product isn't registered.
            /// </para>
            /// <para>
            ///  '0' indicates this product is registered on this machine alone (no third party plirged and register product id was executed.
            /// </para>
            /// <para>
            /// A number greater than 0 indicates that this product is registered on this machine and[number] thirdparty machines.
            /// </para>
            /// </remarks>
            private int?  _plimusActivations;
            private int?  _maxActivationAllowed;
            /// <summary>
            /// Filled from the reply's httpStatusCode element; ValidateLicense acts on the value 0.
            /// </summary>
            private int? _httpStatusCode;

            public PlimusStatusCode StatusCode
            {
                get
                {
                    return _statusCode;
                }
                set
                {
                    _statusCode = value;
                }
            }

            public int? PlimusActivations
            {
                get
                {
                    return _plimusActivations;
                }
                set
                {
                    _plimusActivations = value;
                }
            }

            public int? MaxActivationAllowed
            {
                get
                {
                    return _maxActivationAllowed;
                }
                set
                {
                    _maxActivationAllowed = value;
                }
            }

            public int? PlimusHttpStatusCode
            {
                get
                {
                    return _httpStatusCode;
                }
                set
                {
                    _httpStatusCode = value;
                }
            }
        }

        /// <summary>
        /// The names double as the action query parameter after upper-casing.
        /// </summary>
        private enum ValidationType
        {
            VALIDATE,
            REGISTER,
            UNREGISTER
        }
    }
}
