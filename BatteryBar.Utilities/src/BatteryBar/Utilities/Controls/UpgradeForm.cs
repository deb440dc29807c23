using System;
using System.Drawing;
using System.Windows.Forms;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Settings;

namespace BatteryBar.Utilities.Controls
{
    /// <summary>
    /// Enter a licence key and have the licence service verify it; or start the free trial.
    /// </summary>
    public class UpgradeForm : Form
    {
        private readonly TextBox _key = new TextBox();
        private readonly Button _verify = new Button();
        private readonly Label _status = new Label();

        public UpgradeForm()
        {
            Font = SerializableFont.GetDefaultFont();
            Icon = Properties.Resources.laptopBatteryIcon;
            Text = Translate.UpgradeForm_Title;
            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;

            FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
            panel.Controls.Add(new PictureBox { Image = Properties.Resources.upgrade32, SizeMode = PictureBoxSizeMode.AutoSize });
            panel.Controls.Add(new Label { Text = Translate.UpgradeForm_LicenseKey, AutoSize = true });
            _key.Width = 320;
            panel.Controls.Add(_key);
            _verify.Text = Translate.UpgradeForm_PurchaseBatteryBarPro;
            _verify.AutoSize = true;
            _verify.Click += delegate { Verify(_key.Text); };
            panel.Controls.Add(_verify);
            if (string.IsNullOrEmpty(Setting.License))
            {
                LinkLabel trial = new LinkLabel { Text = Translate.UpgradeForm_RegisterBatteryBarPro, AutoSize = true };
                trial.LinkClicked += delegate { TrialActivator.StartTrialActivation(); Close(); };
                panel.Controls.Add(trial);
            }
            _status.AutoSize = true;
            _status.MaximumSize = new Size(320, 0);
            panel.Controls.Add(_status);
            Controls.Add(panel);
        }

        /// <summary>
        /// What the last verification said.
        /// </summary>
        public string StatusText
        {
            get { return _status.Text; }
        }

        /// <summary>
        /// Sends the key to the licence service and shows what it answered.
        /// </summary>
        internal void Verify(string key)
        {
            _status.Text = Translate.UpgradeForm_VerifyingLicense;
            _status.Refresh();
            try
            {
                SoapValidationResponse response = LicenseManager.Instance.ActivateLicenseKey(key);
                _status.Text = MessageFor(response.ResponseCode);
            }
            catch (ArgumentException ex)
            {
                _status.Text = ex.Message;
            }
        }

        internal static string MessageFor(SoapValidationResponseCode code)
        {
            switch (code)
            {
                case SoapValidationResponseCode.Success: return Translate.UpgradeForm_UpgradeSuccess;
                case SoapValidationResponseCode.Expired: return Translate.License_Error_ExpiredKey;
                case SoapValidationResponseCode.InvalidGUID: return Translate.License_Error_InvalidMachine;
                case SoapValidationResponseCode.InvalidSerialNumber: return Translate.License_Error_InvalidKey;
                case SoapValidationResponseCode.AccessDenied: return Translate.License_Error_DomainBlocked;
                case SoapValidationResponseCode.ConnectionError: return Translate.License_ConnectionError;
                case SoapValidationResponseCode.Unknown: return Translate.License_Unknown;
                default: return Translate.License_LicensingError;
            }
        }
    }
}
