/*
 * Runs the main form as a single copy guarded by a named mutex. If another process already owns
 * the mutex, it shows an error, hides the toolbar and exits. While the form runs, AppDomain and
 * Windows Forms thread exceptions both go to currentDomain_UnhandledException. That method logs
 * them and shows an error notification.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using BatteryBar.Utilities;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Win32;

namespace BatteryBar.Solo {
	internal static class Program {
		[STAThread]
		static void Main() {
			bool createdNew;

			// The named mutex enforces a single running copy; createdNew is true only when this process
			// created it, and disposing it at the end releases the name for the next launch.
			using (new Mutex(true, "BatteryBar", out createdNew)) {
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				if (createdNew) {
					try {
						AppDomain.CurrentDomain.UnhandledException += currentDomain_UnhandledException;

						Application.ThreadException += Application_ThreadException;
						// CatchException sends UI-thread exceptions to ThreadException instead of
						// ending the process, and it must be set before Run starts the message
						// loop.
						Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
						Application.Run(new BatteryBarForm());

						// manually flush the debug log
						DebugLog.Flush(false);
					} catch (Exception ex) {
						// Exceptions that escape Run take the same logging path, marked as
						// non-terminating.
						currentDomain_UnhandledException(null, new UnhandledExceptionEventArgs(ex, false));
					}

					AppDomain.CurrentDomain.UnhandledException -= currentDomain_UnhandledException;
					Application.ThreadException -= Application_ThreadException;

					return;
				}

				// Reached only when another process already holds the mutex.
				Utilities.Controls.MessageBox.Show(Translate.BatteryBar_SingleInstance, Translate.MessageBox_Error, MessageBoxType.Error);

				API.HideToolbar();
				Application.Exit();
			}
		}
		static void Application_ThreadException(object sender, ThreadExceptionEventArgs e) {
			currentDomain_UnhandledException(sender, new UnhandledExceptionEventArgs(e.Exception, false));
		}
		static void currentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
			if (e.ExceptionObject == null) {
				return;
			}
			// Accepts only Exception or a subclass; other thrown objects are ignored.
			if (e.ExceptionObject.GetType() != typeof(Exception) && !e.ExceptionObject.GetType().IsSubclassOf(typeof(Exception))) {
				return;
			}
			// Thread aborts are skipped, so no error notification is shown for them.
			if (e.ExceptionObject.GetType() == typeof(ThreadAbortException)) {
				return;
			}

			DebugLog.LogMethod(DebugLog.LogLevel.Debug, null);

			Exception ex = (Exception)e.ExceptionObject;
			DebugLog.LogException(DebugLog.LogLevel.Error, ex, "** Unhandled Exception **");

			ErrorNotification.Show();
		}
	}
}
