/*
 * Runs a nine-page commissioning wizard for a DCS880 drive. Page 0 is an overview and pages 1 to 8
 * are steps whose enable flags sit in an eight-entry array, with step i belonging to page i+1.
 * Back, Next and Cancel commands move between pages by searching that array for the nearest
 * enabled step, and their predicates lock navigation while autotuning runs except on page 6. Each
 * move through GotoPage stops a running autotune, sets currentPageIndex, builds the page's view
 * model and view by reflection from a fixed type table, and hands the view to the window manager.
 * Initialize loads the configuration and subscribes to connection changes, which DoDispose
 * removes; a reconnect redraws the current page and a disconnect raises ConnectionLost.
 */
#define TRACE
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Localization;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.Commands;
using Core.Modules.WindowManager;
using Core.Utils;
using Unity;
using Core.UserControls.Dialogs;
using DCS880_Assistant.Model;
using Core.Lib.Extensions;
using static Core.Lib.Interface.DialogEnums;
using DCS880_Assistant.View.Pages;
using DCS880_Assistant.View.Components;

namespace DCS880_Assistant.ViewModel
{
    public partial class AssistantViewModel
    {
        /// <summary>
        /// Fixed English messages assigned in the constructor, not taken from the localization
        /// service.
        /// </summary>
        public readonly string AutotuningErrorFail;
        public readonly string AutotuningWarningFail;
        /// <summary>
        /// Index into m_pageViewModelTypes: 0 is the overview and 1 to 8 are the steps. GotoPage
        /// sets it before building the page, and every navigation predicate reads it.
        /// </summary>
        public int currentPageIndex;
        public string ModuleName;
        /// <summary>
        /// One entry per step page; entry i controls page i+1, so page 0 has no entry.
        /// </summary>
        private StepEnableState[] _activeCommissioningSteps;
        /// <summary>
        /// Compared in CancelPressed: the Cancel label resets the wizard to the overview, and any
        /// other label closes the module.
        /// </summary>
        private DCS880_Assistant.View.Components.WizardNavigationButtons.ButtonLabel _CancelButtonLabel;

        private DCS880_Assistant.Model.DCS880Config _config;

        private PageViewModel _currentPage;

        private IUiDrive _Drive;

        private DriveNotifyChangedAdapter _driveNotifyChanged;

        private IDriveService _driveService;
        private bool _isAutotuningOn;

        private NavigationCommands _navigationCommands;

        private DCS880_Assistant.View.Components.WizardNavigationButtons.ButtonLabel _NextButtonLabel;

        private IServer _server;

        private IUnityContainer _unityContainer;

        /// <summary>
        /// Captured at construction; when false, closing through Cancel removes the drive from
        /// local control.
        /// </summary>
        private bool wasDriveInLocalState;

        /// <summary>
        /// Position in this table is the page index, so reordering entries changes which page each
        /// step number opens. Each type is a view whose single constructor takes its PageViewModel
        /// subclass; see InstantiateView.
        /// </summary>
        private static readonly Type[] m_pageViewModelTypes = { 
            typeof(_0_Overview), typeof(_1_NamePlateData), 
            typeof(_2_StandardIO),
            typeof(_3_FieldCurrentController),
            typeof(_4_ArmatureCurrentController),
            typeof(_5_FirstTimeMotorRunning),
            typeof(_6_SpeedFeedback),
            typeof(_7_SpeedController),
            typeof(_8_FieldWeakeningController)
        };

