/*
 * A WinForms user control that builds a parameter address from two inputs: a board type picked in
 * one combo box and location text typed into a second. Setting Channels fills the board type list
 * and selects its first entry. A change in either box raises AddressChanged. Address and
 * IsValidAddress both read the joined text, and Address returns the unified form whenever that
 * text parses. The prefix label is translated in the constructor and again whenever
 * InitializeComponentText is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class ParameterAddressSelector : UserControl, Api.Common.IComponentTextInitialization
    {
        private System.ComponentModel.IContainer components;
        private Forms.ComboBox comboBoxBoardTypeSelector;
        private Forms.ComboBox comboBoxBoardLocationSelector;
        private System.Windows.Forms.Label lblPrefix;

        public ParameterAddressSelector()
        {
            InitializeComponent();
            InitializeComponentText();
        }

        public virtual void InitializeComponentText()
        {
            // Returning early keeps a later text refresh from touching the label after the control
            // is disposed.
            if (IsDisposed)
            {
                return;
            }

            lblPrefix.Text = Translator.Translate(ParameterCommandConstants.RefDescPrefix);
        }

        /// <summary>
        /// The event starts with an empty handler, so raising it needs no subscriber.
        /// </summary>
        public virtual event EventHandler AddressChanged = delegate { };

        public virtual string Address
        {
            // If the text does not parse, the raw concatenation is returned, so callers should
            // check IsValidAddress first.
            get { return ParameterAddress.TryParse(Parameter, out var parameterAddress) ? parameterAddress.UnifiedForm : Parameter; }
        }

        public virtual IEnumerable<IChannelInfo> Channels
        {
            set
            {
                comboBoxBoardTypeSelector.Items.Clear();
                // Clearing the location text raises TextChanged, which fires AddressChanged before
                // the list is refilled.
                comboBoxBoardLocationSelector.Text = string.Empty;

                foreach (var c in value)
                {
                    comboBoxBoardTypeSelector.Items.Add(c.BoardType);
                }

                if (comboBoxBoardTypeSelector.Items.Count > 0)
                {
                    // Selecting the first entry raises SelectedIndexChanged and another
                    // AddressChanged; an empty channel list leaves nothing selected.
                    comboBoxBoardTypeSelector.SelectedIndex = 0;
                }
            }
        }

        public virtual bool IsValidAddress => ParameterAddress.IsValid(Parameter);

        public virtual IRecentlyUsedService<IParameter> RecentlyUsedService { get; set; }

        /// <summary>
        /// The two parts are joined with no separator; with no board type selected, only the
        /// location text remains.
        /// </summary>
        private string Parameter => comboBoxBoardTypeSelector.SelectedItem?.ToString() + comboBoxBoardLocationSelector.Text;

        internal virtual void NotifyParameterUsed()
        {
            // Runs only when the current text is a valid address and a service has been assigned.
            if (IsValidAddress && RecentlyUsedService != null)
            {
                SaveRecentlyUsed();
            }
        }

        protected virtual void OnAddressChanged(EventArgs e)
        {
            AddressChanged?.Invoke(this, e);
        }

        private void comboBoxBoardLocationSelector_TextChanged(object sender, EventArgs e)
        {
            OnAddressChanged(EventArgs.Empty);
        }

        private void comboBoxBoardTypeSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveRecentlyUsed();
            OnAddressChanged(EventArgs.Empty);
        }

        private void SaveRecentlyUsed()
        {
            // An index above -1 means a board type is currently selected.
            if (RecentlyUsedService != null && comboBoxBoardTypeSelector.SelectedIndex > -1)
            {
                comboBoxBoardLocationSelector.Items.Clear();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on explicit disposal, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            comboBoxBoardLocationSelector = new Forms.ComboBox();
            comboBoxBoardTypeSelector = new Forms.ComboBox();
            lblPrefix = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // comboBoxBoardLocationSelector
            // 
            comboBoxBoardLocationSelector.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            comboBoxBoardLocationSelector.FormattingEnabled = true;
            comboBoxBoardLocationSelector.Location = new System.Drawing.Point(141, 7);
            comboBoxBoardLocationSelector.MaxDropDownItems = 10;
            comboBoxBoardLocationSelector.Name = "comboBoxBoardLocationSelector";
            comboBoxBoardLocationSelector.Size = new System.Drawing.Size(114, 21);
            comboBoxBoardLocationSelector.Sorted = true;
            comboBoxBoardLocationSelector.TabIndex = 23;
            comboBoxBoardLocationSelector.TextChanged += comboBoxBoardLocationSelector_TextChanged;
            // 
            // comboBoxBoardTypeSelector
            // 
            comboBoxBoardTypeSelector.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            comboBoxBoardTypeSelector.FormattingEnabled = true;
            comboBoxBoardTypeSelector.Location = new System.Drawing.Point(65, 7);
            comboBoxBoardTypeSelector.Name = "comboBoxBoardTypeSelector";
            comboBoxBoardTypeSelector.Size = new System.Drawing.Size(76, 21);
            comboBoxBoardTypeSelector.TabIndex = 22;
            comboBoxBoardTypeSelector.SelectedIndexChanged += comboBoxBoardTypeSelector_SelectedIndexChanged;
            // 
            // lblPrefix
            // 
            lblPrefix.AutoSize = true;
            lblPrefix.Location = new System.Drawing.Point(8, 9);
            lblPrefix.Name = "lblPrefix";
            lblPrefix.Size = new System.Drawing.Size(48, 13);
            lblPrefix.TabIndex = 21;
            lblPrefix.Text = "{text-to-translate}";
            // 
            // ParameterAddressSelector
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(comboBoxBoardLocationSelector);
            Controls.Add(comboBoxBoardTypeSelector);
            Controls.Add(lblPrefix);
            Name = "ParameterAddressSelector";
            Size = new System.Drawing.Size(264, 36);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
