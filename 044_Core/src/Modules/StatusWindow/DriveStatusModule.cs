#region using

using System;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.UserControls.MessageWindowServices;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;


#endregion using

namespace Core.Modules.StatusWindow;

public partial class DriveStatusModule : BaseModuleWithWindowActivator
{
    // The translation key of the status window's navigation entry and tab title.
    private const string NameForRegister = "StrAktuellerZustand";
    private readonly IEventAggregator eventAggregator;
    private readonly IDriveService driveService;
    private readonly IMessageWindowService MessageWindow;
    private string tagDriveName;

    public DriveStatusModule(IUnityContainer container, ILocalizationProvider localizationProvider,
        IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
        IIconService iconService, IEventAggregator eventAggregator, IDriveService driveService,
        IMessageWindowService messageWindow)
        : base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator, iconService, nameof(DriveStatusModule))
    {
        this.eventAggregator = eventAggregator;
        this.driveService = driveService;
        MessageWindow = messageWindow;
    }

    #region public functions

    /// <inheritdoc/>
    public override void Initialize()
    {
        base.Initialize();

        // event subscriber to open drive status (from link in drives bluetooth)
        eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(OnBluetoothDeviceAdded);

        // Both the connected and offline virtual entries share tagDriveName and open the same view
        // model under NameForRegister.
        AddDriveNavigationItem(NameForRegister, ref tagDriveName, (name, channel, node) =>
            WindowActivator.ActivateWindow<DriveStatusViewModel>(name, channel, node, NameForRegister));

        // trigger event for launching opening Drive status view

        AddDriveNavigationItemToOfflineVirtualDrives(NameForRegister, ref tagDriveName, (name, channel, node) =>
        WindowActivator.ActivateWindow<DriveStatusViewModel>(name, channel, node, NameForRegister));
    }

    #endregion public functions
    
    #region IView public functions

    /// <inheritdoc/>
    public override bool CanClose()
    {
        return true;
    }

    /// <inheritdoc/>
    public override IView? StartUp(string serializedState, ref Func<string> serialize)
    {
        // Deserialize data and get drive
        StatusDriveDTO statusDrive;
        try
        {
            statusDrive = (StatusDriveDTO)ClassSerializer.Deserialize(serializedState, typeof(StatusDriveDTO));
        }
        catch (ClassSerializationException e)
        {
            MessageWindow.Show(DialogType.CriticalInfo,
                new DialogConfiguration(LocalizationProvider.GetTranslation("StatusWindow.Error"),
                LocalizationProvider.GetTranslation("StatusWindow.CouldNotStart"),
                new Guid("7EAF7A1C-4AB5-11E8-A4B8-08002719B06A")));
            // Returns null after the prompt, so a state that cannot be read opens no view.
            return null;
        }
        
        // A saved drive that is no longer known to the drive service gives null, and then no
        // window is opened.
        var oDrive = driveService.GetDrive(statusDrive.Channel, statusDrive.DriveNode);
        
        // Instance DriveStatusView according to drive class type
        if (oDrive is not null)
        {
            WindowActivator.ActivateWindow<DriveStatusViewModel>(oDrive.Name,
                oDrive.Channel, oDrive.DriveNode, NameForRegister);
        }
        // Always returns null, including when a window was activated: the view is opened through
        // the window activator.
        return null;
    }
    #endregion IView public functions

    #region private functions
    /// <summary>
    /// Adds the drive status entry to a drive connected over bluetooth
    /// </summary>
    /// <param name="args">event arguments of the added drive</param>
    private void OnBluetoothDeviceAdded(DriveNotificationEventArgs args)
    {
        string? translatedName = LocalizationProvider.GetTranslation(NameForRegister);
        // A missing translation means no entry is added for the Bluetooth drive, and tagDriveName
        // keeps its previous value.
        if (string.IsNullOrEmpty(translatedName))
        {
            return;
        }

        // The handler ignores the event arguments and adds the entry to the Bluetooth drive list,
        // always activating with the Bluetooth flag set to true.
        driveNavigationRegisterCallback.AddItemToBluetoothDrive(NameForRegister, translatedName, (name, channel, node, isBluetoothDrive) =>
            WindowActivator.ActivateWindowBluetoothDrive<DriveStatusViewModel>(name, channel, node, NameForRegister, true));
        // Stores the translated name after registering, so a later language change renames this
        // entry through tagDriveName.
        tagDriveName = translatedName;
    }

    /// <summary>
    /// Call when changed the language, to update name 
    /// </summary>
    /// <param name="sender">sender of language event</param>
    /// <param name="e">event arguments of language</param>
    protected override void OnLanguageChanging(object? sender, LanguageChangedEventArgs e)
    {
        base.OnLanguageChanging(sender, e);
        // Runs after the base handler and renames the entry under the name held in tagDriveName.
        UpdateDriveNavigationItemName(NameForRegister, ref tagDriveName);
    }

    #endregion private functions
}
