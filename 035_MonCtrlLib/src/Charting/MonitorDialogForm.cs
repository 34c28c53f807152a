/*
 * Builds a fixed, topmost, screen-centred dialog for a MonitorControl that shows one bold message
 * label and one button. The captions set from numbered resource strings are then replaced by
 * translated text in the constructor. Clicking the button marks the owning control busy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MonCtrlLib;

namespace Charting
{
    partial class MonitorDialogForm : Form
    {
        object parent, components, okButton, msgLabel;
        
        internal MonitorDialogForm(MonitorControl parent) {
            this.parent = parent;
            
            PrepareForm(this);
            
            // Initialize the components
            InitializeComponent();
            
            // Make it a fixed dialog box
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            
            // This must run after InitializeComponent, because the label and button fields are
            // only created there; before that, these casts would fail on null.
            this.Text = (string)MonitorControl.Translate("Monitor Control");
            ((Button)okButton).Text = (string)MonitorControl.Translate(GetResourceString(2536));
            ((Label)msgLabel).Text = (string)MonitorControl.Translate(GetResourceString(2558));
            this.TopMost = true;
            
            // Center on the screen
            CenterToScreen();
        }

        /// <summary>
        /// This only sets the owning control's busy flag and does not close the dialog.
        /// </summary>
        void OkButtonOnClick(object sender, EventArgs e) {
            ((MonitorControl)this.parent).IsBusy = true;
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    ((IDisposable)components).Dispose();
                }
            }
            base.Dispose(disposing);
        }

        void InitializeComponent() {
            msgLabel = new Label();
            okButton = new Button();
            Label label = (Label)msgLabel;
            Button button = (Button)okButton;
            this.SuspendLayout();
            // 
            // msgLabel
            // 
            label.BorderStyle = BorderStyle.Fixed3D;
            label.Font = new Font(GetResourceString(2606), 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            label.Location = new Point(14, 13);
            label.Name = GetResourceString(2650);
            label.Size = new Size(416, 30);
            label.TabIndex = 9;
            label.Text = GetResourceString(2672);
            label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // okButton
            // 
            button.Location = new Point(162, 55);
            button.Name = GetResourceString(2736);
            button.Size = new Size(121, 23);
            button.TabIndex = 10;
            button.Text = GetResourceString(2762);
            button.UseVisualStyleBackColor = true;
            button.Click += new EventHandler(OkButtonOnClick);
            // 
            // MonitorDialogForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(445, 86);
            this.ControlBox = false;
            this.Controls.Add(button);
            this.Controls.Add(label);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = GetResourceString(2776);
            this.Text = GetResourceString(2812);
            this.ResumeLayout(false);
        }

        static string GetResourceString(int id) {
            return (string)ResourceStrings.ResourceStrings.GetString(id);
        }
    }
}
