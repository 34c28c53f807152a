using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    /// <summary>
    /// Component configuration class for DS_GridLayout.
    /// Selected Columns and Rows are represented with a string like '#,#,...,#' and define the rows and columns in which the component is displayed.
    /// %AUTOGEN%
    /// </summary>
    public class DsGridLayoutConfig : ComponentConfig
    {
        /// <summary>
        /// Each setter raises OnPropertyChanged only when the stored value actually differs, so
        /// assigning the current value again sends no change notification.
        /// </summary>
        bool _autoScroll;
        string _columns;
        string _rows;

        #region Properties

        /// <summary>
        /// Sets whether the grid has a scrollbar.
        /// </summary>
        [Category(ConfigCategory)]
        [DefaultValue(DsGridLayoutConfigDefaults.AutoScroll)]
        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [PropertyOrder(DsGridLayoutOrdering._106_AutoScroll)]
        public virtual bool AutoScroll
        {
            get { return _autoScroll; }
            set
            {
                if (_autoScroll != value)
                {
                    _autoScroll = value;
                    OnPropertyChanged("AutoScroll");
                }
            }
        }

        /// <summary>
        /// Sets the number of columns the grid layout will have.
        /// </summary>
        [Category(ConfigCategory)]
        [DefaultValue(DsGridLayoutConfigDefaults.Columns)]
        [PropertyOrder(DsGridLayoutOrdering._108_Columns)]
        public virtual string Columns
        {
            get { return _columns; }
            set
            {
                if (_columns != value)
                {
                    _columns = value;
                    OnPropertyChanged("Columns");
                }
            }
        }

        /// <summary>
        /// Overrides the default setting of the generic config to define how the wizard will 
        /// land inside its parent.
        /// </summary>
        // Autogen: Substituted because the default means 'Fill'.
        protected internal override bool ShouldSerializeDock()
        {
            // Dock is written to XML only when it differs from Fill, the default this component
            // uses, so a grid left at Fill stores no Dock element.
            return base.Dock != DsGridLayoutConfigDefaults.Dock;
        }

        /// <summary>
        /// Overrides the default setting of the generic config to define how the wizard will 
        /// landed inside the parent and how its layout is controlled.
        /// The layout mode defines whether the layout position of a wizard step is bound to its parent or
        /// implemented by explicit positions. Default mode is 'AutoLayout', since this will enable simple drag and drop editing of individual wizard steps.
        /// </summary>
        // Autogen: Substituted because the default means 'AutoLayout'.
        protected internal override bool ShouldSerializeMode()
        {
            // Mode is written only when it differs from AutoLayout, this component's default, so a
            // grid left in AutoLayout stores no Mode element.
            return base.Mode != DsGridLayoutConfigDefaults.Mode;
        }

        /// <summary>
        /// Sets the number of rows the grid layout will have.
        /// </summary>
        [Category(ConfigCategory)]
        [DefaultValue(DsGridLayoutConfigDefaults.Rows)]
        [PropertyOrder(DsGridLayoutOrdering._110_Rows)]
        public virtual string Rows
        {
            get { return _rows; }
            set
            {
                if (_rows != value)
                {
                    _rows = value;
                    OnPropertyChanged("Rows");
                }
            }
        }



        #endregion

        #region Ordering and Defaults
        /// <summary>
        /// Specifies the required explicit XML ordering of the elements for DsGridLayoutConfig.
        /// </summary>
        #pragma warning disable 1591
        protected class DsGridLayoutOrdering : ComponentOrdering
        {
            /// <summary>
            /// These numbers set the XML element order through PropertyOrder; AutoScroll 106 comes
            /// before Columns 108, which comes before Rows 110.
            /// </summary>
            public const int _106_AutoScroll = 106;
            public const int _108_Columns = 108;
            public const int _110_Rows = 110;
            public DsGridLayoutOrdering()
            {
            }
        }
        #pragma warning restore 1591

        /// <summary>
        /// Specifies the default values for DsGridLayoutConfig.
        /// </summary>
        #pragma warning disable 1591
        protected static class DsGridLayoutConfigDefaults
        {
            /// <summary>
            /// Grids scroll by default, so only a false AutoScroll differs from the DefaultValue
            /// and needs storing.
            /// </summary>
            public const bool AutoScroll = true;
            /// <summary>
            /// An empty string is the default for Columns and Rows, so an unset value matches
            /// DefaultValue and is not written out.
            /// </summary>
            public const string Columns = "";
            public const DockStyle Dock = DockStyle.Fill;
            public const ControlMode Mode = ControlMode.Static;
            public const string Rows = "";
        }
        #pragma warning restore 1591
        #endregion
    }
}
