/*
 * Shows a label, an instance of control type T and a comments icon side by side in a left-to-right
 * flow panel that does not wrap. The constructor creates the T instance first, and the layout
 * setup then adds the label, T and the comments panel to the flow panel in that order. Comment
 * text is kept in a field, and each real change updates the icon's tooltip and raises
 * CommentsChanged. Clicking the icon edits the text in a modal dialog that is shared across
 * instances. Text is copied onto the label, and Enabled is passed on to the inner control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;
using System.Diagnostics.CodeAnalysis;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.Controls.Properties;

namespace DRAVEVIO.DriveStartup.Controls
{
    [SuppressMessage("Spelling", "CC0302:Method name has typo(s)")]
    [SuppressMessage("Spelling", "CC0313:Variable name has typo(s)")]
    [ToolboxItem(typeof(GenericTypeToolboxItem))]
    public partial class LabeledControl<T> : UserControl, ITooltipControl where T : Control, new()
    {
        #region commentDialog
        /// <summary>
        /// Static fields of a generic class are separate for each closed type, so every
        /// LabeledControl with the same T reuses this one dialog. That is why its Comments is
        /// loaded again before each show.
        /// </summary>
        private static readonly CommentsDialog commentsDialog;

        static LabeledControl()
        {
            commentsDialog = new CommentsDialog();
        }
        #endregion commentDialog

        public LabeledControl()
        {
            // This must come before InitializeComponent, which sets innerControl's margin and adds
            // it to the flow panel; while it is still null those steps would throw.
            innerControl = new T();
            InitializeComponent();
        }

        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Label label;
        public DRAVEVIO.DriveStartup.Forms.Panel commentsPannel;
        private DRAVEVIO.DriveStartup.Forms.ToolTip commentsToolTip;
        private DRAVEVIO.DriveStartup.Forms.ToolTip toolTip;
        private System.Windows.Forms.PictureBox commentsPictureBox;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private readonly T innerControl;
        
        #region ModelForm
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Will I violate framework designer ?")]
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Scaling goes entirely to Win32.ScaleControl, and base.ScaleControl is not called
            // here.
            Win32.ScaleControl(this, factor, specified);
        }
        #endregion ModelForm
        
        public virtual event EventHandler CommentsChanged;
        
        /// <summary>
        /// Hiding the comments panel also hides the icon, which is the only way shown here to open
        /// the comments dialog.
        /// </summary>
        public virtual bool AllowEditComments
        {
            get
            {
                return commentsPannel.Visible;
            }
            set
            {
                commentsPannel.Visible = value;
            }
        }
        
        private string _comments;

        public virtual string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                // The string comparison is by value, so assigning equal text raises no event; null
                // to "" does count as a change.
                if (_comments != value)
                {
                    _comments = value;
                    OnCommentsChanged(EventArgs.Empty);
                }
            }
        }

        public virtual string Description
        {
            get
            {
                // This reads the same label tooltip as Tooltip, so setting either one replaces the
                // text of the other.
                return toolTip.GetToolTip(label);
            }
            set
            {
                toolTip.SetToolTip(label, value);
            }
        }
        
        /// <summary>
        /// Declared virtual rather than override, so this hides Control.Enabled. A caller holding a
        /// plain Control reference sets only base.Enabled and skips the forwarding below.
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                innerControl.InvokeOnGui((c) => c.Enabled = value);
            }
        }
        
        public virtual T InnerControl
        {
            get
            {
                return innerControl;
            }
        }
        
        public virtual DRAVEVIO.DriveStartup.Forms.Label Label
        {
            get
            {
                return label;
            }
        }
        
        public virtual int LabelWidth
        {
            get
            {
                return label.Width;
            }
            set
            {
                label.Width = value;
            }
        }
        
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // The label shows the control's text, replacing its initial "label2".
                label.Text = value;
            }
        }
        
        public virtual string Tooltip
        {
            get
            {
                return toolTip.GetToolTip(label);
            }
            set
            {
                toolTip.SetToolTip(label, value);
            }
        }

        private int _margin;
        
        private int _top;
        
        private int _left;
        
        private void Child_LayoutChanged(object sender, EventArgs e)
        {
            RefreshLayout();
        }

        private void Label_LayoutChanged(object sender, EventArgs e)
        {
            RefreshLayout();
        }

        private void InnerControl_LayoutChanged(object sender, EventArgs e)
        {
            RefreshLayout();
        }

        private void CommentsPanel_LayoutChanged(object sender, EventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// The order of the Controls.Add calls on the flow panel fixes the left-to-right order:
        /// label, inner control, then the comments panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.innerControl.Margin = new System.Windows.Forms.Padding(0);
            this.innerControl.Padding = new System.Windows.Forms.Padding(0);
            this.commentsPannel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.commentsPictureBox = new System.Windows.Forms.PictureBox();
            this.label = new DRAVEVIO.DriveStartup.Forms.Label();
            this.commentsToolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip(this.components);
            this.toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip(this.components);
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.commentsPannel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commentsPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // commentsPannel
            // 
            this.commentsPannel.BackColor = System.Drawing.SystemColors.Control;
            this.commentsPannel.Controls.Add(this.commentsPictureBox);
            this.commentsPannel.Dock = System.Windows.Forms.DockStyle.Right;
            this.commentsPannel.Name = "panel2";
            this.commentsPannel.Size = new System.Drawing.Size(40, 23);
            this.commentsPannel.TabIndex = 1;
            // 
            // commentsPictureBox
            // 
            this.commentsPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.commentsPictureBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.commentsPictureBox.Image = global::DRAVEVIO.DriveStartup.Controls.Properties.Resources.Comments;
            this.commentsPictureBox.Name = "gEjM5C8MxCKKLFPGds7";
            this.commentsPictureBox.Size = new System.Drawing.Size(28, 23);
            this.commentsPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.commentsPictureBox.TabIndex = 0;
            this.commentsPictureBox.TabStop = false;
            this.commentsToolTip.SetToolTip(this.commentsPictureBox, "");
            this.commentsPictureBox.Click += new System.EventHandler(this.CommentsPictureBox_Click);
            // 
            // label
            // 
            this.label.AutoSize = false;
            this.label.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            this.label.Location = new System.Drawing.Point(1, 0);
            this.label.Name = "label1";
            this.label.Size = new System.Drawing.Size(280, 26);
            this.label.TabIndex = 0;
            this.label.Text = "label2";
            this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label.Margin = new System.Windows.Forms.Padding(0);
            this.label.Padding = new System.Windows.Forms.Padding(0);
            // 
            // commentsToolTip
            // 
            this.commentsToolTip.ToolTipTitle = "";
            // 
            // LabeledControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
            this.flowLayoutPanel.WrapContents = false;
            this.flowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel.Padding = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel.Controls.Add(this.label);
            this.flowLayoutPanel.Controls.Add(this.innerControl);
            this.flowLayoutPanel.Controls.Add(this.commentsPannel);
            // 
            // LabeledControl
            // 
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "LabeledControl";
            this.Size = new System.Drawing.Size(192, 26);
            this.commentsPannel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.commentsPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        private void RefreshLayout()
        {
            // This forces the flow panel to arrange its children at once rather than waiting for
            // the next layout pass.
            flowLayoutPanel.PerformLayout();
        }

        protected virtual void OnCommentsChanged(EventArgs e)
        {
            // The tooltip is updated before the event is raised, so handlers already see the icon
            // showing the new text.
            commentsToolTip.SetToolTip(commentsPictureBox, _comments);
            CommentsChanged?.Invoke(this, e);
        }

        // The shared dialog edits this control's comments; OK takes them over.
        private void CommentsPictureBox_Click(object sender, EventArgs e)
        {
            commentsDialog.Comments = Comments;
            // The dialog is modal and owned by this control. On any result other than OK, Comments
            // stays as it was, and setting it back to unchanged text raises no event.
            if (commentsDialog.ShowDialog(this) == DialogResult.OK)
            {
                Comments = commentsDialog.Comments;
            }
        }

        private void DisposeInnerControl()
        {
            this.innerControl.Dispose();
        }
    }
}
