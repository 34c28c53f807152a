/*
 * Tab style choices: Primary, Secondary and Panel.
 */
using System.Windows;

namespace DRAVEVIO.CommonUX.Controls.TabControl
{
    public enum TabType {Primary, Secondary, Panel}
}
