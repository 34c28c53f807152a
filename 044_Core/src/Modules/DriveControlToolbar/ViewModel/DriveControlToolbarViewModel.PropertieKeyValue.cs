using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.UserControls.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Core.Modules.DriveControlToolbar.ViewModel
{
    /// <summary>
    /// Represents the ViewModel for the Drive Control Toolbar, providing UI logic and data binding for drive control operations.
    /// </summary>
    public partial class DriveControlToolbarViewModel
    {
        #region Drive Speed Capture
        /// <summary>
        /// Retrieves the drive speed parameter from the active drive's parameter source.
        /// </summary>
        /// <param name="source">The parameter source from which to retrieve the speed parameter.</param>
        /// <returns>The drive parameter representing drive speed, or null if not found.</returns>
        public virtual IDriveParameter GetDriveSpeedParameter(IDriveParameterSource source)
        {
            // Get drive speed
            var parameter = source.GetParameterViewModel(
                ((IUiDrive)ActiveDrive).DriveProperties.BasicIndex,
                (int)CAoPMessage.BasicParameter.BasicSpNom);

            return parameter;
        }
        #endregion
        #region Drive Reference Capture

        /// <summary>
        /// Retrieves the drive reference parameter from the specified parameters source.
        /// </summary>
        /// <param name="parametersSource">The source from which to retrieve the drive reference parameter.</param>
        /// <returns>The drive reference parameter if found; otherwise, null.</returns>
        public virtual IDriveParameter GetDriveReferenceParameter(IDriveParameterSource parametersSource)
        {
            var parameter = parametersSource.GetParameterViewModel(
                ((IUiDrive)ActiveDrive).DriveProperties.BasicIndex,
                (int)CAoPMessage.BasicParameter.BasicSpExtRefFW);

            return parameter;
        }

        ///<summary>
        ///Converts a speed percentage value to a corresponding UI parameter value.
        ///</summary>
        public long? ToUiValue(double actualSpeedPercent, IDriveParameter driveSpeedParameter)
        {
            if (driveSpeedParameter == null)
            {
                return null;
            }

            var valueMap = new Dictionary<string, string>();
            var driveParameterValueOptions = driveSpeedParameter.Options;

            foreach (Tuple<string, string> parameterValueOption in driveParameterValueOptions)
            {
                // Each option is stored with its second item as the key, so two options that share
                // a second item make Add throw ArgumentException. The keys must parse as Int64.
                valueMap.Add(parameterValueOption.Item2, parameterValueOption.Item1);
            }

            // Scales a percentage onto a range of 350, for example 50 % gives 175 and -20 % gives
            // -70.
            var target = (350.0 / 100) * actualSpeedPercent;
            var results = valueMap.Keys.Select(key => Convert.ToInt64(key)).OrderBy(i => i).ToList();
            // With no options, Min over the empty list throws InvalidOperationException.
            var differenceOne = results.Min(Item => Math.Abs(Item - target));
            var differenceTwo = results.Min(Item => Math.Abs(Item + target));
            // The target keeps its sign when some option value lies at least as close to +target
            // as any lies to -target. Otherwise the rounded target is negated. Convert.ToInt64
            // rounds the distances and the target to whole numbers with banker's rounding.
            var closestResult = Math.Min(Convert.ToInt64(Math.Round(Convert.ToDouble(differenceOne), 3, MidpointRounding.ToEven)),
                    Convert.ToInt64(Math.Round(Convert.ToDouble(differenceTwo), 3, MidpointRounding.ToEven))) == Convert.ToInt64(Math.Round(Convert.ToDouble(differenceOne), 3, MidpointRounding.ToEven))
                ? Convert.ToInt64(Math.Round(Convert.ToDouble(target), 3, MidpointRounding.ToEven))
                : Convert.ToInt64(Math.Round(Convert.ToDouble(target), 3, MidpointRounding.ToEven)) * -1;

            return closestResult;
        }
        #endregion

        #region Step Configuration

        /// <summary>
        /// Executes the step configuration process for the active drive.
        /// Sets busy state to false if a step configuration already exists, otherwise captures references and makes step configuration.
        /// </summary>
        private void MakeStepConfiguration()
        {
            // The busy overlay raised for the step order is cleared first. An existing
            // configuration then returns without opening the dialog again, so a new setup runs
            // only once DriveStepConfiguration is null.
            IsBusy = false;

            if (DriveStepConfiguration != null)
            {
                return;
            }

            CaptureReferences();
        }

        #endregion
        #region NEW References for step configuration

        /// <summary>
        /// Calculates and displays a new drive step configuration dialog based on the drive references.
        /// </summary>
        private void CaptureReferences()
        {
            // Retrieves the active drive parameters source
            var parametersSource = ((IDeviceDrive)ActiveDrive).GetParameterSource();
            var driveReferenceParameter = GetDriveReferenceParameter(parametersSource);

            DriveStepConfiguration = new DriveStepConfiguration
            {
                TorqueStepPar = Helpers.TorqueStepParameter,
                TorqueStepEnablePar = Helpers.TorqueStepEnableParameter,
                SpeedErrorStepPar = Helpers.SpeedErrorStepParameter
            };

            // Stores the reference value before the step, which GetRefOrg later uses as the base
            // for the step. The drive must be an IDeviceDrive and the parameter must be found, or
            // this throws.
            DriveStepConfiguration.StepPrevParamterValue = Convert.ToDouble(driveReferenceParameter.ValueAsObject);
            DriveStepConfiguration.SelectedStep = DriveStepCommandType.Speed;

            var driveStepConfigurationDialog =
                new DriveStepConfigurationDialog(DriveStepConfiguration, GetRefOrg(DriveStepConfiguration, "MaxSpeed"),
                    GetRefOrg(DriveStepConfiguration, "MinSpeed"))
                {
                    DialogTitle = LocalizationProvider.GetString("StepConfigurationTitle"),
                    DialogCanResizeWithGrip = false
                };

            if (driveStepConfigurationDialog.ShowDialog())
            {
                IsBusy = true;
                BusyContent = LocalizationProvider.GetString("MessageCreateStepOrder");
                // The worker is created on the UI thread, so RunWorkerCompleted, and with it
                // OnWorkerCompleted, is raised back on that thread.
                BackgroundWorker actualSpeedCapture = new BackgroundWorker();
                actualSpeedCapture.WorkerSupportsCancellation = true;
                actualSpeedCapture.DoWork += ActualSpeedCaptureDoWork;
                actualSpeedCapture.RunWorkerCompleted += OnWorkerCompleted;
                actualSpeedCapture.RunWorkerAsync();
            }
            else
            {
                // Cancelling the dialog only clears the busy state. The new DriveStepConfiguration
                // stays assigned, so MakeStepConfiguration returns early the next time it runs.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Creates a new reference parameter.
        /// </summary>
        /// <param name="newValueAsDouble">The new reference value.</param>
        /// <returns>WriteableDriveParameter holding the new reference.</returns>
        private static WriteableDriveParameter PrepareNewReference(double newValueAsDouble)
        {
            var status =
                ((IUiDrive)ServiceContainer.DriveCommandService.ActiveDrive).DriveProperties.BasicReferenceSource;
            // false.GetType().Name is "Boolean". A reference source equal to that string selects
            // the external reference parameter, and any other value selects the external fixed
            // reference.
            var newValue = status == false.GetType().Name
                ? (int)CAoPMessage.BasicParameter.BasicSpExternalReference
                : (int)CAoPMessage.BasicParameter.BasicSpExternalFixReference;

            var writeableDriveParameter = GetActiveDrive().GetParameterSource().GetParameterForWriting(
                ((IUiDrive)GetActiveDrive()).DriveProperties.BasicIndex, newValue);

            writeableDriveParameter.ValueAsObject = newValueAsDouble;
            return writeableDriveParameter;
        }

        /// <summary>
        /// Performs stup works after worker completes task successfully and calls ServiceContainer.DriveCommandService.CreateActiveDriveStepConfiguration method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">RunWorkerCompletedEventArgs</param>
        private void OnWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Capture the old reference before the capture to be restored later on
            var outputParameterSource = ((IDeviceDrive)ServiceContainer.DriveCommandService.ActiveDrive).GetParameterSource();
            // The reference read here is passed to the service as the value to restore after the
            // step.
            var driveReferenceParameter = GetDriveReferenceParameter(outputParameterSource);
            var oldReference = driveReferenceParameter;
            ServiceContainer.DriveCommandService.CreateActiveDriveStepConfiguration(oldReference, DriveStepConfiguration);

            IsBusy = false;
            ActualSpeedCaptureOnCompleted(sender, e);
        }

        /// <summary>
        /// Performs background work which captures speed feedback signal from the drive and animates chart accordingly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ActualSpeedCaptureDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Set the new reference
            if (DriveStepConfiguration.SelectedStep == DriveStepCommandType.Speed)
            {
                var parameter = PrepareNewReference(DriveStepConfiguration.StepValue);
                // Only a speed step writes a new reference before the measurement dialog opens. A
                // torque step goes straight to the dialog.
                ((IDriveParameterSink)ActiveDrive).WriteParameterValueToDrive(parameter, 0).Wait();
            }

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var driveStepConfigurationCapturingDialog = new DriveStepConfigurationMeasurementDialog(DriveStepConfiguration)
                {
                    DialogTitle = LocalizationProvider.GetString("MakingStepConfigurationLabel")
                };

                driveStepConfigurationCapturingDialog.ShowDialog();
            });
        }
        #endregion

        #region NEW References for capture
        /// <summary>
        /// Logs the completion of the actual speed capture.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="runWorkerCompletedEventArgs">RunWorkerCompletedEventArgs</param>
        private void ActualSpeedCaptureOnCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            Logger.Info("CaptureActualRefSpeedSignal");
        }

        /// <summary>
        /// Returns the value of the specified setting, scaled to the (visual) ref value
        /// </summary>
        /// <param name="stepConfiguration">object holding all relevant data</param>
        /// <param name="setting">string containing all setting parameters</param>
        /// <returns></returns>
        private static double GetRefOrg(DriveStepConfiguration stepConfiguration, string setting)
        {
            double stepValue = 0;
            double refOrg = 0;
            // The reference parameter is read at the drive's basic index. A value of zero in it is
            // taken as the older-firmware layout in both branches below.
            var par = ((IDeviceDrive)ServiceContainer.DriveCommandService.ActiveDrive).GetParameterSource().GetParameterViewModel(
                ((IUiDrive)ServiceContainer.DriveCommandService.ActiveDrive).DriveProperties.BasicIndex, (int)CAoPMessage.BasicParameter.BasicSpExtRefFW);

            if (setting.CompareTo("StepDuration") == 0)
            {
                stepValue = stepConfiguration.StepDuration * 1.0;
            }
            else if (setting.CompareTo("Step") == 0)
            {
                if (stepConfiguration.SelectedStep == DriveStepCommandType.Speed)
                {
                    if (Convert.ToDouble(par.ValueAsObject) != 0)
                    {
                        // The stored fraction becomes a percentage with 2 decimals, for example
                        // 0.5 gives 50. With a step of 10 the result is 60.
                        refOrg = Math.Round(Convert.ToDouble(par.ValueAsObject) * 100, 2, MidpointRounding.AwayFromZero);
                        stepValue = stepConfiguration.StepValue;

                        if (refOrg + stepValue > GetRefOrg(stepConfiguration, "MaxSpeed"))
                        {
                            stepConfiguration.StepValue = GetRefOrg(stepConfiguration, "MaxSpeed") - refOrg;

                            // When the reference already sits on the limit, the step is forced to
                            // a small move back inside the range, so a zero step is never left
                            // configured.
                            if (stepConfiguration.StepValue == 0)
                            {
                                stepValue = -1;
                                stepConfiguration.StepValue = -0.1;
                            }
                        }
                        else if (refOrg + stepValue < GetRefOrg(stepConfiguration, "MinSpeed"))
                        {
                            stepConfiguration.StepValue = GetRefOrg(stepConfiguration, "MinSpeed") - refOrg;

                            if (stepConfiguration.StepValue == 0)
                            {
                                stepValue = 1;
                                stepConfiguration.StepValue = 0.1;
                            }
                        }
                    }
                    else  // older firmware version
                    {
                        refOrg = Math.Round(Convert.ToDouble(stepConfiguration.StepPrevParamterValue), 3, MidpointRounding.AwayFromZero);
                        // In the older layout the values are fractions, for example a previous
                        // value of 0.2 and a 10 % step give 0.2 + 0.1 = 0.3.
                        stepValue = Math.Round(stepConfiguration.StepValue / 100, 3, MidpointRounding.AwayFromZero);

                        // Sums at most -0.999 or at least 0.999 are replaced by fixed values
                        // just inside the range: -1 + 0.001 = -0.999, or 1 - 0.001 = 0.999.
                        if (refOrg + stepValue <= -0.999)
                        {
                            refOrg = -1;
                            stepValue = 0.001;
                        }
                        else if (refOrg + stepValue >= 0.999)
                        {
                            refOrg = 1;
                            stepValue = -0.001;
                        }
                    }
                }
                else if (stepConfiguration.SelectedStep == DriveStepCommandType.Torque)
                {
                    if (Convert.ToDouble(par.ValueAsObject) != 0)
                    {
                        refOrg = Math.Round(stepConfiguration.StepPrevParamterValue, 2, MidpointRounding.AwayFromZero);
                        stepValue = Math.Round(stepConfiguration.StepValue, 2, MidpointRounding.AwayFromZero);
                    }
                    else // older firmware version
                    {
                        // The older torque layout scales the previous value by 400, for example
                        // 0.25 gives 100. With a step of 5 the result is 105.
                        refOrg = Math.Round(Convert.ToDouble(stepConfiguration.StepPrevParamterValue) * 400, 2, MidpointRounding.AwayFromZero);
                        stepValue = Math.Round(stepConfiguration.StepValue, 2, MidpointRounding.AwayFromZero);
                    }
                }
            }

            // The result is rounded to 2 decimals with banker's rounding. Settings other than
            // "StepDuration" and "Step" leave both parts at 0.
            return Math.Round(refOrg + stepValue, 2, MidpointRounding.ToEven);
        }
        #endregion
    }
}
