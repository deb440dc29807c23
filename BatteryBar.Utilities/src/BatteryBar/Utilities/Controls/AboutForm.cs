using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;

namespace BatteryBar.Utilities.Controls
{
    /// <summary>
    /// The program's version and licence: for a Pro licence who holds it and until when, with
    /// the button that gives the licence back; otherwise what Pro adds and the way to upgrade.
    /// </summary>
    public class AboutForm : Form
    {
        private readonly Label _licence = new Label();
        private readonly Label _status = new Label();

        public AboutForm()
        {
            Font = SerializableFont.GetDefaultFont();
            Icon = Properties.Resources.laptopBatteryIcon;
            bool pro = LicenseManager.Instance.LicenseType != LicenseType.None;
            Text = pro ? Translate.AboutForm_FormTitlePro : Translate.AboutForm_FormTitleFree;
            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;

            FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
            panel.Controls.Add(new Label { Text = pro ? Translate.AboutForm_BatteryBarTitlePro : Translate.AboutForm_BatteryBarTitleFree, AutoSize = true, Font = new Font(Font.FontFamily, Font.Size * 1.5f, FontStyle.Bold) });
            panel.Controls.Add(new Label { Text = Translate.AboutForm_Version + " " + Assembly.GetExecutingAssembly().GetName().Version, AutoSize = true });
            panel.Controls.Add(new Label { Text = Translate.AboutForm_Author, AutoSize = true });
            panel.Controls.Add(new Label { Text = Translate.AboutForm_Description, AutoSize = true, MaximumSize = new Size(360, 0) });
            _licence.AutoSize = true;
            _licence.Text = LicenceText();
            panel.Controls.Add(_licence);
            if (pro)
            {
                Button deactivate = new Button { Text = Translate.AboutForm_Pro_DeactivateLicense, AutoSize = true };
                deactivate.Click += delegate { Deactivate(); };
                panel.Controls.Add(deactivate);
            }
            else
            {
                panel.Controls.Add(new Label { Text = Translate.AboutForm_Pro_UpgradeToPro + Environment.NewLine + "- " + Translate.AboutForm_Pro_BulletNotifications
                    + Environment.NewLine + "- " + Translate.AboutForm_Pro_BulletPreferences + Environment.NewLine + "- " + Translate.AboutForm_Pro_BulletMoreFeatures, AutoSize = true });
                Button upgrade = new Button { Text = Translate.AboutForm_Pro_UpgradeNow, AutoSize = true };
                upgrade.Click += delegate { new UpgradeForm().Show(this); };
                panel.Controls.Add(upgrade);
            }
            _status.AutoSize = true;
            _status.MaximumSize = new Size(360, 0);
            panel.Controls.Add(_status);
            Controls.Add(panel);
        }

        public string LicenceText()
        {
            LicenseData data = LicenseManager.Instance.LicenseData;
            if (LicenseManager.Instance.LicenseType == LicenseType.None)
                return string.Empty;
            string name = string.IsNullOrEmpty(data.Name) ? Translate.AboutForm_UnknownUser : data.Name;
            string expires = !data.Expiration.HasValue ? Translate.AboutForm_Pro_LifetimeLicense
                : (data.IsTrial ? string.Format(Translate.BatteryBar_ContextMenu_TrialDaysRemaining, data.DaysRemaining)
                    : Translate.AboutForm_Pro_LicenseExpires + " " + data.Expiration.Value.DateTime.ToLocalTime().ToShortDateString());
            return Translate.AboutForm_Pro_LicensedTo + " " + name + Environment.NewLine + expires;
        }

        /// <summary>
        /// What the last deactivation said.
        /// </summary>
        public string StatusText
        {
            get { return _status.Text; }
        }

        internal void Deactivate()
        {
            SoapValidationResponseCode code = LicenseManager.Instance.DeactivateLicense();
            _status.Text = code == SoapValidationResponseCode.Success ? Translate.License_Deactivated : Translate.License_DeactivatedError;
            _licence.Text = LicenceText();
        }
    }
}
