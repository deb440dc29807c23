using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Settings;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestFramework("BatteryBar.Tests.OneThreadFramework", "BatteryBar.Tests")]

namespace BatteryBar.Tests
{
    /// <summary>
    /// Runs every test on one thread that pumps its windows' messages: windows and the program's
    /// context belong to the thread that made them, and xunit would otherwise go on with the next
    /// test on whichever pool thread ended a wait.
    /// </summary>
    public sealed class OneThreadFramework : XunitTestFramework
    {
        public OneThreadFramework(IMessageSink messageSink) : base(messageSink)
        {
        }

        protected override ITestFrameworkExecutor CreateExecutor(AssemblyName assemblyName)
        {
            return new Executor(assemblyName, SourceInformationProvider, DiagnosticMessageSink);
        }

        private sealed class Executor : XunitTestFrameworkExecutor
        {
            public Executor(AssemblyName assemblyName, ISourceInformationProvider sourceInformationProvider, IMessageSink diagnosticMessageSink)
                : base(assemblyName, sourceInformationProvider, diagnosticMessageSink)
            {
            }

            protected override void RunTestCases(IEnumerable<IXunitTestCase> testCases, IMessageSink executionMessageSink, ITestFrameworkExecutionOptions executionOptions)
            {
                Thread thread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                    using (XunitTestAssemblyRunner runner = new XunitTestAssemblyRunner(TestAssembly, testCases, DiagnosticMessageSink, executionMessageSink, executionOptions))
                    {
                        Task run = runner.RunAsync();
                        while (!run.IsCompleted)
                        {
                            Application.DoEvents();
                            Thread.Sleep(1);
                        }
                    }
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
        }
    }

    /// <summary>
    /// The stand-in battery: writes the file the device reads and has the program read it.
    /// </summary>
    internal static class TestBattery
    {
        public const string Discharging = "ac=0\ncapacity=31000\nfull=45000\nrate=-9500\nid=TEST-1\nname=Test battery\nserial=42\n";
        public const string Charging = "ac=1\ncharging=1\ncapacity=40000\nfull=45000\nrate=12000\nid=TEST-1\nname=Test battery\nserial=42\n";
        public const string OnAC = "ac=1\ncapacity=45000\nfull=45000\nrate=0\nid=TEST-1\nname=Test battery\nserial=42\n";

        public static string FilePath
        {
            get { return Path.Combine(Setting.SettingsPath, "battery.txt"); }
        }

        /// <summary>
        /// A battery at the given percent of 45000 mWh, discharging at 9500 mW.
        /// </summary>
        public static string At(double percent)
        {
            return "ac=0\ncapacity=" + (int)(45000 * percent / 100) + "\nfull=45000\nrate=-9500\nid=TEST-1\nname=Test battery\nserial=42\n";
        }

        /// <summary>
        /// Writes the file, finds the batteries again and reads them once.
        /// </summary>
        public static BatteryUpdateStatus Set(string content)
        {
            File.WriteAllText(FilePath, content);
            BatteryManager.Instance.Refresh();
            return BatteryManager.Instance.Status;
        }

        /// <summary>
        /// Empties the learned estimates, as the Preferences' reset does, and reloads them.
        /// </summary>
        public static void ForgetEstimates()
        {
            TimeEstimateStore.CreateEmptyDocument();
            TimeEstimateStore.SaveDocument();
            BatteryManager.Instance.LoadData();
        }

        /// <summary>
        /// Writes the file and has the manager read it, as its timer does.
        /// </summary>
        public static BatteryUpdateStatus Poll(string content)
        {
            File.WriteAllText(FilePath, content);
            BatteryManager.Instance.OnApplicationStart();
            return BatteryManager.Instance.Status;
        }
    }

