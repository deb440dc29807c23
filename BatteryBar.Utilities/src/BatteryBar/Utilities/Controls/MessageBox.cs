/*
 * Maps the three MessageBoxType values onto a Windows Forms button and icon pair and shows a
 * standard message box; both shorter overloads pass no owner and delegate to the full one.
 */
using System.Windows.Forms;

namespace BatteryBar.Utilities.Controls
{
    public enum MessageBoxType { Information, Error, YesNo }

    /// <summary>
    /// The program's message boxes: an information or error note with OK, or a Yes/No question.
    /// </summary>
    public static class MessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            return Show(null, text, caption, MessageBoxType.Information);
        }

        public static DialogResult Show(string text, string caption, MessageBoxType type)
        {
            return Show(null, text, caption, type);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxType type)
        {
            MessageBoxButtons buttons = type == MessageBoxType.YesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
            // Error gets the error icon and YesNo gets the question icon with Yes and No buttons,
            // while Information, like any other value, gets the information icon with OK.
            MessageBoxIcon icon = type == MessageBoxType.Error ? MessageBoxIcon.Error : (type == MessageBoxType.YesNo ? MessageBoxIcon.Question : MessageBoxIcon.Information);
            return System.Windows.Forms.MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
