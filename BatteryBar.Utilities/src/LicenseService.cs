/*
 * Wraps the licensing server client in four calls (validate, register, deactivate and trial
 * activation), each opening a LicenseManager for one request and disposing it before the reply is
 * read. Every request sends ProductIdentity.ajw(), the same StringTable entry and, except for a
 * forced deactivation, the machine GUID from HardwareIdentifier. The server's status string is
 * parsed case-insensitively into a SoapValidationResponseCode, and the three license-returning
 * calls copy username, signature and expiration into a SoapValidationResponse. WebException
 * becomes ConnectionError and InvalidOperationException becomes Unknown.
 */
using System;

using BatteryBar.Utilities;
using BatteryBar.Utilities.Licensing;
using License = BatteryBar.Utilities.MelneLin.License.License;
using LicenseManager = BatteryBar.Utilities.MelneLin.License.LicenseManager;

internal sealed class LicenseService
{
    #region Methods

    /// <summary>
    /// Asks the server whether the given cookie is a valid license for this machine and returns the
    /// parsed status plus license details, with network and InvalidOperationException failures
    /// reported inside the response.
    /// </summary>
    public SoapValidationResponse ValidateLicense(String cookie)
    {
        DebugLog.LogMethod(DebugLog.LogLevel.Debug);

        // Empty strings are rejected the same way as null, both with ArgumentNullException, before
        // any request is made.
        if (String.IsNullOrEmpty(cookie))
        {
            throw new ArgumentNullException();
        }

        SoapValidationResponse data = new SoapValidationResponse();
        License license = null;

        try
        {
            using (LicenseManager licenseManager = new LicenseManager())
            {
                license = licenseManager.Validate(ProductIdentity.ajw(), StringTable.aaa(-1649943151), cookie, HardwareIdentifier.GetMachineGuid().ToString());
                DebugLog.LogObject(DebugLog.LogLevel.Info, license);
            }
            // Case-insensitive parse: a status differing only in case from a member name still
            // maps to that member, while a status naming no member throws ArgumentException, which
            // neither catch block here handles, so it reaches the caller.
            data.ResponseCode = (SoapValidationResponseCode)Enum.Parse(typeof(SoapValidationResponseCode), license.Status, true);
            data.Username = StringEncoding.ConvertCharToByte(license.Username);
            data.Signature = license.Signature;
            // Expiration is optional and a missing value leaves the response's Expiration null;
            // the ?? 0 only unwraps the nullable, since null was already excluded by this check.
            if (license.Expiration != null)
            {
                data.Expiration = new Timestamp(license.Expiration ?? 0);
            }
            else
            {
                data.Expiration = null;
            }
        }
        catch (System.Net.WebException ex)
        {
            // Transport failures are logged only as a warning and kept apart from statuses the
            // server itself returned.
            data.ResponseCode = SoapValidationResponseCode.ConnectionError;
            data.Error = ex;
            DebugLog.LogException(DebugLog.LogLevel.Warning, ex);
        }
        catch (System.InvalidOperationException ex)
        {
            DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
            data.ResponseCode = SoapValidationResponseCode.Unknown;
            data.Error = ex;
        }
        DebugLog.LogObject(DebugLog.LogLevel.Info, data);
        return data;
    }

    /// <summary>
    /// Registers a license under the given name for this machine; unlike the other calls it also
    /// sends the hardware ID, substituting an empty string when none is available.
    /// </summary>
    public SoapValidationResponse RegisterLicense(String name)
    {
        DebugLog.LogMethod(DebugLog.LogLevel.Debug);

        if (String.IsNullOrEmpty(name))
        {
            throw new ArgumentNullException();
        }

        SoapValidationResponse data = new SoapValidationResponse();
        License licenseData = null;
        try
        {
            using (LicenseManager licenseManager = new LicenseManager())
            {
                licenseData = licenseManager.Register(ProductIdentity.ajw(), StringTable.aaa(-1649943151), name, HardwareIdentifier.GetHardwareId() ?? String.Empty, HardwareIdentifier.GetMachineGuid().ToString());
                DebugLog.LogObject(DebugLog.LogLevel.Info, licenseData);
            }
            data.ResponseCode = (SoapValidationResponseCode)Enum.Parse(typeof(SoapValidationResponseCode), licenseData.Status, true);
            data.Username = StringEncoding.ConvertCharToByte(licenseData.Username);
            data.Signature = licenseData.Signature;
            if (licenseData.Expiration != null)
            {
                data.Expiration = new Timestamp(licenseData.Expiration ?? 0);
            }
            else
            {
                data.Expiration = null;
            }
        }
        catch (System.Net.WebException ex)
        {
            data.ResponseCode = SoapValidationResponseCode.ConnectionError;
            data.Error = ex;
            DebugLog.LogException(DebugLog.LogLevel.Warning, ex);
        }
        catch (System.InvalidOperationException ex)
        {
            DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
            data.ResponseCode = SoapValidationResponseCode.Unknown;
            data.Error = ex;
        }
        DebugLog.LogObject(DebugLog.LogLevel.Info, data);
        return data;
    }

