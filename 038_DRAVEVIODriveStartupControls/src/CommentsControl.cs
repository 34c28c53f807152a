/*
 * A WinForms user control pairs a caption label with a multiline text box. Every change to the
 * box's text, including assignment through Comments, raises CommentsChanged. The caption is
 * replaced by a translated string after layout, and one tooltip string is applied to the control,
 * label and box together.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
	[ToolboxBitmap(typeof(CommentsControl), "Resources.CommentsControl.png")]
	/// <summary>
	/// Defines a control containing a single text box for comments and its title.
	/// </summary>
	public class CommentsControl : UserControl, ITooltipControl, IComponentTextInitialization
	{
		#region Private members

		private Forms.ToolTip toolTip;
		private IContainer components;
		private Forms.TextBox textBox;
		private Forms.Label label;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of a <see cref="CommentsControl"/>.
		/// </summary>
		public CommentsControl()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so the translated caption overwrites the placeholder
			// text set during layout.
			InitializeComponentText();

			// Relays through OnCommentsChanged, so handlers see this control as sender rather than
			// the inner text box.
			textBox.TextChanged += (o, e) => OnCommentsChanged(e);
			textBox.AcceptsReturn = true;
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the comments changed.
		/// </summary>
		public virtual event EventHandler CommentsChanged = (s, e) => { };

		#endregion

		#region Properties

		/// <summary>
		/// Returns the comments from the user.
		/// </summary>
		public virtual string Comments
		{
			get => textBox.Text;
			set => textBox.Text = value;
		}

		/// <summary>
		/// Gets the control title. 
		/// </summary>
		public virtual string Title
		{
			get => label.Text;
			set => label.Text = value;
		}

		public virtual string Tooltip
		{
			// Reads only the control's own entry; the setter writes the same value to all three.
			get => toolTip.GetToolTip(this);

			set
			{
				toolTip.SetToolTip(this, value);
				toolTip.SetToolTip(label, value);
				toolTip.SetToolTip(textBox, value);
			}
		}

		#endregion

		#region Methods

		#region Initialization

		/// <inheritdoc />
		public virtual void InitializeComponentText()
		{
			if (IsDisposed)
				return;

			label.Text = Translator.Translate(Language.Com0001);
		}

		#endregion
		private void OnCommentsChanged(EventArgs e)
		{
			// No null check is needed because the event starts with a no-op handler.
			CommentsChanged(this, e);
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The box starts at y 16, below the label, and is anchored on all sides so it stretches
		/// with the control.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			toolTip = new Forms.ToolTip(components);
			label = new Forms.Label();
			textBox = new Forms.TextBox();
			SuspendLayout();
			// 
			// label
			// 
			label.AutoSize = true;
			label.Location = new Point(0, 0);
			label.Name = Language.Com0047;
			label.Size = new Size(56, 13);
			label.TabIndex = 0;
			label.Text = Language.Com0046;
			// 
			// textBox
			// 
			textBox.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
			textBox.BorderStyle = BorderStyle.FixedSingle;
			textBox.Location = new Point(0, 16);
			textBox.Multiline = true;
			textBox.Name = Language.Com0001;
			textBox.Size = new Size(280, 110);
			textBox.TabIndex = 1;
			// 
			// CommentsControl
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(textBox);
			Controls.Add(label);
			Name = Language.Com0045;
			Size = new Size(280, 126);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
