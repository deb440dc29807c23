/*
 * Decides when to raise full, low, critical and soft-minimum battery alerts from each status
 * update, and delivers each alert as a popup, a sound, speaker beeps and an optional user script,
 * as the settings allow. CheckBatteryLevel is the entry point. It re-arms the once-per-level flags
 * when the power state changes, tests each level, calls Show for the popup and then Refresh to
 * redraw its text. Show caches the level and status that Refresh and UpdateText later read, opens
 * the popup and starts the auto-close timer. Once Show has run, the Closing event, the popup's own
 * closing and the timer all end in _batteryWarning_Closing, which closes the popup and stops the
 * timer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;

using BatteryBar.Utilities;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.Win32;

namespace BatteryBar.Utilities.Batteries {
	public class BatteryWarning {
		/// <summary>
		/// Backing delegate for Closing, raised by Close. Show assigns it rather than adding to it,
		/// so after a Show it holds only _batteryWarning_Closing.
		/// </summary>
		EventHandler _batteryWarningClosing;
		public event EventHandler Closing {
			add { _batteryWarningClosing += value; }
			remove { _batteryWarningClosing -= value; }
		}
		/// <summary>
		/// Guards Refresh, which can be reached from CheckBatteryLevel, Show and UpdateText.
		/// </summary>
		object _lockingObject;
		/// <summary>
		/// Each of these flags lets its alert fire once; only Reset clears them, and
		/// CheckBatteryLevel calls Reset when the power state changes.
		/// </summary>
		bool _wasShownLowWarning;
		bool _wasShownCriticalWarning;
		bool _wasShownSpecialCriticalWarning;
		bool _wasShownFullWarning;
		/// <summary>
		/// Level and status of the popup now shown; Show sets both, UpdateText replaces only the
		/// status, and Refresh reads them to build the text.
		/// </summary>
		BatteryWarningLevel _cachedWarningLevel;
		BatteryUpdateStatus _cachedStatus;
		BatteryStatusPowerState _lastPowerState;  // Because BatteryUpdateStatus is a reference type this is the easiest way to compare to see if it's different.

		LowBatteryPopup _batteryWarningPanel;
		Popup _popup;

		System.Timers.Timer _autoCloseTimeout;
		void _autoCloseTimer_Elapsed(object sender, ElapsedEventArgs e) {
			if(_popup != null && _batteryWarningPanel != null) {
				// The timer's Elapsed runs on a thread-pool thread, so Close is marshalled to the
				// popup's UI thread through Invoke.
				_popup.Invoke(new MethodInvoker(_popup.Close));
				_autoCloseTimeout.Enabled = false;
			}
		}
		public BatteryWarning() {
			// Initialize to an empty event handler to insure no NullReferenceExceptions
			_batteryWarningClosing += delegate { };
			_lockingObject = new object();
			// Starts true so no full alert fires at startup; a later power-state change calls
			// Reset and clears it.
			_wasShownFullWarning = true;
			// The timer exists only if the timeout was positive at construction; otherwise Show
			// never starts auto-close, even if the setting changes later.
			if(Setting.AutoCloseNotificationTimeout > 0) {
				// X1000 for seconds instead of miliseconds
				_autoCloseTimeout = new System.Timers.Timer(Setting.AutoCloseNotificationTimeout * 1000);
				// AutoReset false makes the timer fire once per Show; Show re-enables it for each
				// new popup.
				_autoCloseTimeout.AutoReset = false;
				_autoCloseTimeout.Elapsed += delegate(object sender, ElapsedEventArgs e) {
					if(_popup != null && _batteryWarningPanel != null) {
						_popup.Invoke(new MethodInvoker(_popup.Close));
						_autoCloseTimeout.Enabled = false;
					}
				};
				_autoCloseTimeout.Enabled = false;
			}
		}

		public void CheckBatteryLevel(BatteryUpdateStatus batteryStatus) {
			if(LicenseManager.Instance.LicenseType == LicenseType.Expired) {
				return;
			}

			// Any change of power state, for example from Discharging to Online, closes the open
			// popup first.
			if(_lastPowerState != batteryStatus.SimplePowerState) {
				Close();
				// The first reading only records the state, so it does not re-arm the full alert.
				if(_lastPowerState != BatteryStatusPowerState.Unknown) {
					Reset(batteryStatus);
				}
				_lastPowerState = batteryStatus.SimplePowerState;
			}

			// Check the warnings in order of lowest (Full)  to highest (Critical)
			// This is so the warnings are not over-ridden by the next warning.
			// Making this so that hey are not over-ridden is the main reason the Critical and Full battery warnings are in like this
			if(IsFullBattery(batteryStatus) && !_wasShownFullWarning) {
				DebugLog.Log(DebugLog.LogLevel.Debug, "IsFullBattery");
				_wasShownFullWarning = true;
				if(Setting.ShowFullBatteryNotification) {
					Show(batteryStatus, BatteryWarningLevel.Full);
				}
				if(Setting.PlayFullBatteryAlarm) {
					if(Setting.PlayFullBatterySpeakerBeep) {
						PlaySpeakerBeep(1, 1000, 800);
					}
					PlayAlarm(BatteryWarningLevel.Full);
				}
				if(!string.IsNullOrEmpty(Setting.FullBatteryCustomScript)) {
					StartScript(Setting.FullBatteryCustomScript);
				}
			}

			if(batteryStatus.SimplePowerState == BatteryStatusPowerState.Discharging) {
				// With SoftMinimumPercent 5, this fires while Percentage is below 6.55. Because
				// the chain uses else-if, once this condition holds the critical and low checks
				// are skipped, even after the flag is set.
				if(batteryStatus.Percent.Percentage < Setting.SoftMinimumPercent + 1.55) {  // 1.55 = .55 provides anti-flickering for percent rounded up, 1.0 provides percentage increase for when it updates when no longer discharging
					if(!_wasShownSpecialCriticalWarning) {
						_wasShownSpecialCriticalWarning = true;
						if(Setting.ShowCriticalBatteryWarning) {
							Show(batteryStatus, BatteryWarningLevel.SoftMinimum);
						}
						if(Setting.PlayCriticalBatteryAlarm) {
							if(Setting.PlayCriticalBatterySpeakerBeep) {
								PlaySpeakerBeep(8, 250, 2000);
							}
							PlayAlarm(BatteryWarningLevel.SoftMinimum);
						}
						if(!string.IsNullOrEmpty(Setting.CriticalBatteryCustomScript)) {
							StartScript(Setting.CriticalBatteryCustomScript);
						}
					}
				}
				else if(IsCriticalBattery(batteryStatus)) {
					if(!_wasShownCriticalWarning) {
						_wasShownCriticalWarning = true;
						if(Setting.ShowCriticalBatteryWarning) {
							Show(batteryStatus, BatteryWarningLevel.Critical);
						}
						if(Setting.PlayCriticalBatteryAlarm) {
							if(Setting.PlayCriticalBatterySpeakerBeep) {
								PlaySpeakerBeep(6, 300, 2000);
							}
							PlayAlarm(BatteryWarningLevel.Critical);
						}
						if(!string.IsNullOrEmpty(Setting.CriticalBatteryCustomScript)) {
							StartScript(Setting.CriticalBatteryCustomScript);
						}
					}
				}
				else if(IsLowBattery(batteryStatus) && !_wasShownLowWarning) {
					_wasShownLowWarning = true;
					if(Setting.ShowLowBatteryWarning) {
						Show(batteryStatus, BatteryWarningLevel.Low);
					}
					if(Setting.PlayLowBatteryAlarm) {
						if(Setting.PlayLowBatterySpeakerBeep) {
							PlaySpeakerBeep(3, 500, 2000);
						}
						PlayAlarm(BatteryWarningLevel.Low);
					}
					if(!string.IsNullOrEmpty(Setting.LowBatteryCustomScript)) {
						StartScript(Setting.LowBatteryCustomScript);
					}
				}

			}

			// Redraws any open popup with the cached status on every update, whether or not a new
			// alert fired.
			Refresh();
		}

		public static bool IsFullBattery(BatteryUpdateStatus status) {
			// A 100% setting is treated as 95% or more with the plain Online state. Any other
			// value needs the Online bit in the flags, so 91% against a setting of 90 passes even
			// when other flags are set.
			if(Setting.BatteryFullPercent == 100) {
				return status.Percent.Percentage >= 95 && status.SimplePowerState == BatteryStatusPowerState.Online;
			}
			return status.Percent.Percentage >= Setting.BatteryFullPercent && (status.PowerState & BatteryStatusPowerState.Online) == BatteryStatusPowerState.Online;
		}
		public static bool IsLowBattery(BatteryUpdateStatus status) {
			if(Setting.BatteryWarningType == BatteryWarningType.Percent) {
				// The 0.05 margin lets a reading just above the threshold count. With
				// BatteryLowPercent 10, 10.04 is low and 10.1 is not.
				return status.Percent.Percentage < Setting.BatteryLowPercent + 0.05;
			}
			// Prefers the estimate, then the raw value. Integer division then gives whole minutes:
			// 119 s becomes 1 minute. 59 s or an unknown time becomes 0, which never counts as
			// low.
			var remaining = status.EstimatedSecondsRemaining > 0 ? status.EstimatedSecondsRemaining : (status.RawSecondsRemaining > 0 ? status.RawSecondsRemaining : 0);
			var remainingMinutes = remaining / 60;
			return remainingMinutes > 0 && remainingMinutes <= Setting.BatteryLowMinutes;
		}
		public static bool IsCriticalBattery(BatteryUpdateStatus status) {
			if(Setting.BatteryWarningType == BatteryWarningType.Percent) {
				return status.Percent.Percentage < Setting.BatteryCriticalPercent + 0.05;
			}
			int remaining = status.EstimatedSecondsRemaining > 0 ? status.EstimatedSecondsRemaining : (status.RawSecondsRemaining > 0 ? status.RawSecondsRemaining : 0);
			int remainingMinutes = remaining / 60;
			return remainingMinutes > 0 && remainingMinutes <= Setting.BatteryCriticalMinutes;
		}

		public void Close() {
			// Before any Show this raises only the empty delegate from the constructor.
			_batteryWarningClosing(this, EventArgs.Empty);
		}
		/// <summary>
		/// The status argument is not read; all four flags are cleared, so every level can fire
		/// again.
		/// </summary>
		public void Reset(BatteryUpdateStatus status) {
			_wasShownLowWarning = false;
			_wasShownCriticalWarning = false;
			_wasShownFullWarning = false;
			_wasShownSpecialCriticalWarning = false;
		}
		public void Refresh() {
			using(TimedLock.Lock(_lockingObject)) {
				if(_batteryWarningPanel != null) {
					try {

						// The None level or an unknown level throws. The catch below logs it and
						// skips the panel Refresh.
						switch(_cachedWarningLevel) {
							case BatteryWarningLevel.Low:
								_batteryWarningPanel.Icon(Properties.Resources.laptopBattery);
								_batteryWarningPanel.Message(ModifyText(Translate.LowBatteryPopup_Message, _cachedStatus.EstimatedSecondsRemaining, _cachedStatus.Percent));
								_batteryWarningPanel.Title(ModifyText(Translate.LowBatteryPopup_Title, _cachedStatus.EstimatedSecondsRemaining, _cachedStatus.Percent));
								break;
							case BatteryWarningLevel.Critical:
							case BatteryWarningLevel.SoftMinimum:
								_batteryWarningPanel.Icon(Properties.Resources.laptopBatteryCritical);
								_batteryWarningPanel.Message(ModifyText(Translate.CriticalBatteryPopup_Message, _cachedStatus.EstimatedSecondsRemaining, _cachedStatus.Percent));
								_batteryWarningPanel.Title(ModifyText(Translate.CriticalBatteryPopup_Title, _cachedStatus.EstimatedSecondsRemaining, _cachedStatus.Percent));
								break;
							case BatteryWarningLevel.Full:
								_batteryWarningPanel.Icon(Properties.Resources.laptopBattery);
								// The full texts are used as they stand, without %REMAINING% or
								// %PERCENTAGE% substitution.
								_batteryWarningPanel.Message(Translate.FullBatteryPopup_Message);
								_batteryWarningPanel.Title(Translate.FullBatteryPopup_Title);
								break;
							case BatteryWarningLevel.None:
							default:
								throw new ArgumentOutOfRangeException("_cachedWarningLevel", "WarningLevel = BatteryWarningLevel.None");
						}
						_batteryWarningPanel.Refresh();
					}
					catch(Exception ex) {
						DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
					}
				}
			}
		}
		public void Show(BatteryUpdateStatus batteryStatus, BatteryWarningLevel level) {
			DebugLog.LogMethod(DebugLog.LogLevel.Debug);

			// Close runs before the new panel replaces the old one, so the previous popup goes
			// through _batteryWarning_Closing.
			Close();    // If there was one already open, close it

			_batteryWarningPanel = new LowBatteryPopup();

			// Both values must be cached before Refresh, which reads them to fill in the new
			// panel.
			_cachedWarningLevel = level;
			_cachedStatus = batteryStatus;

			Refresh();

			_batteryWarningPanel.ShowButtons(false);

			if(_popup != null) {//remove the closing event so two are not added.
				Closing -= new EventHandler(_batteryWarning_Closing);
			}
			_popup = Notification.Show(_batteryWarningPanel);
			_popup.Closing += new ToolStripDropDownClosingEventHandler(_batteryWarning_Closing);
			_batteryWarningClosing = new EventHandler(_batteryWarning_Closing);

			if(Setting.AutoCloseNotification && _autoCloseTimeout != null) {
				// X1000 for seconds instead of miliseconds
				_autoCloseTimeout.Interval = Setting.AutoCloseNotificationTimeout * 1000;
				_autoCloseTimeout.Enabled = true;
			}
		}
		void _batteryWarning_Closing(object sender, EventArgs e) {
			DebugLog.LogMethod(DebugLog.LogLevel.Debug);

			if(_popup != null && !_popup.IsDisposed) {
				// Unsubscribed from Closing, where Show subscribed it, before closing, so the Close
				// below does not raise this handler again.
				_popup.Closing -= new ToolStripDropDownClosingEventHandler(_batteryWarning_Closing);
				_popup.Close();
			}
			// Stops a pending auto-close, so a timer from an earlier popup cannot close a later
			// one.
			if(_autoCloseTimeout != null && _autoCloseTimeout.Enabled) {
				_autoCloseTimeout.Enabled = false;
			}
		}

		public void UpdateText(object sender, BatteryStatusEventArgs e) {
			// Updates only while the popup is visible. The alert level stays the same; only the
			// numbers in the text change.
			if(_popup != null && e != null && _popup.Visible) {
				_cachedStatus = e.Status;
				Refresh();
			}
		}

		void PlaySpeakerBeep(int nums, int interval, int frequency) {
			DebugLog.LogMethod(DebugLog.LogLevel.Debug);
			// Runs on the thread pool so the caller does not wait for the beeps.
			ThreadPool.QueueUserWorkItem(new WaitCallback(delegate(object arg) {
				for(int i = 0; i < nums; i++) {
					API.Beep(frequency, interval);
					if(i < nums - 1) {
						// The 250 ms pause comes between calls only, so three calls have two
						// pauses. The low alert (3 × 500) therefore adds 500 ms of gaps.
						Thread.Sleep(250);
					}
				}
			}));
		}

		void PlayAlarm(BatteryWarningLevel level) {
			DebugLog.LogMethod(DebugLog.LogLevel.Debug);
			DebugLog.Log(DebugLog.LogLevel.Info, "Playing Alarm for Warning Level: " + level.ToString());
			// Each level uses its custom file when set, and otherwise the user's theme sound for
			// Alert or Exclamation. The None level plays nothing.
			switch(level) {
				case BatteryWarningLevel.Low:
					if(!string.IsNullOrEmpty(Setting.CustomLowBatteryAlarm)) {
						PlaySound(Setting.CustomLowBatteryAlarm);
					}
					else {
						PlayFromRegistryThemeSound(@"AppEvents\Schemes\Apps\.Default\Alert");
					}
					break;
				case BatteryWarningLevel.Critical:
				case BatteryWarningLevel.SoftMinimum:
					if(!string.IsNullOrEmpty(Setting.CustomCriticalBatteryAlarm)) {
						PlaySound(Setting.CustomCriticalBatteryAlarm);
					}
					else {
						PlayFromRegistryThemeSound(@"AppEvents\Schemes\Apps\.Default\Exclamation");
					}
					break;
				case BatteryWarningLevel.Full:
					if(!string.IsNullOrEmpty(Setting.CustomFullBatteryAlarm)) {
						PlaySound(Setting.CustomFullBatteryAlarm);
					}
					else {
						PlayFromRegistryThemeSound(@"AppEvents\Schemes\Apps\.Default\Exclamation");
					}
					break;
			}
		}
		void PlayFromRegistryThemeSound(string key) {
			DebugLog.LogMethod(DebugLog.LogLevel.Debug);
			try {
				// Reads the ".Current" subkey of the given HKEY_CURRENT_USER scheme key, whose
				// default value is the sound file path.
				RegistryKey alertKey = Registry.CurrentUser.OpenSubKey(@"" + key + @"\.Current");
				if(alertKey != null) {
					// A missing default value makes GetValue return null, so ToString throws; the
					// catch then falls through to the Asterisk sound.
					string file = alertKey.GetValue(string.Empty).ToString();
					alertKey.Close();
					PlaySound(file);
					return;
				}
			}
			catch { }
			SystemSounds.Asterisk.Play();
		}

		void PlaySound(string file) {
			DebugLog.LogMethod(DebugLog.LogLevel.Debug);

			// A missing file or an invalid wave file (InvalidOperationException) both fall back to
			// the Asterisk system sound; the return inside try skips that fallback on success.
			if(File.Exists(file)) {
				SoundPlayer sound = new SoundPlayer(file);
				DebugLog.Log(DebugLog.LogLevel.Info, "Sound file: " + file);
				try {
					sound.Play();
					return;
				}
				catch(InvalidOperationException ex) {
					DebugLog.LogException(DebugLog.LogLevel.Error, ex);
				}
				finally {
					sound.Dispose();
				}
			}
			SystemSounds.Asterisk.Play();
		}

		void StartScript(string file) {
			DebugLog.LogMethod("");
			try {
				if(File.Exists(file)) {
					ProcessStartInfo startInfo = new ProcessStartInfo();
					// Shell execution opens the file through its association, so the script can be
					// any file type the shell can open.
					startInfo.UseShellExecute = true;
					startInfo.FileName = file;
					startInfo.WindowStyle = ProcessWindowStyle.Minimized;

					Process myProcess = new Process();
					myProcess.StartInfo = startInfo;
					// Without EnableRaisingEvents the Exited handler below would never run.
					myProcess.EnableRaisingEvents = true;
					myProcess.Exited += new EventHandler(delegate(object sender, EventArgs e) {
						DebugLog.Log(DebugLog.LogLevel.Debug, "Process Exited: ExitCode: {0}", myProcess.ExitCode);
						// Only positive exit codes are reported; zero and negative codes are just
						// logged.
						if(myProcess.ExitCode > 0) {
							BatteryBar.Utilities.Controls.MessageBox.Show("Exit Code: " + myProcess.ExitCode, "Error", BatteryBar.Utilities.Controls.MessageBoxType.Error);
						}
						myProcess.Dispose();
					});
					myProcess.Start();
				}
			}
			catch(Exception ex) {
				DebugLog.LogException(DebugLog.LogLevel.Error, ex, "Process: " + file);
				BatteryBar.Utilities.Controls.MessageBox.Show("Error Starting Process: \n" + ex.Message, "Error", BatteryBar.Utilities.Controls.MessageBoxType.Error);
			}
		}

		// A simple modifier to allow the utilities substitute %PERCENTAGE% and %REMAINING%
		string ModifyText(string text, int totalSecondsRemaining, Percent currentPercent) {
			int hoursRemaining;

			string output = text;
			try {
				if(string.IsNullOrEmpty(text)) {
					throw new ArgumentNullException();
				}
				if(output.Contains("%REMAINING%")) {
					// The value put in is whole minutes: 5430 seconds gives "90".
					output = output.Replace("%REMAINING%", ((hoursRemaining = (totalSecondsRemaining / 60))).ToString());
				}
				if(output.Contains("%PERCENTAGE%")) {
					output = output.Replace("%PERCENTAGE%", currentPercent.ToString());
				}
				return output;
			}
			catch(Exception ex) {
				DebugLog.LogException(DebugLog.LogLevel.Error, ex);

				if(output.Contains("%REMAINING%")) {
					output = output.Replace("%REMAINING%", "!NULL");
				}
				if(output.Contains("%PERCENTAGE%")) {
					output = output.Replace("%PERCENTAGE%", "!NULL");
				}
				return output;
			}
		}

		delegate void VoidAction();
	}
}
