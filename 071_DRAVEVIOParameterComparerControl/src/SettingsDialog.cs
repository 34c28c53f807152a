using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Forms;

namespace DRAVEVIO.ParameterComparer.Controls
{
  /// <summary>
  /// The settings UI dialog.
  /// </summary>
  public class SettingsDialog : ScalableForm, ISettingsExtensionSite, IUIExtensionSite
  {
    #region Private Fields
    /// <summary>
    /// The pages currently hosted by this settings dialog box.
    /// </summary>
    private readonly BindingList<SettingsPage> pages = new BindingList<SettingsPage>();
    /// <summary>
    /// Seeded with an empty handler so the event is never null and can be raised without a check.
    /// </summary>
    private event EventHandler SettingsSavedEvt = delegate { };
    private event EventHandler ShownEvent = delegate { };
    private event Func<bool> ValidateSettingsClosing;

    private IContainer components = null;
    private DRAVEVIO.DriveStartup.Forms.Panel separatorPanel;
    private DRAVEVIO.DriveStartup.Forms.Button cancelButton;
    private DRAVEVIO.DriveStartup.Forms.Button okButton;
    private DRAVEVIO.DriveStartup.Forms.SplitContainer splitSettingsDialogBase;
    private DRAVEVIO.DriveStartup.Forms.DataGridView gridPages;
    #endregion

    #region Events
    /// <summary>
    /// Occurs when the user clicks the OK button on the settings dialog and there were changes made to the settings.
    /// </summary>
    public event EventHandler SettingsModified
    {
      add { this.SettingsSavedEvt += value; }
      remove { this.SettingsSavedEvt -= value; }
    }

    /// <summary>
    /// Occurs after the settings dialog has been shown.
    /// </summary>
    public event EventHandler Shown
    {
      add { this.ShownEvent += value; }
      remove { this.ShownEvent -= value; }
    }

