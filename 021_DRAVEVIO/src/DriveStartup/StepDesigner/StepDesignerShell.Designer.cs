using DRAVEVIO.DriveStartup.StepDesigner.Commands;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls;

namespace DRAVEVIO.DriveStartup.StepDesigner
{ 
    partial class StepDesignerShell
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepDesignerShell));
            this.menu = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.miNew = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.miSave = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.miParameters = new System.Windows.Forms.ToolStripMenuItem();
            this.miConfiguration = new System.Windows.Forms.ToolStripMenuItem();
            this.miBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miOpenRecent = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.miExit = new System.Windows.Forms.ToolStripMenuItem();
            this.editMenu = new DRAVEVIO.DriveStartup.StepDesigner.Controls.Menu.EditMenu();
            this.viewsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miSafetyModule = new System.Windows.Forms.ToolStripMenuItem();
            this.configpkgLanguagesMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.manageConfigpkgLanguagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportConfigpkgTranlsationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportCurrentLCAppToXmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.miProtect = new System.Windows.Forms.ToolStripMenuItem();
            this.miChangeLog = new System.Windows.Forms.ToolStripMenuItem();
            this.miTransferLog = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.debugMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.miControlsCounter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripArea = new System.Windows.Forms.Panel();
            this.startPageParent = new System.Windows.Forms.Panel();
            this.mdiTabControl = new DRAVEVIO.DriveStartup.Forms.TabControl();
            this.designSurfaceTab = new DesignSurfaceTabPage();
            this.xmlTabPage = new System.Windows.Forms.TabPage();
            this.xmlFileEditor = new DRAVEVIO.DriveStartup.StepDesigner.Controls.XmlFileEditor();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.btnNewDocument = new System.Windows.Forms.ToolStripButton();
            this.btnOpen = new System.Windows.Forms.ToolStripButton();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel3 = new DRAVEVIO.DriveStartup.Forms.ToolStripLabel();
            this.parameterSourceCombobox = new DRAVEVIO.DriveStartup.StepDesigner.Controls.Controls.ParameterSourceCombobox();
            this.btnCompare = new System.Windows.Forms.ToolStripButton();
            this.btnRun = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.btnProtect = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.toolStripConfigpkgLanguageLabel = new DRAVEVIO.DriveStartup.Forms.ToolStripLabel();
            this.configpkgLanguageCombobox = new DRAVEVIO.DriveStartup.Controls.ConfigpkgLanguageCombobox();
            this.pictureBox1 = new DRAVEVIO.DriveStartup.Forms.PictureBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.commandExtender = new DRAVEVIO.DriveStartup.Commands.CommandExtender();
            this.statusStrip1 = new DRAVEVIO.DriveStartup.Forms.StatusStrip();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.menu.SuspendLayout();
            this.toolStripArea.SuspendLayout();
            this.startPageParent.SuspendLayout();
            this.mdiTabControl.SuspendLayout();
            this.xmlTabPage.SuspendLayout();
            this.toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // menu
            // 
            this.menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.editMenu,
            this.viewsToolStripMenuItem,
            this.configpkgLanguagesMenu,
            this.toolsMenu,
            this.helpMenu,
            this.debugMenu});
            this.menu.Location = new System.Drawing.Point(0, 0);
            this.menu.Name = "menu";
            this.menu.Size = new System.Drawing.Size(1013, 24);
            this.menu.TabIndex = 2;
            this.menu.Text = "menu";
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNew,
            this.miOpen,
            this.miSave,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator3,
            this.miParameters,
            this.miConfiguration,
            this.miBackup,
            this.toolStripSeparator1,
            this.miOpenRecent,
            this.toolStripSeparator5,
            this.miExit});
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Size = new System.Drawing.Size(37, 20);
            this.fileMenu.Text = "&File";
            this.fileMenu.DropDownOpening += new System.EventHandler(this.recentlyOpenedFilesToolStripMenu_DropDownOpening);
            // 
            // miNew
            // 
            this.miNew.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.DocumentHS;
            this.miNew.Name = "miNew";
            this.miNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.miNew.Size = new System.Drawing.Size(248, 22);
            this.miNew.Text = "&New";
            // 
            // miOpen
            // 
            this.miOpen.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.openHS;
            this.miOpen.Name = "miOpen";
            this.miOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.miOpen.Size = new System.Drawing.Size(248, 22);
            this.miOpen.Text = "&Open...";
            // 
            // miSave
            // 
            this.miSave.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.saveHS;
            this.miSave.Name = "miSave";
            this.miSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.miSave.Size = new System.Drawing.Size(248, 22);
            this.miSave.Text = "&Save";
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.S)));
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(248, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(245, 6);
            // 
            // miParameters
            // 
            this.miParameters.Name = "miParameters";
            this.miParameters.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.S)));
            this.miParameters.Size = new System.Drawing.Size(248, 22);
            this.miParameters.Text = "Save &Parameters...";
            // 
            // miConfiguration
            // 
            this.miConfiguration.Name = "miConfiguration";
            this.miConfiguration.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.S)));
            this.miConfiguration.Size = new System.Drawing.Size(248, 22);
            this.miConfiguration.Text = "Save &Configuration...";
            // 
            // miBackup
            // 
            this.miBackup.Name = "miBackup";
            this.miBackup.Size = new System.Drawing.Size(248, 22);
            this.miBackup.Text = "Save &Backup...";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(245, 6);
            // 
            // miOpenRecent
            // 
            this.miOpenRecent.Name = "miOpenRecent";
            this.miOpenRecent.Size = new System.Drawing.Size(248, 22);
            this.miOpenRecent.Text = "&Recent Files";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(245, 6);
            // 
            // miExit
            // 
            this.miExit.Name = "miExit";
            this.miExit.ShortcutKeyDisplayString = "Alt+F4";
            this.miExit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
            this.miExit.Size = new System.Drawing.Size(248, 22);
            this.miExit.Text = "E&xit";
            this.miExit.Click += new System.EventHandler(this.stopStepDesignerToolStripButton_Click);
            // 
            // editMenu
            // 
            this.editMenu.MenuCommandService = null;
            this.editMenu.Name = "editMenu";
            this.editMenu.Size = new System.Drawing.Size(39, 20);
            this.editMenu.Text = "&Edit";
            // 
            // viewsToolStripMenuItem
            // 
            this.viewsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSafetyModule});
            this.viewsToolStripMenuItem.Name = "viewsToolStripMenuItem";
            this.viewsToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.viewsToolStripMenuItem.Text = "&View";
            // 
            // miSafetyModule
            // 
            this.miSafetyModule.Name = "miSafetyModule";
            this.miSafetyModule.Size = new System.Drawing.Size(171, 22);
            this.miSafetyModule.Text = "Safety Module";
            // 
            // configpkgLanguagesMenu
            // 
            this.configpkgLanguagesMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.manageConfigpkgLanguagesToolStripMenuItem,
            this.exportConfigpkgTranlsationsToolStripMenuItem,
            this.exportCurrentLCAppToXmlToolStripMenuItem});
            this.configpkgLanguagesMenu.Name = "configpkgLanguagesMenu";
            this.configpkgLanguagesMenu.Size = new System.Drawing.Size(118, 20);
            this.configpkgLanguagesMenu.Text = "Configpkg Language";
            // 
            // manageConfigpkgLanguagesToolStripMenuItem
            // 
            this.manageConfigpkgLanguagesToolStripMenuItem.Name = "manageConfigpkgLanguagesToolStripMenuItem";
            this.manageConfigpkgLanguagesToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.manageConfigpkgLanguagesToolStripMenuItem.Text = "Manage Configpkg Languages...";
            this.manageConfigpkgLanguagesToolStripMenuItem.Click += new System.EventHandler(this.manageConfigpkgLanguagesToolStripMenuItem_Click);
            // 
            // exportConfigpkgTranlsationsToolStripMenuItem
            // 
            this.exportConfigpkgTranlsationsToolStripMenuItem.Name = "exportConfigpkgTranlsationsToolStripMenuItem";
            this.exportConfigpkgTranlsationsToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.exportConfigpkgTranlsationsToolStripMenuItem.Text = "Export Configpkg Translations...";
            this.exportConfigpkgTranlsationsToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem5_Click);
            // 
            // exportCurrentLCAppToXmlToolStripMenuItem
            // 
            this.exportCurrentLCAppToXmlToolStripMenuItem.Enabled = false;
            this.exportCurrentLCAppToXmlToolStripMenuItem.Name = "exportCurrentLCAppToXmlToolStripMenuItem";
            this.exportCurrentLCAppToXmlToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            this.exportCurrentLCAppToXmlToolStripMenuItem.Text = "Export Current LC App to XML...";
            // 
            // toolsMenu
            // 
            this.toolsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miProtect,
            this.miChangeLog,
            this.miTransferLog});
            this.toolsMenu.Name = "toolsMenu";
            this.toolsMenu.Size = new System.Drawing.Size(48, 20);
            this.toolsMenu.Text = "&Tools";
            // 
            // miProtect
            // 
            this.miProtect.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.ProtectFormHH;
            this.miProtect.ImageTransparentColor = System.Drawing.Color.Black;
            this.miProtect.Name = "miProtect";
            this.miProtect.Size = new System.Drawing.Size(150, 22);
            this.miProtect.Text = "Protect";
            // 
            // miChangeLog
            // 
            this.miChangeLog.Name = "miChangeLog";
            this.miChangeLog.Size = new System.Drawing.Size(150, 22);
            this.miChangeLog.Text = "Change Log";
            // 
            // miTransferLog
            // 
            this.miTransferLog.Name = "miTransferLog";
            this.miTransferLog.Size = new System.Drawing.Size(150, 22);
            this.miTransferLog.Text = "Transfer Log";
            // 
            // helpMenu
            // 
            this.helpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miHelp});
            this.helpMenu.Name = "helpMenu";
            this.helpMenu.Size = new System.Drawing.Size(44, 20);
            this.helpMenu.Text = "&Help";
            // 
            // miHelp
            // 
            this.miHelp.Name = "miHelp";
            this.miHelp.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.miHelp.Size = new System.Drawing.Size(159, 22);
            this.miHelp.Text = "&Help";
            // 
            // debugMenu
            // 
            this.debugMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miControlsCounter});
            this.debugMenu.Name = "debugMenu";
            this.debugMenu.Size = new System.Drawing.Size(54, 20);
            this.debugMenu.Text = "Debug";
            this.debugMenu.Visible = false;
            // 
            // miControlsCounter
            // 
            this.miControlsCounter.Name = "miControlsCounter";
            this.miControlsCounter.Size = new System.Drawing.Size(152, 22);
            this.miControlsCounter.Text = "Controls Counter";
            this.miControlsCounter.Click += new System.EventHandler(this.startStepDesignerToolStripButton_Click);
            // 
            // toolStripArea
            // 
            this.toolStripArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStripArea.Controls.Add(this.startPageParent);
            this.toolStripArea.Location = new System.Drawing.Point(0, 52);
            this.toolStripArea.Name = "toolStripArea";
            this.toolStripArea.Size = new System.Drawing.Size(1013, 465);
            this.toolStripArea.TabIndex = 3;
            // 
            // startPageParent
            // 
            this.startPageParent.AutoScroll = true;
            this.startPageParent.AutoSize = true;
            this.startPageParent.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.startPageParent.BackColor = System.Drawing.SystemColors.Control;
            this.startPageParent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.startPageParent.Controls.Add(this.mdiTabControl);
            this.startPageParent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.startPageParent.Location = new System.Drawing.Point(0, 0);
            this.startPageParent.Name = "startPageParent";
            this.startPageParent.Size = new System.Drawing.Size(1013, 465);
            this.startPageParent.TabIndex = 0;
            // 
            // mdiTabControl
            // 
            this.mdiTabControl.Controls.Add(this.designSurfaceTab);
            this.mdiTabControl.Controls.Add(this.xmlTabPage);
            this.mdiTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mdiTabControl.Location = new System.Drawing.Point(0, 0);
            this.mdiTabControl.Multiline = true;
            this.mdiTabControl.Name = "mdiTabControl";
            this.mdiTabControl.SelectedIndex = 0;
            this.mdiTabControl.Size = new System.Drawing.Size(1011, 463);
            this.mdiTabControl.TabIndex = 1;
            this.mdiTabControl.Tooltip = null;
            this.mdiTabControl.SelectedIndexChanged += new System.EventHandler(this.mdiTabControl_SelectedIndexChanged);
            // 
            // designSurfaceTab
            // 
            this.designSurfaceTab.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.designSurfaceTab.Location = new System.Drawing.Point(4, 22);
            this.designSurfaceTab.Name = "designSurfaceTab";
            this.designSurfaceTab.Padding = new System.Windows.Forms.Padding(3);
            this.designSurfaceTab.Size = new System.Drawing.Size(1003, 437);
            this.designSurfaceTab.TabIndex = 0;
            this.designSurfaceTab.Text = "Designer";
            this.designSurfaceTab.UseVisualStyleBackColor = true;
            // 
            // xmlTabPage
            // 
            this.xmlTabPage.Controls.Add(this.xmlFileEditor);
            this.xmlTabPage.Location = new System.Drawing.Point(4, 22);
            this.xmlTabPage.Name = "xmlTabPage";
            this.xmlTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.xmlTabPage.Size = new System.Drawing.Size(1003, 437);
            this.xmlTabPage.TabIndex = 1;
            this.xmlTabPage.Text = "XML";
            this.xmlTabPage.UseVisualStyleBackColor = true;
            // 
            // xmlFileEditor
            // 
            this.xmlFileEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xmlFileEditor.Location = new System.Drawing.Point(3, 3);
            this.xmlFileEditor.Name = "xmlFileEditor";
            this.xmlFileEditor.Size = new System.Drawing.Size(997, 431);
            this.xmlFileEditor.StepsPersister = null;
            this.xmlFileEditor.Subject = null;
            this.xmlFileEditor.TabIndex = 2;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewDocument,
            this.btnOpen,
            this.btnSave,
            this.toolStripSeparator2,
            this.toolStripLabel3,
            this.parameterSourceCombobox,
            this.btnCompare,
            this.btnRun,
            this.btnProtect,
            this.toolStripConfigpkgLanguageLabel,
            this.configpkgLanguageCombobox});
            this.toolStrip.Location = new System.Drawing.Point(0, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(1013, 25);
            this.toolStrip.TabIndex = 4;
            this.toolStrip.Text = "toolStrip";
            // 
            // btnNewDocument
            // 
            this.btnNewDocument.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnNewDocument.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.DocumentHS;
            this.btnNewDocument.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNewDocument.Name = "btnNewDocument";
            this.btnNewDocument.Size = new System.Drawing.Size(23, 22);
            this.btnNewDocument.Text = "New";
            // 
            // btnOpen
            // 
            this.btnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnOpen.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.openHS;
            this.btnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(23, 22);
            this.btnOpen.Text = "Open";
            this.btnOpen.ToolTipText = "Open";
            // 
            // btnSave
            // 
            this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSave.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.saveHS;
            this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(23, 22);
            this.btnSave.Text = "Save";
            this.btnSave.ToolTipText = "Save";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Enabled = false;
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(69, 22);
            this.toolStripLabel3.Text = "Parameters:";
            // 
            // parameterSourceCombobox
            // 
            this.parameterSourceCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.parameterSourceCombobox.DropDownWidth = 200;
            this.parameterSourceCombobox.Name = "parameterSourceCombobox";
            this.parameterSourceCombobox.Size = new System.Drawing.Size(121, 25);
            this.parameterSourceCombobox.SelectedIndexChanged += new System.EventHandler(this.parameterSourceCombobox_SelectedIndexChanged);
            // 
            // btnCompare
            // 
            this.btnCompare.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnCompare.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.Compare;
            this.btnCompare.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCompare.Name = "btnCompare";
            this.btnCompare.Size = new System.Drawing.Size(23, 22);
            this.btnCompare.Text = "Compare";
            // 
            // btnRun
            // 
            this.btnRun.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRun.Image = ((System.Drawing.Image)(resources.GetObject("btnRun.Image")));
            this.btnRun.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(23, 22);
            this.btnRun.Text = "Run";
            // 
            // btnProtect
            // 
            this.btnProtect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnProtect.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.ProtectFormHH;
            this.btnProtect.ImageTransparentColor = System.Drawing.Color.Black;
            this.btnProtect.Name = "btnProtect";
            this.btnProtect.Size = new System.Drawing.Size(23, 22);
            this.btnProtect.Text = "Protect";
            // 
            // toolStripConfigpkgLanguageLabel
            // 
            this.toolStripConfigpkgLanguageLabel.Enabled = false;
            this.toolStripConfigpkgLanguageLabel.Name = "toolStripConfigpkgLanguageLabel";
            this.toolStripConfigpkgLanguageLabel.Size = new System.Drawing.Size(106, 22);
            this.toolStripConfigpkgLanguageLabel.Text = "Configpkg Language";
            // 
            // configpkgLanguageCombobox
            // 
            this.configpkgLanguageCombobox.Name = "configpkgLanguageCombobox";
            this.configpkgLanguageCombobox.Size = new System.Drawing.Size(120, 25);
            this.configpkgLanguageCombobox.SelectedIndexChanged += new System.EventHandler(this.configpkgLanguageCombobox_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = global::DRAVEVIO.DriveStartup.StepDesigner.Properties.Resources.DRAVEVIOLogo;
            this.pictureBox1.Location = new System.Drawing.Point(913, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "XML files (*.xml)|*.xml";
            this.openFileDialog.Multiselect = true;
            // 
            // commandExtender
            // 
            this.commandExtender.CommandRepository = null;
            this.commandExtender.CommandSource = typeof(DRAVEVIO.DriveStartup.StepDesigner.Commands.StepDesignerCommands);
            // Items for which the designer has no command (safety module, save parameters/configuration/backup,
            // change log, transfer log, export LC app) stay unbound.
            this.commandExtender.SetCommandId(this.btnCompare, StepDesignerCommands.CompareStepDefinitionCommand);
            this.commandExtender.SetCommandId(this.miSave, StepDesignerCommands.SaveStepDefinition);
            this.commandExtender.SetCommandId(this.btnSave, StepDesignerCommands.SaveStepDefinition);
            this.commandExtender.SetCommandId(this.btnOpen, StepDesignerCommands.OpenStepDefinition);
            this.commandExtender.SetCommandId(this.miOpen, StepDesignerCommands.OpenStepDefinition);
            this.commandExtender.SetCommandId(this.btnNewDocument, StepDesignerCommands.NewStepDefinition);
            this.commandExtender.SetCommandId(this.miNew, StepDesignerCommands.NewStepDefinition);
            this.commandExtender.SetCommandId(this.btnRun, StepDesignerCommands.TestStepDefinitionCommand);
            this.commandExtender.SetCommandId(this.saveAsToolStripMenuItem, StepDesignerCommands.SaveStepDefinitionAs);
            this.commandExtender.SetCommandId(this.btnProtect, StepDesignerCommands.EncryptFile);
            this.commandExtender.SetCommandId(this.miProtect, StepDesignerCommands.EncryptFile);
            this.commandExtender.SetCommandId(this.miHelp, StepDesignerCommands.OpenManual);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new System.Drawing.Point(0, 523);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1013, 22);
            this.statusStrip1.TabIndex = 6;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // StepDesignerShell
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1013, 545);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.toolStripArea);
            this.Controls.Add(this.menu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "StepDesignerShell";
            this.Text = "Step Designer";
            this.menu.ResumeLayout(false);
            this.menu.PerformLayout();
            this.toolStripArea.ResumeLayout(false);
            this.toolStripArea.PerformLayout();
            this.startPageParent.ResumeLayout(false);
            this.mdiTabControl.ResumeLayout(false);
            this.xmlTabPage.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
