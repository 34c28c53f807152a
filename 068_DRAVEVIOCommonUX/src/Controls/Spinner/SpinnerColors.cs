/*
 * Color choices for the spinner: Red, Blue, Grey and DarkGrey.
 */
using System.Windows;

namespace DRAVEVIO.CommonUX.Controls.Spinner
{
    public enum SpinnerColors {Red, Blue, Grey, DarkGrey}

}
