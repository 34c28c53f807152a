/*
 * Shows a fixed-size, topmost dialog with no control box where the user picks two alignment
 * positions and then aligns or cancels. Each button only forwards to the MonitorControl given to
 * the constructor. That control is expected to report the chosen times back through
 * SetAlignmentPosition1 and SetAlignmentPosition2. Times are shown with as many decimals as the
 * monitor's sample interval needs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace MonCtrlLib
{
	public class DialogAlignSignals : Form
	{
		private MonitorControl monitorControl;
		private IContainer components;
		private Button button_AlignSignals;
		private Label dataFieldAlignmentPosition;
		private Label label_Seconds;
		private Button buttonCancel;
		private Button buttonSelectPosition1;
		private Button buttonSelectPosition2;
		private Label descriptionLabel;

		public DialogAlignSignals(MonitorControl monitorControl)
		{
			// Must run first, because the buttons and labels stay null until it creates them.
			this.InitializeComponent();

			this.MonitorControl = monitorControl;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Text = MonitorControl.Translate("DialogAlignSignals_Title");

			// The three translated parts are joined with no separator, so any spacing has to come
			// from the translations.
			string description = MonitorControl.Translate("DialogAlignSignals_DescriptionContents_Part1") +
				MonitorControl.Translate("DialogAlignSignals_ContentsDescriptionContents_Part2") +
				MonitorControl.Translate("DialogAlignSignals_DescriptionContents_Part3");

			this.buttonSelectPosition1.Text = MonitorControl.Translate("DialogAlignSignals_SelectButtonContents");
			this.buttonSelectPosition2.Text = MonitorControl.Translate("DialogAlignSignals_SelectButtonContents");
			this.buttonCancel.Text = MonitorControl.Translate("DialogAlignSignals_CancelButtonContents");
			this.button_AlignSignals.Text = MonitorControl.Translate("DialogAlignSignals_AlignButtonContents");
			this.descriptionLabel.Text = description;
		}

		private MonitorControl MonitorControl
		{
			get
			{
				return this.monitorControl;
			}

			set
			{
				this.monitorControl = value;
			}
		}

		public void SetAlignmentPosition1(double seconds)
		{
			this.dataFieldAlignmentPosition.Text = this.GetTimeString(seconds);
		}

		public void SetAlignmentPosition2(double seconds)
		{
			// The second position is shown in label_Seconds, the label beside the second Select
			// button.
			this.label_Seconds.Text = this.GetTimeString(seconds);
		}


		private void button_AlignSignals_Click(object sender, EventArgs e)
		{
			this.MonitorControl.Align();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			this.MonitorControl.AlignCancelled();
		}

		private void buttonSelectPosition1_Click(object sender, EventArgs e)
		{
			this.MonitorControl.SelectAlignmentPosition1();
		}

		private void buttonSelectPosition2_Click(object sender, EventArgs e)
		{
			this.MonitorControl.SelectAlignmentPosition2();
		}

		/// <summary>
		/// Picks the decimal count from the largest power of ten that divides SampleInterval. The
		/// colon is a literal between digit placeholders, so an interval of 250000 gives two
		/// decimals and 75.5 becomes "00:75.50".
		/// </summary>
		private string GetTimeString(double o)
		{
			string s;

			// An interval of zero is divisible by every step, so it lands here and shows whole
			// numbers.
			if(this.MonitorControl.MonitorSettings.SampleInterval % 1000000 == 0)
			{
				s = o.ToString(@"00:00", System.Globalization.CultureInfo.InvariantCulture);
			}
			else if(this.MonitorControl.MonitorSettings.SampleInterval % 100000 == 0)
			{
				s = o.ToString(@"00:00.0", System.Globalization.CultureInfo.InvariantCulture);
			}
			else if(this.MonitorControl.MonitorSettings.SampleInterval % 10000 == 0)
			{
				s = o.ToString(@"00:00.00", System.Globalization.CultureInfo.InvariantCulture);
			}
			else if(this.MonitorControl.MonitorSettings.SampleInterval % 1000 == 0)
			{
				s = o.ToString(@"00:00.000", System.Globalization.CultureInfo.InvariantCulture);
			}
			else if(this.MonitorControl.MonitorSettings.SampleInterval % 100 == 0)
			{
				s = o.ToString(@"00:00.0000", System.Globalization.CultureInfo.InvariantCulture);
			}
			else if(this.MonitorControl.MonitorSettings.SampleInterval % 10 == 0)
			{
				s = o.ToString(@"00:00.00000", System.Globalization.CultureInfo.InvariantCulture);
			}
			else 
			{
				// Reached when the interval is not a multiple of 10, such as 7.
				s = o.ToString(@"00:00.0000000", System.Globalization.CultureInfo.InvariantCulture);
			}

			return s;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(this.components != null)
				{
					this.components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the placeholder texts that the constructor replaces, and wires each button's Click
		/// to its forwarding handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonCancel = new System.Windows.Forms.Button();
			this.dataFieldAlignmentPosition = new System.Windows.Forms.Label();
			this.label_Seconds = new System.Windows.Forms.Label();
			this.buttonSelectPosition1 = new System.Windows.Forms.Button();
			this.buttonSelectPosition2 = new System.Windows.Forms.Button();
			this.button_AlignSignals = new System.Windows.Forms.Button();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(187, 130);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 0;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// dataFieldAlignmentPosition
			// 
			this.dataFieldAlignmentPosition.AutoSize = true;
			this.dataFieldAlignmentPosition.Location = new System.Drawing.Point(128, 100);
			this.dataFieldAlignmentPosition.Name = "dataFieldAlignmentPosition";
			this.dataFieldAlignmentPosition.Size = new System.Drawing.Size(28, 13);
			this.dataFieldAlignmentPosition.TabIndex = 1;
			this.dataFieldAlignmentPosition.Text = "1234";
			// 
			// label_Seconds
			// 
			this.label_Seconds.AutoSize = true;
			this.label_Seconds.Location = new System.Drawing.Point(268, 100);
			this.label_Seconds.Name = "label_Seconds";
			this.label_Seconds.Size = new System.Drawing.Size(28, 13);
			this.label_Seconds.TabIndex = 2;
			this.label_Seconds.Text = "1234";
			// 
			// buttonSelectPosition1
			// 
			this.buttonSelectPosition1.Location = new System.Drawing.Point(47, 95);
			this.buttonSelectPosition1.Name = "buttonSelectPosition1";
			this.buttonSelectPosition1.Size = new System.Drawing.Size(75, 23);
			this.buttonSelectPosition1.TabIndex = 3;
			this.buttonSelectPosition1.Text = "Select";
			this.buttonSelectPosition1.UseVisualStyleBackColor = true;
			this.buttonSelectPosition1.Click += new System.EventHandler(this.buttonSelectPosition1_Click);
			// 
			// buttonSelectPosition2
			// 
			this.buttonSelectPosition2.Location = new System.Drawing.Point(187, 95);
			this.buttonSelectPosition2.Name = "buttonSelectPosition2";
			this.buttonSelectPosition2.Size = new System.Drawing.Size(75, 23);
			this.buttonSelectPosition2.TabIndex = 4;
			this.buttonSelectPosition2.Text = "Select";
			this.buttonSelectPosition2.UseVisualStyleBackColor = true;
			this.buttonSelectPosition2.Click += new System.EventHandler(this.buttonSelectPosition2_Click);
			// 
			// button_AlignSignals
			// 
			this.button_AlignSignals.Location = new System.Drawing.Point(47, 130);
			this.button_AlignSignals.Name = "button_AlignSignals";
			this.button_AlignSignals.Size = new System.Drawing.Size(75, 23);
			this.button_AlignSignals.TabIndex = 5;
			this.button_AlignSignals.Text = "Align";
			this.button_AlignSignals.UseVisualStyleBackColor = true;
			this.button_AlignSignals.Click += new System.EventHandler(this.button_AlignSignals_Click);
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.Location = new System.Drawing.Point(7, 9);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(302, 73);
			this.descriptionLabel.TabIndex = 6;
			this.descriptionLabel.Text = "Description";
			// 
			// DialogAlignSignals
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(321, 166);
			this.ControlBox = false;
			this.Controls.Add(this.descriptionLabel);
			this.Controls.Add(this.button_AlignSignals);
			this.Controls.Add(this.buttonSelectPosition2);
			this.Controls.Add(this.buttonSelectPosition1);
			this.Controls.Add(this.label_Seconds);
			this.Controls.Add(this.dataFieldAlignmentPosition);
			this.Controls.Add(this.buttonCancel);
			this.Name = "DialogAlignSignals";
			this.ShowIcon = false;
			this.Text = "Align Signals Dialog";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
