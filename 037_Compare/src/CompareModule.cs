using System;
using System.Windows;
using Compare.View;
using Compare.ViewModel;
using Core.Lib.BaseClass;
using Core.Lib.Event;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Compare
{
    /// <summary>
    ///     Interaction logic for CompareModule.
    /// </summary>
    [Module(ModuleName = "CompareModule"), ModuleDependency("OpcServerModule"),
       ModuleDependency("MenubarModule"), ModuleDependency("DriveNavigationProModule"), ModuleDependency("ParameterBrowserModuleV2")]
    public class CompareModule : ModuleBase
    {
        #region public functions

        /// <summary>
        ///     Gets called when the Prism framework is ready to initialize.
        ///     Runs right after the module has been loaded.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Write a message to the log file.
            m_eventLogger.Debug(ModuleName + "::Initialize() Enter");

            // The view model is resolved once here and reused by every view built later, so it
            // must exist before StartUp or the menu command runs.
            viewModel = m_container.Resolve<CompareViewModel>();

            // Create and register the command used to open new windows.
            m_openCompareDataWindowCommand = new DelegateCommand<object>(obj => OpenCompareDataDialog()) { IsActive = true };

            // Write a message to the log file.
            m_eventLogger.Debug(ModuleName + "::Initialize() Ok");

            // The menu entry is added last, after the command exists, since the entry is bound to
            // that command.
            MenubarEntriesHelper.Add(ModuleName, ModulLanguageResource.MODULE_NAME, m_openCompareDataWindowCommand, null, MenubarCategory.FILE, null, "CompareParameters");
        }

        /// <summary>
        ///     Occurs when the module is being started.
        /// </summary>
        /// <param name="serializedState"></param>
        /// <returns>The view that belongs to this module.</returns>
        public override IView StartUp(string serializedState, ref Func<string> serialize)
        {
            // A view from an earlier start-up is cleaned before it is replaced, so its content
            // does not linger once the new view takes its place.
            if (view != null)
            {
                view.Clean();
            }

            // StartUp and OpenCompareDataDialog share the single view and view model fields; each
            // builds a fresh view but re-initializes the same view model instance.
            view = new CompareView();
            viewModel.Initialize();
            view.ModuleName = ModuleName;
            view.IsActive = true;
            view.DataContext = viewModel;
            return view;
        }
        #endregion

        #region Helper

        private void OpenCompareDataDialog()
        {
            var windowName = m_localizationProvider.GetTranslation("CompareWindowTitle");
            var windowId = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + windowName);

            // An open window is only brought to the front; no new view is built and the view model
            // is not re-initialized.
            if (m_windowManager.IsWindowOpen(windowId, ModuleName))
            {
                // Set the window to active because it is already open.
                m_windowManager.Activate(windowId, ModuleName);
            }
            else
            {
                // Create the view for the window.
                view = new CompareView();
                viewModel.Initialize();
                view.ModuleName = ModuleName;
                view.IsActive = true;
                view.DataContext = viewModel;

                // Open the window.
                m_windowManager.Activate(
                    windowId,
                    windowName,
                    ModuleName,
                    () => string.Empty,
                    () => view,
                    mid =>
                    {
                        m_eventLogger.Debug(ModuleName + "::OnWindowActivated()");

                        // The window's dispose delegate: the window manager runs it when the
                        // window closes, and it drops the comparison results and clears the view.
                        if (viewModel.Parameters != null)
                        {
                            viewModel.Parameters.Clear();
                        }

                        if (view != null)
                        {
                            view.Clean();
                        }
                    },
                    null);
            }

            // The announcement is published on both paths, whether the window was just opened or
            // only activated.
            m_eventPublisher.PublishFormData(ModuleName, null);
            m_eventLogger.Debug(ModuleName + " EventPublisher.PublishFormData()");
        }
        #endregion

        #region private fields

        /// <summary>
        ///     Contains the view where the data is displayed or an input form is located.
        /// </summary>
        private CompareView view;

        /// <summary>
        ///     Contains the view model that holds the compared parameters.
        /// </summary>
        private CompareViewModel viewModel;

        #endregion;
    }
}