    /// <summary>
    /// Returns only a status code; force replaces the machine GUID with an empty string in the
    /// request.
    /// </summary>
    public SoapValidationResponseCode DeactivateLicense(String cookie, bool force)
    {
        DebugLog.LogMethod(DebugLog.LogLevel.Debug);

        if (String.IsNullOrEmpty(cookie))
        {
            throw new ArgumentNullException();
        }

        SoapValidationResponseCode data = SoapValidationResponseCode.InvalidRequest;
        try
        {
            using (LicenseManager licenseManager = new LicenseManager())
            {
                String retData = licenseManager.DeactivateLicense(ProductIdentity.ajw(), StringTable.aaa(-1649943151), cookie, force ? String.Empty : HardwareIdentifier.GetMachineGuid().ToString());
                DebugLog.Log(DebugLog.LogLevel.Info, retData);

                // The reply here is the bare status text rather than a License object, parsed into
                // the code that is returned.
                data = (SoapValidationResponseCode)Enum.Parse(typeof(SoapValidationResponseCode), retData, true);
            }
        }
        catch (System.Net.WebException ex)
        {
            data = SoapValidationResponseCode.ConnectionError;
            DebugLog.LogException(DebugLog.LogLevel.Warning, ex);
        }
        catch (System.InvalidOperationException ex)
        {
            DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
            data = SoapValidationResponseCode.Unknown;
        }

        DebugLog.LogObject(DebugLog.LogLevel.Info, data);
        return data;
    }

    ///<summary>
    ///Activates a trial license.
    ///</summary>
    public SoapValidationResponse ActivateTrial(Timestamp? checkDate)
    {
        // No argument check: a null checkDate is sent as 0 instead of a Unix timestamp, and the
        // reply is unpacked as in ValidateLicense.
        DebugLog.LogMethod(DebugLog.LogLevel.Debug);

        SoapValidationResponse data = new SoapValidationResponse();
        License licenseData = null;
        try
        {
            using (LicenseManager licenseManager = new LicenseManager())
            {
                licenseData = licenseManager.ActivateTrial(ProductIdentity.ajw(), StringTable.aaa(-1649943151), HardwareIdentifier.GetMachineGuid().ToString(), checkDate != null ? checkDate.Value.UnixTimestamp : 0);
                DebugLog.LogObject(DebugLog.LogLevel.Info, licenseData);
            }
            data.ResponseCode = (SoapValidationResponseCode)Enum.Parse(typeof(SoapValidationResponseCode), licenseData.Status, true);
            data.Username = StringEncoding.ConvertCharToByte(licenseData.Username);
            data.Signature = licenseData.Signature;
            if (licenseData.Expiration != null)
            {
                data.Expiration = new Timestamp(licenseData.Expiration ?? 0);
            }
            else
            {
                data.Expiration = null;
            }
        }
        catch (System.Net.WebException ex)
        {
            data.ResponseCode = SoapValidationResponseCode.ConnectionError;
            data.Error = ex;
            DebugLog.LogException(DebugLog.LogLevel.Warning, ex);
        }
        catch (System.InvalidOperationException ex)
        {
            DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
            data.ResponseCode = SoapValidationResponseCode.Unknown;
            data.Error = ex;
        }
        DebugLog.LogObject(DebugLog.LogLevel.Info, data);
        return data;
    }
    #endregion
}
