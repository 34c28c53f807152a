/*
 * Models one drive I/O point for data binding: it finds which drive parameters reference the
 * point's Id and reports one bit of a status parameter. FindAttachedParameter fetches each listed
 * parameter from its group in the source, loading the group if it is empty, then filters by value.
 * Assigning StatusParameter hooks its PropertyChanged, so Value changes on digital or relay points
 * are re-raised as DigitalStatus; Dispose unhooks it.
 */
using Core.Lib.BaseClass;

using DCS880_Assistant.Model;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DCS880_Assistant.ViewModel
{
    public sealed class IOParameter : INotifyPropertyChanged, IDisposable
    {
        private ParameterViewModel statusParameter;
        public event PropertyChangedEventHandler PropertyChanged;

        public List<ParameterViewModel> AttachableParameters { get; set; }

        public IEnumerable<ParameterViewModel> AttachedParameters { get; set; }

        public int? BitIndex { get; set; }

        public List<string> ConnectorPins { get; set; }

        /// <summary>
        /// Tests bit BitIndex of the status value, so BitIndex must be set. Example: value 5
        /// (binary 101) with BitIndex 2 gives 4 &amp; 5 = 4, true; BitIndex 1 gives 2 &amp; 5 = 0,
        /// false.
        /// </summary>
        public bool DigitalStatus => (Convert.ToUInt64(StatusParameter.ValueAsObject) & (1u << BitIndex.Value)) != 0u;

        public string Id { get; set; }

        public IOParameterType Kind { get; set; }

        public string MeaningOverride { get; set; }

        public ParameterViewModel SourceParameter { get; set; }

        public ParameterViewModel StatusParameter
        {
            get
            {
                return statusParameter;
            }
            set
            {
                // Moves the handler from the old parameter to the new one, so only the current
                // status parameter can raise DigitalStatus and replacing it leaves no stale
                // subscription.
                if (statusParameter != null)
                {
                    statusParameter.PropertyChanged -= StatusParameter_PropertyChanged;
                }
                statusParameter = value;
                if (statusParameter != null)
                {
                    statusParameter.PropertyChanged += StatusParameter_PropertyChanged;
                }
            }
        }

        public void Dispose()
        {
            if (StatusParameter != null)
            {
                StatusParameter.PropertyChanged -= StatusParameter_PropertyChanged;
            }
            PropertyChanged = null;
        }

        public ParameterViewModel FindAttachedParameter(Core.Lib.Interface.IDriveParameterSource source, List<DCS880Parameter> searchParameters, bool fuzzySearch = false)
        {
            if (MeaningOverride != null)
            {
                return null;
            }
            if (Id == null)
            {
                throw new InvalidOperationException("Search for attached parameter was called without specifiying an Id.");
            }
            AttachableParameters = new List<ParameterViewModel>();
            foreach (var searchParameter in searchParameters)
            {
                // First throws if the group, or below the parameter index, is absent from the
                // source.
                var group = source.GroupList.First(g => g.Index == searchParameter.Group);
                if (group.ParameterList == null || group.ParameterList.Count == 0)
                {
                    group.LoadParameters(false);
                }
                AttachableParameters.Add(group.ParameterList.First(p => p.Index == searchParameter.Index));
            }
            // The query is deferred, so AttachedParameters re-reads values each time it is
            // enumerated; fuzzy mode also accepts values like Id followed by a space and more
            // text.
            AttachedParameters = AttachableParameters.Where(p => (p.Value == Id) || (fuzzySearch && p.Value.StartsWith(Id + " ")));
            return AttachedParameters.FirstOrDefault();
        }

        private void Notify(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }

        private void StatusParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((Kind == IOParameterType.Digital || Kind == IOParameterType.Relay) && e.PropertyName == nameof(ParameterViewModel.Value))
            {
                Notify(nameof(DigitalStatus));
            }
        }
    }
}
