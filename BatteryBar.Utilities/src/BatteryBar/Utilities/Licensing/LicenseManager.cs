/*
 * Keeps the application's single license state, decoded from the persisted Setting.License at
 * startup, and decides from it whether the app runs as registered, trial or unlicensed.
 * Activation, trial, deactivation and offline-import calls pass server or decoded results to
 * UpdateLicenseData, which stores them under _padlock, persists the encoded form and re-runs
 * ValidateLicense. ValidateLicense classifies the data locally and reports offline failures. When
 * the stored check is stale, it queues a delayed background call to the license service, whose
 * answer feeds back through UpdateLicenseData or the online failure handler. Setting LicenseType
 * to None also strips the pro settings.
 */
using System;
using System.Threading;
using BatteryBar.Utilities.Settings;
using DateInterval = Microsoft.VisualBasic.DateInterval;

namespace BatteryBar.Utilities.Licensing
{
    /// <summary>
    /// Handles client license authentication
    /// </summary>
    public sealed class LicenseManager
    {
        /// <summary>
        /// Set by the queued background check for its whole run, so that ValidateLicense calls made
        /// meanwhile, including the one triggered by its own successful update, do not queue a
        /// second check.
        /// </summary>
        private bool _validationInProgress;
        
        /// <summary>
        /// Raised whenever there is a failure validating the license offline
        /// </summary>
        public event EventHandler<ValidationFailedEventArgs> OfflineLicenseValidationFailed;

        /// <summary>
        /// Raised whenever there is a failure validating the license online
        /// </summary>
        public event EventHandler<LicenseValidationEventArgs> OnlineLicenseValidationFailed;

        /// <summary>
        /// Created during type initialization, so the first touch of Instance already reads and
        /// decodes Setting.License through the private constructor.
        /// </summary>
        private static readonly LicenseManager _instance = new LicenseManager();

        /// <summary>
        /// Static LicenseManager instance
        /// </summary>
        public static LicenseManager Instance
        {
            get { return _instance; }
        }

        private readonly object _padlock = new object();
        /// <summary>
        /// Assigned only by ValidateLicense and the failure handlers; it is not derived from
        /// _licenseData on its own.
        /// </summary>
        private LicenseType _licenseType;
        /// <summary>
        /// Read and replaced under _padlock by the LicenseData getter and UpdateLicenseData; the
        /// expired-trial branch of ValidateLicense assigns it directly.
        /// </summary>
        private LicenseData _licenseData;

        /// <summary>
        /// License type of the application
        /// </summary>
        public LicenseType LicenseType
        {
            get { return _licenseType; }
            set
            {
                _licenseType = value;
                // Dropping to None is the single point where pro settings are removed, so every
                // failure path that sets None also clears them.
                if (_licenseType == LicenseType.None)
                {
                    Setting.RemoveProSettings();
                }
            }
        }

        /// <summary>
        /// Gets the license data
        /// </summary>
        public LicenseData LicenseData
        {
            get
            {
                LicenseData data;
                // Only the reference is read under the lock; callers then work on the returned
                // object, which later updates replace rather than edit.
                using (TimedLock.Lock(_padlock))
                {
                    data = _licenseData;
                }
                return data;
            }
        }

        private void UpdateLicenseData(LicenseData data)
        {
            using (TimedLock.Lock(_padlock))
            {
                _licenseData = data;
                // Persists only when the encoded form changed, avoiding a settings write when the
                // same license is stored again.
                if (Setting.License != _licenseData.EncodedLicense)
                {
                    Setting.License = _licenseData.EncodedLicense;
                }
                // Every stored change is re-classified at once, so LicenseType and the failure
                // events follow each new LicenseData.
                ValidateLicense();
            }
        }

        /// <summary>
        /// Gets the username associated with the license, if any
        /// </summary>
        public string Username
        {
            get { return LicenseData.Name; }
        }

        /// <summary>
        /// Only decodes; LicenseType keeps its default until ValidateLicense or an update runs.
        /// </summary>
        private LicenseManager()
        {
            _licenseData = new LicenseData();
            _licenseData.DecodeLicense(Setting.License);
        }

        /// <summary>
        /// Activates a license key through the license service.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public SoapValidationResponse ActivateLicenseKey(string key)
        {
            // An empty string is rejected the same way as null, before any service call is made.
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
            var service = new LicenseService();
            SoapValidationResponse response = service.RegisterLicense(key);
            HandleLicenseActivateResponse(response, key);
            return response;
        }

