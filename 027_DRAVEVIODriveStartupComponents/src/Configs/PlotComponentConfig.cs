/*
 * Configuration for plot components, adding a sampling interval and two collections of start and
 * stop monitoring conditions that are hidden from the property grid. The constructor starts both
 * collections as empty lists, so a new config can be read, edited and cloned without null checks.
 * Setters raise OnPropertyChanged only when the value or reference changes. Clone builds fresh
 * condition lists holding a clone of each element, so a copy's conditions can be edited without
 * touching the source config.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class PlotComponentConfig : PlotBasedComponentConfig
    {
        public PlotComponentConfig()
        {
            // Clone enumerates both collections, and Select throws on a null source, so these
            // start as empty lists rather than null.
            _startConditions = new List<IMonitoringCondition>();
            _stopConditions = new List<IMonitoringCondition>();
        }

        private int _samplingInterval;

        [Category("Parameters")]
        [PropertyOrder(PlotComponentConfigOrdering._12_SamplingInterval)]
        [DefaultValue(0)]
        public virtual int SamplingInterval
        {
            get
            {
                return _samplingInterval;
            }
            set
            {
                // Setting the interval to its current value, such as 0 on a new config, returns
                // without a notification.
                if (_samplingInterval == value)
                    return;

                _samplingInterval = value;
                OnPropertyChanged(nameof(SamplingInterval));
            }
        }

        protected class PlotComponentConfigOrdering : PlotBasedComponentConfigOrdering
        {
            public const int _12_SamplingInterval = 12;
        }

        /// <summary>
        /// Not shown in the property grid; the collections are edited elsewhere.
        /// </summary>
        private ICollection<IMonitoringCondition> _startConditions;

        [Browsable(false)]
        public virtual ICollection<IMonitoringCondition> StartConditions 
        {
            get
            {
                return _startConditions;
            }
            set
            {
                // This compares references: assigning another list with the same items still
                // notifies, while adding to or removing from the current list raises nothing.
                if (_startConditions == value)
                    return;
                _startConditions = value;
                OnPropertyChanged(nameof(StartConditions));
            }
        }

        private ICollection<IMonitoringCondition> _stopConditions;

        [Browsable(false)]
        public virtual ICollection<IMonitoringCondition> StopConditions
        {
            get => _stopConditions;
            set
            {
                if (_stopConditions == value)
                    return;

                _stopConditions = value;
                OnPropertyChanged(nameof(StopConditions));
            }
        }

        public override object Clone()
        {
            // After the base clone, both collections on the copy are replaced. A source holding
            // two start conditions gives the copy a new list with two cloned conditions, neither
            // shared with this instance.
            var c = (PlotComponentConfig)base.Clone();
            c.StopConditions = new List<IMonitoringCondition>();
            c.StopConditions.AddRange(StopConditions.Select(condition => (IMonitoringCondition)condition.Clone()));

            c.StartConditions = new List<IMonitoringCondition>();
            c.StartConditions.AddRange(StartConditions.Select(condition => (IMonitoringCondition)condition.Clone()));

            return c;
        }
    }
}
