/*
 * Exposes a file path together with a command to select it. Initialize receives a Func<string>
 * that yields a path, and IsSelectionEnabled turns selection on or off.
 */
using System;
using System.ComponentModel;

using Microsoft.Practices.Prism.Commands;

namespace FirmwareManager.Common
{
    public interface IFileSelectorViewModel : IDisposable, INotifyPropertyChanged
    {
        DelegateCommand SelectFilePathCommand { get; }

        string FilePath { get; set; }

        string SelectFileButtonText { get; }

        bool IsSelectionEnabled { get; set; }

        void Initialize(Func<string> selectFilePath);
    }
}
