/*
 * Shows a compatibility result with an icon and XPath texts, and controls whether the start button
 * is enabled. ClearConfiguration resets what a Configure call set.
 */
using Core.Lib.ViewModel;
using FirmwareManager.FirmwareLoader.Models;
using System;

namespace FirmwareManager.FirmwareLoader
{
    public interface ICompatibilityInfoViewModel : IDisposable
    {
        bool IsVisible { get; set; }
        bool StartButtonEnabled { get; set; }

        void ClearConfiguration();

        void Configure(StartUploadingIcon icon, string uploadingDescriptionXPath, string uploadingButtonXPath, string titleXPath);

        /// <summary>
        /// The three overloads differ in what they show: this one adds an acknowledgement with its
        /// visibility, initial state and XPath text; the first one has only an upload button; the
        /// last one has no button text.
        /// </summary>
        void Configure(StartUploadingIcon icon, string uploadingDescriptionXPath, string uploadingButtonXPath, bool isAcknowledgementVisible,
            bool isAcknowledgeInitial, string acknowledgementTextXPath, string titleXPath);

        void Configure(StartUploadingIcon icon, string uploadingDescriptionXPath, string titleXPath);

        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer);
    }
}