    /// <summary>
    /// Reads the program's private parts.
    /// </summary>
    internal static class Reflect
    {
        private const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        public static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, Any).Invoke(owner, args);
        }
    }

    /// <summary>
    /// Runs the message loop of the test thread, and answers the modal dialogs that open meanwhile.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Shows the window a program starts, runs the test on it and closes it afterwards.
        /// </summary>
        public static void Run<T>(Func<T> create, Action<T> test) where T : Form
        {
            using (T form = create())
            {
                form.Show();
                Pump(300);
                try
                {
                    test(form);
                }
                finally
                {
                    form.Close();
                }
            }
        }

        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static void PumpUntil(Func<bool> done, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs the action; every modal dialog it opens is answered and its caption recorded.
        /// </summary>
        public static List<string> AnswerDialogs(Action action, DialogResult answer = DialogResult.No, List<string> texts = null)
        {
            List<string> captions = new List<string>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast())
                    {
                        if (form.Modal)
                        {
                            captions.Add(form.Text);
                            if (texts != null)
                                texts.Add(Reflect.Field<string>(form, "msgbox_text"));
                            form.DialogResult = answer;
                            form.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }

        /// <summary>
        /// The notices and popups on screen: Mono keeps each tool strip it made.
        /// </summary>
        public static List<Popup> ShownPopups()
        {
            List<Popup> shown = new List<Popup>();
            foreach (WeakReference strip in (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
                if (strip.Target is Popup && ((Popup)strip.Target).Visible)
                    shown.Add((Popup)strip.Target);
            return shown;
        }

        /// <summary>
        /// The notice shown last.
        /// </summary>
        public static Popup NewestNotice()
        {
            return ShownPopups().FindLast(p => Reflect.Field<Control>(p, "_content") is LowBatteryPopup);
        }

        /// <summary>
        /// The popup shows its content whole: the content fills it from its top-left corner and
        /// every part of the content lies inside it.
        /// </summary>
        public static void AssertWhole(Popup popup, Control content)
        {
            Assert.True(popup.Visible);
            Assert.True(popup.Width > 0 && popup.Height > 0, popup.Size.ToString());
            Assert.Equal(new Rectangle(Point.Empty, popup.Size), content.Bounds);
            AssertInside(content, content);
        }

        /// <summary>
        /// A notice shows whole in the bottom-right corner of the screen, above the taskbar.
        /// </summary>
        public static void AssertNotice(Popup popup, Control body)
        {
            AssertWhole(popup, body);
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            Assert.Equal(new Point(screen.Right, screen.Bottom), new Point(popup.Right, popup.Bottom));
        }

        private static void AssertInside(Control root, Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (!child.Visible)
                    continue;
                Rectangle bounds = root.RectangleToClient(child.RectangleToScreen(child.ClientRectangle));
                Assert.True(root.ClientRectangle.Contains(bounds), child.Name + " " + bounds + " outside " + root.ClientRectangle);
                AssertInside(root, child);
            }
        }

        internal static List<Form> Cast(this FormCollection forms)
        {
            List<Form> list = new List<Form>();
            foreach (Form form in forms)
                list.Add(form);
            return list;
        }
    }

    /// <summary>
    /// Every test runs in this one collection: before the first, the program's service addresses
    /// are pointed at this machine.
    /// </summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }

    /// <summary>
    /// Starts as the program does: the battery manager is made on the UI thread with that thread's
    /// context (in the program its first window installs it, here OneThreadFramework), so it raises
    /// its updates there and no window is ever made on a pool thread.
    /// </summary>
    public sealed class ProgramFixture
    {
        public ProgramFixture()
        {
            TestService.Down();
            // WMI does not answer under Mono, so each hardware lookup would retry for over a second
            // under one lock and many quick starts would time it out; on Windows the first lookup
            // is kept, as here.
            typeof(HardwareIdentifier).GetField("_cachedHardwareId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(HardwareIdentifier.GetInstance(), "TEST-HARDWARE-ID");
            GC.KeepAlive(BatteryManager.Instance);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Utilities.Update.AutoUpdateManager).TypeHandle);
        }
    }

    /// <summary>
    /// The local stand-in service, each time on a new free port, with the program's service
    /// addresses pointed at it.
    /// </summary>
    internal static class TestService
    {
        public static LocalService.LocalService Start(string manifest = "stable=1.0.0\nbeta=1.0.0\nfile=BatteryBar-update.txt\n")
        {
            string folder = Path.Combine(Setting.SettingsPath, "service-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "manifest.txt"), manifest);
            LocalService.LocalService service = new LocalService.LocalService(FreePort(), folder);
            service.Start();
            PointAt(service.Address);
            return service;
        }

        /// <summary>
        /// Points the program at an address; one where nothing listens stands for a service that is down.
        /// </summary>
        public static void PointAt(string address)
        {
            Utilities.Properties.Settings settings = Utilities.Properties.Settings.Default;
            settings["Utilities_Code_MelneLin_License_LicenseManager"] = address + "license";
            settings["Utilities_Code_MelneLin_Feedback_Feedback"] = address + "feedback";
            settings["Utilities_Code_MelneLin_LicenseValidator"] = address + "update";
            settings["Utilities_Update_DownloadAddress"] = address + "download/";
        }

        public static string Down()
        {
            string address = "http://127.0.0.1:" + FreePort() + "/";
            PointAt(address);
            return address;
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
