/*
 * Declares one entry in a stack of progress bars: a caption set by XPath with its resulting text,
 * a determinate progress view model and a visibility flag.
 */
using System.ComponentModel;

namespace FirmwareManager.Common
{
    public interface IProgressBarStackItemViewModel : INotifyPropertyChanged, System.IDisposable
    {
        string CaptionText { get; }          // Resulting text
        string CaptionTextXPath { get; set; }  // Resulting text
        IDeterminateProgressViewModel DeterminateProgressViewModel { get; set; }
        bool Visible { get; set; }
    }
}
