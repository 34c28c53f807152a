/*
 * A text box whose Value property reads and writes its Text, with a tooltip and limit settings.
 * Tooltip get and set go through toolTip1, which InitializeComponent creates inside the components
 * container. Dispose releases both. Min, Max and LimitWarningColor are only stored here and are
 * not read by any code in this class.
 */
using System.ComponentModel;
using System.Drawing;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class StringTextBox : global::DRAVEVIO.DriveStartup.Forms.TextBox, ITooltipControl
    {
        #region Fields & Properties
        /// <summary>
        /// DefaultValue tells the designer that DarkOrange is the default, so that value is not
        /// serialized. The constructor assigns the same color so the two agree.
        /// </summary>
        [DefaultValue("DarkOrange")]
        public virtual Color LimitWarningColor { get; set; }

        public virtual string Max { get; set; }
        public virtual string Min { get; set; }

        /// <summary>
        /// Setting registers the text for this control with toolTip1, and getting reads it back
        /// from there.
        /// </summary>
        public virtual string Tooltip
        {
            set { toolTip1.SetToolTip(this, value); }
            get { return toolTip1.GetToolTip(this); }
        }

        public virtual string Value
        {
            get { return Text; }
            set{ Text = value; }
        }
        #endregion Fields & Properties

        #region Constructor

        public StringTextBox()
        {
            // This must run before Tooltip is used, because toolTip1 is null until
            // InitializeComponent creates it.
            InitializeComponent();
            LimitWarningColor = Color.DarkOrange;
        }

        #endregion Constructor

        #region Disposing

        /// <summary>
        /// Release resources held by this instance.
        /// </summary>
        /// <param name="disposing">If is <code>true</code>, release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed parts are released only when disposing is true and the designer container
            // exists. The tooltip is disposed before its container.
            if (disposing && (components != null))
            {
                toolTip1.Dispose();
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion Disposing

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new global::DRAVEVIO.DriveStartup.Forms.ToolTip(this.components);
        }

        #endregion

        /// <summary>
        /// The container owns the tooltip, because the tooltip is constructed with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private global::DRAVEVIO.DriveStartup.Forms.ToolTip toolTip1;
    }
}
