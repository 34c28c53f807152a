/*
 * A modal Windows Forms dialog that shows a package description box and a channel software
 * information box stacked in the inherited table layout, together with an error or warning message
 * and OK/Cancel choices. The constructor builds the layout and subscribes to language changes.
 * Callers then set Packages and Channels, choose a message through one of the Set…Message methods,
 * and call ShowDialog. Packages must be set before the dialog is shown. A language change re-runs
 * text initialization on both boxes and on every nested control that supports it.
 */
namespace DRAVEVIO.DriveStartup.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using DRAVEVIO.DriveStartup.Commands;
  using DRAVEVIO.DriveStartup.Controls.Api.Common;
  using DRAVEVIO.DriveStartup.Controls.Packaging;
  using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
  using DRAVEVIO.DriveStartup.Packaging;
  using DRAVEVIO.DriveStartup.Services.Api;
  using DRAVEVIO.DriveStartup.Utils;
  using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
  using Microsoft.Practices.Prism.PubSubEvents;

  public class IncompatibleSwVersionsDialog : DialogBase, IIncompatibleSwVersionsDialog
  {
    private SoftwareInformationBox softwareInfoPanel;

    private readonly ApplicationLanguageChangedEvent applicationLanguageChangedEvent;

    private System.ComponentModel.IContainer components;

    private PackagesDescriptionBox packsDescBox;

    public IncompatibleSwVersionsDialog(ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
    {
      this.InitializeComponent();
      // The package box goes into row 1 and the software box into row 2 of the inherited
      // tableLayoutPanel. The Packages and Channels setters write straight into these boxes, so
      // both must exist before either property is assigned.
      this.InitializePackagesDescriptionBox();
      this.InitializeSoftwareInformationBox();
      this.applicationLanguageChangedEvent = applicationLanguageChangedEvent;
      // ThreadOption.UIThread makes the handler run on the UI thread, so it can update control
      // text. Passing true keeps a strong reference to the handler.
      this.applicationLanguageChangedEvent.Subscribe(HandleApplicationLanguageChangedEvent, ThreadOption.UIThread, true);
    }

    private void HandleApplicationLanguageChangedEvent(ApplicationLanguageChangedEventArgument a)
    {
      if (this.softwareInfoPanel != null)
        this.softwareInfoPanel.InitializeComponentText();
      if (this.packsDescBox != null)
        this.packsDescBox.InitializeComponentText();
      // This covers every descendant control that implements IComponentTextInitialization, not
      // only the two boxes created in code.
      foreach (IComponentTextInitialization child in this.GetAllSubControls<IComponentTextInitialization>())
      {
        child.InitializeComponentText();
      }
    }

    private void InitializePackagesDescriptionBox()
    {
      this.packsDescBox = (new DRAVEVIO.DriveStartup.Controls.Packaging.PackagesDescriptionBox());
      this.packsDescBox.Dock = DockStyle.Top;
      this.tableLayoutPanel.Controls.Add(this.packsDescBox, 0, 1);
    }

    private void InitializeSoftwareInformationBox()
    {
      this.softwareInfoPanel = new SoftwareInformationBox();
      this.softwareInfoPanel.Dock = DockStyle.Top;
      this.tableLayoutPanel.Controls.Add(softwareInfoPanel, 0, 2);
    }

    public IEnumerable<IChannelInfo> Channels
    {
      set { this.softwareInfoPanel.Channels = value; }
    }

    public void SetErrorMessageWithOkCancelOptions(string errorMessage, string ok, string cancel)
    {
      // Any earlier options are replaced rather than added to. The caller's ok label maps to
      // DialogResult.OK and the cancel label to DialogResult.Cancel.
      this.Options = new DialogOption[] { new DialogOption(ok, DialogResult.OK), new DialogOption(cancel, DialogResult.Cancel) };
      this.ShowError(errorMessage);
    }

    public void SetWarningMessageWithOkCancelOptions(string warningMessage, string ok, string cancel)
    {
      this.Options = new DialogOption[] { new DialogOption(ok, DialogResult.OK), new DialogOption(cancel, DialogResult.Cancel) };
      this.ShowWarning(warningMessage);
    }

    public DriveStartupPackage[] Packages
    {
      // Assigning null leaves Package null, which makes OnShown throw.
      set { this.packsDescBox.Package = value; }
    }

    protected override void OnShown(EventArgs e)
    {
      // The check runs before base.OnShown, so a dialog shown without packages throws before the
      // Shown handlers run.
      if (this.packsDescBox.Package == null)
        throw new InvalidOperationException("Set the Packages property for displaying.");

      base.OnShown(e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ((System.ComponentModel.ISupportInitialize)(this.pbxProgress)).BeginInit();
      this.SuspendLayout();
      this.pbxProgress.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      AutoValidate = AutoValidate.EnablePreventFocusChange;
      HelpEnabled = true;
      this.Name = "IncompatibleSwVersionsDialog";
      ((System.ComponentModel.ISupportInitialize)(this.pbxProgress)).EndInit();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// The explicit interface member forwards to Form.ShowDialog, so interface callers get the
    /// modal result of the chosen option.
    /// </summary>
    DialogResult IIncompatibleSwVersionsDialog.ShowDialog()
    {
      return this.ShowDialog();
    }
  }
}
