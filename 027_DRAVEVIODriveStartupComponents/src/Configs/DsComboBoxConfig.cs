using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    /// <summary>
    ///     Configuration for DsComboBox
    /// </summary>
    [Serializable]
    public class DsComboBoxConfig : EnumComponentConfig
    {
        /// <summary>
        ///     Defines the ordering of the properties on the control
        ///     These values are used to override the ordering of the standard
        ///     properties in the ComponentConfig and EnumComponentConfig classes
        /// </summary>
        protected class DsComboBoxOrdering : EnumComponentOrdering
        {
            /// <summary>
            ///     Value for allow unknown property
            /// </summary>
            public const int _106_AllowUnknown = 106;
        }

        /// <summary>
        ///     Combobox control default values
        /// </summary>
        protected static class DsComboBoxDefaults
        {
            /// <summary>
            /// This has to match the field's starting value, since ShouldSerializeAllowUnknown
            /// leaves out false.
            /// </summary>
            public const bool AllowUnknown = false;
        }

        /// <summary>
        ///     Determines whether or not it is possible to enter a value that isn't listed
        /// </summary>
        private bool _allowUnknown;

        /// <summary>
        ///     Determines whether or not it is possible to enter a value that isn't listed
        /// </summary>
        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [PropertyOrder(DsComboBoxOrdering._106_AllowUnknown)]
        [Category("Configuration")]
        public virtual bool AllowUnknown
        {
            get => _allowUnknown;
            set
            {
                // Returning early keeps a repeated assignment from marking the configuration as
                // changed.
                if (_allowUnknown == value)
                {
                    return;
                }

                _allowUnknown = value;
                OnPropertyChanged(nameof(AllowUnknown));
            }
        }

        /// <summary>
        /// Controls the serialization of the 'AllowUnknown' property
        /// Method name is the actual wording in order to trigger serialization with Microsoft XML Serializer
        /// </summary>
        /// <returns>Returns <c>true</c> if the 'AllowUnknown' property value will be persisted, <c>false</c> otherwise</returns>
        public virtual bool ShouldSerializeAllowUnknown()
        {
            // Only true is written to the layout file. A missing attribute reads back as false,
            // the default, so the round trip keeps the value.
            return AllowUnknown;
        }
    }
}
