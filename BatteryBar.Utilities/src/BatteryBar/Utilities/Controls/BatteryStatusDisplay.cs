using System;
using System.Drawing;
using System.Windows.Forms;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Localization;

namespace BatteryBar.Utilities.Controls
{
    /// <summary>
    /// The hover popup's content: the combined battery status, one line per fact.
    /// </summary>
    public class BatteryStatusDisplay : UserControl
    {
        private readonly Label _title = new Label();
        private readonly TableLayoutPanel _table = new TableLayoutPanel();
        private BatteryUpdateStatus _status;

        public BatteryStatusDisplay()
        {
            Font = SerializableFont.GetDefaultFont();
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
            Padding = new Padding(6);
            _title.AutoSize = true;
            _title.Font = new Font(Font, FontStyle.Bold);
            _title.Dock = DockStyle.Top;
            _title.Padding = new Padding(0, 0, 0, 4);
            _table.AutoSize = true;
            _table.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _table.ColumnCount = 2;
            _table.Dock = DockStyle.Top;
            Controls.Add(_table);
            Controls.Add(_title);
            BorderStyle = BorderStyle.FixedSingle;
            Fill();
        }

        public string Title
        {
            get { return _title.Text; }
            set { _title.Text = value; }
        }

        public BatteryUpdateStatus CombinedBatteryUpdateStatus
        {
            get { return _status; }
            set
            {
                _status = value;
                Fill();
            }
        }

        /// <summary>
        /// The lines shown, label and value.
        /// </summary>
        internal string[][] Lines { get; private set; }

        /// <summary>
        /// Sizes the control to its text.
        /// </summary>
        public void AdjustSize()
        {
            Size table = _table.GetPreferredSize(Size.Empty);
            Size title = _title.GetPreferredSize(Size.Empty);
            Size = new Size(Math.Max(table.Width, title.Width) + Padding.Horizontal + 2, table.Height + title.Height + Padding.Vertical + 2);
        }

        private void Fill()
        {
            BatteryUpdateStatus s = _status;
            string[][] lines;
            if (s.SimplePowerState == BatteryStatusPowerState.NoBattery || s.FullCapacity == 0)
            {
                lines = new[] { new[] { Translate.PopupStatus_NoBatteriesDetected, string.Empty } };
            }
            else
            {
                bool charging = s.SimplePowerState == BatteryStatusPowerState.Charging;
                string state = charging ? Translate.PopupStatus_Charging
                    : (s.SimplePowerState == BatteryStatusPowerState.Discharging ? Translate.PopupStatus_Discharging : Translate.PopupStatus_Charged);
                string rate = string.Format("{0:N2} W", Math.Abs(s.Rate / 1000.0)) + (s.IsRateEstimated ? " " + Translate.PopupStatus_Estimated : string.Empty);
                string time = s.SecondsRemaining > 0 ? TimeToString.SecondsToString(s.SecondsRemaining) : Translate.PopupStatus_Calculating;
                BatteryManager manager = BatteryManager.Instance;
                BatteryMonitor first = manager.GetBatteries().Count > 0 ? manager.GetBatteries()[0] as BatteryMonitor : null;
                if (first != null && !charging && first.GetEstimatedSecondsRemaining() > 0)
                    time += " (" + TimeToString.SecondsToString(first.GetEstimatedSecondsRemaining()) + " " + Translate.PopupStatus_FullRuntime + ")";
                lines = new[] {
                    new[] { Translate.PopupStatus_AC, (s.PowerState & BatteryStatusPowerState.Online) != 0 ? Translate.PopupStatus_Connected : Translate.PopupStatus_Disconnected },
                    new[] { Translate.PopupStatus_Battery, state },
                    new[] { Translate.PopupStatus_Percent, s.Percent.ToString() },
                    new[] { Translate.PopupStatus_Capacity, string.Format(Translate.PopupStatus_CapacityData, s.Capacity, s.FullCapacity) },
                    new[] { charging ? Translate.PopupStatus_ChargeRate : Translate.PopupStatus_DischargeRate, rate },
                    new[] { Translate.PopupStatus_TimeRemaining, time },
                    new[] { Translate.PopupStatus_BatteryWear, string.Format(Translate.PopupStatus_BatteryWearData, first == null ? new Percent(0) : first.Details.BatteryWear) },
                    new[] { Translate.PopupStatus_ElapsedTime, string.Format(Translate.PopupStatus_ElapsedTimeData, manager.Tracker.GetElapsedText()) } };
            }
            Lines = lines;

            _table.SuspendLayout();
            _table.Controls.Clear();
            _table.RowCount = lines.Length;
            foreach (string[] line in lines)
            {
                _table.Controls.Add(new Label { Text = line[0], AutoSize = true, Margin = new Padding(0, 1, 8, 1) });
                _table.Controls.Add(new Label { Text = line[1], AutoSize = true, Margin = new Padding(0, 1, 0, 1) });
            }
            _table.ResumeLayout();
        }
    }
}