        /// <summary>
        /// Checks each dependency for null, then wires the three navigation commands to their
        /// actions and enabling predicates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssistantViewModel(string moduleName, IUiDrive drive, IServer server, IDriveService driveService, IUnityContainer unityContainer, bool wasDriveInLocalState)
        {
            if ((moduleName == null))
            {
                throw new ArgumentNullException("sidebarModuleIdentifier");
            }

            if ((drive == null))
            {
                throw new ArgumentNullException("drive");
            }

            if ((server == null))
            {
                throw new ArgumentNullException("server");
            }

            if ((driveService == null))
            {
                throw new ArgumentNullException("fileStorageHandler");
            }

            if ((unityContainer == null))
            {
                throw new ArgumentNullException("unityContainer");
            }

            // Eight entries, one per step page, left at the enum's default value until something
            // enables them.
            ActiveCommissioningSteps = new StepEnableState[8];

            // The commands are filled in on the value read here and then assigned back through the
            // private setter.
            var navigationCommands = NavigationCommands;

            navigationCommands.Back = new DelegateCommand(BackPressed, PreviousButtonEnabledPredicate);

            navigationCommands.Next = new DelegateCommand(NextPressed, NextButtonEnabledPredicate);

            navigationCommands.Cancel = new DelegateCommand(CancelPressed, CancelButtonEnabledPredicate);

            NavigationCommands = navigationCommands;
            DriveService = driveService;

            UnityContainer = unityContainer;

            // The adapter is created over the drive here and released in DoDispose.
            DriveNotifyChanged = new DriveNotifyChangedAdapter(drive);

            AutotuningWarningFail = "Autotuning aborted with warning!";

            AutotuningErrorFail = "Autotuning aborted with error!";

            Drive = drive;

            ModuleName = moduleName;

            Server = server;

            WasDriveInLocalState = wasDriveInLocalState;
        }

        public event EventHandler ConnectionLost;

