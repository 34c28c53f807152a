/*
 * Base class for the assistant's wizard pages. The constructor sets the Next and Cancel button
 * labels from where the assistant currently is. Load methods find drive parameters in a parameter
 * source and register each one found for polling with the shared ParameterUpdater, under a window
 * id built from the module name and drive. A list of condition parameters is watched, and
 * ConditionStateChanged is raised whenever one of their values changes. StartAutotuning needs
 * LoadAutotuningParameter to have succeeded first, and Dispose(Guid) undoes the event
 * subscriptions and the polling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.UserControls.Dialogs;
using Core.Utils;
using DCS880_Assistant.Model;
using DCS880_Assistant.View.Components;

namespace DCS880_Assistant.ViewModel
{
    /// <summary>
    /// Subclasses supply StepNumber and Initialize; the shared loading, polling, condition and
    /// autotuning helpers live here.
    /// </summary>
    public abstract class PageViewModel : IDisposable
    {
        /// <summary>
        /// Set by LoadAutotuningParameter; StartAutotuning throws while this is still null.
        /// </summary>
        protected ParameterViewModel autotuningParameter;
        protected ParameterViewModel DiagnosticsParameter;
        /// <summary>
        /// Backing list for MyCondition; assign through MyCondition so PropertyChanged handlers are
        /// attached and detached together with the list.
        /// </summary>
        private List<ParameterCondition> conditions;
        
        /// <summary>
        /// Marks that Dispose(bool) has already run, so a second call does nothing.
        /// </summary>
        private bool disposing = false;
        
        /// <summary>
        /// Event that gets fired when page conditionStates are changed.
        /// </summary>
        protected event EventHandler ConditionStateChanged;
        /// <summary>
        /// Non-null only while a dialog opened by ShowLoadingWindow is still open;
        /// CloseLoadingWindow sets it back to null.
        /// </summary>
        protected ProgressDialog progressDialog;
        
        /// <summary>
        /// The assistant view model
        /// </summary>
        private AssistantViewModel assistant;
        
        /// <summary>
        /// Base View model that stays the same on all views.
        /// </summary>
        public AssistantViewModel Assistant
        {
            get { return assistant; }
            protected set { assistant = value; }
        }
        
        /// <summary>
        /// Gets the step number.
        /// </summary>
        /// <value>
        /// The step number.
        /// </value>
        public abstract int StepNumber { get; }
        
        /// <summary>
        /// Checks a set of conditions, returns true if they are all true.
        /// </summary>
        protected bool ConditionPasses => this.conditions != null && this.conditions.All(x => (bool)x);

        /// <summary>
        /// Gets or sets the current conditions
        /// </summary>
        protected List<ParameterCondition> MyCondition
        {
            get => this.conditions;
            // Detaches the handler from every parameter in the old list before replacing it, so
            // old parameters no longer raise page events. Assigning null clears the list, and
            // ConditionPasses then reports false. A parameter that appears twice in the list is
            // subscribed twice and raises the event twice per change.
            set
            {
                if (this.conditions != null)
                {
                    foreach (var condition in this.conditions)
                    {
                        condition.Parameter.PropertyChanged -= this.MyConditionParameterOnPropertyChanged;
                    }
                }

                this.conditions = value;
                if (value != null)
                {
                    foreach (var condition in value)
                    {
                        condition.Parameter.PropertyChanged += this.MyConditionParameterOnPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Because the field is set to null afterwards, a second call, or a call with no dialog
        /// open, does nothing.
        /// </summary>
        protected void CloseLoadingWindow()
        {
            if (progressDialog != null)
            {
                progressDialog.Close();
                progressDialog.Dispose();
                progressDialog = null;
            }
        }

        /// <summary>
        /// Unregisters dynamic parameter updates
        /// </summary>
        /// <param name="windowID">The window identifier of the rectifier window</param>
        public virtual void Dispose(Guid windowID)
        {
            // Deregister all events
            if (this.conditions != null)
            {
                foreach (var condition in this.conditions)
                {
                    condition.Parameter.PropertyChanged -= this.MyConditionParameterOnPropertyChanged;    
                }
            }

            // Dropping every subscriber means no page handler runs after this point, even if some
            // parameter still raises events.
            ConditionStateChanged = null;
            
            // Unsubscribe from parameter updates
            ParameterUpdater parameterUpdater = InstanceContainer.ParameterUpdater;
            // Stops the updates registered under this id; StartPolling registers under the id from
            // GetWindowID, so callers must pass that same id.
            parameterUpdater.Reset(windowID);
        }
        
        /// <summary>
        /// My conditions the parameter on property changed.
        /// </summary>
        private void MyConditionParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to Value count as a condition change; every other property notification
            // is ignored.
            if (e.PropertyName == "Value")
            {
                this.FireConditionsChanged();
            }
        }

        /// <summary>
        /// Fires the conditions changed event.
        /// </summary>
        private void FireConditionsChanged()
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var temp = ConditionStateChanged;
            if (temp == null)
            {
                return;
            }

            temp(this, new EventArgs());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageViewModel"/> class.
        /// </summary>
        protected PageViewModel(AssistantViewModel assistant)
        {
            // Next reads Finish only when there is a current page and no next enabled page. If
            // CurrentPage is still null, the label stays Next whether or not a next page exists.
            if (assistant.NextEnabledPage != null || assistant.CurrentPage == null) 
            {
                assistant.NextButtonLabel = View.Components.WizardNavigationButtons.ButtonLabel.Next;
            }
            else
            {
                assistant.NextButtonLabel = View.Components.WizardNavigationButtons.ButtonLabel.Finish;
            }
      
            // The first page (index 0) offers Close; every later page offers Cancel.
            assistant.CancelButtonLabel = assistant.currentPageIndex == 0 ? View.Components.WizardNavigationButtons.ButtonLabel.Close : View.Components.WizardNavigationButtons.ButtonLabel.Cancel;

            this.Assistant = assistant;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="callback">The action to call, when the initialization has been completed</param>
        public abstract void Initialize(Action callback);

        /// <summary>
        /// This only closes the loading window; unsubscribing and resetting polling happen only in
        /// Dispose(Guid).
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set even when disposing is false, but the dialog is closed only on the
        /// disposing true path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposing)
            {
                if (disposing)
                {
                    this.CloseLoadingWindow();
                }

                this.disposing = true;
            }
        }

        /// <summary>
        /// Gets the opc address.
        /// </summary>
        /// <param name="parameterViewModel">The parameter view model.</param>
        /// <returns>
        /// The opc data item.
        /// </returns>
        protected string GetOpcAddress(ParameterViewModel parameterViewModel)
        {
            // Example: channel 1, drive node 3, group 20, index 5 gives "/Drives/CH1/N-3/C20/P5".
            // StartPolling registers the parameter with the updater under this address.
            return string.Format("/Drives/CH{0}/N-{1}/C{2}/P{3}", this.Assistant.Drive.Channel, this.Assistant.Drive.DriveNode, parameterViewModel.Group, parameterViewModel.Index);
        }

        protected ParameterViewModel LoadAutotuningParameter(IDriveParameterSource parameterSource)
        {
            // When the config has no autotuning entry, an error is logged and null is returned,
            // leaving the field unchanged.
            var parameter = this.Assistant.Config.Parameters.GeneralPurposeParameters.AutotuningParameter;

            if (parameter == null)
            {
                Logger.Instance.Error("Assistant: Not found autotuning parameter Occured ");
                return null;
            }

            // This can also be null if the group or index is not in the source; StartAutotuning
            // then throws.
            this.autotuningParameter = this.LoadParameter(parameterSource, parameter.Group, parameter.Index);

            return this.autotuningParameter;
        }

        protected ParameterViewModel LoadDiagnostistcsParameter(IDriveParameterSource parameterSource)
        {
            var parameter = this.Assistant.Config.Parameters.GeneralPurposeParameters.DiagnosticsParameter;

            if (parameter == null)
            {
                Logger.Instance.Error("Assistant: Not found Diagnostics parameter Occured ");
                return null;
            }

            // Same pattern as the autotuning parameter: a missing config entry, group or index
            // leaves null.
            this.DiagnosticsParameter = this.LoadParameter(parameterSource, parameter.Group, parameter.Index);

            return this.DiagnosticsParameter;
        }

        protected ParameterViewModel LoadParameter(IDriveParameterSource parameterSource, DCS880Parameter parameter)
        {
            return this.LoadParameter(parameterSource, parameter.Group, parameter.Index);            
        }

        protected ParameterViewModel LoadParameter(IDriveParameterSource parameterSource, int groupIndex, int index)
        {
            try
            {
                // First throws InvalidOperationException when no group has this index; the catch
                // below turns that into a null return.
                IDriveParameterGroup group = parameterSource.GroupList.First(g => g.Index == groupIndex);
                // Groups are filled lazily: an empty or missing parameter list triggers a load
                // before the lookup.
                if (group.ParameterList == null || group.ParameterList.Count == 0)
                {
                    // The group hasn't been loaded yet
                    // Get all values from the parameter set
                    group.LoadParameters(false);
                }

                // An unknown index inside an existing group returns null, and nothing is
                // registered for polling.
                ParameterViewModel parameterViewModel = group.ParameterList.FirstOrDefault(p => p.Index == index);
                if (parameterViewModel != null)
                {
                    // Every parameter found is registered for polling, so each successful load
                    // adds one updater entry.
                    this.StartPolling(parameterViewModel);
                }

                return parameterViewModel;
            }
            catch (InvalidOperationException) // Group not found
            {
                return null;
            }
        }

        /// <summary>
        /// Shows a loading window.
        /// </summary>
        protected void ShowLoadingWindow()
        {
            // The text is looked up through the localization service.
            string description = FactoryInstanceContainer.Localization.Translate("Assistant", "LoadingParameters");

            this.progressDialog = new ProgressDialog(false, FactoryInstanceContainer.Localization)
            {
                Description = description,
                ShowButtons = DialogEnums.ButtonShowType.None,
                ProgressBarVisibility = Visibility.Visible,
                CancelButtonVisibility = Visibility.Collapsed
            };

            // The dialog is kept in progressDialog, so CloseLoadingWindow or Dispose can close it
            // later.
            this.progressDialog.CreateCustomWindow();
        }

        /// <summary>
        /// Writes a integer to autotuning parameter.
        /// </summary>
        /// <param name="startValue">The start value of the autotuning</param>
        /// <param name="showWarning">Whether the user has to confirm the start first.</param>
        /// <returns>
        /// True, if the write went well, otherwise false
        /// </returns>
        protected bool StartAutotuning(int startValue, bool showWarning = true)
        {
 
            if (this.autotuningParameter == null)
            {
                throw new InvalidOperationException("Autotuning Parameter has not been loaded!");
            }
            // If the user does not confirm the dialog, false is returned and nothing is written to
            // the drive.
            if (showWarning)
            {
                var torvimexMessageBox = new TorvimexMessageBox
                {
                    DialogHeight = 150
                };

                torvimexMessageBox.MessageText = FactoryInstanceContainer.Localization.Translate("Assistant", "AutotuningDialogTitle", "DONT_CLOSE");
                torvimexMessageBox.MessageText2 = FactoryInstanceContainer.Localization.Translate("Assistant", "AutotuningDialogTitle", "DONT_CLOSE_TEXT");
                torvimexMessageBox.ShowButtons = DialogEnums.ButtonShowType.Cancel;

                if (!torvimexMessageBox.ShowDialog())
                {
                    return false;
                }
            }

            // Only an IActiveDrive can be switched to local control and started; any other drive
            // logs an error and returns false before any write.
            var drive = this.Assistant.Drive as IActiveDrive;
            if (drive == null)
            {
                Logger.Instance.Error("Sorry, Can't Start, this is not IActiveDrive, have a look at Assistant.Drive!");
                return false;
            }

            // The order is: switch to local control, write the start value, then start the drive
            // on a new thread after 200 ms. True is returned before Start runs, so it means the
            // write was issued, not that the drive started. An exception from Start is not seen by
            // the caller.
            drive.SetToLocalControl();
            autotuningParameter.ValueAsObject = startValue;
            new Thread(
                () =>
                {
                    Thread.Sleep(200);
                    drive.Start();
                }).Start();

            return true;
        }

        /// <summary>
        /// Starts the polling.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        protected void StartPolling(ParameterViewModel parameter)
        {
            // The id comes from the module name and drive, so parameters loaded by pages for the
            // same module and drive share one id, and one Reset with it clears all of them.
            Guid windowId = DCS880_AssistantModule.GetWindowID(this.Assistant.ModuleName, this.Assistant.Drive);
            string opcAddress = this.GetOpcAddress(parameter);
            InstanceContainer.ParameterUpdater.Add(windowId, opcAddress, parameter);
        }
    }
}
