/*
 * Shows one wizard step at a time inside a container and keeps the step commands (Apply, Next,
 * Cancel) matched to the step's state and to the drive boards that are reachable. It also reads
 * bound parameter values from the device into the step's components. Step changes come from the
 * event aggregator on the UI thread: HandleStepChanged hides the old step, which stops the timer
 * and empties the component lists under syncRoot, then DisplayStep builds new lists, applies
 * language changes, hooks step events, does a first read and restarts the timer. Reads run on a
 * background task, one at a time, and a continuation writes the results back on the captured
 * synchronization context. Connection and channel events are throttled or batched by two seconds,
 * then re-evaluate commands, re-read values and warn about disconnected channels. StepContainer
 * must be set before any step change or error display, because those call it directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.Steps;

using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;

using Timer = System.Windows.Forms.Timer;

namespace DRAVEVIO.DriveStartup.Controls.Steps.StepContainer
{
    /// <summary>
    /// Presenter for WizardStep displayed in the container
    /// </summary>
    public class WizardStepPresenter : IDisposable
    {
        private readonly ICommandRepository commandRepository;
        private readonly IConfigpkgLanguageService configpkgLanguageService;
        private readonly IDeviceConnectivityService deviceConnector;
        private readonly IDriveConnectivityService driveConnector;
        private readonly IDriveLanguageService driveLanguageService;
        private readonly IWizardStep emptyWizardStepInstance;
        private readonly IEventAggregator eventAggregator;
        private readonly IDSLoggerManager loggerManager;
        private readonly INavigationService navigationService;
        /// <summary>
        /// Lock object shared by HideStep and InitializeNewValues. It guards the timer state and
        /// the component lists while a step is taken down or a read is being prepared.
        /// </summary>
        private readonly object syncRoot;
        private readonly IUIService uiService;
        /// <summary>
        /// Starts as the empty step and is replaced only in DisplayStep. Every command and language
        /// handler works on whatever this holds.
        /// </summary>
        private IWizardStep currentStep;
        /// <summary>
        /// Lazy query built in DisplayStep over all descendant components whose DataBinding parses
        /// as a ParameterAddress. It is used to push drive-language changes to those components.
        /// </summary>
        private IEnumerable<IWizardComponent> currentStepComponents;
        /// <summary>
        /// Re-entrancy guard for WhenChannelStatusChanged. It is true only while the
        /// disconnected-channel warning is being built and shown.
        /// </summary>
        private bool isOverwritingOnCheckChannelStatus;
        /// <summary>
        /// The in-flight background read. InitializeNewValues starts no new read while this task
        /// exists and has not completed.
        /// </summary>
        private Task<Dictionary<string, FormattedValue>> newReadValuesTask;
        /// <summary>
        /// Components polled on every timer tick. These are Write-mode components with a valid
        /// binding. The list is emptied on hide, and an empty list keeps the timer off.
        /// </summary>
        private IEnumerable<IWizardComponent> readableComponents;
        /// <summary>
        /// WinForms timer, so ticks run on the UI thread. It is enabled only through ResetTimer, or
        /// disabled directly on hide and disconnect.
        /// </summary>
        private Timer timer;

        private IWizardStepContainer mStepContainer;

        /// <summary>Initializes new instance of <see cref="WizardStepPresenter" />.</summary>
        /// <param name="deviceConnector">Device connector service.</param>
        /// <param name="eventAggregator">Event aggregator.</param>
        /// <param name="commandRepository">Repository for overall drive commands.</param>
        /// <param name="driveConnector">Drive connector service.</param>
        /// <param name="uiService">The UI service.</param>
        /// <param name="emptyWizardStepInstance">The step shown when no step is displayed.</param>
        public WizardStepPresenter(
            IDeviceConnectivityService deviceConnector,
            IEventAggregator eventAggregator,
            ICommandRepository commandRepository,
            IDriveConnectivityService driveConnector,
            IUIService uiService,
            IEmptyWizardStep emptyWizardStepInstance,
            IConfigpkgLanguageService configpkgLanguageService,
            IDriveLanguageService driveLanguageService,
            INavigationService navigationService,
            ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent,
            DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent,
            ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
            IDSLoggerManager loggerManager)
        {
            // The lists start empty rather than null, so handlers that enumerate them before any
            // step is shown see no components.
            this.syncRoot = new object();
            this.currentStepComponents = Enumerable.Empty<IWizardComponent>();
            this.readableComponents = Enumerable.Empty<IWizardComponent>();
            this.timer = new Timer();
            this.loggerManager = loggerManager;
            this.deviceConnector = deviceConnector;
            this.eventAggregator = eventAggregator;
            this.commandRepository = commandRepository;
            this.configpkgLanguageService = configpkgLanguageService;
            this.driveLanguageService = driveLanguageService;
            this.navigationService = navigationService;

            // ThreadOption.UIThread delivers these handlers on the UI thread. The WinForms timer,
            // the container and the step controls are all touched there.
            this.eventAggregator.GetEvent<StepChangedEvent>().Subscribe(this.HandleStepChanged, ThreadOption.UIThread);
            this.eventAggregator.GetEvent<DeviceDisconnectedEvent>().Subscribe(this.DeviceDisconnected, ThreadOption.UIThread);
            this.eventAggregator.GetEvent<DongleIdSetEvent>().Subscribe(this.DongleIdSetEventHandler, ThreadOption.UIThread);

            // Polls once per second. A new Timer starts disabled, so nothing is read until
            // ResetTimer enables it.
            this.timer.Interval = 1000;
            this.timer.Tick += this.OnTimerTick;
            // The unwrapped empty step is kept for identity comparisons. The language handlers and
            // AreStepBoardsConnected use it to tell that no real step is shown.
            this.emptyWizardStepInstance = emptyWizardStepInstance.Instance;
            this.currentStep = emptyWizardStepInstance;
            this.driveConnector = driveConnector;
            this.uiService = uiService;

            // The connection and channel streams are hooked up only when a drive connector is
            // supplied.
            if (this.driveConnector != null)
            {
                // Throttle passes on a status change only after two quiet seconds, so a burst of
                // changes yields just its last one. ObserveOn uses the synchronization context of
                // the thread running this constructor.
                this.driveConnector.ConnectionStatusChangedObservable.Throttle(TimeSpan.FromSeconds(2))
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(this.OnConnectionStatusChanged);

                // Channel events are handed to WhenChannelStatusChanged as lists, each list a
                // batch collected over the two-second window, on the constructing thread's
                // context.
                this.driveConnector.ChannelStatusChangedObservable
                    .BufferUntilInactive(TimeSpan.FromSeconds(2))
                  .ObserveOn(SynchronizationContext.Current)
                  .Subscribe(this.WhenChannelStatusChanged);
            }

            // These language events are subscribed directly, not through the event aggregator, and
            // are also delivered on the UI thread.
            configpkgLanguageChangedEvent.Subscribe(ConfigpkgLanguageChanged, ThreadOption.UIThread);
            driveDefaultLanguageChangedEvent.Subscribe(DriveLanguageChanged, ThreadOption.UIThread);
            applicationLanguageChangedEvent.Subscribe(OnApplicationLanguageChanged, ThreadOption.UIThread);

            this.currentStep = emptyWizardStepInstance;
        }

        /// <summary>Finalizes an instance of the <see cref="WizardStepPresenter"/> class.</summary>
        ~WizardStepPresenter()
        {
            // Dispose can run more than once: after the first call the timer is null and nothing
            // further happens.
            this.Dispose();
        }

        /// <summary>
        /// Gets or sets the container the step is displayed in.
        /// </summary>
        public virtual IWizardStepContainer StepContainer
        {
            private get
            {
                return this.mStepContainer;
            }

            set
            {
                // A null container is checked before it is stored.
                new { value }.CheckNotNull();

                // Storing the container immediately redisplays the current step in it. The first
                // assignment therefore shows the empty step.
                this.mStepContainer = value;
                this.DisplayStep(this.CurrentStep);
            }
        }

        /// <summary>Gets the current step.</summary>
        private IWizardStep CurrentStep
        {
            get
            {
                return this.currentStep;
            }
        }

        /// <summary>Displays an error.</summary>
        /// <param name="title">Error title.</param>
        /// <param name="message">Error message.</param>
        public virtual void DisplayError(string title, string message)
        {
            // The container is cleared before the error is shown, so no step controls remain
            // beside the message.
            this.StepContainer.Clear();

            this.StepContainer.DisplayError(title, message);

            // Apply, Cancel and Read are disabled while an error is shown. Next is not changed
            // here.
            this.commandRepository.GetCommand(CommandIds.ApplyStepCommandId).CanExecute = false;
            this.commandRepository.GetCommand(CommandIds.CancelStepCommandId).CanExecute = false;
            this.commandRepository.GetCommand(CommandIds.ReadStepCommandId).CanExecute = false;
        }

        /// <summary>
        /// Displays step loading error.
        /// </summary>
        /// <param name="message">The message.</param>
        public virtual void DisplayStepLoadingError(string message)
        {
            // Only the title is translated. The message is passed through unchanged, often an
            // exception message.
            this.DisplayError(Translator.Translate("STR_StepLoadingErrorTitle"), message);
        }

        /// <summary>Dispose.</summary>
        public virtual void Dispose()
        {
            // Only the timer is released here. The event subscriptions made in the constructor
            // remain.
            if (this.timer != null)
            {
                this.timer.Tick -= this.OnTimerTick;

                this.timer.Dispose();
                this.timer = null;
            }
        }

        private void DongleIdSetEventHandler(DongleIdSetEventArgument obj)
        {
            // A missing or destroyed step has nothing to refresh.
            if (this.CurrentStep == null || this.CurrentStep.IsDestroyed)
            {
                return;
            }

            // The step is re-rendered first, then commands, polling and a full one-shot read are
            // re-evaluated against it.
            this.CurrentStep.RefreshAll(false, null);
            this.RefreshCanApplyOrReadWriteCommand(this.CurrentStep);
            this.ResetTimer();
            this.SetControlProperties();

            // Same language sync as in DisplayStep: components get the drive default language only
            // when the step's current value differs.
            if (this.CurrentStep.CurrentDriveLanguageEnum != (int)this.driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum)
            {
                this.currentStepComponents.ForEach(c => c.OnDriveLanguageChanged((int)this.driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum));
            }

            if (this.CurrentStep.CurrentConfigpkgLanguageEnum != (int)this.configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum)
            {
                this.CurrentStep.OnConfigpkgLanguageChanged((int)this.configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum);
            }
        }

        /// <summary>Handles the CanApply state of the current step changed.</summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event argument.</param>
        private void HandleCanApplyChanged(object sender, EventArgs e)
        {
            // Same Apply rule as RefreshCanApplyOrReadWriteCommand. AreStepBoardsConnected is
            // last, so it runs only when the cheaper checks pass. Example: CanApply, writable and
            // enabled, but one bound board's channel is disconnected, gives false.
            this.commandRepository.GetCommand(CommandIds.ApplyStepCommandId).CanExecute = this.CurrentStep.CanApply && !this.CurrentStep.IsReadOnly && this.CurrentStep.Enabled && this.AreStepBoardsConnected();
        }

        /// <summary>Handles the CanCancel state of the current step changed.</summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event argument.</param>
        private void HandleCanCancelChanged(object sender, EventArgs e)
        {
            // Cancel does not depend on board connectivity, unlike Apply.
            this.commandRepository.GetCommand(CommandIds.CancelStepCommandId).CanExecute = this.CurrentStep.CanCancel && !this.CurrentStep.IsReadOnly && this.CurrentStep.Enabled;
        }

        /// <summary>Handles a connection status changed.</summary>
        /// <param name="args">The event argument.</param>
        private void HandleConnectionStatusChanged(EventArgs args)
        {
            // Only ConnectionStatusChangedEventArgs are handled, and an error is shown only when
            // the argument is not empty.
            var tmpArg = args as ConnectionStatusChangedEventArgs;
            if (tmpArg == null)
            {
                return;
            }

            if (!tmpArg.IsEmpty)
            {
                this.uiService.ShowError(tmpArg.Message);
            }
        }

        /// <summary>Handles a step is changed.</summary>
        /// <param name="step">New current step.</param>
        private void HandleStepChanged(IWizardStep step)
        {
            try
            {
                // Hide runs before display, so the old step's timer, lists and handlers are gone
                // before the new step sets its own. If either call throws, the error screen
                // replaces the step.
                this.HideStep(this.CurrentStep);
                this.DisplayStep(step);
            }
            catch (Win32Exception x)
            {
                // Both the managed and the native error codes are logged next to the exception
                // text.
                this.loggerManager.LogError(x?.ToString() + string.Format("-NativeErrorCode:{1}-ErrorCode:{0}", x.ErrorCode, x.NativeErrorCode));

                // A failure to create a window handle gets its own translated message. Other Win32
                // errors show their own message.
                if (Win32.IsErrorCreatingWindowHandle(x))
                {
                    this.DisplayStepLoadingError(Translator.Translate("STR_SSSERROR_WIN32_SECURITY_SOFTWARE_ERROR_TEXT"));
                }
                else
                {
                    this.DisplayStepLoadingError(x.Message);
                }
            }
            catch (Exception x)
            {
                this.loggerManager.LogErrorFormat("Unable to display a step. Exception: {0}, Step: {1}, new current Step: {2}", x, this.CurrentStep, step);
                this.DisplayStepLoadingError(x.Message);
            }
        }

        /// <summary>Hides the step and stops reading its values.</summary>
        /// <param name="step">The step to hide.</param>
        private void HideStep(IWizardStep step)
        {
            lock (this.syncRoot)
            {
                // Polling stops and both lists are emptied under the lock, so a read that is being
                // prepared cannot pick up the old step's components.
                this.timer.Enabled = false;
                this.readableComponents = Enumerable.Empty<IWizardComponent>();
                this.currentStepComponents = Enumerable.Empty<IWizardComponent>();
            }

            // The container is cleared before the step is hidden and unsubscribed.
            this.StepContainer.Clear();
            step.Hide();
            // Unhooking stops the old step's CanApply and CanCancel changes from driving the
            // shared commands.
            this.Unsubscribe(step);
        }

        /// <summary>Displays the step, makes it the current step and starts reading its values.</summary>
        /// <param name="step">The step to display.</param>
        private void DisplayStep(IWizardStep step)
        {
            ParameterAddress parameterAddress;
            // Lazy query, evaluated again on each enumeration. A component qualifies only if its
            // DataBinding is non-blank and parses as a ParameterAddress; the parsed value itself
            // is discarded.
            this.currentStepComponents = step.ChildComponents
                .SelectMany(c => c.ComponentDescendantsAndSelf())
                .Where(c => !string.IsNullOrWhiteSpace(c.DataBinding) && ParameterAddress.TryParse(c.DataBinding, out parameterAddress));

            // Languages are applied before Display, so the step is shown in the current drive and
            // configpkg languages.
            if (step.CurrentDriveLanguageEnum != (int)this.driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum)
            {
                this.currentStepComponents.ForEach(c => c.OnDriveLanguageChanged((int)this.driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum));
            }

            if (step.CurrentConfigpkgLanguageEnum != (int)this.configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum)
            {
                step.OnConfigpkgLanguageChanged((int)this.configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum);
            }

            step.Display();
            // The step is displayed before it is handed to the container.
            this.StepContainer.Step = step;

            // The EnabledChanged handler is detached from the previous step unless that step is
            // already destroyed.
            if (this.CurrentStep != null && !this.CurrentStep.IsDestroyed)
            {
                this.CurrentStep.EnabledChanged -= this.OnStepEnabledChanged;
            }

            this.currentStep = step;
            // Removing before adding keeps exactly one handler when the same step is displayed
            // again.
            step.EnabledChanged -= this.OnStepEnabledChanged;
            step.EnabledChanged += this.OnStepEnabledChanged;

            // The first full read happens only while a device is connected.
            if (this.deviceConnector.IsConnectedToDevice)
            {
                this.SetControlProperties();
            }

            // Only Write-mode components are polled. Read-mode components are read once, by
            // SetControlProperties.
            this.readableComponents = step.ConfigurableComponents.Where(c => c.Mode == ControlMode.Write && ParameterAddress.IsValid(c.DataBinding));

            // This must follow the readableComponents assignment, since ResetTimer enables the
            // timer only if that list is non-empty.
            this.ResetTimer();

            this.Subscribe(step);

            this.RefreshCanApplyOrReadWriteCommand(step);

            // Published last, when the step is current, wired up and its commands are set.
            this.eventAggregator.GetEvent<StepDisplayedEvent>().Publish(step);
        }

        /// <summary>Reads the values of the components from the device.</summary>
        /// <param name="componentsArg">The components to read.</param>
        private void InitializeNewValues(List<IWizardComponent> componentsArg)
        {
            var components = componentsArg;
            if (components == null)
            {
                return;
            }

            // With no device, bound values are cleared instead of read.
            if (!this.deviceConnector.IsConnectedToDevice)
            {
                this.CleanupComponents(components);
                return;
            }

            // At most one read runs at a time. A skipped call is retried on the next tick or
            // event.
            if (this.newReadValuesTask != null && !this.newReadValuesTask.IsCompleted)
            {
                return;
            }

            lock (this.syncRoot)
            {
                try
                {
                    // Keyed by the mapped address string, so each parameter is read once. Example:
                    // two components bound to the same parameter add one entry, and both get the
                    // result.
                    var addresses = new Dictionary<string, IAddress>();
                    // The component's configuration mapping turns its DataBinding into a drive
                    // address string. The same function is reused in the continuation to find each
                    // component's result.
                    var getComponentAddress = new Func<IWizardComponent, string>(component => ConfigurationHelper.GetMapping(component.Configuration).Change(component.DataBinding));

                    foreach (var component in components)
                    {
                        if (component == null)
                        {
                            continue;
                        }

                        var tmpAddr = getComponentAddress(component);

                        if (string.IsNullOrWhiteSpace(tmpAddr))
                        {
                            continue;
                        }

                        if (addresses.ContainsKey(tmpAddr))
                        {
                            continue;
                        }

                        DriveAddress driveAddress;

                        // Addresses that do not parse as a DriveAddress are skipped, so their
                        // components are not read and get an empty value afterwards.
                        if (!DriveAddress.TryParse(tmpAddr, out driveAddress))
                        {
                            continue;
                        }

                        addresses.Add(tmpAddr, driveAddress);
                    }

                    // The device read runs on the thread pool. Connectivity is checked again
                    // because it can drop between scheduling and running. The listed connection
                    // errors become a null result instead of a fault.
                    this.newReadValuesTask = Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            if (!this.deviceConnector.IsConnectedToDevice)
                            {
                                return null;
                            }

                            return this.deviceConnector.Read(addresses.Values);
                        }
                        catch (System.Runtime.InteropServices.COMException)
                        {
                            return null;
                        }
                        catch (DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.ChannelNotFoundException)
                        {
                            return null;
                        }
                        catch (DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity.ConnectionException)
                        {
                            return null;
                        }
                    });

                    // The continuation runs on the synchronization context captured here, so
                    // component values are set on the UI thread when InitializeNewValues is called
                    // from it.
                    this.newReadValuesTask.ContinueWith(
                       t =>
                       {
                           // if connection is lost, or Null value was return from server. reset all.
                           if (t.Status != TaskStatus.RanToCompletion || t.Result == null)
                           {
                               // connector returned Nothing reset everything
                               if (t.Status == TaskStatus.RanToCompletion && t.Result == null)
                               {
                                   // Components are cleared only for a completed read that
                                   // returned null. A faulted or cancelled read only logs and
                                   // resets the timer.
                                   this.CleanupComponents(components);
                               }

                               if (t.Exception != null)
                               {
                                   this.loggerManager.LogError(t.Exception);
                               }

                               // Polling is re-evaluated after a failed read, so it continues if
                               // still connected or stops otherwise.
                               this.ResetTimer();
                               return;
                           }

                           // else set GUI according to connector response

                           foreach (var component in components)
                           {
                               // Components whose control is not created yet, or has not been
                               // created, are left untouched.
                               if (component == null || !component.IsControlCreated)
                               {
                                   continue;
                               }

                               var addr = getComponentAddress(component);

                               if (!t.Result.ContainsKey(addr))
                               {
                                   // A parameter missing from the read result clears the
                                   // component; a present one is converted to the control's
                                   // display format.
                                   component.Value = string.Empty;
                               }
                               else
                               {
                                   component.Value = component.ConvertValueToControlFormatValue(t.Result[addr]);
                               }
                           }
                       },
                       TaskScheduler.FromCurrentSynchronizationContext());
                }
                catch (Exception x)
                {
                   this.loggerManager.LogError(x);

                   // If preparing the read fails, the error is logged and polling is re-evaluated
                   // instead of left as it was.
                   this.ResetTimer();
                }
            }
        }

        /// <summary>
        ///     Reads the values of all components of the current step that are bound to a parameter.
        /// </summary>
        private void SetControlProperties()
        {
            // Read-mode and Write-mode components are both read once here, unlike the timer, which
            // polls only Write-mode ones. ToList takes a snapshot for the read and its
            // continuation.
            var settableComponents = this.CurrentStep.ConfigurableComponents.Where(c => (c.Mode == ControlMode.Read || c.Mode == ControlMode.Write) && ParameterAddress.IsValid(c.DataBinding));
            this.InitializeNewValues(settableComponents.ToList());
        }

        /// <summary>Handles <see cref="Timer.Tick" /> event.</summary>
        /// <param name="sender">Event source.</param>
        /// <param name="args">Event arguments.</param>
        private void OnTimerTick(object sender, EventArgs args)
        {
            // A snapshot of the polled list is taken, so a step change during the read does not
            // alter the components it fills.
            this.InitializeNewValues(this.readableComponents.ToList());
        }

        /// <summary>Reset the timer.</summary>
        private void ResetTimer()
        {
            // Example: connected but the step has no Write-mode bound components leaves the timer
            // off; disconnected always leaves it off.
            this.timer.Enabled = this.deviceConnector.IsConnectedToDevice && this.readableComponents.FirstOrDefault() != null;
        }

        /// <summary>Subscribe to the step events.</summary>
        /// <param name="stepArg">Current step.</param>
        private void Subscribe(IWizardStep stepArg)
        {
            var step = stepArg;

            // Removing before adding keeps one subscription per event, even if the same step is
            // subscribed twice.
            step.CanApplyChanged -= this.HandleCanApplyChanged;
            step.CanApplyChanged += this.HandleCanApplyChanged;
            step.CanCancelChanged -= this.HandleCanCancelChanged;
            step.CanCancelChanged += this.HandleCanCancelChanged;
        }

        /// <summary>Unsubscribe current step.</summary>
        /// <param name="stepArg">Current step.</param>
        private void Unsubscribe(IWizardStep stepArg)
        {
            var step = stepArg;

            step.CanApplyChanged -= this.HandleCanApplyChanged;
            step.CanCancelChanged -= this.HandleCanCancelChanged;
        }

        /// <summary>Refreshes the can execute state of the step commands.</summary>
        /// <param name="step">The step the commands belong to.</param>
        private void RefreshCanApplyOrReadWriteCommand(IWizardStep step)
        {
            // With no live step, Apply, Next and Cancel are all disabled.
            if (step == null || step.IsDestroyed)
            {
                this.commandRepository.GetCommand(CommandIds.ApplyStepCommandId).CanExecute = false;
                this.commandRepository.GetCommand(CommandIds.NextStepCommandId).CanExecute = false;
                this.commandRepository.GetCommand(CommandIds.CancelStepCommandId).CanExecute = false;
                return;
            }

            // Apply also needs every board used by the step to be reachable. Next and Cancel do
            // not check boards.
            this.commandRepository.GetCommand(CommandIds.ApplyStepCommandId).CanExecute = step.CanApply && !step.IsReadOnly && step.Enabled && this.AreStepBoardsConnected();
            // Next is never enabled in Commissioning mode, whatever the step state.
            this.commandRepository.GetCommand(CommandIds.NextStepCommandId).CanExecute = step.CanApply && !step.IsReadOnly && step.Enabled && !(step.Context.Resolve<DriveStartupMode>() == DriveStartupMode.Commissioning);
            this.commandRepository.GetCommand(CommandIds.CancelStepCommandId).CanExecute = step.CanCancel && !step.IsReadOnly && step.Enabled;
        }

        /// <summary>Determines whether all boards used by the current step are available on the device.</summary>
        /// <returns><c>true</c> if the boards are available; otherwise, <c>false</c>.</returns>
        private bool AreStepBoardsConnected()
        {
            // The empty step and destroyed steps never count as connected, so Apply stays disabled
            // for them.
            if (this.currentStep == null || this.currentStep == this.emptyWizardStepInstance || this.currentStep.IsDestroyed)
            {
                return false;
            }

            if (this.currentStep.ConfigurableComponents == null)
            {
                return false;
            }

            if (this.deviceConnector == null || !this.deviceConnector.IsConnectedToDevice)
            {
                return false;
            }

            // Boards are taken from every channel not in Disconnected status, converted to board
            // identifiers.
            var availableBoards = this.driveConnector.Channels
                .Where(c => !(c.ChannelStatus == ChannelStatus.Disconnected))
                .Select(c => c.ToBoardIdentifier())
                .ToList();

            // No live channel means no board can be reached.
            if (availableBoards.Count == 0)
            {
                return false;
            }

            // When the step has a parent board type and its mapping yields a board name, that
            // board must be among the available ones.
            var parentBoardType = this.navigationService.GetParentBoardType(this.currentStep);
            var stepMapping = ConfigurationHelper.GetMapping(this.currentStep.Configuration);
            if (stepMapping != null && !string.IsNullOrEmpty(parentBoardType))
            {
                var parentBoard = stepMapping.Change(parentBoardType);
                if (!string.IsNullOrEmpty(parentBoard) && !availableBoards.Contains(parentBoard))
                {
                    return false;
                }
            }

            // Each component whose mapped address parses with a board identifier must be on an
            // available board. Components without configuration, mapping, address or board are
            // ignored. Example: components on two boards with only one channel live returns false.
            foreach (var component in this.currentStep.ConfigurableComponents)
            {
                if (component.Configuration == null || component.DataBinding == null)
                {
                    continue;
                }

                var mapping = ConfigurationHelper.GetMapping(component.Configuration);
                if (mapping == null)
                {
                    continue;
                }

                var address = mapping.Change(component.DataBinding);
                if (string.IsNullOrEmpty(address))
                {
                    continue;
                }

                DriveAddress driveAddress;
                if (!DriveAddress.TryParse(address, out driveAddress) || driveAddress == null || string.IsNullOrWhiteSpace(driveAddress.BoardIdentyfier))
                {
                    continue;
                }

                if (!availableBoards.Contains(driveAddress.BoardIdentyfier))
                {
                    return false;
                }
            }

            return true;
        }

        private void CleanupComponents(List<IWizardComponent> components)
        {
            if (components == null)
            {
                return;
            }

            // Write-mode components are cleared, and so is any component without a
            // ConfigurationItem. Other Read-mode components keep their last shown value.
            components.Where(c => c != null && c.IsControlCreated && (c.Mode == ControlMode.Write || c.ConfigurationItem == null)).ForEach(c => c.Value = string.Empty);
        }

        /// <summary>Refresh step when device is disconnected.</summary>
        /// <param name="status">The connection status.</param>
        private void DeviceDisconnected(ConnectionStatus status)
        {
            // Polling stops at once. The following full read clears the components if the
            // connector already reports no device.
            this.timer.Enabled = false;

            this.SetControlProperties();

            // Commands are recomputed, so Apply drops once no board is reachable.
            this.RefreshCanApplyOrReadWriteCommand(this.CurrentStep);
        }

        /// <summary>Refreshes current step when the drive language changed.</summary>
        /// <param name="args">Drive language changed event argument.</param>
        private void DriveLanguageChanged(DriveLanguageChangedEventArgument args)
        {
            // No language refresh is done while the empty step is shown.
            if (this.currentStep == this.emptyWizardStepInstance)
            {
                return;
            }

            this.currentStep.OnDriveLanguageChanged((int)args.DriveLangaugeSourceItem.DriveLanguageEnum);
            // The step is handed to the container again after its language changed.
            this.StepContainer.Step = this.currentStep;
        }

        /// <summary>Refreshes current step when the configpkg language changed.</summary>
        /// <param name="args">Configpkg language changed event argument.</param>
        private void ConfigpkgLanguageChanged(ConfigpkgLanguageChangedEventArgument args)
        {
            if (this.currentStep == this.emptyWizardStepInstance)
            {
                return;
            }

            this.currentStep.OnConfigpkgLanguageChanged((int)args.ConfigpkgLangaugeSourceItem.ConfigpkgLanguageEnum);
            this.StepContainer.Step = this.currentStep;
        }

        /// <summary>Refreshes current step when application language changed.</summary>
        /// <param name="args">Application language changed event argument.</param>
        private void OnApplicationLanguageChanged(ApplicationLanguageChangedEventArgument args)
        {
            if (this.currentStep == this.emptyWizardStepInstance)
            {
                return;
            }

            this.currentStep.OnApplicationLanguageChanged();
            this.StepContainer.Step = this.currentStep;
        }

        /// <summary>Handles a connection status changed event.</summary>
        /// <param name="eventPattern">Event argument.</param>
        private void OnConnectionStatusChanged(EventPattern<EventArgs> eventPattern)
        {
            // Receives only the last change of a two-second throttle window.
            this.HandleConnectionStatusChanged(eventPattern.EventArgs);
        }

        /// <summary>Handles a channel status changed.</summary>
        /// <param name="events">Event arguments.</param>
        private void WhenChannelStatusChanged(IList<EventPattern<ChannelStatusChangedEventArgs>> events)
        {
            // Commands are recomputed for every batch, including the batches that return early
            // below.
            this.RefreshCanApplyOrReadWriteCommand(this.CurrentStep);

            // A batch with no channel info, or made only of channels leaving Disconnected (first
            // connection), neither re-reads values nor warns.
            if (events == null || events.All(x => x.EventArgs.Channel == null) ||
                events.All(x => x.EventArgs.PreviousChannelStatus == ChannelStatus.Disconnected))
            {
                return;
            }

            // Values are re-read and polling re-evaluated before any warning, so the step reflects
            // the new channel state.
            if (this.CurrentStep != null && !this.CurrentStep.IsDestroyed)
            {
                this.SetControlProperties();
                this.ResetTimer();
            }

            // if we're already handling a channel status changed, just return. this avoids a
            // potential infinite loop and echo errors.
            if (this.isOverwritingOnCheckChannelStatus)
            {
                return;
            }

            try
            {
                // Set inside try, so the finally clears it even on the early return or if showing
                // the warning throws.
                this.isOverwritingOnCheckChannelStatus = true;
                // Collects channels now in Disconnected status, each name in quotes and listed
                // once. Example: two events for one channel and one for another give two entries,
                // joined as "a", "b" in the message.
                var tmpDriveConnectedChannelNames =
                    events.Where(
                        x => x.EventArgs != null && x.EventArgs.Channel != null && x.EventArgs.Channel.ChannelStatus == ChannelStatus.Disconnected)
                            .Select(x => "\"" + x.EventArgs.Channel.Name + "\"")
                            .Distinct()
                            .ToArray();

                // No disconnected channel in the batch means no warning.
                if (!tmpDriveConnectedChannelNames.Any())
                {
                    return;
                }

                // The translated text is a format template whose first placeholder receives the
                // comma-separated channel names.
                var tmpMessage = string.Format(Translator.Translate("STR_DriveConnectionChannelConnectedWaring_Text"), String.Join(", ", tmpDriveConnectedChannelNames));

                this.uiService.ShowWarning(tmpMessage, Translator.Translate("STR_DriveConnectionChannelConnectedWaring_Title"));
            }
            finally
            {
                this.isOverwritingOnCheckChannelStatus = false;
            }
        }

        /// <summary>
        /// Any change of the step's Enabled state recomputes Apply, Next and Cancel, since all
        /// three require an enabled step.
        /// </summary>
        private void OnStepEnabledChanged(object sender, EventArgs e) => this.RefreshCanApplyOrReadWriteCommand(this.CurrentStep);
    }
}
