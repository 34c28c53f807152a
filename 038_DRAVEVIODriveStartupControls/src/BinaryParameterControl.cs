using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// The <see cref="BinaryParameterControl"/> encapsulates generation of
    /// <see cref="BinaryTextBox"/> within a <see cref="ParameterControl{TControl}"/>.
    /// </summary>
    [LocalizedDisplayName("SD.Toolbox.Controls.BinaryTextBox.DisplayName")]
    [ToolboxBitmap(typeof(BinaryParameterControl), "Resources.NumericParameterControl.bmp")]
    public class BinaryParameterControl : ParameterControl<BinaryTextBox>
    {
        private IContainer m_Container;

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryParameterControl"/> class.
        /// </summary>
        public BinaryParameterControl()
        {
            this.InitializeComponent();
            // Inner TextChanged is forwarded as ValueChanged, so every text edit notifies the
            // owner, including changes set through Value, not only user typing.
            this.InnerControl.TextChanged += (a, e) => this.OnValueChanged(e);
            this.InnerControl.BackColor = System.Drawing.Color.White;
            this.InnerControl.BorderStyle = BorderStyle.FixedSingle;
            this.InnerControl.LimitWarningColor = System.Drawing.Color.DarkOrange;
            this.InnerControl.Max = string.Empty;
            this.InnerControl.Min = string.Empty;
            this.InnerControl.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            // Limits and value start as empty strings; this runs after the TextChanged handler is
            // attached, so this assignment may already raise ValueChanged during construction.
            this.InnerControl.Value = string.Empty;
        }

        #region Events

        public virtual event EventHandler ValueChanged;

        #endregion

        #region Properties

        /// <summary>
        ///  Gets or sets the upper limit.
        /// </summary>
        public override string Max
        {
            get => base.Max;
            set
            {
                // The limit is kept in two places: the base copy serves the getter, the inner text
                // box copy drives its limit warning colour. Setting only one would let them
                // disagree.
                base.Max = value;
                this.InnerControl.Max = value;
            }
        }

        /// <summary>
        /// Gets or sets the lower limit.
        /// </summary>
        public override string Min
        {
            get => base.Min;
            set
            {
                // Same pairing as Max: the getter reads the base value, while the inner text box
                // applies the lower limit.
                base.Min = value;
                this.InnerControl.Min = value;
            }
        }

        /// <summary>
        /// Read-only state lives only in the inner text box, which shows ReadOnlyBackColor while it
        /// is set.
        /// </summary>
        public virtual bool ReadOnly
        {
            get => this.InnerControl.ReadOnly;
            set => this.InnerControl.ReadOnly = value;
        }

        /// <summary>
        /// Gets or sets the current control value as text.
        /// </summary>
        public virtual string Value
        {
            get => this.InnerControl.Value;
            set => this.InnerControl.Value = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises the <see cref="ValueChanged" /> event.
        /// </summary>
        protected virtual void OnValueChanged(System.EventArgs e) => ValueChanged?.Invoke(this, e);

        /// <summary>
        /// Releases all resources used by this <see cref="BinaryParameterControl" />.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // The container is only disposed when disposing managed resources; base
                    // disposal always runs, even if this throws.
                    if (this.m_Container != null)
                        this.m_Container.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // BinaryTextBoxControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BinaryTextBoxControl";
            this.Size = new System.Drawing.Size(337, 20);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        #endregion
    }
}
