using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BatteryBar.Utilities.Licensing;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.MelneLin;

namespace BatteryBar.Utilities.Controls
{
    /// <summary>
    /// Sends a report to the feedback service: name, email, kind, comments and the event log.
    /// </summary>
    public class FeedbackForm : Form
    {
        public enum FeedbackTypes { Critical, Major, Minor, Trivial, Enhancement }

        private readonly TextBox _name = new TextBox();
        private readonly TextBox _email = new TextBox();
        private readonly ComboBox _type = new ComboBox();
        private readonly TextBox _comments = new TextBox();
        private readonly Button _submit = new Button();
        private readonly Label _status = new Label();

        public FeedbackForm()
        {
            Font = SerializableFont.GetDefaultFont();
            Icon = Properties.Resources.laptopBatteryIcon;
            Text = Translate.FeedbackForm_Title;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 360);
            Padding = new Padding(8);

            _type.DropDownStyle = ComboBoxStyle.DropDownList;
            _type.Items.AddRange(new object[] { Translate.FeedbackForm_Type_Critical, Translate.FeedbackForm_Type_Major, Translate.FeedbackForm_Type_Minor,
                Translate.FeedbackForm_Type_Trivial, Translate.FeedbackForm_Type_Enhancement });
            _type.SelectedIndex = (int)FeedbackTypes.Major;
            _comments.Multiline = true;
            _comments.ScrollBars = ScrollBars.Vertical;
            _submit.Text = Translate.FeedbackForm_SubmitFeedbackButton;
            _submit.AutoSize = true;
            _submit.Click += Submit_Click;

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            table.ColumnStyles.Add(new ColumnStyle());
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.Controls.Add(new Label { Text = Translate.FeedbackForm_UserNote, AutoSize = true, MaximumSize = new Size(400, 0) }, 0, 0);
            table.SetColumnSpan(table.GetControlFromPosition(0, 0), 2);
            AddRow(table, 1, Translate.FeedbackForm_Name, _name);
            AddRow(table, 2, Translate.FeedbackForm_Email, _email);
            AddRow(table, 3, Translate.FeedbackForm_FeedbackType, _type);
            AddRow(table, 4, Translate.FeedbackForm_Comments, _comments);
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle());
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.Controls.Add(_submit, 1, 5);
            _status.AutoSize = true;
            _status.MaximumSize = new Size(400, 0);
            table.Controls.Add(_status, 0, 6);
            table.SetColumnSpan(_status, 2);
            Controls.Add(table);
        }

        private static void AddRow(TableLayoutPanel table, int row, string label, Control field)
        {
            field.Dock = DockStyle.Fill;
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            table.Controls.Add(field, 1, row);
        }

        public void Show(IWin32Window owner, FeedbackTypes type)
        {
            _type.SelectedIndex = (int)type;
            Show(owner);
        }

        /// <summary>
        /// The text the service gave, or the error that stopped the report.
        /// </summary>
        public string StatusText
        {
            get { return _status.Text; }
        }

        private void Submit_Click(object sender, EventArgs e)
        {
            Send(_name.Text, _email.Text, (FeedbackTypes)_type.SelectedIndex, _comments.Text);
        }

        /// <summary>
        /// Sends the report; true when the service took it. The result shows in the form.
        /// </summary>
        internal bool Send(string name, string email, FeedbackTypes type, string comments)
        {
            _submit.Enabled = false;
            try
            {
                using (Feedback service = new Feedback())
                {
                    _status.Text = service.submitFeedback(Program.GetApplicationName(), LicenseManager.Instance.LicenseData.LicenseKey ?? string.Empty,
                        HardwareIdentifier.GetHardwareId() ?? string.Empty, name, email, type.ToString(),
                        Assembly.GetExecutingAssembly().GetName().Version.ToString(), comments, DebugLog.ReadLog());
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.LogException(DebugLog.LogLevel.Error, ex, "Feedback failed");
                _status.Text = Translate.MessageBox_Error + ": " + ex.Message;
                _submit.Enabled = true;
                return false;
            }
        }
    }
}
