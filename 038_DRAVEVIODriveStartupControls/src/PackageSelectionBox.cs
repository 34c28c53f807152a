/*
 * Shows software packages in a multi-select list beside a description pane and a channel
 * information box, and reports selection changes and "load from disk" clicks through two events.
 * The constructor builds the layout, translates the texts and fills the icon list. DrawPackageTree
 * later replaces the list contents and hides the loading panel that covers the list. The list's
 * selection event and the control's Load event both go through OnSelectedPackageChange, which
 * updates SelectedPackages and the description box before raising SelectedPackageChanged.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.WizardEngine.Api.Packaging;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Provides a listbox for selection of software packages and channels.
    /// </summary> 
    public class PackageSelectionBox : UserControl, Api.Common.IComponentTextInitialization
    {
        /// <summary>
        /// Triggered when user clicks the "Load package from disk" control. 
        /// </summary>
        public virtual event EventHandler LoadPackageButtonClicked = delegate { };

        /// <summary>
        /// Triggered when a user selects a package in the list. 
        /// </summary>
        public virtual event EventHandler SelectedPackageChanged = delegate { };

        /// <summary>
        /// Null until the first selection change, and set back to null (not to an empty sequence)
        /// whenever nothing is selected.
        /// </summary>
        private IEnumerable<IPackage> selectedPackages;

        /// <summary>
        /// public constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PackageSelectionBox()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the translated texts replace the designer
            // placeholder texts.
            InitializeComponentText();

            // Added in this order, the drive image sits at index 0 and the package image at index
            // 1.
            smallIconImageList.Images.Add(Properties.Resources.Drive);
            smallIconImageList.Images.Add(Properties.Resources.Package);
        }

        public virtual void InitializeComponentText()
        {
            // Returns early so a call after disposal does not touch the disposed child controls.
            if (IsDisposed) return;
            // The format key is translated as well; the two translated link texts are its
            // arguments.
            linkLabel.Text = string.Format(Translator.Translate("$$Emulator_DeselectLinkLabel$$"), Translator.Translate("$$Emulator_LoadSoftwareLinkLabel$$"), Translator.Translate("$$UPDC_UpdateDriveFromSDCard$$"));
            loading.Text = Translator.Translate("$$Emulator_LoadingSoftware$$");
        }

        /// <summary>
        /// Sets the channel infos to include in the software information box. 
        /// </summary>
        public virtual IEnumerable<IChannelInfo> Channels { set { softwareInformationBox.Channels = value; } }

        /// <summary>
        /// Gets the selected packages.
        /// </summary>
        public virtual IEnumerable<IPackage> SelectedPackages
        {
            get { return selectedPackages; }
            private set { selectedPackages = value; }
        }

        /// <summary>
        /// Draws the packages to the list control. 
        /// </summary>
        /// <param name="packages">The packages to draw.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DrawPackageTree(IEnumerable<IPackage> packages)
        {
            list.Items.Clear();

            // Only DriveStartupPackage items are kept, and GroupBy keeps the order in which each
            // drive type first appears, so drive types A, B, A give entries A, A, B. A null
            // sequence throws here, after the list has already been cleared.
            var groups = packages.OfType<DriveStartupPackage>().GroupBy(p => p.DriveType);

            foreach (var group in groups)
                foreach (var p in group)
                {
                    var entry = new PackageEntry(p);
                    list.Items.Add(entry);
                }

            // The loading panel was added to the same split pane before the list and lies on top
            // of it, so hiding it reveals the filled list.
            loadingcontainer.Visible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSelectedValueChanged(object sender, System.EventArgs e)
        {
            OnSelectedPackageChange(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Handle_LinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The sender is passed on, but the link arguments are replaced by EventArgs.Empty.
            LoadPackageButtonClicked(sender, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandlePackageSelected(object sender, TreeViewEventArgs e)
        {
            OnSelectedPackageChange(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleSelectionChanged(object sender, EventArgs e)
        {
            OnSelectedPackageChange(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectedPackageChange(object sender, EventArgs e)
        {
            // SelectedItems follows list order, so with MultiSimple selection the first entry is
            // the topmost selected row, not the row clicked last.
            PackageEntry[] entries = list.SelectedItems.OfType<PackageEntry>().ToArray();

            if (entries != null && entries.Length > 0)
            {
                var packages = entries.Select(p => p.Package).ToArray();
                // The description box shows only that first package, while SelectedPackages holds
                // all of the selected packages.
                descriptionbox.Package = packages.First();
                SelectedPackages = packages;
            }
            else
            {
                SelectedPackages = null;
                descriptionbox.Clear();
            }

            // Raised in both branches, so subscribers also learn of an emptied selection and
            // should check SelectedPackages for null.
            SelectedPackageChanged.Raise(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // components owns the image list, so disposing it also releases the icon images.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private class PackageEntry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public PackageEntry(DriveStartupPackage package)
            {
                Package = package;
                // The list's DisplayMember is "Text", so each row shows the package version.
                Text = package.Version;
            }

            public virtual string Text { get; private set; }

            internal virtual DriveStartupPackage Package { get; private set; }
        }

        /// <summary>
        /// Besides building the layout, this wires the list's SelectedValueChanged and the
        /// control's Load to the selection handlers, so the selection state is synced once when the
        /// control loads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            components = new global::System.ComponentModel.Container();
            smallIconImageList = new global::System.Windows.Forms.ImageList(components);
            splitter = new global::DRAVEVIO.DriveStartup.Forms.SplitContainer();
            loadingcontainer = new global::DRAVEVIO.DriveStartup.Forms.Panel();
            linkLabel = new global::DRAVEVIO.DriveStartup.Forms.LinkLabel();
            loading = new global::DRAVEVIO.DriveStartup.Forms.Label();
            list = new global::DRAVEVIO.DriveStartup.Forms.ListBox();
            softwareInformationBox = new global::DRAVEVIO.DriveStartup.Controls.SoftwareInformationBox();
            descriptionbox = new global::DRAVEVIO.DriveStartup.Controls.PackageDescriptionBox();
            ((global::System.ComponentModel.ISupportInitialize)(splitter)).BeginInit();
            splitter.Panel1.SuspendLayout();
            splitter.Panel2.SuspendLayout();
            splitter.SuspendLayout();
            loadingcontainer.SuspendLayout();
            SuspendLayout();
            // 
            // smallIconImageList
            // 
            smallIconImageList.ColorDepth = global::System.Windows.Forms.ColorDepth.Depth8Bit;
            smallIconImageList.ImageSize = new global::System.Drawing.Size(16, 16);
            smallIconImageList.TransparentColor = global::System.Drawing.Color.Transparent;
            // 
            // splitter
            // 
            splitter.Dock = global::System.Windows.Forms.DockStyle.Fill;
            splitter.Location = new global::System.Drawing.Point(0, 0);
            splitter.Name = "splitter";
            // 
            // splitter.Panel1
            // 
            splitter.Panel1.Controls.Add(loadingcontainer);
            splitter.Panel1.Controls.Add(list);
            // 
            // splitter.Panel2
            // 
            splitter.Panel2.Controls.Add(softwareInformationBox);
            splitter.Panel2.Controls.Add(descriptionbox);
            splitter.Size = new global::System.Drawing.Size(524, 247);
            splitter.SplitterDistance = 200;
            splitter.TabIndex = 26;
            // 
            // loadingcontainer
            // 
            loadingcontainer.BackColor = global::System.Drawing.SystemColors.Window;
            loadingcontainer.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            loadingcontainer.Controls.Add(linkLabel);
            loadingcontainer.Controls.Add(loading);
            loadingcontainer.Dock = global::System.Windows.Forms.DockStyle.Fill;
            loadingcontainer.Location = new global::System.Drawing.Point(0, 0);
            loadingcontainer.Name = "smallIconDrivePanel";
            loadingcontainer.Size = new global::System.Drawing.Size(200, 247);
            loadingcontainer.TabIndex = 24;
            // 
            // linkLabel
            // 
            linkLabel.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
            linkLabel.Location = new global::System.Drawing.Point(33, 121);
            linkLabel.Name = "loadSoftwareLinkLabel";
            linkLabel.Size = new global::System.Drawing.Size(133, 13);
            linkLabel.TabIndex = 1;
            linkLabel.TabStop = true;
            linkLabel.Text = "$$Drive_DeselectLinkLabel$$";
            linkLabel.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
            linkLabel.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(Handle_LinkLabelLinkClicked);
            // 
            // loading
            // 
            loading.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
            loading.DisabledColor = null;
            loading.Location = new global::System.Drawing.Point(3, 72);
            loading.Name = "downloadingPackageListLabel";
            loading.Size = new global::System.Drawing.Size(196, 49);
            loading.TabIndex = 0;
            loading.Text = "loadingLabel";
            loading.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // list
            // 
            list.DisplayMember = "Text";
            list.Dock = global::System.Windows.Forms.DockStyle.Fill;
            list.Location = new global::System.Drawing.Point(0, 0);
            list.Name = "packageList";
            list.SelectionMode = global::System.Windows.Forms.SelectionMode.MultiSimple;
            list.Size = new global::System.Drawing.Size(200, 247);
            list.TabIndex = 23;
            list.SelectedValueChanged += new global::System.EventHandler(HandleSelectedValueChanged);
            // 
            // softwareInformationBox
            // 
            softwareInformationBox.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
            softwareInformationBox.Location = new global::System.Drawing.Point(3, 126);
            softwareInformationBox.Name = "softwareinformation";
            softwareInformationBox.Size = new global::System.Drawing.Size(314, 120);
            softwareInformationBox.TabIndex = 24;
            // 
            // descriptionbox
            // 
            descriptionbox.Anchor = (global::System.Windows.Forms.AnchorStyles)(global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right);
            descriptionbox.Location = new global::System.Drawing.Point(2, 3);
            descriptionbox.Name = "descriptionbox";
            descriptionbox.Package = null;
            descriptionbox.Size = new global::System.Drawing.Size(315, 119);
            descriptionbox.TabIndex = 25;
            // 
            // PackageSelectionBox
            // 
            Controls.Add(splitter);
            Name = "PackageSelectionBox";
            Size = new global::System.Drawing.Size(524, 247);
            Load += new global::System.EventHandler(HandleSelectionChanged);
            splitter.Panel1.ResumeLayout(false);
            splitter.Panel2.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(splitter)).EndInit();
            splitter.ResumeLayout(false);
            loadingcontainer.ResumeLayout(false);
            ResumeLayout(false);
        }

        private IContainer components;
        private PackageDescriptionBox descriptionbox;
        private DRAVEVIO.DriveStartup.Forms.ListBox list;
        private SoftwareInformationBox softwareInformationBox;
        private System.Windows.Forms.ImageList smallIconImageList;
        private DRAVEVIO.DriveStartup.Forms.SplitContainer splitter;
        /// <summary>
        /// Docked over the list in the left split pane, it shows the loading text and the load link
        /// until DrawPackageTree hides it.
        /// </summary>
        private DRAVEVIO.DriveStartup.Forms.Panel loadingcontainer;
        private DRAVEVIO.DriveStartup.Forms.Label loading;
        private DRAVEVIO.DriveStartup.Forms.LinkLabel linkLabel;
    }
}
