/*
 * Stores the configuration for a component bound to one bit, kept as an integer index with a
 * default of zero. Its setter raises PropertyChanged only when the value actually changes. The
 * property is placed at order 106 in the property ordering. ShouldSerializeBit always returns
 * true, so Bit is written out even when it holds the default.
 */
using DRAVEVIO.DriveStartup.Utils;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class BitStatusComponentConfig : ComponentConfig
    {
        #region Ordering

        protected class BitStatusComponentOrdering : ComponentOrdering
        {
            public const int _106_Bit = 106;
        }

        #endregion

        #region Default Values

        protected static class BitStatusComponentDefaults
        {
            public const int Bit = 0;
        }

        #endregion

        private int _bit;

        #region IComponentConfig Members

        [PropertyOrder(BitStatusComponentOrdering._106_Bit)]
        [Category("Configuration")]
        public virtual int Bit
        {
            get { return _bit; }
            set
            {
                // Assigning the current value again does nothing, which avoids redundant change
                // notifications.
                if (_bit != value)
                {
                    _bit = value;
                    OnPropertyChanged("Bit");
                }
            }
        }

        public virtual bool ShouldSerializeBit()
        {
            // Always true, so a Bit of 0 is still saved, not omitted.
            return true;
        }

        #endregion
    }
}
