/*
 * Sets up drive navigation and saves and restores its state. Initialize registers the services,
 * loads the drives, builds the view model, places its view in the left region and registers a
 * state delegate with the workspace manager. Initialize must run first, because SerializedState,
 * StartUp and RefreshDrives all use the view model it sets. Saved state is a list with one entry
 * per drive that has a non-empty export module name and at least one item. StartUp replays that
 * list by launching each stored module silently with its stored data.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Exceptions;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.DriveNavigation;
using Core.Modules.DriveNavigation.ViewModel;
using Core.Modules.ParameterBrowser;
using Core.Services;
using CorePro.Modules.DriveNavigation.View;
using CorePro.Modules.DriveNavigation.ViewModel;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using System;
using System.Collections.Generic;

namespace CorePro.Modules.DriveNavigation
{
    public partial class DriveNavigationProModule : ModuleBase, IRefreshDrives
    {
        DriveNavigationManager driveNavigationManager;

        public override void Initialize()
        {
            Container.RegisterType<IDriveNavigationView, DriveNavigationViewPro>();
            IIconService iconService = new IconService();
            Container.RegisterInstance<IIconService>(iconService);
            // The manager interface gets a container-controlled (singleton) lifetime, while the
            // callback mapping on the next line has no lifetime manager, so Unity's default
            // transient lifetime applies to it.
            Container.RegisterType<IDriveNavigationManager, DriveNavigationManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDriveNavigationRegisterCallback, DriveNavigationManager>();

            // The manager is kept in a field so that ShutDown can dispose it.
            driveNavigationManager = Container.Resolve<DriveNavigationManager>();

            // Drives are loaded before the view model is resolved and initialized.
            driveNavigationManager.LoadDrivesFromOpcServer();

            DriveNavigationProViewModel = Container.Resolve<DriveNavigationProViewModel>();

            DriveNavigationProViewModel.Initialize();

            RegionManager.Regions["LeftRegion"].Add(DriveNavigationProViewModel.View);

            // This module is registered under its module name, so named lookups of
            // IModulePresentation return it.
            Container.RegisterInstance<IModulePresentation>(this.ModuleName, this);
            Container.RegisterInstance<IParameterDataSourceManager>(DriveNavigationProViewModel);

            // The workspace manager calls this delegate whenever it needs this module's current
            // state.
            WorkSpaceManager.Register(this.ModuleName, new Func<string>(GetSerializedState));
        }

        public override string SerializedState
        {
            get
            {
                List<DriveNavigationFileExportItem> dataToExport = new List<DriveNavigationFileExportItem>();

                foreach (var drive in DriveNavigationProViewModel.FileDrives)
                {
                    // Entries that are not DriveNavigationDrive are skipped.
                    var driveItem = drive as DriveNavigationDrive;
                    if (driveItem != null)
                    {
                        if (driveItem.ExportModuleName != string.Empty)
                        {
                            if (driveItem.Items.Count > 0)
                            {
                                // Only the first item's ActionParameter1 is saved, so a drive with
                                // three items still produces a single export entry.
                                ParameterBrowserState state = new ParameterBrowserState
                                {
                                    DataSourceType = 1,
                                    Identifier = driveItem.Items[0].ActionParameter1
                                };

                                var exportData = ClassSerializer.Serialize(state);

                                DriveNavigationFileExportItem exportItem = new DriveNavigationFileExportItem
                                {
                                    ExportData = exportData,
                                    ExportModule = driveItem.ExportModuleName
                                };

                                dataToExport.Add(exportItem);
                            }
                        }
                    }
                }

                // If no drive qualifies, this serializes an empty list.
                return ClassSerializer.Serialize(dataToExport);
            }
        }

        private string GetSerializedState()
        {
            return this.SerializedState;
        }

        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            List<DriveNavigationFileExportItem> itemsToExport =
                (List<DriveNavigationFileExportItem>)ClassSerializer.Deserialize(serializedState, typeof(List<DriveNavigationFileExportItem>));

            // Current drives are cleared before each saved module is relaunched.
            DriveNavigationProViewModel.FileDrives.Clear();
            foreach (DriveNavigationFileExportItem exportItem in itemsToExport)
            {
                WorkSpaceManager.LaunchModuleSilently(exportItem.ExportModule, exportItem.ExportData);
            }

            // No view is returned, because the view was already added to the left region during
            // Initialize.
            return null;
        }

        public void RefreshDrives()
        {
            // Does nothing if Initialize has not yet set the view model.
            DriveNavigationProViewModel?.ReconnectDrives();
        }

        public override void ShutDown()
        {
            // The field stays null if Initialize never ran.
            if (driveNavigationManager != null)
            {
                driveNavigationManager.Dispose();
            }
        }
    }
}
