using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Utils;
using DCS880_Assistant.Model;

namespace DCS880_Assistant.ViewModel
{
    /// <summary>
    /// Defines basic properties and methods used by instances of IDialogViewModel that feature
    /// Drive Parameters.
    /// </summary>
    public abstract class SubdialogViewModel
    {
        /// <summary>
        /// The Drive Assistant Program that user/owns this SubdialogViewModel.
        /// </summary>
        public AssistantViewModel Assistant { get; private set; }

        /// <summary>
        /// The commands that can be applied to the SubdialogViewModel.
        /// </summary>
        public SubdialogNavigationCommands NavigationCommands { get; protected set; }

        /// <summary>
        /// Handles updating of polling parameter values.
        /// </summary>
        private readonly ParameterUpdater ParameterUpdater = new ParameterUpdater();

        /// <summary>
        /// Initializes an instance of the SubdialogViewModel class, desired as a base clas for
        /// IDialogViewModels.
        /// </summary>
        /// <param name="assistant">
        /// Initial value of the SubdialogViewModel's Assistant Property.
        /// </param>
        public SubdialogViewModel(AssistantViewModel assistant)
        {
            Assistant = assistant;
        }

        /// <summary>
        /// This method must be overridden in derrived classes to ensure the SubdialogViewModel
        /// is fully initialized after creation of the View and before it is visible.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Duplicates the given ParameterViewModel, retaining the same Index, Group Index and
        /// Value, but creating and setting a new instance of the IDriveParameter interface (which
        /// is not shared with the original ParameterViewModel).
        /// </summary>
        /// <param name="parameter">
        /// The ParameterViewModel to clone.
        /// </param>
        /// <returns>
        /// A ParameterViewModel that is unique but a clone of the source ParameterViewModel.
        /// </returns>
        public static ParameterViewModel Clone(ParameterViewModel parameter)
        {
            // Invokes the non-public instance method "Clone" on ParameterViewModel by reflection;
            // if that method is renamed or removed, GetMethod returns null and this line throws a
            // NullReferenceException rather than returning null.
            return typeof(ParameterViewModel).GetMethod("Clone",
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.InvokeMethod).Invoke(parameter, null) as ParameterViewModel;
        }

        /// <summary>
        /// Called by AssistantViewModel when the polling process stops to reset its internal state.
        /// </summary>
        /// <param name="windowId"></param>
        public virtual void Dispose(Guid windowId)
        {
            // Clears only the entries registered under windowId, which StartPolling added using
            // the id from GetWindowID.
            ParameterUpdater.Reset(windowId);
        }

        /// <summary>
        /// Constructs an OPC address for the given ParameterViewModel. The ParameterViewModel must
        /// have a valid Drive Channel, Node and location within the parameter group.
        /// </summary>
        /// <param name="parameterViewModel">
        /// The parameter for which to construct an OPC address.
        /// </param>
        /// <returns>
        /// A string representing OPC address of the parameter, to be used in  reading and writing
        /// of the parameter to the Drive when in live session.
        /// </returns>
        protected string GetOpcAddress(ParameterViewModel parameterViewModel)
        {
            // Example: channel 1, node 2, group 30, index 5 gives "CH1.Node2.Par30.5".
            return string.Format("CH{0}.Node{1}.Par{2}.{3}", Assistant.Drive.Channel,
                Assistant.Drive.DriveNode, parameterViewModel.Group, parameterViewModel.Index);
        }

