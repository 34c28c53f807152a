/*
 * Declares a check on a WPF text-composition event that reports a numeric change.
 */
using System.Windows.Input;

namespace EthernetScannerTool
{
    public interface ICharChecker
    {
        bool IsNumericChange(TextCompositionEventArgs e);
    }
}
