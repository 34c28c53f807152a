using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using DRAVEVIO.Model.DataLogger;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    /// <summary>
    /// Base class for all data logger components
    /// </summary>
    public class DataLoggerComponentConfig : PlotBasedComponentConfig, Model.IDataLoggerConfig
    {
        /// <summary>
        /// Ordering for the collection of properties of DataLoggerComponentConfig 
        /// </summary>
        protected class DataLoggerComponentOrdering : PlotBasedComponentConfigOrdering
        {
            /// <summary>
            /// Interval
            /// </summary>
            public const Int32 _50_Interval = 50;
            /// <summary>
            /// Post trigger time
            /// </summary>
            public const Int32 _52_PostTriggerTime = 52;
            /// <summary>
            /// Triggers
            /// </summary>
            public const Int32 _54_Triggers = 54;

        }


        /// <summary>
        /// Interval trigger data logger default value for all configurations
        /// </summary>
        protected static class DataLoggerComponentDefaults
        {
            /// <summary>
            /// Data logger interval
            /// </summary>
            public const UInt32 Interval = 1;
            /// <summary>
            /// Data logger post trigger time
            /// </summary>
            public const UInt32 PostTriggerTime = 0;
        }

        /// <summary>
        /// List of triggers
        /// </summary>
        private ObservableCollection<DataLoggerTriggerComponentConfig> triggers = new ObservableCollection<DataLoggerTriggerComponentConfig>();
        /// <summary>
        /// Reference to the board identifier
        /// </summary>
        private readonly String boardIdentifier = null;
        /// <summary>
        /// Reference to the index
        /// </summary>
        private readonly UInt16 index = 1;

        /// <summary>
        /// Reference to the board index, read only
        /// For use in snapshot only
        /// </summary>
        [Browsable(false)]
        public virtual String BoardIdentifier
        {
            // The field is readonly and is assigned only at its declaration here, so this returns
            // null.
            get { return boardIdentifier; }
        }

        /// <summary>
        /// Reference to the index, read only
        /// For use in snapshot only
        /// </summary>
        [Browsable(false)]
        public virtual UInt16 Index
        {
            // The field is readonly and is assigned only at its declaration here, so this returns
            // 1.
            get { return index; }
        }

        /// <summary>
        /// Reference to the backing store of Interval property
        /// </summary>
        private UInt32 interval;
        /// <summary>
        /// Data logger interval
        /// </summary>
        [LocalizedDisplayName("DS.DataLogger.Settings.Interval")]
        [DefaultValue(DataLoggerComponentDefaults.Interval)]
        [Category("Parameters")]
        [Browsable(true)]
        [PropertyOrder(DataLoggerComponentOrdering._50_Interval)]
        public virtual UInt32 Interval
        {
            get
            {
                return interval;
            }
            set
            {
                // An unchanged value returns here, so PropertyChanged fires only on a real change.
                if (interval == value)
                {
                    return;
                }
                interval = value;
                OnPropertyChanged("Interval");
            }
        }

        /// <summary>
        /// Reference to the backing store of PostTriggerTime property
        /// </summary>
        private UInt32 postTriggerTime;
        /// <summary>
        /// Data logger post trigger time
        /// </summary>
        [LocalizedDisplayName("DS.DataLogger.Settings.PostTrigTime")]
        [DefaultValue(DataLoggerComponentDefaults.PostTriggerTime)]
        [Category("Parameters")]
        [Browsable(true)]
        [PropertyOrder(DataLoggerComponentOrdering._52_PostTriggerTime)]
        public virtual UInt32 PostTriggerTime
        {
            get
            {
                return postTriggerTime;
            }
            set
            {
                // An unchanged value returns here, so PropertyChanged fires only on a real change.
                if (postTriggerTime == value)
                {
                    return;
                }
                postTriggerTime = value;
                OnPropertyChanged("PostTriggerTime");
            }
        }

        /// <summary>
        /// Data logger triggers
        /// </summary>
        [Browsable(true)]
        [Category("Parameters")]
        [PropertyOrder(DataLoggerComponentOrdering._54_Triggers)]
        public virtual ObservableCollection<DataLoggerTriggerComponentConfig> Triggers
        {
            get { return triggers; }
            private set { triggers = value; }
        }

        /// <summary>
        /// Clones this instance
        /// </summary>
        /// <returns>A clone of this instance</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Clone()
        {
            // The base clone supplies the new instance, so this cast holds only if the base
            // creates the runtime type of this object.
            DataLoggerComponentConfig clone = (DataLoggerComponentConfig)base.Clone();
            // The setters return early on equal values, so the clone raises PropertyChanged only
            // where the base clone left a different value.
            clone.Interval = this.Interval;
            clone.PostTriggerTime = this.PostTriggerTime;
            // A fresh collection means that adding or removing triggers on the clone never alters
            // this instance's list.
            clone.Triggers = new ObservableCollection<DataLoggerTriggerComponentConfig>();
            // Each trigger is cloned too, so edits to a trigger in the clone stay out of the
            // original's triggers.
            clone.Triggers.AddRange(this.Triggers.Select(x => (DataLoggerTriggerComponentConfig)x.Clone()));
            return clone;
        }

        /// <summary>
        /// Cleanup this instance
        /// </summary>
        public override void Destroy()
        {
            // The trigger list can be null, so the unsubscribe and Clear run only when a list
            // exists.
            if (triggers != null)
            {
                // The handler is detached before Clear, so clearing during teardown does not raise
                // the DriveHasOldTriggerData notification.
                triggers.CollectionChanged -= TriggersCollectionChanged;
                triggers.Clear();
            }
            base.Destroy();
        }

        /// <summary>
        /// Get list of signal configurations
        /// </summary>
        /// <returns></returns>
        public virtual ICollection<Model.IDataBindingConfig> GetSignals()
        {
            // This returns a new list, so callers can modify the result without touching
            // DataItems. Cast throws InvalidCastException if an item does not implement
            // IDataBindingConfig.
            return new List<Model.IDataBindingConfig>(DataItems.Cast<Model.IDataBindingConfig>());
        }

        /// <summary>
        /// Get list of trigger configurations
        /// </summary>
        /// <returns></returns>
        public virtual ICollection<Model.DataLogger.IDataLoggerTriggerConfig> GetTriggers()
        {
            // This requires the trigger list to be set, because Cast throws ArgumentNullException
            // on a null source.
            return new List<Model.DataLogger.IDataLoggerTriggerConfig>(triggers.Cast<Model.DataLogger.IDataLoggerTriggerConfig>());
        }

        /// <summary>
        /// Triggers the Collection Changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TriggersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every collection change raises this notification, whatever its kind: add, remove,
            // replace, move or reset.
            SendPropertyChangedNotification("DriveHasOldTriggerData");
        }
    }
}