        public StepEnableState[] ActiveCommissioningSteps
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _activeCommissioningSteps;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _activeCommissioningSteps = value;
            }
        }

        public DCS880_Assistant.View.Components.WizardNavigationButtons.ButtonLabel CancelButtonLabel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _CancelButtonLabel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _CancelButtonLabel = value;
            }
        }

        public DCS880_Assistant.Model.DCS880Config Config
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _config;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _config = value;
            }
        }

        public PageViewModel CurrentPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _currentPage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _currentPage = value;
            }
        }

        public IUiDrive Drive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Drive;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _Drive = value;
            }
        }

        public DriveNotifyChangedAdapter DriveNotifyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _driveNotifyChanged;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _driveNotifyChanged = value;
            }
        }

        public IDriveService DriveService
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _driveService;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _driveService = value;
            }
        }

        /// <summary>
        /// Fault outranks Warning, so a drive reporting both is shown as Fault.
        /// </summary>
        public DriveFaultState DriveState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (Drive.IsFault)
                {
                    return DriveFaultState.Fault;
                }

                return Drive.IsWarning ? DriveFaultState.Warning : DriveFaultState.Normal;
            }
        }

        /// <summary>
        /// Plain field without change notification; after changing it,
        /// RecheckNavigationCommandsState has to run for the buttons to follow.
        /// </summary>
        public bool IsAutotuningOn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isAutotuningOn;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isAutotuningOn = value;
            }
        }

        public NavigationCommands NavigationCommands
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _navigationCommands;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _navigationCommands = value;
            }
        }

        public DCS880_Assistant.View.Components.WizardNavigationButtons.ButtonLabel NextButtonLabel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _NextButtonLabel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _NextButtonLabel = value;
            }
        }

        public int? NextEnabledPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Page 8 is the last page, so there is no next page from there.
                if (currentPageIndex < 8)
                {
                    // The search starts at step index currentPageIndex, which belongs to the page
                    // after the current one, and the found step index plus one is the page index.
                    // Example: on page 2 with step 2 disabled and step 3 enabled, the search
                    // returns 3 and the result is page 4.
                    var nextIndex = Array.FindIndex(ActiveCommissioningSteps, currentPageIndex, s => s == StepEnableState.Enabled);

                    return nextIndex == -1 ? null : nextIndex + 1;
                }

                return null;
            }
        }

        public int? PreviousEnabledPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Step index currentPageIndex - 2 belongs to the page before the current one, and
                // the search runs backwards from there. Example: on page 5 with steps 3 and 2
                // disabled and step 1 enabled, the result is page 2; with no enabled step it falls
                // back to the overview, page 0.
                if (currentPageIndex >= 2)
                {
                    var page = Array.FindLastIndex(ActiveCommissioningSteps, currentPageIndex - 1 - 1, s => s == StepEnableState.Enabled);

                    return page != -1 ? page + 1 : 0;
                }
                else if (currentPageIndex == 0)
                {
                    // The overview has no previous page.
                    return null;
                }
                else if (currentPageIndex == 1)
                {
                    // Step page 1 always goes back to the overview.
                    return 0;
                }

                // Reached only for a negative index.
                throw new InvalidOperationException("Cannot compute previousIndex.");
            }
        }

        public IServer Server
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _server;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _server = value;
            }
        }

        public IUnityContainer UnityContainer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _unityContainer;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _unityContainer = value;
            }
        }

        private bool WasDriveInLocalState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return wasDriveInLocalState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                wasDriveInLocalState = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShowMessageBox(string message)
        {
            // Runs synchronously on the UI thread, so the caller waits until the modal dialog is
            // closed, and the method can be called from any thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var dlg = new TorvimexMessageBox
                {
                    MessageText = message,
                    ShowButtons = ButtonShowType.Ok,
                    DialogOkButtonText = InstanceContainer.Localization
                        .GetTranslation(
                        "DCS880_Assistant:MessageBoxes:Ok")
                };

                const int defaultDialogWidth = 600;
                double width = 0;
                double height = 0;

                // Measures the message text; only the width is used to size the dialog.
                Core.Lib.Utils.ExtensionMethods.GetStringDrawingSize(dlg.MessageText, out width, out height);

                // Convert.ToInt32 throws for a width that is NaN or outside the int range, and the
                // dialog then falls back to 600.
                try
                {
                    dlg.DialogWidth = Convert.ToInt32(width);
                }
                catch
                {
                    dlg.DialogWidth = defaultDialogWidth;
                }

                dlg.ShowDialog();
            });
        }

        /// <summary>
        /// Click on Cancel Button will stop autotuning first.
        /// Then either disables all steps and returns to the overview, or closes the module.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CancelPressed()
        {
            // Autotuning is halted before the wizard resets or the module closes.
            if (IsAutotuningOn)
            {
                StopDrive();
                IsAutotuningOn = false;
            }

            if (CancelButtonLabel == DCS880_Assistant.View.Components.WizardNavigationButtons.ButtonLabel.Cancel)
            {
                // Resets the nine step box entries, indices 0 to 8; ActiveCommissioningSteps keeps
                // its values.
                for (var i = 0; i < 9; i++)
                {
                    CommissioningStepBox.StepStatus[i] = CommissioningStepBox.StepState.Disabled;
                }

                GotoPage(0);
                return;
            }

            // Releases local control only when the drive was not in local state at construction,
            // leaving a drive that was already local as it was.
            if (!WasDriveInLocalState && Drive is IActiveDrive activeDrive)
            {
                activeDrive.RemoveFromLocalControl();
            }

            CloseWindow(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoDispose()
        {
            // Undoes the subscription made by Initialize and releases the notification adapter
            // created in the constructor.
            Server.GetParameterSource(Drive.Channel, Drive.DriveNode).ConnectionChanged -= AssistantViewModel_ConnectionChanged;

            DriveNotifyChanged.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnableAllCommissioningSteps()
        {
            // Enables all eight step pages; the step box has nine entries, so index 8 is set after
            // the loop.
            for (var i = 0; i < 8; i++)
            {
                ActiveCommissioningSteps[i] = StepEnableState.Enabled;
                if (i < 8)
                {
                    CommissioningStepBox.StepStatus[i] = CommissioningStepBox.StepState.Enabled;
                }
            }

            CommissioningStepBox.StepStatus[8] = CommissioningStepBox.StepState.Enabled;
        }

        /// <summary>
        /// Display corresponding UI page assigned to pageIndex.
        /// Stops autotuning if it is still running.
        /// </summary>
        /// <param name="pageIndex">the UI page to be displayed</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GotoPage(int pageIndex)
        {
            // Clears the flag before StopDrive, whereas CancelPressed and NextPressed stop first;
            // either way autotuning is off before the new page is built.
            if (IsAutotuningOn)
            {
                IsAutotuningOn = false;
                StopDrive();
            }

            CloseWindow(false);

            // Set before the view is built, so anything reading it during construction, and the
            // navigation predicates afterwards, see the new page.
            currentPageIndex = pageIndex;

            InstantiateView(pageIndex, page =>
            {
                // Title keys are numbered from 1: page index 0 uses the key ending in Page1, and
                // index 8 uses Page9.
                var localizedPageTitle = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("DCS880_Assistant:WindowTitles:Page" + (pageIndex + 1));

                // Activates the module's window, identified by module name and drive, with the new
                // view, and passes HandleDisposeRequest as its dispose callback.
                this.UnityContainer.Resolve<IWindowManager>().Activate(DCS880_AssistantModule.GetWindowID(ModuleName, Drive), localizedPageTitle, ModuleName, () => "", () => page, HandleDisposeRequest);
            });
        }

        /// <summary>
        /// Initialize the device configuration and subscribe to connection changes.
        /// </summary>
        /// <returns>false if init failed</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Initialize()
        {
            try
            {
                // Any exception here, including the product family check below, is shown in a
                // message box and becomes a false return.
                this.Config = new ConfigLoading.ConfigLoader().LoadConfig();

                if (Drive.DriveProperties.ProductFamily != "DCS880")
                {
                    throw new Exception(Core.Utils.InstanceContainer.Localization.GetTranslation("DCS880_Assistant:MessageBoxes:InitialiseDriveProductFamilyError"));
                }

                // Subscribed only after both checks pass, so a failed Initialize leaves no handler
                // attached.
                Server.GetParameterSource(Drive.Channel, Drive.DriveNode).ConnectionChanged += AssistantViewModel_ConnectionChanged;
                return true;
            }
            catch (Exception e)
            {
                ShowMessageBox(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Verifies, whether the preconditions are fulfilled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RecheckNavigationCommandsState()
        {
            // Raising CanExecuteChanged makes bound buttons query the three predicates again. This
            // is needed after currentPageIndex, IsAutotuningOn or the step array change, because
            // none of them notify.
            var navigationCommands = this.NavigationCommands;
            navigationCommands.Back.RaiseCanExecuteChanged();
            navigationCommands.Next.RaiseCanExecuteChanged();
            navigationCommands.Cancel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Stop the drive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopDrive()
        {
            // A drive that is not an IActiveDrive is not stopped; the failure is only logged, not
            // thrown.
            var activeDrive = Drive as IActiveDrive;
            if (activeDrive != null)
            {
                activeDrive.Stop();
            }
            else
            {
                Logger.Instance.Error("StopDrive() failed.");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BackPressed()
        {
            // Null only on the overview, where the Back predicate also disables the button.
            var previousIndex = this.PreviousEnabledPage;

            if (!previousIndex.HasValue)
            {
                return;
            }

            this.GotoPage(previousIndex.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CancelButtonEnabledPredicate()
        {
            // Cancel stays enabled unless autotuning runs on a page other than 6.
            return !this.IsAutotuningOn || (this.IsAutotuningOn && this.currentPageIndex == 6);
        }

        // helper method for NavigationCommandss.
        /// <summary>
        /// Arrow button next will go to the next enable UI page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NextPressed()
        {
            if (this.IsAutotuningOn)
            {
                this.StopDrive();
                this.IsAutotuningOn = false;
            }

            // Leaving the overview with no step enabled enables all of them, so Next then proceeds
            // to page 1.
            if (this.currentPageIndex == 0 && this.ActiveCommissioningSteps.All(s => s == StepEnableState.Disabled))
            {
                this.EnableAllCommissioningSteps();
            }

            var nextEnabledPage = this.NextEnabledPage;

            if (!nextEnabledPage.HasValue)
            {
                // With no enabled step after the current page, Next wraps around to the overview.
                this.GotoPage(0);
                return;
            }

            this.GotoPage(nextEnabledPage.Value);
            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDisposeRequest(Guid windowID)
        {
            // CurrentPage is null if no page was ever built; clearing ConnectionLost drops all
            // subscribers once the window is disposed.
            this.CurrentPage?.Dispose(windowID);
            this.ConnectionLost = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssistantViewModel_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            ConnectionEventType connEventType = e.EventType;

            // Disconnected with IsConnected false raises ConnectionLost, while a Disconnected
            // event that still reports a connection is ignored. CommonConnect rebuilds the current
            // page, and other event types are ignored.
            switch (connEventType)
            {
                case ConnectionEventType.Disconnected:
                    {
                        if (e.IsConnected)
                            return;
                        break;
                    }
                case ConnectionEventType.CommonConnect:
                    {
                        // BeginInvoke queues the redraw on the UI thread without blocking the
                        // thread raising the event.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(ShowsLastPage));
                        return;
                    }
                default:
                    return;
            }

            // Copied to a local so an unsubscribe between the null check and the call cannot cause
            // a call through null.
            var eventHandler = this.ConnectionLost;
            if (eventHandler != null)
            {
                eventHandler(this, new EventArgs());
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowsLastPage()
        {
            // Rebuilds the page view model and view for the current index, for example after the
            // connection comes back.
            this.GotoPage(currentPageIndex);
        }

        #region PreviousButton ##########################################################################

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool PreviousButtonEnabledPredicate()
        {
            // The overview has no Back; during autotuning only page 6 allows going back, and every
            // other case returns true.
            if (currentPageIndex == 0)
            {
                return false;
            }

            if (IsAutotuningOn && this.currentPageIndex != 6)
            {
                return false;
            }

            if (IsAutotuningOn && this.currentPageIndex == 6)
            {
                return true;
            }
            else
            {
                return true;
            }
        }

        #region NextButton #########################################################################

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool NextButtonEnabledPredicate()
        {
            Int32? pageIndex;

            // During autotuning Next is only available on page 6.
            if (IsAutotuningOn && currentPageIndex != 6)
            {
                return false;
            }

            // Lets Next start the wizard from an overview with nothing enabled; NextPressed then
            // enables every step.
            if (currentPageIndex == 0 && ActiveCommissioningSteps.All(s => s == StepEnableState.Disabled))
            {
                return true;
            }

            // PreviousEnabledPage has a value on every page from 1 on, so Next is enabled there,
            // and NextPressed returns to the overview when nothing follows. The NextEnabledPage
            // check therefore only decides on page 0.
            pageIndex = PreviousEnabledPage;
            if (pageIndex.HasValue)
            {
                return true;
            }

            pageIndex = NextEnabledPage;

            return pageIndex.HasValue;
        }
        #endregion

        #endregion  #####################################################################################

        #region PageView assembly ###########################################################################

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InstantiateView(int page, Action<IView> callback)
        {
            //  generate the pagemodel & pages on demand so that the module
            //  doesn't consume too much memory at startup just by being loaded
            System.Reflection.ConstructorInfo constructor;
            try
            {
                // An index outside 0 to 8 throws IndexOutOfRangeException at the array access,
                // unwrapped. GetConstructors returns public instance constructors, and Single
                // throws InvalidOperationException when there are none or several.
                constructor = m_pageViewModelTypes[page].GetConstructors().Single();
            }
            catch (InvalidOperationException e)
            {
                throw new Exception($"View {m_pageViewModelTypes[page].ToString()} doesn't define a constructor.", e);
            }

            Type parameterType;
            try
            {
                // Single also fails when the constructor takes zero or several parameters.
                parameterType = constructor.GetParameters().Single().ParameterType;
            }
            catch (InvalidOperationException e)
            {
                throw new Exception($"Constructor of view {m_pageViewModelTypes[page].ToString()} must take exactly one ViewModel argument.", e);
            }

            // IsSubclassOf is false for PageViewModel itself, so the parameter must be a derived
            // type.
            if (!parameterType.IsSubclassOf(typeof(PageViewModel)))
            {
                throw new Exception($"ViewModel argument of {m_pageViewModelTypes[page].ToString()} is not derived of PageViewModel.");
            }

            try
            {
                // The view model is built with this assistant as its only constructor argument;
                // MissingMethodException means the type has no matching constructor.
                this.CurrentPage = Activator.CreateInstance(parameterType, this) as PageViewModel;
            }
            catch (System.MissingMethodException ex)
            {
                throw new Exception($"Missing constructor in type {parameterType.ToString()}", ex);
            }

            // The view is created only when the view model's Initialize invokes this callback, and
            // it receives that view model as its argument.
            this.CurrentPage.Initialize(() =>
            {
                var view = (IView)constructor.Invoke(new object[] { this.CurrentPage });
                callback(view);
            });
        }

        #endregion
    }
}
