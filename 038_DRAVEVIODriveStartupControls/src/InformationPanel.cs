/*
 * A WinForms user control that shows an icon beside a bold title and a body text, arranged in a
 * two-column table with the icon spanning both rows. The constructor builds the child controls
 * first and then runs the virtual text-initialization hook. Image, Text and Title hold no state of
 * their own and read and write the child controls directly. Tooltip copies one string onto four
 * child controls. Dispose releases the tooltip and its container before calling the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;
using RowStyle = System.Windows.Forms.RowStyle;
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using Button = DRAVEVIO.DriveStartup.Forms.Button;
using Label = DRAVEVIO.DriveStartup.Forms.Label;
using PictureBox = DRAVEVIO.DriveStartup.Forms.PictureBox;
using TableLayoutPanel = System.Windows.Forms.TableLayoutPanel;
using ToolTip = DRAVEVIO.DriveStartup.Forms.ToolTip;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    ///     A panel showing information and an icon.
    /// </summary>
    [ToolboxBitmap(typeof(Button), "Resources.DRAVEVIO.DriveStartup.Forms.InformationPanel.bmp")]
    [WizardEngine.AlwaysEnabled]
    public class InformationPanel : UserControl, ITooltipControl, IComponentTextInitialization
    {
        #region Fields

        /// <summary>
        /// Created near the end of InitializeComponent to own the tooltip; Dispose only releases
        /// resources once this is non-null.
        /// </summary>
        private IContainer components;
        private ToolTip TooltipContainer;
        private PictureBox PictureBoxInformation;
        private TableLayoutPanel TableLayoutPanelMain;
        private Label LabelText;
        private Label LabelTitle;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of <see cref="InformationPanel"/>.
        /// </summary>
        public InformationPanel()
        {
            InitializeComponent();
            // Must follow InitializeComponent because the children must exist first; being
            // virtual, a derived override runs here, before the derived constructor's body.
            InitializeComponentText();
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets the image.
        /// </summary>
        public virtual Image Image
        {
            get => PictureBoxInformation.Image;
            set => PictureBoxInformation.Image = value;
        }

        /// <summary>
        ///     Gets or sets the information.
        /// </summary>
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, " +
            "Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string Text
        {
            // Reads and writes the body label's text, not the control's own text.
            get => LabelText.Text;
            set => LabelText.Text = value;
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public virtual string Title
        {
            get => LabelTitle.Text;
            set => LabelTitle.Text = value;
        }

        /// <summary>
        ///     Gets or sets the tooltip shown for the whole panel.
        /// </summary>
        public virtual string Tooltip
        {
            set
            {
                // A tooltip is attached per control, so each child gets the same text; the table
                // is docked to fill the panel, so hovering anywhere over the panel shows it.
                TooltipContainer.SetToolTip(LabelText, value);
                TooltipContainer.SetToolTip(PictureBoxInformation, value);
                TooltipContainer.SetToolTip(LabelTitle, value);
                TooltipContainer.SetToolTip(TableLayoutPanelMain, value);
            }
            // Only the body label is read; it matches the others because the setter writes all
            // four together.
            get => TooltipContainer.GetToolTip(LabelText);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Initializes the component text.
        /// </summary>
        public virtual void InitializeComponentText()
        {
            // A disposed panel is left untouched; past this check the base method sets no text.
            if (this.IsDisposed)
            {
                return;
            }
        }

        /// <summary>
        ///     Raises the <see cref="UserControl.MouseDown"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseDown(MouseEventArgs e) 
        {
            // Clicking the panel gives it focus before the base method raises MouseDown, so
            // handlers already see it focused.
            this.Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        ///     Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     <see langword="true"/> to release both managed and unmanaged resources;
        ///     <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Managed parts are released only for an explicit dispose, not from a finalizer.
            if (disposing && components != null)
            {
                TooltipContainer.Dispose();
                components.Dispose();
            }

            // Runs whether or not disposing is true, so the base control always releases its own
            // handle.
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Creates and lays out the child controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.PictureBoxInformation = new PictureBox();
            this.TableLayoutPanelMain = new TableLayoutPanel();
            this.LabelText = new Label();
            this.LabelTitle = new Label();
            ((ISupportInitialize)this.PictureBoxInformation).BeginInit();
            this.TableLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // PictureBoxInformation
            // 
            this.PictureBoxInformation.Image = Properties.Resources.InformationBig;
            this.PictureBoxInformation.Location = new Point(3, 3);
            this.PictureBoxInformation.Name = "PictureBoxInformation";
            this.TableLayoutPanelMain.SetRowSpan(this.PictureBoxInformation, 2);
            this.PictureBoxInformation.Size = new Size(34, 33);
            this.PictureBoxInformation.SizeMode = PictureBoxSizeMode.CenterImage;
            this.PictureBoxInformation.TabIndex = 1;
            this.PictureBoxInformation.TabStop = false;
            // 
            // TableLayoutPanelMain
            // 
            this.TableLayoutPanelMain.AutoSize = true;
            this.TableLayoutPanelMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.TableLayoutPanelMain.ColumnCount = 2;
            this.TableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.TableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.TableLayoutPanelMain.Controls.Add(this.PictureBoxInformation, 0, 0);
            this.TableLayoutPanelMain.Controls.Add(this.LabelText, 1, 1);
            this.TableLayoutPanelMain.Controls.Add(this.LabelTitle, 1, 0);
            this.TableLayoutPanelMain.Dock = DockStyle.Fill;
            this.TableLayoutPanelMain.Location = new Point(0, 0);
            this.TableLayoutPanelMain.MinimumSize = new Size(331, 39);
            this.TableLayoutPanelMain.Name = "TableLayoutPanelMain";
            this.TableLayoutPanelMain.RowCount = 2;
            this.TableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 17F));
            this.TableLayoutPanelMain.RowStyles.Add(new RowStyle());
            this.TableLayoutPanelMain.Size = new Size(331, 55);
            this.TableLayoutPanelMain.TabIndex = 3;
            // 
            // LabelText
            // 
            this.LabelText.AutoSize = true;
            this.LabelText.Dock = DockStyle.Fill;
            this.LabelText.Location = new Point(43, 17);
            this.LabelText.MinimumSize = new Size(285, 22);
            this.LabelText.Name = "LabelText";
            this.LabelText.Size = new Size(285, 38);
            this.LabelText.TabIndex = 3;
            this.LabelText.Text = "Text";
            // 
            // LabelTitle
            // 
            this.LabelTitle.AutoSize = true;
            this.LabelTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 238);
            this.LabelTitle.Location = new Point(43, 0);
            this.LabelTitle.Name = "LabelTitle";
            this.LabelTitle.Size = new Size(32, 13);
            this.LabelTitle.TabIndex = 4;
            this.LabelTitle.Text = "Title";
            // 
            // InformationPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.TableLayoutPanelMain);
            this.MaximumSize = new Size(1000, 1000);
            this.MinimumSize = new Size(331, 55);
            this.Name = "InformationPanel";
            this.Size = new Size(331, 55);
            this.components = new Container();
            this.TooltipContainer = new ToolTip(this.components);
            ((ISupportInitialize)this.PictureBoxInformation).EndInit();
            this.TableLayoutPanelMain.ResumeLayout(false);
            this.TableLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