        protected IOParameter LoadParameter(IDriveParameterSource parameterSource, DCS880IOParameter parameterData)
        {
            IOParameter parameter = new IOParameter
            {
                StatusParameter = LoadParameter(parameterSource, parameterData.StatusParameter),
                BitIndex = parameterData.BitIndex,
                Id = parameterData.Id,
                ConnectorPins = parameterData.ConnectorPins,
                MeaningOverride = parameterData.MeaningOverride,
                Kind = parameterData.Type
            };
            // Attached parameters are only searched when the entry has an Id; a missing
            // fuzzy-search flag counts as false.
            if (parameter.Id != null)
            {
                parameter.FindAttachedParameter(parameterSource, parameterData.AttachableParameters,
                    parameterData.AttachedParameterFuzzySearch ?? false);
            }
            if (parameterData.SourceParameter != null)
            {
                // A null result here makes Clone invoke on a null target and throw, so a declared
                // source parameter must exist in the source.
                ParameterViewModel source = LoadParameter(parameterSource, parameterData.SourceParameter);
                //Clone ensures no conflicts between dialogs in regards to attached parameters.
                source = Clone(source);
                // Wraps the clone's parameter in a CachedDriveParameter before assigning it back,
                // so the entry's SourceParameter uses the cached wrapper.
                CachedDriveParameter cachedDriveParameter = new CachedDriveParameter(source.Parameter);
                source.Parameter = cachedDriveParameter;
                parameter.SourceParameter = source;
            }
            return parameter;
        }

        /// <summary>
        /// Determines if the given DCS880Parameter has a matching ParameterViewModel in the
        /// ParameterSource and loads it.
        /// </summary>
        /// <param name="parameterSource">
        /// Contains the Parameter to load.
        /// </param>
        /// <param name="parameter">
        /// Used to match the target Parameter.
        /// </param>
        /// <returns>
        /// The ParameterViewModel loaded.
        /// </returns>
        protected ParameterViewModel LoadParameter(IDriveParameterSource parameterSource, DCS880Parameter parameter)
        {
            return LoadParameter(parameterSource, parameter.Group, parameter.Index);
        }

