/*
 * Header size options and cursor color choices.
 */
using System.Windows;

namespace DRAVEVIO.CommonUX.Controls.Header
{
    public enum HeaderSize {Small, Medium, Large}
    public enum HeaderCursorColor {Red, Black}
}