        /// <summary>
        /// Activates the trial period
        /// </summary>
        /// <returns></returns>
        public SoapValidationResponse ActivateTrial()
        {
            LicenseData data = LicenseData;
            // The trial is requested with the currently stored expiration, so a machine that
            // already had a trial sends that date back to the service.
            SoapValidationResponse response = new LicenseService().ActivateTrial(data.Expiration);
            HandleLicenseActivateResponse(response, LicenseStrings.Trial);
            return response;
        }

        /// <summary>
        /// Deactivates the current license.
        /// </summary>
        /// <returns></returns>
        public SoapValidationResponseCode DeactivateLicense()
        {
            // Takes a snapshot through the locked getter; an empty key means there is nothing to
            // deactivate, and no service call is made.
            LicenseData data = LicenseData;
            string license = data.LicenseKey;
            if (string.IsNullOrEmpty(license))
            {
                return SoapValidationResponseCode.InvalidRequest;
            }
            var service = new LicenseService();
            SoapValidationResponseCode responseCode = service.DeactivateLicense(license, false);
            // Net effect: only a Success reply clears the local license; every other code,
            // InvalidGUID included, leaves local data untouched and is just returned.
            if (responseCode != SoapValidationResponseCode.InvalidGUID)
            {
                if (responseCode == SoapValidationResponseCode.Success)
                {
                    data = new LicenseData();
                    UpdateLicenseData(data);
                }
            }
            return responseCode;
        }

        /// <summary>
        /// Resets the specified license, returning it to initial activation state
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public SoapValidationResponseCode ResetLicenseKey(string licenseKey)
        {
            if (string.IsNullOrEmpty(licenseKey))
            {
                return SoapValidationResponseCode.InvalidRequest;
            }
            // The true flag asks the service for a reset. Unlike DeactivateLicense, the locally
            // stored license is not changed.
            return new LicenseService().DeactivateLicense(licenseKey, true);
        }

