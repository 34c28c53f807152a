/*
 * Prism module that plugs the graph host into the application. Initialize registers the navigation
 * service, builds an open-XML-file command and adds a translated item to every drive's navigation
 * that calls GraphHostManager.ActivateWindow. StartUp rebuilds a saved window from its serialized
 * state through the manager. ShutDown empties the window cache. Language changes rename the
 * navigation item.
 */
using System.Windows;
// Ionix -Zipping
using Ionic.Zip;
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using Dravevio.DriveUser.GraphHost.Core;
using Dravevio.DriveUser.GraphHost.Core.Services;
using IOpenFileDialogService = Core.Lib.Files.Dialog.IOpenFileDialogService;
using Dravevio.DriveUser.GraphHost.Window;
using Dravevio.DriveUser.GraphHost.Window.ViewModels;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Files.Dialog;
using Core.Lib.Interface;
using Core.Lib.UsageAnalytics;
using Core.Lib.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Action = System.Action;

namespace Dravevio.DriveUser.GraphHost
{
    [Module(ModuleName = "GraphHostModule")]
    [ModuleDependency("RepositoryModule")]
    [ModuleDependency("DriveNavigationProModule")]
    [ModuleDependency("MenubarModule")]
    public class GraphHostModule : ModuleBase
    {
        /// <summary>
        /// One localization key serves as the navigation item's id, its displayed name and the
        /// manager's window title.
        /// </summary>
        private const string GraphHostCommand = "/GraphicalHost/WindowTitle";

        private readonly IUnityContainer unityContainer;
        private readonly IMenuBar menubar;
        private readonly IDriveNavigationRegisterCallback driveNavigation;
        private readonly GraphHostManager graphHostManager;
        /// <summary>
        /// Holds the item's current translated name. ChangeLanguage needs the old name to find the
        /// item it renames. It stays null if the first translation was empty.
        /// </summary>
        private string graphHostNavigationItemIdentifier;

        private ILocalizationProvider localizationProvider;
        private DelegateCommand<object> openGraphHostContentCommand;
       
        public GraphHostModule(
            IUnityContainer unityContainer,
            IMenuBar menubar,
            GraphHostManager graphHostManager,
            IDriveNavigationRegisterCallback driveNavigation,
            ILocalizationProvider localizationProvider)
            : base(unityContainer, "GraphHostModule")
        {
            this.unityContainer = unityContainer;
            this.graphHostManager = graphHostManager;
            this.menubar = menubar;
            this.driveNavigation = driveNavigation;
            this.localizationProvider = localizationProvider;
            if (this.localizationProvider != null)
            {
                this.localizationProvider.LanguageChanging += this.LanguageChanging;
            }
        }

        public override void Initialize()
        {
            Logger.Instance.Info($"{"GraphHostModule"} Initialization starts.");
            // RegisterType without a lifetime manager makes Unity create a new NavigationService
            // on each resolve.
            unityContainer.RegisterType<INavigationService, NavigationService>();

            openGraphHostContentCommand = new DelegateCommand<object>(e =>
                                                                      {
                                                                          string filePath = unityContainer.Resolve<IOpenFileDialogService>().Show(true, false, "XML files (*.xml)|*.xml");
                                                                          // A cancelled dialog returns an empty or blank path,
                                                                          // and nothing is opened.
                                                                          if (!string.IsNullOrWhiteSpace(filePath))
                                                                          {
                                                                              Logger.Instance.Info($"FilePath = {filePath} returned from OpenFileDialogService");
                                                                              graphHostManager.OpenGraphHostContentFile(filePath);
                                                                          }
                                                                      });
            openGraphHostContentCommand.IsActive = true;
            SetupNavigation();

            Logger.Instance.Info($"{"GraphHostModule"} Initialization ends.");
        }

        public override void ShutDown()
        {
            graphHostManager.ClearCache();
        }

        /// <summary>
        /// Returns null when the state cannot be deserialized or its window cannot be rebuilt, so
        /// the window is not restored.
        /// </summary>
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            GraphHostWindowState state = null;

            try
            {
                // Only ClassSerializationException is swallowed, leaving state null so no window
                // is restored. Other exceptions propagate.
                state = (GraphHostWindowState) ClassSerializer.Deserialize(serializedState, typeof(GraphHostWindowState));
            }
            catch (ClassSerializationException)
            {
            }
            
            if (state != null)
            {
                GraphHostWindowViewModel viewModel = graphHostManager.GetViewFromSerializedData(state);
                if (viewModel == null)
                {
                    return null;
                }

                // Replaces the caller's serializer, so later saves read the rebuilt view model's
                // state.
                serialize = () => { return viewModel.SerializedState; };

                // Closing the restored view stamps the cache item that holds the saved WindowId,
                // so the timer can evict it later.
                viewModel.View.Dispose = () =>
                                         {
                                             graphHostManager.DisposeWindow(state.WindowId);
                                             return null;
                                         };
                // A cache hit can return a view with a different id, so the view is given the id
                // from the saved state.
                if (viewModel.View.WindowId != state.WindowId)
                {
                    viewModel.View.WindowId = state.WindowId;
                }
                return viewModel.View;
            }

            return null;
        }

        /// <summary>
        /// An empty translation adds nothing and leaves itemName unchanged.
        /// </summary>
        protected void AddDriveNavigationItem(string translationId, ref string itemName, Action<string, int, int> callback)
        {
            string translation = localizationProvider.GetTranslation(translationId);
            if (string.IsNullOrEmpty(translation))
            {
                return;
            }

            driveNavigation.AddItemAndRegisterActionToAllDrives(translationId, translation, callback);
            itemName = translation;
        }

        /// <summary>
        /// Keeps the old name when the new translation is empty, so later renames still find the
        /// item.
        /// </summary>
        protected void UpdateDriveNavigationItemName(string translationId, ref string oldName)
        {
            string translation = localizationProvider.GetTranslation(translationId);

            if (string.IsNullOrEmpty(translation))
            {
                return;
            }

            driveNavigation.ChangeLanguage(oldName, translation);
            oldName = translation;
        }

        private void LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            UpdateDriveNavigationItemName(GraphHostCommand, ref graphHostNavigationItemIdentifier);
        }

        private void SetupNavigation()
        {
            AddDriveNavigationItem(GraphHostCommand, ref graphHostNavigationItemIdentifier, graphHostManager.ActivateWindow);
        }
    }
}
