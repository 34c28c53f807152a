/*
 * A modal message box built on ScalableForm. The static ShowDialog creates a dialog, sets its
 * icon, message and caption, and adds one button per tuple. It then centres the buttons in the
 * bottom panel and the form over the parent before showing it modally and returning its
 * DialogResult. AddButton widens each new button to fit its text, so RepositionButtons has to run
 * after every button is in place.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using Button = DRAVEVIO.DriveStartup.Forms.Button;
using Label = DRAVEVIO.DriveStartup.Forms.Label;
using Panel = DRAVEVIO.DriveStartup.Forms.Panel;
using PictureBox = DRAVEVIO.DriveStartup.Forms.PictureBox;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Simulates a message box and allows to add icons or buttons
    /// </summary>
    public class ConfirmationDialog : ScalableForm
    {
        private IContainer components;
        private Panel panelButtons;
        private Panel icon;
        private PictureBox iconBox;
        private Panel ButtonOkCancel;
        private Label message;
        private Panel Body;

        /// <summary>
        /// Initializes an new instance of <see cref="ConfirmationDialog"/> class
        /// </summary>
        public ConfirmationDialog()
        {
            InitializeComponent();

            // The exclamation icon is only a default; the static ShowDialog replaces it with the
            // icon it is given.
            iconBox.Image = Bitmap.FromHicon(SystemIcons.Exclamation.Handle);
            message.Text = message.Text;
            Text = Text;
        }

        /// <summary>
        /// Shows a <see cref="ConfirmationDialog"/>
        /// </summary>
        public static DialogResult ShowDialog(Control parent, string message, string caption, Icon icon, params Tuple<string, DialogResult, bool>[] buttons)
        {
            var dlg = new ConfirmationDialog();
            // The icon's handle is converted to a bitmap, so a null icon fails here.
            dlg.iconBox.Image = Bitmap.FromHicon(icon.Handle);
            dlg.message.Text = message;
            dlg.Text = caption;

            foreach (var button in buttons)
            {
                // Item1 is the caption, Item2 the result the button carries, and Item3 whether it
                // starts enabled.
                dlg.AddButton(button.Item1, button.Item2, button.Item3);
            }

            // This must follow all AddButton calls, because the centring uses the final widths of
            // all buttons.
            dlg.RepositionButtons();
            dlg.CenterToParent();
            return dlg.ShowDialog(parent);
        }

        private void AddButton(string text, DialogResult resultValue, bool isEnabled)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = resultValue;
            button.Enabled = isEnabled;
            // The font is assigned before measuring, so the width is computed for the dialog's
            // font.
            button.Font = Font;
            CalculateWidth(button);
            panelButtons.Controls.Add(button);
        }

        private void CalculateWidth(Button button)
        {
            if (button == null)
            {
                return;
            }

            using (var graphics = CreateGraphics())
            {
                // The width is the measured text plus horizontal margin and padding plus 3 pixels;
                // a button only grows, never shrinks below its default width.
                var width = (int)graphics.MeasureString(button.Text, button.Font).Width + button.Margin.Left + button.Margin.Right + button.Padding.Left + button.Padding.Right +3; 
                if (width > button.Width)
                {
                    button.Width = width;
                }
            }
        }

        private void RepositionButtons()
        {
            // space between buttons
            const int spaceBetweenButtons = 10;
            int panelWidth = panelButtons.Width;
            // the width taken by all buttons
            int btnTotalWidth = 0;

            var buttons = panelButtons.Controls.OfType<Button>().ToList();
            for (int i = 0; i < buttons.Count; ++i)
            {
                // add the width of the button to the total width
                btnTotalWidth += buttons[i].Width;
            }

            // calculate the starting point so that the buttons are centered
            var start = (panelWidth - btnTotalWidth - (buttons.Count - 1) * spaceBetweenButtons) / 2;
            // Example: with a 516-wide panel and two 75-wide buttons, start = (516 - 150 - 10) / 2
            // = 178, so the buttons sit at 178 and 263.
            for (int i = 0; i < buttons.Count; ++i)
            {
                var button = buttons[i];
                if (i != 0)
                    start += spaceBetweenButtons;

                button.Left = start;
                start += button.Width;
            }
        }

        /// <summary>
        /// See pattern <see href="https://msdn.microsoft.com/en-us/library/ebca9ah3.aspx">here</see> 
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Fill panel is added before the left and bottom panels, so those two take their
        /// docked space first and it fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            panelButtons = new Panel();
            ButtonOkCancel = new Panel();
            icon = new Panel();
            iconBox = new PictureBox();
            Body = new Panel();
            message = new Label();
            icon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)iconBox).BeginInit();
            ButtonOkCancel.SuspendLayout();
            SuspendLayout();
            // 
            // panelButtons
            // 
            panelButtons.Dock = DockStyle.Bottom;
            panelButtons.Location = new Point(0, 71);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new Size(516, 42);
            panelButtons.TabIndex = 1;
            // 
            // ButtonOkCancel
            // 
            ButtonOkCancel.Controls.Add(Body);
            ButtonOkCancel.Controls.Add(message);
            ButtonOkCancel.Dock = DockStyle.Fill;
            ButtonOkCancel.Location = new Point(84, 0);
            ButtonOkCancel.Name = "ButtonOkCancel";
            ButtonOkCancel.Size = new Size(432, 71);
            ButtonOkCancel.TabIndex = 3;
            // 
            // icon
            // 
            icon.Controls.Add(iconBox);
            icon.Dock = DockStyle.Left;
            icon.Location = new Point(0, 0);
            icon.Name = "icon";
            icon.Size = new Size(84, 71);
            icon.TabIndex = 2;
            // 
            // iconBox
            // 
            iconBox.ImageLocation = "";
            iconBox.Location = new Point(37, 22);
            iconBox.Name = "iconBox";
            iconBox.Size = new Size(47, 43);
            iconBox.TabIndex = 0;
            iconBox.TabStop = false;
            // 
            // Body
            // 
            Body.Dock = DockStyle.Right;
            Body.Location = new Point(348, 0);
            Body.Name = "Body";
            Body.Size = new Size(84, 71);
            Body.TabIndex = 1;
            // 
            // message
            // 
            message.Dock = DockStyle.Fill;
            message.Location = new Point(0, 0);
            message.Name = "message";
            message.Size = new Size(432, 71);
            message.TabIndex = 0;
            message.TextAlign = ContentAlignment.MiddleCenter;
            message.Font = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular, GraphicsUnit.Point);
            // 
            // ConfirmationDialog
            // 
            ClientSize = new Size(516, 113);
            Controls.Add(ButtonOkCancel);
            Controls.Add(icon);
            Controls.Add(panelButtons);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ConfirmationDialog";
            icon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)iconBox).EndInit();
            ButtonOkCancel.ResumeLayout(false);
            ResumeLayout(false);

        }
    }
}
