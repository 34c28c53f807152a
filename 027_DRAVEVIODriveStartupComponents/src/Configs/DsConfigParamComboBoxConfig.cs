/*
 * Holds the settings for a combo box whose tab name also sets its data binding. Setting TabName
 * copies the same value into DataBinding, and each property raises its own notification.
 * DataBinding is hidden from the property browser. AllowUnknown starts true here and is serialized
 * only when it is false.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using System;
using System.ComponentModel;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DsConfigParamComboBoxConfig : DsComboBoxConfig
    {
        protected static class DsConfigParamComboBoxDefaults
        {
            public const bool AllowUnknown = true;
        }
        
        private string _TabName;
        private string _DataBinding;
        
        public DsConfigParamComboBoxConfig()
        {
            AllowUnknown = DsConfigParamComboBoxDefaults.AllowUnknown;
        }
        
        [Category("Configuration")]
        public virtual string TabName {
            get {
                return _TabName;
            }
            set {
                if (string.Equals(_TabName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _TabName = value;
                OnPropertyChanged("TabName");
                // This line runs only when TabName changed. DataBinding's own guard then skips the
                // notification if it already holds this value, for example when it was set to the
                // same value directly.
                DataBinding = value;
            }
        }
        
        [Browsable(false)]
        public override string DataBinding {
            get {
                return _DataBinding;
            }
            set {
                if ((string.Equals(_DataBinding, value, StringComparison.Ordinal) == false))
                {
                    _DataBinding = value;
                    OnPropertyChanged("DataBinding");
                }
            }
        }
        
        /// <summary>
        /// True is the default in this class, so only a false value is written out. If AllowUnknown
        /// is true, this returns false and the value is omitted.
        /// </summary>
        public override bool ShouldSerializeAllowUnknown()
        {
            return !this.AllowUnknown;
        }
    }
}
