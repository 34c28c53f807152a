/*
 * Notification kinds and severity levels from Information to Error.
 */
using System.Windows;

namespace DRAVEVIO.CommonUX.Controls.Notification
{
    public enum NotificationType {Banner, Confirmation}

    public enum NotificationSeverity { Information, Success, Warning, Error }
}
