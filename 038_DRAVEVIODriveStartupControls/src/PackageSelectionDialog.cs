/*
 * Shows a modal dialog where the user picks packages in a PackageSelectionBox tree. The caller
 * sets Channels and Packages, shows the dialog, then reads DialogResult, SelectedPackages and
 * OpenPackageManager. Browse closes with OK and Cancel closes with Cancel. The tree's load-package
 * button also closes with Cancel, but it first sets OpenPackageManager to true. Each application
 * language change re-translates the dialog's own texts and those of every sub-control that
 * supports text initialization.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils.Extensions;

namespace DRAVEVIO.DriveStartup.Controls
{
    public class PackageSelectionDialog : ScalableForm, IComponentTextInitialization
    {
        /// <summary>
        /// Reset to false each time the dialog is shown and set to true only by the tree's
        /// load-package request; callers need it because that request also ends with
        /// DialogResult.Cancel, just like the Cancel button.
        /// </summary>
        public bool OpenPackageManager;
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
        private IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Panel _panelButtons;
        private DRAVEVIO.DriveStartup.Forms.Panel _panelSeparator;
        private DRAVEVIO.DriveStartup.Forms.Button _ButtonCancel;
        private DRAVEVIO.DriveStartup.Forms.Button _ButtonLoad;
        private PackageSelectionBox selectableTreeView;

        /**********************************************************************************************//**
        * @fn  public PackageSelectionDialog(ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
        *
        * @brief	Initializes a new instance of the PackageSelectionDialog class
        *
        * @param   applicationLanguageChangedEvent The application language changed event  
        **************************************************************************************************/
        public PackageSelectionDialog(ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent because selectableTreeView only
            // exists once that method has created it.
            selectableTreeView.SelectedPackageChanged += PackageSelectionBox_SelectedPackageChanged;
            selectableTreeView.LoadPackageButtonClicked += _buttonNewPackage_Click;
            _applicationLanguageChangedEvent = applicationLanguageChangedEvent;
            // ThreadOption.UIThread makes the handler run on the UI thread so it can touch
            // controls; the final true keeps a strong reference to this subscriber in the Prism
            // event.
            _applicationLanguageChangedEvent.Subscribe(OnApplicationLanguageChanged, ThreadOption.UIThread, true);
        }

        /**********************************************************************************************//**
        * @fn  public virtual void InitializeComponentText()
        *
        * @brief	Initializes the translated component texts
        **************************************************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void InitializeComponentText()
        {
            // Because the subscription holds a strong reference, a language change can still reach
            // a dialog that has been disposed; returning early avoids setting text on disposed
            // controls.
            if (IsDisposed)
                return;
            // These are the same English texts that InitializeComponent assigns, now passed
            // through Translate for the current language.
            Text = "Package selection".Translate();
            _ButtonCancel.Text = "Cancel".Translate();
            _ButtonLoad.Text = "Browse".Translate();
        }

        /// <summary>
        /// Write-only property: the channels go straight to the tree control and the dialog keeps
        /// no copy.
        /// </summary>
        public virtual IEnumerable<IChannelInfo> Channels { set => selectableTreeView.Channels = value; }

        public virtual IEnumerable<DRAVEVIO.WizardEngine.Api.Packaging.IPackage> Packages
        {
            // Each assignment has the tree draw the given packages again.
            set => selectableTreeView.DrawPackageTree(value);
        }

        /// <summary>
        /// Read from the tree when asked; it can be null, which is the case that disables Browse.
        /// </summary>
        public virtual IEnumerable<DRAVEVIO.WizardEngine.Api.Packaging.IPackage> SelectedPackages => selectableTreeView.SelectedPackages;

        /**********************************************************************************************//**
        * @fn  protected override void OnShown(EventArgs e)
        *
        * @brief	Called upon shown
        *
        * @param   e the EventArgs.  
        **************************************************************************************************/
        protected override void OnShown(EventArgs e)
        {
            // Cleared before the base call so a reused dialog instance does not carry over a
            // load-package request from an earlier showing.
            OpenPackageManager = false;
            base.OnShown(e);
        }

        /**********************************************************************************************//**
         * @fn  private void PackageSelectionBox_SelectedPackageChanged(object sender, EventArgs e)
         *
         * @brief	Event handler for package selection box selected package changed
         *
         * @param   sender The sender.
         * @param   e The EventArgs.
         **************************************************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PackageSelectionBox_SelectedPackageChanged(object sender, EventArgs e)
        {
            // Browse is enabled whenever the tree returns any non-null selection, so an empty but
            // non-null sequence still enables it.
            _ButtonLoad.Enabled = selectableTreeView.SelectedPackages != null;
        }

        /**********************************************************************************************//**
         * @fn  private void OnApplicationLanguageChanged(ApplicationLanguageChangedEventArgument argument)
         *
         * @brief	Executes the application language changed action
         *
         * @param   argument The ApplicationLanguageChangedEventArgument to process.
         **************************************************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnApplicationLanguageChanged(ApplicationLanguageChangedEventArgument argument)
        {
            // The dialog's own texts are updated first, then every sub-control that
            // GetAllSubControls returns as IComponentTextInitialization updates its own texts.
            InitializeComponentText();
            foreach(IComponentTextInitialization element in this.GetAllSubControls<IComponentTextInitialization>())
            {
                element.InitializeComponentText();
            }
        }

        /**********************************************************************************************//**
        * @fn  private void _buttonNewPackage_Click(object sender, EventArgs e)
        *
        * @brief	Event handler for button new package controls click
        *
        * @param   sender The sender.
        * @param   e the EventArgs.
        **************************************************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _buttonNewPackage_Click(object sender, EventArgs e)
        {
            // Set before closing so the caller, which sees Cancel, can tell this request apart
            // from a plain cancel.
            OpenPackageManager = true;
            // Cancel is chosen so that callers who check only for OK do not try to load a
            // selection on this path.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /**********************************************************************************************//**
        * @fn  protected override void Dispose(bool disposing)
        *
        * @brief	Disposes resources
        *
        * @param   disposing true if resources should be disposed.
        **************************************************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates components, so the null check is what stops this
            // call from failing; the child controls are disposed by base.Dispose through the
            // Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /**********************************************************************************************//**
        * @fn  private void InitializeComponent()
        *
        * @brief	Creates and lays out the child controls
        **************************************************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            _panelButtons = new DRAVEVIO.DriveStartup.Forms.Panel();
            _panelSeparator = new DRAVEVIO.DriveStartup.Forms.Panel();
            _ButtonCancel = new DRAVEVIO.DriveStartup.Forms.Button();
            _ButtonLoad = new DRAVEVIO.DriveStartup.Forms.Button();
            selectableTreeView = new PackageSelectionBox();
            _panelButtons.SuspendLayout();
            SuspendLayout();

            _panelButtons.Controls.Add(_panelSeparator);
            _panelButtons.Controls.Add(_ButtonCancel);
            _panelButtons.Controls.Add(_ButtonLoad);
            _panelButtons.Dock = DockStyle.Bottom;
            _panelButtons.Location = new Point(0, 253);
            _panelButtons.Name = "_panelButtons";
            _panelButtons.Size = new Size(518, 44);
            _panelButtons.TabIndex = 11;

            _panelSeparator.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _panelSeparator.BackColor = SystemColors.ControlDark;
            _panelSeparator.Location = new Point(11, 7);
            _panelSeparator.Name = "_panelSeparator";
            _panelSeparator.RightToLeft = RightToLeft.Yes;
            _panelSeparator.Size = new Size(495, 1);
            _panelSeparator.TabIndex = 11;

            _ButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _ButtonCancel.DialogResult = DialogResult.Cancel;
            _ButtonCancel.FlatStyle = FlatStyle.Flat;
            _ButtonCancel.Location = new Point(431, 14);
            _ButtonCancel.Name = "_ButtonCancel";
            _ButtonCancel.Size = new Size(75, 23);
            _ButtonCancel.TabIndex = 10;
            _ButtonCancel.Text = "Cancel";
            _ButtonCancel.UseVisualStyleBackColor = true;

            _ButtonLoad.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _ButtonLoad.DialogResult = DialogResult.OK;
            _ButtonLoad.FlatStyle = FlatStyle.Flat;
            _ButtonLoad.Location = new Point(350, 14);
            _ButtonLoad.Name = "_ButtonLoad";
            _ButtonLoad.Size = new Size(75, 23);
            _ButtonLoad.TabIndex = 9;
            _ButtonLoad.Text = "Browse";
            _ButtonLoad.UseVisualStyleBackColor = true;

            selectableTreeView.Location = new Point(0, 1);
            selectableTreeView.Name = "selectableTreeView";
            selectableTreeView.Size = new Size(518, 252);
            selectableTreeView.TabIndex = 12;

            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.None;
            CancelButton = _ButtonCancel;
            ClientSize = new Size(518, 297);
            Controls.Add(selectableTreeView);
            Controls.Add(_panelButtons);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "PackageSelectionDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Package selection";
            _panelButtons.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