        /// <summary>
        /// Finds the ParameterViewModel with the given group and index in the ParameterSource,
        /// loading the group's parameters if needed, and starts polling it.
        /// </summary>
        /// <param name="parameterSource">
        /// Contains the Parameter to load.
        /// </param>
        /// <param name="group">
        /// Index of the parameter group.
        /// </param>
        /// <param name="index">
        /// Index of the parameter within its group.
        /// </param>
        /// <returns>
        /// The ParameterViewModel found, or null if there is none.
        /// </returns>
        private ParameterViewModel LoadParameter(IDriveParameterSource parameterSource, int group, int index)
        {
            try
            {
                // First throws InvalidOperationException for an unknown group and, below, for an
                // unknown index; the catch turns both into a null return. An exception thrown
                // inside LoadParameters or StartPolling is also swallowed if it has that type.
                IDriveParameterGroup parameterGroup = parameterSource.GroupList.First(g => g.Index == group);
                // Groups are loaded lazily, so an empty or null list means the group's parameters
                // have not been read yet.
                if (parameterGroup.ParameterList == null || parameterGroup.ParameterList.Count == 0)
                    parameterGroup.LoadParameters(false);
                ParameterViewModel parameter = parameterGroup.ParameterList.First(p => p.Index == index);
                // Every successful lookup registers the parameter for polling under this drive's
                // window id, so repeated lookups of the same parameter call ParameterUpdater.Add
                // again.
                StartPolling(parameter);
                return parameter;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Polls the given ParameterViewModel for change in value.
        /// </summary>
        /// <param name="parameter">
        /// The parameter to poll.
        /// </param>
        protected void StartPolling(ParameterViewModel parameter)
        {
            // The window id is derived from the module name and the drive, so the same drive in
            // this module shares one updater key, which Dispose later resets.
            Guid windowId = DCS880_AssistantModule.GetWindowID(Assistant.ModuleName, Assistant.Drive);
            string opcAddress = GetOpcAddress(parameter);
            ParameterUpdater.Add(windowId, opcAddress, parameter);
        }

        /// <summary>
        /// Applies updates to an IO Parameter's default value and value. If possible the defaults
        /// and values are updated using the newAttachedParameters collection of values and may
        /// update other Parameter Views.
        /// </summary>
        /// <param name="parameterSource">
        /// Contains the parameters to modify and is used to find parameters that are affected by
        /// the updated IOParameter.
        /// </param>
        /// <param name="inputID">
        /// Value of the IOParameter.
        /// </param>
        /// <param name="originalAttachedParameters">
        /// Collection of ParameterViewModels that are the original value of the IOParameter.
        /// </param>
        /// <param name="newAttachedParameters">
        /// Collection of Tuples of Groups and Indexes into the set of Drive Parameters. Represents
        /// the new value of the IOParameter.
        /// </param>
        protected void SaveAttachedParameterChanges(IDriveParameterSource parameterSource,
            string inputID, IEnumerable<ParameterViewModel> originalAttachedParameters,
            IEnumerable<Tuple<int, int>> newAttachedParameters)
        {
            //Determine which attached parameters need to be set back to default or set to provided value.
            IEnumerable<Tuple<int, int>> originalParameters = originalAttachedParameters.Select(p => Tuple.Create(p.Group, p.Index));
            // Except compares Tuples by value and removes duplicates, so a parameter listed twice
            // is reset or attached only once, and parameters present in both lists are left
            // untouched.
            IEnumerable<Tuple<int, int>> removeAttachedParameters = originalParameters.Except(newAttachedParameters);
            IEnumerable<Tuple<int, int>> addAttachedParameters = newAttachedParameters.Except(originalParameters);

            // Removals run before additions; the two sets are disjoint, so the order only affects
            // when each parameter is loaded and starts polling.
            foreach (Tuple<int, int> param in removeAttachedParameters)
            {
                // LoadParameter returns null when the group or index is not found, and
                // MarkAsNotAttached dereferences it directly, so every original attached parameter
                // must exist in parameterSource.
                ParameterViewModel parameter = LoadParameter(parameterSource, param.Item1, param.Item2);
                MarkAsNotAttached(parameter);
            }
            foreach (Tuple<int, int> param in addAttachedParameters)
            {
                ParameterViewModel parameter = LoadParameter(parameterSource, param.Item1, param.Item2);
                MarkAsAttached(parameter, inputID);
            }
        }

        /// <summary>
        /// Marks the given Parameter View as not attached to an IO Input.
        /// </summary>
        /// <param name="parameterView">
        /// Parameter View to modify.
        /// </param>
        private void MarkAsNotAttached(ParameterViewModel parameterView)
        {
            // Prefers the NOT_ATTACHED enumeration entry, then NOT_ASSIGNED, and only falls back
            // to the parameter's Default when neither name is in the value list or the list is
            // null.
            if (parameterView.ValueList != null && parameterView.ValueList.Any(v => v.Name == "NOT_ATTACHED"))
                parameterView.Value = "NOT_ATTACHED";
            else if (parameterView.ValueList != null && parameterView.ValueList.Any(v => v.Name == "NOT_ASSIGNED"))
                parameterView.Value = "NOT_ASSIGNED";
            else
                parameterView.Value = parameterView.Default;
        }

        /// <summary>
        /// Marks the given Parameter View as attached to the given IO Input.
        /// </summary>
        /// <param name="parameterView">
        /// Parameter View to modify.
        /// </param>
        /// <param name="inputID">
        /// Expected value of the Parameter View that is attached, may be the InputID or an 2-character input code within the
        /// ID such as VR or AI.
        /// </param>
        private void MarkAsAttached(ParameterViewModel parameterView, string inputID)
        {
            List<ValueListItem> valueList = parameterView.ValueList;
            // ValueList is dereferenced without a null check, unlike MarkAsNotAttached, so the
            // parameter passed in must have a value list.
            if (valueList.Any(v => v.Name == inputID))
            {
                parameterView.Value = inputID;
                return;
            }
            string codeIO = inputID.Substring(0, 2);
            // Falls back to the first value whose Name starts with the 2-character input code; First throws
            // InvalidOperationException when no such value exists, and that is not caught here, so
            // an unmatched input code aborts the whole save.
            parameterView.Value = valueList.First(v => v.Name.StartsWith(codeIO)).Name;
        }
    }
}
