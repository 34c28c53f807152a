/*
 * Compatibility panel bound by Initialize to a shared identifier and a drive container. Configure
 * sets an arrow icon and a description XPath, and optionally acknowledgement visibility, initial
 * state and text. SetInitialConfiguration is a separate step.
 */
using Core.Lib.ViewModel;
using FirmwareManager.FirmwareLoader.Models;
using System;

namespace FirmwareManager.FirmwareLoader
{
    public interface ICompatibilityInfoViewModel : IDisposable
    {
        void Configure(ArrowType icon, string compatibilityDescriptionXPath);
        void Configure(ArrowType icon, string compatibilityDescriptionXPath, bool isAcknowledgementVisible, bool isInitiallyAcknowledged, string acknowledgementTextXPath);
        void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer);
        void SetInitialConfiguration();
    }
}
