using System.Drawing;
using System.Windows.Forms;

namespace Core.Modules.DriveControlToolbar
{
    /// <summary>
    /// Title and text of a notification shown in the notification area.
    /// </summary>
    public struct NotificationStruct
    {
        public string title;
        public string balloonText;
    }

    public static class WindowsEXtension
    {
        private static NotifyIcon notifyIcon;

        /// <summary>
        /// Shows the notification as a balloon of the application's notification area icon.
        /// </summary>
        public static void ShowBalloon(NotificationStruct notification)
        {
            if (notifyIcon == null)
                notifyIcon = new NotifyIcon { Icon = SystemIcons.Information, Visible = true };
            notifyIcon.ShowBalloonTip(5000, notification.title, notification.balloonText, ToolTipIcon.Info);
        }
    }
}
