// Example host for the desk band: it plays the part Explorer plays on Windows, and no more. It
// makes a strip like the taskbar, creates the band, puts it in the strip (the site Explorer gives
// it), shows it, saves it from time to time and at the end, then hides and disposes it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BandHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new TaskbarStrip());
        }
    }

    internal sealed class TaskbarStrip : Form
    {
        private readonly global::BatteryBar.BatteryBar _band;
        private readonly Timer _saveTimer = new Timer { Interval = 15000 };

        public TaskbarStrip()
        {
            Text = "BatteryBar band host";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.FromArgb(32, 32, 48);
            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            Bounds = new Rectangle(screen.Left, screen.Bottom - 60, 320, 60);

            _band = new global::BatteryBar.BatteryBar();
            _band.hWndParent = Handle;
            _band.Parent = this;
            _saveTimer.Tick += delegate { _band.Save(true); };
        }

        public global::BatteryBar.BatteryBar Band
        {
            get { return _band; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _band.ShowDW(true);
            _saveTimer.Start();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _saveTimer.Stop();
            _band.Save(true);
            _band.ShowDW(false);
            _band.Dispose();
            base.OnFormClosing(e);
        }
    }
}
