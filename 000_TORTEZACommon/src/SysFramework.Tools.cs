// The maker's UI helpers: the program's message boxes.
using System.Windows.Forms;

namespace SysFramework.Tools
{
    public enum Choice
    {
        Ok,
        YesNo
    }

    public enum IconType
    {
        Warning,
        Error,
        Exclamation
    }

    public static class SysUtil
    {
        public static DialogResult ShowAlert(string p_strTitle, string p_strMessage)
        {
            return MessageBox.Show(p_strMessage, p_strTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows the message with the choice's buttons and the icon; returns the button pressed.
        /// </summary>
        public static DialogResult ShowAlert(string p_strTitle, string p_strMessage, Choice p_objChoice, IconType p_objIcon)
        {
            MessageBoxIcon l_objIcon = p_objIcon == IconType.Error ? MessageBoxIcon.Error
                : p_objIcon == IconType.Exclamation ? MessageBoxIcon.Exclamation : MessageBoxIcon.Warning;
            return MessageBox.Show(p_strMessage, p_strTitle, p_objChoice == Choice.YesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.OK, l_objIcon);
        }

        /// The heading, when there is one, stands above the message.
        public static DialogResult ShowAlert(string p_strTitle, string p_strHeading, string p_strMessage, Choice p_objChoice, IconType p_objIcon)
        {
            return ShowAlert(p_strTitle, string.IsNullOrEmpty(p_strHeading) ? p_strMessage : p_strHeading + "\n\n" + p_strMessage, p_objChoice, p_objIcon);
        }
    }
}
