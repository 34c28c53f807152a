/*
 * Presents a dialog for editing the 32-bit mask of one signal held by an IMonitorControl, with one
 * checkbox per bit. The constructor labels each box from the signal's bit names, checks it from
 * the current mask and disables bits 16–31 for 16-bit data types. OK rebuilds the mask from the
 * boxes and writes it back to the same signal before closing, while Cancel closes without writing.
 * GetBitCheckBoxes supplies the array in which the index equals the bit number, and every handler
 * relies on that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MonCtrlLib;
using k5ssueAkIxqIam2jng;
using static k5ssueAkIxqIam2jng.FormHooks;

namespace MonitorSettingsUI
{
    internal partial class MonitorSettingsForm : Form, IDialogSignalMask
    {
        private int parameterIndex;
        private IMonitorControl monitorControl;
        private IContainer components;
        private Button okButton;
        private Button cancelButton;
        private CheckBox bit00CheckBox;
        private CheckBox bit01CheckBox;
        private CheckBox bit02CheckBox;
        private CheckBox bit03CheckBox;
        private CheckBox bit04CheckBox;
        private CheckBox bit05CheckBox;
        private CheckBox bit06CheckBox;
        private CheckBox bit07CheckBox;
        private CheckBox bit08CheckBox;
        private CheckBox bit09CheckBox;
        private CheckBox bit10CheckBox;
        private CheckBox bit11CheckBox;
        private CheckBox bit12CheckBox;
        private CheckBox bit13CheckBox;
        private CheckBox bit14CheckBox;
        private CheckBox bit15CheckBox;
        private CheckBox bit16CheckBox;
        private CheckBox bit17CheckBox;
        private CheckBox bit18CheckBox;
        private CheckBox bit19CheckBox;
        private CheckBox bit20CheckBox;
        private CheckBox bit21CheckBox;
        private CheckBox bit22CheckBox;
        private CheckBox bit23CheckBox;
        private CheckBox bit24CheckBox;
        private CheckBox bit25CheckBox;
        private CheckBox bit26CheckBox;
        private CheckBox bit27CheckBox;
        private CheckBox bit28CheckBox;
        private CheckBox bit29CheckBox;
        private CheckBox bit30CheckBox;
        private CheckBox bit31CheckBox;
        private Panel bitsPanel;
        private Button selectAllButton;
        private Button clearAllButton;

        internal MonitorSettingsForm(IMonitorControl control, int index)
        {
            InitializeApplication();
            PrepareForm(this);
            // InitializeComponent creates the controls, so it has to run before any box or button
            // is touched below.
            InitializeComponent();
            parameterIndex = index;
            monitorControl = control;
            List<string> list = monitorControl.Signals[index].BitNames;
            Text = string.Concat(MonitorControl.GetLangString(LookupText(2950)), LookupText(92), control.Signals[index].Name);
            selectAllButton.Text = MonitorControl.GetLangString(LookupText(2990));
            clearAllButton.Text = MonitorControl.GetLangString(LookupText(3022));
            okButton.Text = MonitorControl.GetLangString(LookupText(1906));
            cancelButton.Text = MonitorControl.GetLangString(LookupText(194));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            uint mask = control.Signals[index].Mask;
            CheckBox[] bitBoxes = GetBitCheckBoxes();
            // The loop reads list[0] through list[31], so a non-empty list needs at least 32
            // entries. An empty entry keeps the box's designer text.
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < bitBoxes.Length; i++)
                {
                    if (list[i] != "")
                    {
                        bitBoxes[i].Text = list[i];
                    }
                }
            }
            for (int i = 0; i < bitBoxes.Length; i++)
            {
                // Each box shows whether its bit is set. For example, a mask of 0x5 checks boxes 0
                // and 2.
                bitBoxes[i].Checked = (mask & (1U << i)) != 0U;
            }
            ParDataType dataType = control.Signals[index].ParDataType;
            // Disabling only blocks clicks. These boxes keep their Checked state, which
            // OkButton_Click still folds into the mask.
            if (dataType == ParDataType.U16 || dataType == ParDataType.I16)
            {
                for (int i = 16; i < bitBoxes.Length; i++)
                {
                    bitBoxes[i].Enabled = false;
                }
            }
        }

        /// <summary>
        /// Each box sits at the index of its bit, which is what the shift loops depend on.
        /// </summary>
        private CheckBox[] GetBitCheckBoxes()
        {
            return new CheckBox[]
            {
                bit00CheckBox, bit01CheckBox, bit02CheckBox, bit03CheckBox,
                bit04CheckBox, bit05CheckBox, bit06CheckBox, bit07CheckBox,
                bit08CheckBox, bit09CheckBox, bit10CheckBox, bit11CheckBox,
                bit12CheckBox, bit13CheckBox, bit14CheckBox, bit15CheckBox,
                bit16CheckBox, bit17CheckBox, bit18CheckBox, bit19CheckBox,
                bit20CheckBox, bit21CheckBox, bit22CheckBox, bit23CheckBox,
                bit24CheckBox, bit25CheckBox, bit26CheckBox, bit27CheckBox,
                bit28CheckBox, bit29CheckBox, bit30CheckBox, bit31CheckBox
            };
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Closes without touching Signals, so the stored mask stays as it was.
            Close();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Starts from zero, so every unchecked box leaves its bit clear. For example, checking
            // only boxes 0 and 3 gives 1 | 8 = 0x9.
            uint mask = 0U;
            CheckBox[] bitBoxes = GetBitCheckBoxes();
            for (int i = 0; i < bitBoxes.Length; i++)
            {
                if (bitBoxes[i].Checked)
                {
                    mask |= 1U << i;
                }
            }
            monitorControl.Signals[parameterIndex].Mask = mask;
            Close();
        }

        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            foreach (CheckBox box in GetBitCheckBoxes())
            {
                box.Checked = true;
            }
        }

        private void ClearAllButton_Click(object sender, EventArgs e)
        {
            foreach (CheckBox box in GetBitCheckBoxes())
            {
                box.Checked = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Bits are laid out in four columns of eight, running from bit 0 at the lower right to bit
        /// 31 at the upper left. Bits 24–31 are added to the form rather than to bitsPanel.
        /// </summary>
        private void InitializeComponent()
        {
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.bit00CheckBox = new CheckBox();
            this.bit01CheckBox = new CheckBox();
            this.bit02CheckBox = new CheckBox();
            this.bit03CheckBox = new CheckBox();
            this.bit04CheckBox = new CheckBox();
            this.bit05CheckBox = new CheckBox();
            this.bit06CheckBox = new CheckBox();
            this.bit07CheckBox = new CheckBox();
            this.bit08CheckBox = new CheckBox();
            this.bit09CheckBox = new CheckBox();
            this.bit10CheckBox = new CheckBox();
            this.bit11CheckBox = new CheckBox();
            this.bit12CheckBox = new CheckBox();
            this.bit13CheckBox = new CheckBox();
            this.bit14CheckBox = new CheckBox();
            this.bit15CheckBox = new CheckBox();
            this.bit16CheckBox = new CheckBox();
            this.bit17CheckBox = new CheckBox();
            this.bit18CheckBox = new CheckBox();
            this.bit19CheckBox = new CheckBox();
            this.bit20CheckBox = new CheckBox();
            this.bit21CheckBox = new CheckBox();
            this.bit22CheckBox = new CheckBox();
            this.bit23CheckBox = new CheckBox();
            this.bit24CheckBox = new CheckBox();
            this.bit25CheckBox = new CheckBox();
            this.bit26CheckBox = new CheckBox();
            this.bit27CheckBox = new CheckBox();
            this.bit28CheckBox = new CheckBox();
            this.bit29CheckBox = new CheckBox();
            this.bit30CheckBox = new CheckBox();
            this.bit31CheckBox = new CheckBox();
            this.bitsPanel = new Panel();
            this.selectAllButton = new Button();
            this.clearAllButton = new Button();
            this.bitsPanel.SuspendLayout();
            this.SuspendLayout();
            this.okButton.BackColor = Color.FromArgb(240, 240, 240);
            this.okButton.Location = new Point(191, 240);
            this.okButton.Name = LookupText(1622);
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 65;
            this.okButton.Text = LookupText(1642);
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.Click += new EventHandler(this.OkButton_Click);
            this.cancelButton.BackColor = Color.FromArgb(240, 240, 240);
            this.cancelButton.Location = new Point(560, 240);
            this.cancelButton.Name = LookupText(296);
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 66;
            this.cancelButton.Text = LookupText(324);
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new EventHandler(this.CancelButton_Click);
            this.bit00CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit00CheckBox.Location = new Point(559, 182);
            this.bit00CheckBox.Name = LookupText(3058);
            this.bit00CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit00CheckBox.Size = new Size(172, 24);
            this.bit00CheckBox.TabIndex = 67;
            this.bit00CheckBox.Text = LookupText(3080);
            this.bit00CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit00CheckBox.UseVisualStyleBackColor = true;
            this.bit01CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit01CheckBox.Location = new Point(559, 160);
            this.bit01CheckBox.Name = LookupText(3096);
            this.bit01CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit01CheckBox.Size = new Size(172, 24);
            this.bit01CheckBox.TabIndex = 68;
            this.bit01CheckBox.Text = LookupText(3118);
            this.bit01CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit01CheckBox.UseVisualStyleBackColor = true;
            this.bit02CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit02CheckBox.Location = new Point(559, 138);
            this.bit02CheckBox.Name = LookupText(3134);
            this.bit02CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit02CheckBox.Size = new Size(172, 24);
            this.bit02CheckBox.TabIndex = 69;
            this.bit02CheckBox.Text = LookupText(3156);
            this.bit02CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit02CheckBox.UseVisualStyleBackColor = true;
            this.bit03CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit03CheckBox.Location = new Point(559, 116);
            this.bit03CheckBox.Name = LookupText(3172);
            this.bit03CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit03CheckBox.Size = new Size(172, 24);
            this.bit03CheckBox.TabIndex = 70;
            this.bit03CheckBox.Text = LookupText(3194);
            this.bit03CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit03CheckBox.UseVisualStyleBackColor = true;
            this.bit04CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit04CheckBox.Location = new Point(559, 84);
            this.bit04CheckBox.Name = LookupText(3210);
            this.bit04CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit04CheckBox.Size = new Size(172, 24);
            this.bit04CheckBox.TabIndex = 71;
            this.bit04CheckBox.Text = LookupText(3232);
            this.bit04CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit04CheckBox.UseVisualStyleBackColor = true;
            this.bit05CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit05CheckBox.Location = new Point(559, 62);
            this.bit05CheckBox.Name = LookupText(3248);
            this.bit05CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit05CheckBox.Size = new Size(172, 24);
            this.bit05CheckBox.TabIndex = 72;
            this.bit05CheckBox.Text = LookupText(3270);
            this.bit05CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit05CheckBox.UseVisualStyleBackColor = true;
            this.bit06CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit06CheckBox.Location = new Point(559, 40);
            this.bit06CheckBox.Name = LookupText(3286);
            this.bit06CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit06CheckBox.Size = new Size(172, 24);
            this.bit06CheckBox.TabIndex = 73;
            this.bit06CheckBox.Text = LookupText(3308);
            this.bit06CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit06CheckBox.UseVisualStyleBackColor = true;
            this.bit07CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit07CheckBox.Location = new Point(559, 18);
            this.bit07CheckBox.Name = LookupText(3324);
            this.bit07CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit07CheckBox.Size = new Size(172, 24);
            this.bit07CheckBox.TabIndex = 74;
            this.bit07CheckBox.Text = LookupText(3346);
            this.bit07CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit07CheckBox.UseVisualStyleBackColor = true;
            this.bit08CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit08CheckBox.Location = new Point(378, 183);
            this.bit08CheckBox.Name = LookupText(3362);
            this.bit08CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit08CheckBox.Size = new Size(172, 24);
            this.bit08CheckBox.TabIndex = 75;
            this.bit08CheckBox.Text = LookupText(3384);
            this.bit08CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit08CheckBox.UseVisualStyleBackColor = true;
            this.bit09CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit09CheckBox.Location = new Point(378, 161);
            this.bit09CheckBox.Name = LookupText(3400);
            this.bit09CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit09CheckBox.Size = new Size(172, 24);
            this.bit09CheckBox.TabIndex = 76;
            this.bit09CheckBox.Text = LookupText(3422);
            this.bit09CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit09CheckBox.UseVisualStyleBackColor = true;
            this.bit10CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit10CheckBox.Location = new Point(378, 139);
            this.bit10CheckBox.Name = LookupText(3438);
            this.bit10CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit10CheckBox.Size = new Size(172, 24);
            this.bit10CheckBox.TabIndex = 77;
            this.bit10CheckBox.Text = LookupText(3462);
            this.bit10CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit10CheckBox.UseVisualStyleBackColor = true;
            this.bit11CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit11CheckBox.Location = new Point(378, 117);
            this.bit11CheckBox.Name = LookupText(3478);
            this.bit11CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit11CheckBox.Size = new Size(172, 24);
            this.bit11CheckBox.TabIndex = 78;
            this.bit11CheckBox.Text = LookupText(3502);
            this.bit11CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit11CheckBox.UseVisualStyleBackColor = true;
            this.bit12CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit12CheckBox.Location = new Point(378, 82);
            this.bit12CheckBox.Name = LookupText(3518);
            this.bit12CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit12CheckBox.Size = new Size(172, 24);
            this.bit12CheckBox.TabIndex = 79;
            this.bit12CheckBox.Text = LookupText(3542);
            this.bit12CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit12CheckBox.UseVisualStyleBackColor = true;
            this.bit13CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit13CheckBox.Location = new Point(378, 61);
            this.bit13CheckBox.Name = LookupText(3558);
            this.bit13CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit13CheckBox.Size = new Size(172, 24);
            this.bit13CheckBox.TabIndex = 80;
            this.bit13CheckBox.Text = LookupText(3582);
            this.bit13CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit13CheckBox.UseVisualStyleBackColor = true;
            this.bit14CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit14CheckBox.Location = new Point(378, 40);
            this.bit14CheckBox.Name = LookupText(3598);
            this.bit14CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit14CheckBox.Size = new Size(172, 24);
            this.bit14CheckBox.TabIndex = 81;
            this.bit14CheckBox.Text = LookupText(3622);
            this.bit14CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit14CheckBox.UseVisualStyleBackColor = true;
            this.bit15CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit15CheckBox.Location = new Point(378, 19);
            this.bit15CheckBox.Name = LookupText(3638);
            this.bit15CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit15CheckBox.Size = new Size(172, 24);
            this.bit15CheckBox.TabIndex = 82;
            this.bit15CheckBox.Text = LookupText(3662);
            this.bit15CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit15CheckBox.UseVisualStyleBackColor = true;
            this.bit16CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit16CheckBox.Location = new Point(193, 181);
            this.bit16CheckBox.Name = LookupText(3678);
            this.bit16CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit16CheckBox.Size = new Size(172, 24);
            this.bit16CheckBox.TabIndex = 83;
            this.bit16CheckBox.Text = LookupText(3702);
            this.bit16CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit16CheckBox.UseVisualStyleBackColor = true;
            this.bit17CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit17CheckBox.Location = new Point(193, 159);
            this.bit17CheckBox.Name = LookupText(3718);
            this.bit17CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit17CheckBox.Size = new Size(172, 24);
            this.bit17CheckBox.TabIndex = 84;
            this.bit17CheckBox.Text = LookupText(3742);
            this.bit17CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit17CheckBox.UseVisualStyleBackColor = true;
            this.bit18CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit18CheckBox.Location = new Point(193, 137);
            this.bit18CheckBox.Name = LookupText(3758);
            this.bit18CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit18CheckBox.Size = new Size(172, 24);
            this.bit18CheckBox.TabIndex = 85;
            this.bit18CheckBox.Text = LookupText(3782);
            this.bit18CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit18CheckBox.UseVisualStyleBackColor = true;
            this.bit19CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit19CheckBox.Location = new Point(193, 115);
            this.bit19CheckBox.Name = LookupText(3798);
            this.bit19CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit19CheckBox.Size = new Size(172, 24);
            this.bit19CheckBox.TabIndex = 86;
            this.bit19CheckBox.Text = LookupText(3822);
            this.bit19CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit19CheckBox.UseVisualStyleBackColor = true;
            this.bit20CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit20CheckBox.Location = new Point(193, 83);
            this.bit20CheckBox.Name = LookupText(3838);
            this.bit20CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit20CheckBox.Size = new Size(172, 24);
            this.bit20CheckBox.TabIndex = 87;
            this.bit20CheckBox.Text = LookupText(3862);
            this.bit20CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit20CheckBox.UseVisualStyleBackColor = true;
            this.bit21CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit21CheckBox.Location = new Point(193, 61);
            this.bit21CheckBox.Name = LookupText(3878);
            this.bit21CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit21CheckBox.Size = new Size(172, 24);
            this.bit21CheckBox.TabIndex = 88;
            this.bit21CheckBox.Text = LookupText(3902);
            this.bit21CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit21CheckBox.UseVisualStyleBackColor = true;
            this.bit22CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit22CheckBox.Location = new Point(193, 39);
            this.bit22CheckBox.Name = LookupText(3918);
            this.bit22CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit22CheckBox.Size = new Size(172, 24);
            this.bit22CheckBox.TabIndex = 89;
            this.bit22CheckBox.Text = LookupText(3942);
            this.bit22CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit22CheckBox.UseVisualStyleBackColor = true;
            this.bit23CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit23CheckBox.Location = new Point(193, 17);
            this.bit23CheckBox.Name = LookupText(3958);
            this.bit23CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit23CheckBox.Size = new Size(172, 24);
            this.bit23CheckBox.TabIndex = 90;
            this.bit23CheckBox.Text = LookupText(3982);
            this.bit23CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit23CheckBox.UseVisualStyleBackColor = true;
            this.bit24CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit24CheckBox.Location = new Point(22, 197);
            this.bit24CheckBox.Name = LookupText(3998);
            this.bit24CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit24CheckBox.Size = new Size(172, 24);
            this.bit24CheckBox.TabIndex = 91;
            this.bit24CheckBox.Text = LookupText(4022);
            this.bit24CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit24CheckBox.UseVisualStyleBackColor = true;
            this.bit25CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit25CheckBox.Location = new Point(22, 175);
            this.bit25CheckBox.Name = LookupText(4038);
            this.bit25CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit25CheckBox.Size = new Size(172, 24);
            this.bit25CheckBox.TabIndex = 92;
            this.bit25CheckBox.Text = LookupText(4062);
            this.bit25CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit25CheckBox.UseVisualStyleBackColor = true;
            this.bit26CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit26CheckBox.Location = new Point(22, 153);
            this.bit26CheckBox.Name = LookupText(4078);
            this.bit26CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit26CheckBox.Size = new Size(172, 24);
            this.bit26CheckBox.TabIndex = 93;
            this.bit26CheckBox.Text = LookupText(4102);
            this.bit26CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit26CheckBox.UseVisualStyleBackColor = true;
            this.bit27CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit27CheckBox.Location = new Point(22, 131);
            this.bit27CheckBox.Name = LookupText(4118);
            this.bit27CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit27CheckBox.Size = new Size(172, 24);
            this.bit27CheckBox.TabIndex = 94;
            this.bit27CheckBox.Text = LookupText(4142);
            this.bit27CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit27CheckBox.UseVisualStyleBackColor = true;
            this.bit28CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit28CheckBox.Location = new Point(22, 96);
            this.bit28CheckBox.Name = LookupText(4158);
            this.bit28CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit28CheckBox.Size = new Size(172, 24);
            this.bit28CheckBox.TabIndex = 95;
            this.bit28CheckBox.Text = LookupText(4182);
            this.bit28CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit28CheckBox.UseVisualStyleBackColor = true;
            this.bit29CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit29CheckBox.Location = new Point(22, 75);
            this.bit29CheckBox.Name = LookupText(4198);
            this.bit29CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit29CheckBox.Size = new Size(172, 24);
            this.bit29CheckBox.TabIndex = 96;
            this.bit29CheckBox.Text = LookupText(4222);
            this.bit29CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit29CheckBox.UseVisualStyleBackColor = true;
            this.bit30CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit30CheckBox.Location = new Point(22, 54);
            this.bit30CheckBox.Name = LookupText(4238);
            this.bit30CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit30CheckBox.Size = new Size(172, 24);
            this.bit30CheckBox.TabIndex = 97;
            this.bit30CheckBox.Text = LookupText(4262);
            this.bit30CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit30CheckBox.UseVisualStyleBackColor = true;
            this.bit31CheckBox.CheckAlign = ContentAlignment.MiddleRight;
            this.bit31CheckBox.Location = new Point(22, 33);
            this.bit31CheckBox.Name = LookupText(4278);
            this.bit31CheckBox.RightToLeft = RightToLeft.Yes;
            this.bit31CheckBox.Size = new Size(172, 24);
            this.bit31CheckBox.TabIndex = 98;
            this.bit31CheckBox.Text = LookupText(4302);
            this.bit31CheckBox.TextAlign = ContentAlignment.MiddleRight;
            this.bit31CheckBox.UseVisualStyleBackColor = true;
            this.bitsPanel.BorderStyle = BorderStyle.Fixed3D;
            this.bitsPanel.Controls.Add(this.bit10CheckBox);
            this.bitsPanel.Controls.Add(this.bit00CheckBox);
            this.bitsPanel.Controls.Add(this.bit01CheckBox);
            this.bitsPanel.Controls.Add(this.bit02CheckBox);
            this.bitsPanel.Controls.Add(this.bit03CheckBox);
            this.bitsPanel.Controls.Add(this.bit04CheckBox);
            this.bitsPanel.Controls.Add(this.bit23CheckBox);
            this.bitsPanel.Controls.Add(this.bit05CheckBox);
            this.bitsPanel.Controls.Add(this.bit22CheckBox);
            this.bitsPanel.Controls.Add(this.bit21CheckBox);
            this.bitsPanel.Controls.Add(this.bit06CheckBox);
            this.bitsPanel.Controls.Add(this.bit20CheckBox);
            this.bitsPanel.Controls.Add(this.bit07CheckBox);
            this.bitsPanel.Controls.Add(this.bit19CheckBox);
            this.bitsPanel.Controls.Add(this.bit08CheckBox);
            this.bitsPanel.Controls.Add(this.bit18CheckBox);
            this.bitsPanel.Controls.Add(this.bit09CheckBox);
            this.bitsPanel.Controls.Add(this.bit17CheckBox);
            this.bitsPanel.Controls.Add(this.bit11CheckBox);
            this.bitsPanel.Controls.Add(this.bit16CheckBox);
            this.bitsPanel.Controls.Add(this.bit12CheckBox);
            this.bitsPanel.Controls.Add(this.bit13CheckBox);
            this.bitsPanel.Controls.Add(this.bit15CheckBox);
            this.bitsPanel.Controls.Add(this.bit14CheckBox);
            this.bitsPanel.Location = new Point(12, 13);
            this.bitsPanel.Name = LookupText(4318);
            this.bitsPanel.Size = new Size(760, 221);
            this.bitsPanel.TabIndex = 99;
            this.selectAllButton.BackColor = Color.FromArgb(240, 240, 240);
            this.selectAllButton.Location = new Point(778, 63);
            this.selectAllButton.Name = LookupText(4334);
            this.selectAllButton.Size = new Size(75, 23);
            this.selectAllButton.TabIndex = 100;
            this.selectAllButton.Text = LookupText(4368);
            this.selectAllButton.UseVisualStyleBackColor = false;
            this.selectAllButton.Click += new EventHandler(this.SelectAllButton_Click);
            this.clearAllButton.BackColor = Color.FromArgb(240, 240, 240);
            this.clearAllButton.Location = new Point(778, 171);
            this.clearAllButton.Name = LookupText(4392);
            this.clearAllButton.Size = new Size(75, 23);
            this.clearAllButton.TabIndex = 101;
            this.clearAllButton.Text = LookupText(4430);
            this.clearAllButton.UseVisualStyleBackColor = false;
            this.clearAllButton.Click += new EventHandler(this.ClearAllButton_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(861, 269);
            this.Controls.Add(this.clearAllButton);
            this.Controls.Add(this.selectAllButton);
            this.Controls.Add(this.bit31CheckBox);
            this.Controls.Add(this.bit30CheckBox);
            this.Controls.Add(this.bit29CheckBox);
            this.Controls.Add(this.bit28CheckBox);
            this.Controls.Add(this.bit27CheckBox);
            this.Controls.Add(this.bit26CheckBox);
            this.Controls.Add(this.bit25CheckBox);
            this.Controls.Add(this.bit24CheckBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.bitsPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = LookupText(4458);
            this.Text = LookupText(4494);
            this.bitsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        internal static void InitializeApplication()
        {
            // Runs before PrepareForm and InitializeComponent in the constructor.
            Bootstrap.Startup.Warmup();
        }

        internal static string LookupText(int id)
        {
            // Maps a numeric id to a string from the resource table, and the result is cast to
            // string.
            return (string)CLjjC7miQEDmG6Viiu.ResourceStrings.PMHanM2DI2(id);
        }
    }
}
