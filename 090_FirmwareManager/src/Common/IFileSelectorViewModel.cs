using Microsoft.Practices.Prism.Commands;
using System;
using System.ComponentModel;

namespace FirmwareManager.Common
{
    public interface IFileSelectorViewModel : IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// The file path the user selected; selection can be turned off.
        /// </summary>
        string FilePath { get; set; }
        bool IsSelectionEnabled { get; set; }
        string SelectFileButtonText { get; }
        DelegateCommand SelectFilePathCommand { get; }

        /// <summary>
        /// Initialize this ViewModel with given parameters
        /// </summary>
        /// <param name="selectFilePath">Provides selected file path for searching the correct files</param>
        void Initialize(Func<string> selectFilePath);
    }
}
