/*
 * Declares the main safety settings view model. It is tied to a drive through AttachToDrive with a
 * channel and node, which it then exposes as read-only Channel and Node. It holds the full
 * Parameters list beside the VisibleParameters collection that SelectVisibleParameters fills, plus
 * the safety order, file version, file timestamp and user. Reading from the drive, import sanity
 * checks, export to file, UFF ordering updates and password changes are its operations.
 * INotifyPropertyChanged lets views bind to it, and IDisposable releases what it holds once it is
 * no longer needed.
 */
using Core.Lib.Interface;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

namespace SafetySetting2.Interfaces
{
    public interface ISafetySettingsViewModel : IDisposable, INotifyPropertyChanged
    {
        int Channel { get; }
        Guid CurrentActiveWindowId { get; set; }
        IDriveParameterSource DriveParameterSource { get; }
        int Node { get; }
        ParameterPropertiesReader ParameterPropertiesReader { get; }
        List<SafetyParameter> Parameters { get; set; }
        bool ParametersInReadOnlyMode { get; }
        DateTime SafetyFileDateTime { get; set; }
        int SafetyFileVersion { get; set; }
        SafetyFunctionsManager SafetyFunctionsManager { get; }
        List<SafetyFunctionGrpIndex> SafetyOrder { get; set; }
        string SerializedState { get; }
        IServer Server { get; }
        string User { get; set; }
        IView View { get; }
        ObservableCollection<SafetyParameter> VisibleParameters { get; set; }
        void AttachToDrive(int channel, int drivenode);
        void ExecuteSanityCheck(bool execute);
        bool ExportToFile();
        bool ImportSanityCheck(MemoryStream stream);
        bool IsSlsXGeneralSettingEnabled();
        Task OnChangePasswordCommandAsync(object owner);
        void ReadSafetyView();
        bool ReadSettingsFromDriveWithoutLogging(object owner);
        void SelectVisibleParameters();
        void UpdateSafetyLed(List<SafetyParameter> parameters);
        void UpdateSafetyParametersOrder(string uffFilepath);
        void UpdateSafetySettingsTabTitle(bool loadFromFile, string filePath = null);
    }
}