    /// <summary>
    /// Occurs when the dialog is closing with the OK result, to validate the settings.
    /// </summary>
    public event Func<bool> ValidateSettingsEvent
    {
      add { this.ValidateSettingsClosing += value; }
      remove { this.ValidateSettingsClosing -= value; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="SettingsDialog"/> class.
    /// </summary>
    public SettingsDialog()
    {
      this.InitializeComponent();
      // Binding after InitializeComponent makes the grid generate a column for each browsable
      // SettingsPage property. Only Name is shown, because Control is marked Browsable(false).
      this.gridPages.DataSource = this.pages;
    }
    #endregion

    #region Methods
    void okButton_Click(object sender, EventArgs e)
    {
      // This is raised on every OK click, whether or not anything changed. The click fires before
      // OnClosing, so listeners are told settings were saved even when validation then keeps the
      // dialog open.
      OnConfigurationSaved();
    }
    /// <summary>
    /// Adds the extension.
    /// </summary>
    /// <param name="extension">
    /// The extension.
    /// </param>
    public void AddExtension(object extension)
    {
      Extensions.CheckNotNull(
                new { extension });

      extension.CheckType<Control>();
      var c = (Control)extension;
      // Makes the page fill the right-hand panel.
      c.Dock = DockStyle.Fill;
      this.pages.Add(new SettingsPage(c));
    }

    /// <summary>
    /// Removes the extension.
    /// </summary>
    /// <param name="extension">
    /// The extension.
    /// </param>
    public void RemoveExtension(object extension)
    {
      Extensions.CheckNotNull(
                new { extension });

      extension.CheckType<Control>();

      // remove the page by pointer comparison
      var page = this.pages.Single(p => p.Control == extension);
      // Single matches by reference and throws unless exactly one page holds this control. The
      // same control added twice, or a control never added, makes removal throw.
      this.pages.Remove(page);
    }

    /// <summary>
    /// Raises the <see cref="SettingsModified"/> event.
    /// </summary>
    protected virtual void OnConfigurationSaved()
    {
      this.SettingsSavedEvt(this, EventArgs.Empty);
    }
    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Form.Shown"/> event.
    /// </summary>
    /// <param name="e">
    /// An <see cref="T:System.EventArgs"/> that contains the event data.
    /// </param>
    protected override void OnShown(EventArgs e)
    {
      // Selects the first page when nothing is selected. The count check is needed because Rows[0]
      // throws on an empty list.
      if (!this.HasSelectedPARPage && this.pages.Count > 0)
        this.gridPages.Rows[0].Selected = true;
      base.OnShown(e);
      this.ShownEvent(this, EventArgs.Empty);
    }
    private bool HasSelectedPARPage
    {
      get { return this.gridPages.SelectedRows.Count != 0; }
    }
    private int SelectedPageIndex
    {
      // Throws when no row is selected, so callers check HasSelectedPARPage first.
      get { return this.gridPages.SelectedRows[0].Index; }
    }
    private SettingsPage SelectedPAR
    {
      // Row index equals list index because the grid is bound directly to pages.
      get { return pages[this.SelectedPageIndex]; }
    }
    private void OnSelectionChanged(Object sender, EventArgs e)
    {
      // Clearing first keeps only the selected page's control in the right panel. Removed controls
      // stay alive so they can be shown again.
      this.splitSettingsDialogBase.Panel2.Controls.Clear();
      if (this.HasSelectedPARPage)
      {
        this.splitSettingsDialogBase.Panel2.Controls.Add(this.SelectedPAR.Control);
      }
    }
    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Form.Closing"/> event.
    /// </summary>
    /// <param name="e">
    /// A <see cref="T:System.ComponentModel.CancelEventArgs"/> that contains the event data.
    /// </param>
    protected override void OnClosing(CancelEventArgs e)
    {
      // Validation runs only for an OK result. Cancel or the window's close box closes without any
      // check.
      if (this.DialogResult == DialogResult.OK && this.ValidateSettingsClosing != null)
      {
        // Every handler is invoked, and any handler returning false blocks closing.
        var cancel = this.ValidateSettingsClosing.GetInvocationList().Cast<Func<bool>>().Count(v => !v()) > 0;
        if (cancel)
        {
          e.Cancel = cancel;
          MessageBox.Show(Translator.Translate("IDS_LOCALIZED_BURNING_UNSUCCESS_MSG"), Translator.Translate("IDS_LOCALIZED_ERROR_MSG"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
      }
      base.OnClosing(e);
    }
    #endregion

    #region Disposable Support
    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form"/> and its child controls and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.
    /// </param>
    protected override void Dispose(Boolean disposing)
    {
      if (disposing)
      {
        if (this.components != null)
          this.components.Dispose();
      }

      base.Dispose(disposing);
    }
    #endregion

    #region Designer
    private void InitializeComponent()
    {
      this.separatorPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
      this.cancelButton = new DRAVEVIO.DriveStartup.Forms.Button();
      this.okButton = new DRAVEVIO.DriveStartup.Forms.Button();
      this.splitSettingsDialogBase = new DRAVEVIO.DriveStartup.Forms.SplitContainer();
      this.gridPages = new DRAVEVIO.DriveStartup.Forms.DataGridView();
      this.splitSettingsDialogBase.Panel1.SuspendLayout();
      this.splitSettingsDialogBase.SuspendLayout();
      ((ISupportInitialize)this.gridPages).BeginInit();
      this.SuspendLayout();
      // 
      // separatorPanel
      // 
      this.separatorPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.separatorPanel.BackColor = SystemColors.ControlDark;
      this.separatorPanel.Location = new Point(5, 312);
      this.separatorPanel.Name = "separatorPanel";
      this.separatorPanel.Size = new Size(628, 1);
      this.separatorPanel.TabIndex = 11;
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.cancelButton.DialogResult = DialogResult.Cancel;
      this.cancelButton.FlatStyle = FlatStyle.Flat;
      this.cancelButton.Location = new Point(561, 321);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new Size(72, 23);
      this.cancelButton.TabIndex = 10;
      this.cancelButton.Text = "Cancel";
      this.cancelButton.UseVisualStyleBackColor = true;
      // 
      // okButton
      // 
      this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.okButton.DialogResult = DialogResult.OK;
      this.okButton.FlatStyle = FlatStyle.Flat;
      this.okButton.Location = new Point(480, 321);
      this.okButton.Name = "okButton";
      this.okButton.Size = new Size(75, 23);
      this.okButton.TabIndex = 9;
      this.okButton.Text = "OK";
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new EventHandler(this.okButton_Click);
      // 
      // splitSettingsDialogBase
      // 
      this.splitSettingsDialogBase.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.splitSettingsDialogBase.Location = new Point(0, 0);
      this.splitSettingsDialogBase.Name = "splitSettingsDialogBase";
      // 
      // splitSettingsDialogBase.Panel1
      // 
      this.splitSettingsDialogBase.Panel1.Controls.Add(this.gridPages);
      this.splitSettingsDialogBase.Size = new Size(642, 304);
      this.splitSettingsDialogBase.SplitterDistance = 212;
      this.splitSettingsDialogBase.TabIndex = 12;
      // 
      // gridPages
      // 
      this.gridPages.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      this.gridPages.BackgroundColor = SystemColors.Window;
      this.gridPages.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.gridPages.ColumnHeadersVisible = false;
      this.gridPages.Dock = DockStyle.Fill;
      this.gridPages.Location = new Point(0, 0);
      this.gridPages.MultiSelect = false;
      this.gridPages.Name = "gridPages";
      this.gridPages.ReadOnly = true;
      this.gridPages.RowHeadersVisible = false;
      this.gridPages.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.gridPages.Size = new Size(212, 304);
      this.gridPages.TabIndex = 0;
      this.gridPages.SelectionChanged += new EventHandler(this.OnSelectionChanged);
      // 
      // SettingsDialog
      // 
      this.ClientSize = new Size(642, 351);
      this.Controls.Add(this.splitSettingsDialogBase);
      this.Controls.Add(this.okButton);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.separatorPanel);
      this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
      this.Name = "SettingsDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Settings";
      this.splitSettingsDialogBase.Panel1.ResumeLayout(false);
      this.splitSettingsDialogBase.ResumeLayout(false);
      ((ISupportInitialize)this.gridPages).EndInit();
      this.ResumeLayout(false);
    }
    #endregion

    #region
    private class SettingsPage
    {
      public SettingsPage(Control control)
      {
        this.Control = control;
        // The name is copied once, so renaming the control later does not change the listed text.
        this.Name = control.Name;
      }

      [System.ComponentModel.Browsable(false)]
      public Control Control { get; private set; }

      public string Name { get; private set; }           
        
    }   
    string IUIExtensionSite.Name
    {
      // This returns the form's own Name.
      get { return Name; }
    }
    
    #endregion
  }
}
