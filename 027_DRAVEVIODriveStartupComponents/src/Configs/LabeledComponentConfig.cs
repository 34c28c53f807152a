/*
 * Configuration for labeled components, adding a flag for editing comments and optional control
 * and label widths. Each setter returns early when the value is unchanged and otherwise raises
 * OnPropertyChanged, so listeners hear only real changes. The nested ordering constants set where
 * these properties appear relative to those of the base ComponentConfig. The ShouldSerialize
 * methods, which System.ComponentModel and XML serialization find by naming convention, keep a
 * width out of saved output while it is null.
 */
using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class LabeledComponentConfig : ComponentConfig
    {
        private bool _allowEditComments;

        [Category("Configuration")]
        [DefaultValue(false)]
        [TypeConverter(typeof(WizardEngine.LowerCaseBooleanConverter))]
        [PropertyOrder(LabeledComponentOrdering._106_AllowEditComments)]
        public virtual bool AllowEditComments
        {
            get { return _allowEditComments; }
            set
            {
                // The guard means that setting the same value twice, for example false then false,
                // raises no notification for the second call.
                if (_allowEditComments == value)
                    return;

                _allowEditComments = value;
                OnPropertyChanged(nameof(AllowEditComments));
            }
        }


        /// <summary>
        /// This extends the base ordering so the new constants fit among inherited property
        /// positions; only their relative size matters to sorting.
        /// </summary>
        protected class LabeledComponentOrdering : ComponentOrdering
        {
            public const int _106_AllowEditComments = 106;

            public const int _222_ControlWidth = 222;
            public const int _224_LabelWidth = 224;
        }


        private int? _controlWidth;

        [PropertyOrder(LabeledComponentOrdering._222_ControlWidth)]
        [System.ComponentModel.Category("Configuration")]
        public virtual int? ControlWidth
        {
            get
            {
                return _controlWidth;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal but null and 0 as different, so
                // clearing a width of 0 to null still raises a notification.
                if (Nullable.Equals(_controlWidth, value))
                {
                    return;
                }

                _controlWidth = value;
                OnPropertyChanged(nameof(ControlWidth));
            }
        }

        private int? _labelWidth;

        [PropertyOrder(LabeledComponentOrdering._224_LabelWidth)]
        [System.ComponentModel.Category("Configuration")]
        public virtual int? LabelWidth
        {
            get
            {
                return _labelWidth;
            }
            set
            {
                if (Nullable.Equals(_labelWidth, value))
                {
                    return;
                }

                _labelWidth = value;
                OnPropertyChanged(nameof(LabelWidth));
            }
        }

        /// <summary>
        /// Returning false while the width is null leaves the property out of serialized output, so
        /// a config saved with no width set does not record one.
        /// </summary>
        private bool ShouldSerializeControlWidth()
        {
            return ControlWidth != null;
        }

        private bool ShouldSerializeLabelWidth()
        {
            return LabelWidth != null;
        }
    }
}