        /// <summary>
        /// Decodes and activates the specified license data.
        /// </summary>
        /// <param name="encodedLicenseKey"></param>
        /// <returns></returns>
        public bool ActivateOfflineLicenseData(string encodedLicenseKey)
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);
            var license = new LicenseData();
            try
            {
                license.DecodeLicense(encodedLicenseKey);
                // An unsigned or badly signed license is never stored; decode errors are caught
                // below and also yield false.
                if (license.SignatureIsValid)
                {
                    DebugLog.Log(DebugLog.LogLevel.Critical, "Offline license activated");
                    UpdateLicenseData(license);
                    // Reports the type after UpdateLicenseData has re-run validation, so a validly
                    // signed trial is stored yet still returns false.
                    return LicenseType == LicenseType.Registered;
                }
                DebugLog.Log(DebugLog.LogLevel.Critical, "Offline license not activated");
                return false;
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Critical, ex, "Offline license activation failed");
                return false;
            }
        }

        /// <summary>
        /// Validates the currently set license
        /// </summary>
        public void ValidateLicense()
        {
            DebugLog.LogMethod(DebugLog.LogLevel.Debug);
            LicenseData data = LicenseData;
            // A present but invalid signature resets everything before any other rule; an absent
            // signature is judged per license kind below.
            if (!string.IsNullOrEmpty(data.Signature))
            {
                if (!data.SignatureIsValid)
                {
                    HandleLicenseFailure(LicensingFailureReason.InvalidSignature, true);
                    return;
                }
            }
            if (string.IsNullOrEmpty(data.LicenseKey))
            {
                LicenseType = LicenseType.None;
            }
            else if (data.IsTrial)
            {
                LicenseType = LicenseType.Trial;
                if (data.HasExpired)
                {
                    // First pass after expiry: LastCheck is missing or not later than Expiration,
                    // so the failure is raised without reset and LastCheck is stamped now. On the
                    // next pass LastCheck is past Expiration, and the trial silently drops to
                    // None.
                    if (!data.LastCheck.HasValue ||
                        data.LastCheck.Value <= data.Expiration.Value.DateTime)
                    {
                        HandleLicenseFailure(LicensingFailureReason.TrialExpired, false);
                        data.LastCheck = DateTime.UtcNow;
                        // Written straight to the field and setting, not through
                        // UpdateLicenseData, so validation is not re-entered from here.
                        _licenseData = data;
                        Setting.License = _licenseData.EncodedLicense;
                        return;
                    }
                    LicenseType = LicenseType.None;
                }
                else
                {
                    // An unsigned trial claiming more than 32 days remaining, for example 33, is
                    // treated as an expired trial and reset.
                    if (string.IsNullOrEmpty(data.Signature) &&
                        data.DaysRemaining != null &&
                        data.DaysRemaining > 32)
                    {
                        HandleLicenseFailure(LicensingFailureReason.TrialExpired, true);
                        return;
                    }
                    if (!string.IsNullOrEmpty(data.Signature) &&
                        !data.SignatureIsValid)
                    {
                        HandleLicenseFailure(LicensingFailureReason.InvalidSignature, true);
                    }
                }
            }
            else if (data.HasLicenseKey)
            {
                // Registered requires a valid signature; a missing signature fails the same way as
                // a bad one.
                LicenseType = LicenseType.Registered;
                if (string.IsNullOrEmpty(data.Signature) ||
                    !data.SignatureIsValid)
                {
                    HandleLicenseFailure(LicensingFailureReason.InvalidSignature, true);
                }
                else if (data.HasExpired)
                {
                    HandleLicenseFailure(LicensingFailureReason.LicenseExpired, true);
                }
            }
            DebugLog.Log(DebugLog.LogLevel.Info, "License type: {0}, Username: {1}", LicenseType, Username);
            // Re-read because a failure with reset above may have replaced the stored data.
            data = LicenseData;
            if (!string.IsNullOrEmpty(data.LicenseKey) &&
                !data.HasExpired && !_validationInProgress)
            {
                // 100 stands for "never checked", which always exceeds the 6-day limit below, so a
                // license without LastCheck is checked online. A LastCheck 7 days old triggers a
                // check; 6 days does not.
                long daysSinceLastCheck = 100;
                if (data.LastCheck.HasValue)
                {
                    daysSinceLastCheck = DateIntervalCalculator.GetDifference(DateInterval.Day,
                                                           data.LastCheck.Value,
                                                           DateTime.UtcNow);
                }
                if (!data.SignatureIsValid || daysSinceLastCheck > 6)
                {
                    ThreadPool.QueueUserWorkItem(o =>
                        {
                            _validationInProgress = true;
                            DebugLog.LogMethod(DebugLog.LogLevel.Debug);
                            // The request waits about ten seconds after being queued before
                            // calling the service.
                            Thread.Sleep(10000); //* Wait like 10 seconds before we attempt a validation
                            var service = new LicenseService();
                            SoapValidationResponse response;
                            // Uses the data current after the delay, not the snapshot that
                            // scheduled the check.
                            LicenseData currentData = LicenseData;
                            if (currentData.IsTrial)
                            {
                                // Trials are refreshed by re-requesting the trial with the stored
                                // expiration instead of validating a key.
                                response = service.ActivateTrial(currentData.Expiration);
                            }
                            else
                            {
                                response = service.ValidateLicense(currentData.LicenseKey);
                            }
                            DebugLog.LogObject(DebugLog.LogLevel.Debug, response);
                            switch (response.ResponseCode)
                            {
                                case SoapValidationResponseCode.Success:
                                    DebugLog.Log(DebugLog.LogLevel.Info, "Updating last check...");
                                    // Server fields replace the local ones while the key is kept.
                                    // The new LastCheck makes the nested ValidateLicense see zero
                                    // days since the check, and the flag still being set stops a
                                    // requeue.
                                    UpdateLicenseData(new LicenseData
                                    {
                                        LastCheck = DateTime.UtcNow,
                                        Name = response.Username,
                                        Signature = response.Signature,
                                        Expiration = response.Expiration,
                                        LicenseKey = currentData.LicenseKey
                                    });
                                    break;
                                case SoapValidationResponseCode.InvalidGUID:
                                    // Online failures with reset clear only the persisted
                                    // Setting.License; the in-memory data stays until the next
                                    // update or restart.
                                    HandleLicenseFailure(LicensingFailureReason.InvalidGUID, response, true);
                                    break;
                                case SoapValidationResponseCode.InvalidSerialNumber:
                                    HandleLicenseFailure(LicensingFailureReason.InvalidSerialNumber, response,
                                                         true);
                                    break;
                                case SoapValidationResponseCode.Expired:
                                    // We better verify again that we're a trial
                                    // cuz otherwise we shouldn't care.
                                    LicenseData licenseData = LicenseData;
                                    if (licenseData.IsTrial)
                                    {
                                        HandleLicenseFailure(LicensingFailureReason.TrialExpired, response, true);
                                    }
                                    else
                                    {
                                        HandleLicenseFailure(LicensingFailureReason.LicenseExpired, response, true);
                                    }
                                    break;
                                // Server-side errors are logged only; the license type and stored
                                // data are left as they are.
                                case SoapValidationResponseCode.AccessDenied:
                                case SoapValidationResponseCode.DatabaseError:
                                    DebugLog.Log(DebugLog.LogLevel.Critical, "Validation failure!!!");
                                    DebugLog.LogObject(DebugLog.LogLevel.Critical, response);
                                    break;
                                // No change is made, so the next ValidateLicense after the 6-day
                                // window will queue another attempt.
                                case SoapValidationResponseCode.ConnectionError:
                                    // Don't do anything, since we can't validate this thing
                                    break;
                                case SoapValidationResponseCode.InvalidRequest:
                                    break;
                            }
                            _validationInProgress = false;
                        });
                }
            }
        }

        /// <summary>
        /// Common handling for key and trial activation; licenseKey is what gets stored as the key
        /// on success.
        /// </summary>
        private void HandleLicenseActivateResponse(SoapValidationResponse response, string licenseKey)
        {
            DebugLog.Log(DebugLog.LogLevel.Info, licenseKey);
            DebugLog.LogObject(DebugLog.LogLevel.Debug, response);
            switch (response.ResponseCode)
            {
                // An Expired reply is stored like a success, so ValidateLicense then applies the
                // expired-license or expired-trial rules to the server's data.
                case SoapValidationResponseCode.Expired:
                case SoapValidationResponseCode.Success:
                    UpdateLicenseData(new LicenseData
                    {
                        LicenseKey = licenseKey,
                        Name = response.Username,
                        Signature = response.Signature,
                        LastCheck = DateTime.UtcNow,
                        Expiration = response.Expiration
                    });
                    break;
                case SoapValidationResponseCode.InvalidGUID:
                case SoapValidationResponseCode.InvalidSerialNumber:
                    // Re-validates the data already stored instead of storing anything from the
                    // rejected reply.
                    ValidateLicense();
                    break;
                default:
                    // For a trial request that got any other reply, such as a connection error, a
                    // local unsigned 31-day trial is stored. With no LastCheck, the following
                    // validation schedules an online check.
                    if (licenseKey == LicenseStrings.Trial)
                    {
                        UpdateLicenseData(new LicenseData
                        {
                            LicenseKey = LicenseStrings.Trial,
                            LastCheck = null,
                            Expiration = new Timestamp(DateTime.UtcNow.AddDays(31))
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Offline failure path. With reset, the stored license is replaced by a new LicenseData
        /// through UpdateLicenseData and the setting is cleared, so the key is gone both in memory
        /// and on disk.
        /// </summary>
        private void HandleLicenseFailure(LicensingFailureReason reason, bool reset)
        {
            DebugLog.Log(DebugLog.LogLevel.Critical, reason.ToString());
            if (reset)
            {
                using (TimedLock.Lock(_padlock))
                {
                    LicenseData data = new LicenseData();
                    UpdateLicenseData(data);
                }
                Setting.License = null;
            }
            // Set after any reset so the final type is None whatever the nested validation
            // decided.
            LicenseType = LicenseType.None;
            if (OfflineLicenseValidationFailed != null)
            {
                OfflineLicenseValidationFailed(this, new ValidationFailedEventArgs(reason));
            }
        }

        /// <summary>
        /// Online failure path. It raises OnlineLicenseValidationFailed with the service response
        /// attached, so handlers can inspect the server's reply.
        /// </summary>
        private void HandleLicenseFailure(LicensingFailureReason reason, SoapValidationResponse response, bool reset)
        {
            DebugLog.Log(DebugLog.LogLevel.Critical, reason.ToString());
            if (reset)
            {
                Setting.License = null;
            }
            LicenseType = LicenseType.None;
            if (OnlineLicenseValidationFailed != null)
            {
                OnlineLicenseValidationFailed(this, new LicenseValidationEventArgs(reason, response));
            }
        }
    }
}
