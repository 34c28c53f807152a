/*
 * Tree item states: None, Warning and Alarm.
 */
using System.Windows;

namespace DRAVEVIO.CommonUX.Controls.Tree
{
    public enum TreeItemStatus {None, Warning, Alarm}
}
