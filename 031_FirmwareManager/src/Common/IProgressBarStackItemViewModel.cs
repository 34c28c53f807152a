/*
 * Describes one entry in a stack of progress bars: a caption taken from an XPath, its own
 * determinate progress view model, and a visibility flag.
 */
using System;
using System.ComponentModel;

namespace FirmwareManager.Common
{
    public interface IProgressBarStackItemViewModel : INotifyPropertyChanged, IDisposable
    {
        string CaptionTextXPath { get; set; }

        string CaptionText { get; }

        IDeterminateProgressViewModel DeterminateProgressViewModel { get; set; }

        bool Visible { get; set; }
    }
}
