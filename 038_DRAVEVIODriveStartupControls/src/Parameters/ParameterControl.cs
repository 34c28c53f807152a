/*
 * Hosts one input control of type TControl beside an info panel of labels that show a unit, a
 * "(min .. max)" range and a default value. Setting Unit, Min, Max or DefaultValue writes label
 * text. Each label's TextChanged handler then rebuilds that label's tooltip from a translated
 * caption plus the new text. Resizing the inner control sets this control's width to the inner
 * width plus the info panel width, and cached widths skip repeated work. Dispose unhooks the
 * handlers and disposes the inner control, going through InvokeOnGui when InvokeRequired is true.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using ToolTip = DRAVEVIO.DriveStartup.Forms.ToolTip;
using Label = DRAVEVIO.DriveStartup.Forms.Label;
using Panel = DRAVEVIO.DriveStartup.Forms.Panel;
using FlowLayoutPanel = DRAVEVIO.DriveStartup.Forms.FlowLayoutPanel;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// The new() constraint lets InitializeComponent construct the hosted control itself, so
    /// callers reach it only through InnerControl.
    /// </summary>
    public class ParameterControl<TControl> : UserControl where TControl : Control, new()
    {
        #region Fields

        /// <summary>
        /// Both widths start at zero, so the first resize with nonzero widths always recomputes
        /// Width.
        /// </summary>
        private int cachedControlWidth;
        private int cachedInfoPanelWidth;
        private string max;
        private string min;

        private IContainer components;
        private Panel infoPanel;
        private Label MinValueLabel;
        private Label MinMaxLabel;
        private Label UnitLabel;
        private TControl innerControl;
        private FlowLayoutPanel flowLayoutPanel;
        private ToolTip toolTip;

        #endregion

        public ParameterControl()
        {
            // The labels and inner control are created here, so the event subscriptions below must
            // come after this call.
            InitializeComponent();

            MinValueLabel.TextChanged += MinValueLabelTextChanged;
            MinMaxLabel.TextChanged += MinMaxLabelTextChanged;
            UnitLabel.TextChanged += UnitLabelTextChanged;
            InnerControl.Resize += OnInnerControlResize;
        }

        #region Properties

        /// <summary>
        /// The default value has no field of its own; it lives only in MinValueLabel's text, and
        /// setting it refreshes that label's tooltip through TextChanged.
        /// </summary>
        public virtual string DefaultValue
        {
            get
            {
                return MinValueLabel.Text;
            }
            set
            {
                MinValueLabel.Text = value;
            }
        }

        public virtual TControl InnerControl
        {
            get
            {
                return innerControl;
            }
        }

        public virtual string Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
                // The range label is rebuilt after either bound changes, so setting only Min to
                // "0" with Max unset yields " (0 .. )".
                UpdateMinMaxInfoLabel();
            }
        }

        public virtual string Min
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
                UpdateMinMaxInfoLabel();
            }
        }


        public virtual string Unit
        {
            get
            {
                return UnitLabel.Text;
            }
            set
            {
                // A null or empty unit clears the label, and any other value gets a leading space,
                // so "rpm" shows as " rpm".
                if (string.IsNullOrEmpty(value))
                {
                    UnitLabel.Text = string.Empty;
                }
                else
                {
                    UnitLabel.Text = string.Format(" {0}", value);
                }
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// A ParameterControl loaded within the ParameterControl tool is smaller than a ParameterControl loaded within a step properties forms. This function was made
        /// to set a preferred value and allow the method to automize it's width.
        /// </summary>
        /// <param name="newWidth">The width of the info panel</param>
        public virtual void SetInfoPanelWidth(int? newWidth)
        {
            // A width pins the info panel to a fixed size, and null hands its sizing back to
            // AutoSize.
            if (newWidth.HasValue)
            {
                infoPanel.AutoSize = false;
                infoPanel.Width = newWidth.Value;
            }
            else
            {
                infoPanel.AutoSize = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Each label is checked for null before unhooking, in case InitializeComponent did not
            // finish.
            if (MinValueLabel != null)
            {
                MinValueLabel.TextChanged -= MinValueLabelTextChanged;
            }

            if (MinMaxLabel != null)
            {
                MinMaxLabel.TextChanged -= MinMaxLabelTextChanged;
            }

            if (UnitLabel != null)
            {
                UnitLabel.TextChanged -= UnitLabelTextChanged;
            }

            if (disposing)
            {
                components?.Dispose();
            }

            toolTip.Dispose();

            // The Resize handler is removed before the control is disposed, and an already
            // disposed inner control is skipped entirely.
            if (!InnerControl.IsDisposed)
            {
                InnerControl.Resize -= OnInnerControlResize;

                if (InnerControl.InvokeRequired)
                {
                    InnerControl.InvokeOnGui(InnerControl.Dispose);
                }
                else
                {
                    InnerControl.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Updates the min max label with the minimum and maximum values as a text with the format (min .. max)
        /// </summary>
        private void UpdateMinMaxInfoLabel()
        {
            // The range text is cleared only when both bounds are empty; one empty bound still
            // shows the brackets.
            if (string.IsNullOrEmpty(Min) && string.IsNullOrEmpty(Max))
            {
                MinMaxLabel.Text = string.Empty;
            }
            else
            {
                MinMaxLabel.Text = string.Format(" ({0} .. {1})", Min, Max);
            }
        }

        /// <summary>
        /// The inner control is added to the flow panel before the info panel, so the labels sit to
        /// its right. Layout stays suspended while all child controls are set up.
        /// </summary>
        protected void InitializeComponent()
        {
            components = new Container();
            toolTip = new ToolTip(components);
            UnitLabel = new Label();
            MinMaxLabel = new Label();
            MinValueLabel = new Label();
            infoPanel = new Panel();
            innerControl = new TControl();
            SuspendLayout();
            //
            // innerControl
            //
            innerControl.Margin = new Padding(0);
            innerControl.Padding = new Padding(0);
            innerControl.BackColor = Color.White;
            innerControl.Name = string.Empty;
            innerControl.Size = new Size(140, 21);
            innerControl.TabIndex = 0;
            innerControl.Text = string.Empty;
            //
            // flowLayoutPanel
            //
            flowLayoutPanel = new FlowLayoutPanel();
            flowLayoutPanel.Dock = DockStyle.Fill;
            flowLayoutPanel.WrapContents = false;
            flowLayoutPanel.AutoSize = true;
            flowLayoutPanel.Controls.Add(innerControl);
            flowLayoutPanel.Controls.Add(infoPanel);
            //
            // infoPanel
            //
            infoPanel.Margin = new Padding(0);
            infoPanel.Padding = new Padding(0);
            infoPanel.AutoSize = true;
            infoPanel.Controls.Add(UnitLabel);
            infoPanel.Controls.Add(MinMaxLabel);
            infoPanel.Controls.Add(MinValueLabel);
            //
            // UnitLabel
            //
            UnitLabel.Name = string.Empty;
            UnitLabel.Size = new Size(52, 13);
            UnitLabel.Location = new Point(8, 3);
            UnitLabel.TabIndex = 2;
            UnitLabel.Text = string.Empty;
            toolTip.SetToolTip(UnitLabel, string.Empty);
            //
            // MinMaxLabel
            //
            MinMaxLabel.Name = string.Empty;
            MinMaxLabel.Size = new Size(165, 13);
            MinMaxLabel.Location = new Point(60, 3);
            MinMaxLabel.TabIndex = 3;
            MinMaxLabel.Text = string.Empty;
            toolTip.SetToolTip(MinMaxLabel, string.Empty);
            //
            // MinValueLabel
            //
            MinValueLabel.AutoSize = true;
            MinValueLabel.Name = string.Empty;
            MinValueLabel.Size = new Size(30, 13);
            MinValueLabel.Location = new Point(225, 3);
            MinValueLabel.TabIndex = 5;
            MinValueLabel.Text = string.Empty;
            toolTip.SetToolTip(MinValueLabel, string.Empty);
            //
            // ParameterControl
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            Controls.Add(flowLayoutPanel);
            Name = string.Empty;
            Size = new Size(360, 21);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Event handling

        private void MinValueLabelTextChanged(object sender, EventArgs e)
        {
            // The tooltip reads as the translated caption, a colon, then the label text, for
            // example "<caption> : 5".
            toolTip.SetToolTip(MinValueLabel, string.Format("{0} : {1}", Translator.Translate("Step_Parameter_Label_MinValue"), MinValueLabel.Text));
        }

        private void OnInnerControlResize(object sender, EventArgs e)
        {
            // Resize events from any control other than the inner control are ignored.
            if (sender != InnerControl)
            {
                return;
            }

            // Only updates the size if the InnerControl width or the infoPanel width have changed.
            if (cachedControlWidth == InnerControl.Width && cachedInfoPanelWidth == infoPanel.Width)
            {
                return;
            }

            // With an inner width of 140 and an info panel width of 100, Width becomes 240. Only
            // InnerControl.Resize is subscribed, so the info panel width is read only when the
            // inner control resizes.
            Width = InnerControl.Width + infoPanel.Width;
            cachedControlWidth = InnerControl.Width;
            cachedInfoPanelWidth = infoPanel.Width;
        }

        private void MinMaxLabelTextChanged(object sender, EventArgs e)
        {
            toolTip.SetToolTip(MinMaxLabel, string.Format("{0} : {1}", Translator.Translate("Step_Parameter_Label_MinMax"), MinMaxLabel.Text));
        }

        private void UnitLabelTextChanged(object sender, EventArgs e)
        {
            toolTip.SetToolTip(UnitLabel, string.Format("{0} : {1}", Translator.Translate("Step_Parameter_Label_Unit"), UnitLabel.Text));
        }

        #endregion
    }
}
