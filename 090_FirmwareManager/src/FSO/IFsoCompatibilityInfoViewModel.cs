/*
 * Panel that tells the user whether an FSO upload can start, with a start button flag and an
 * optional acknowledgement. Initialize binds it to a shared view model identifier and a drive
 * container. Configure overloads set an icon, text XPaths and a title, and ClearConfiguration is a
 * separate step.
 */
using System;
using Core.Lib.ViewModel;
using FirmwareManager.FirmwareLoader.Models;

namespace FirmwareManager.FSO
{
    public interface IFsoCompatibilityInfoViewModel : IDisposable
    {
        bool IsVisible { get; set; }
        bool StartButtonEnabled { get; set; }

        void ClearConfiguration();
        void Configure(StartUploadingIcon icon, string uploadingDescriptionXPath, string uploadingButtonXPath, string titleXPath);
        /// <summary>
        /// Widest overload: it also sets whether the acknowledgement shows, its initial state and
        /// its text XPath.
        /// </summary>
        void Configure(StartUploadingIcon icon, string uploadingDescriptionXPath, string uploadingButtonXPath, bool isAcknowledgementVisible, bool isAcknowledgeInitial, string acknowledgementTextXPath, string titleXPath);
        void Configure(StartUploadingIcon icon, string uploadingDescriptionXPath, string titleXPath);
        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer);
    }
}
