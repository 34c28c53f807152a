/*
 * Wraps a StringTextBox as a parameter control and sets its look and starting values. Max and Min
 * are stored on the base and also copied to the inner box, while ReadOnly and Value read and write
 * the inner box directly. Text changes in the inner box are passed on as this control's
 * ValueChanged event. The constructor calls InitializeComponent first, then hooks TextChanged and
 * only after that assigns the defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    [LocalizedDisplayName("SD.Toolbox.Controls.StringTextBox.DisplayName")]
    [ToolboxBitmap(typeof(StringParameterControl), "Resources.NumericParameterControl.bmp")]
    public class StringParameterControl : Parameters.ParameterControl<StringTextBox>
    {
        public virtual event EventHandler ValueChanged;

        /// <summary>
        /// The setter writes the base value and the inner box so the two stay in step. Min below
        /// works the same way.
        /// </summary>
        public override string Max
        {
            get { return base.Max; }
            set
            {
                base.Max = value;
                InnerControl.Max = value;
            }
        }

        public override string Min
        {
            get { return base.Min; }
            set
            {
                base.Min = value;
                InnerControl.Min = value;
            }
        }

        public virtual bool ReadOnly
        {
            get { return InnerControl.ReadOnly; }
            set { InnerControl.ReadOnly = value; }
        }

        public virtual String Value
        {
            get { return InnerControl.Value; }
            set { InnerControl.Value = value; }
        }

        public StringParameterControl()
        {
            InitializeComponent();

            // Hooked before the defaults below are set, so any TextChanged those assignments raise
            // already reaches ValueChanged.
            InnerControl.TextChanged += new EventHandler(OnTextChanged);

            InnerControl.BackColor = Color.White;
            InnerControl.BorderStyle = BorderStyle.FixedSingle;

            InnerControl.LimitWarningColor = Color.DarkOrange;

            InnerControl.Max = String.Empty;
            InnerControl.Min = String.Empty;

            InnerControl.ReadOnlyBackColor = Color.WhiteSmoke;
            InnerControl.Value = String.Empty;
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            // With no subscribers the event is null, and nothing is raised.
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // The inner box's event args are passed on unchanged, but this control becomes the
            // sender.
            OnValueChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stays null unless designer code creates a container.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StringParameterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "StringParameterControl";
            this.Size = new System.Drawing.Size(337, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
