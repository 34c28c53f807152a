/*
 * Adapts a WinForms Control: SetEnabled sets its Enabled property, and each click raises the base
 * class notification with the control as sender and the shared empty event data.
 */
using Bindings;
using System;
using System.Windows.Forms;

namespace DriveStartup.Controls
{
  internal class EnabledControlBinding : SiteAwareComponent
  {
    private readonly object control;

    public EnabledControlBinding(Control control)
      : base(control)
    {
      this.control = control;
      // The click handler is attached in the constructor, so notifications start as soon as the
      // binding exists.
      EnabledControlBinding.AddClickHandler(control, new EventHandler(this.OnControlClick));
    }

    public override void SetEnabled(bool value) => EnabledControlBinding.SetControlEnabled(this.control, value);

    private void OnControlClick(object sender, EventArgs e) => EnabledControlBinding.RaiseSiteChanged(this);

    internal static void AddClickHandler(object c, object e) => ((Control) c).Click += (EventHandler) e;

    internal static void SetControlEnabled(object c, bool e) => ((Control) c).Enabled = e;

    internal static void RaiseSiteChanged(object c) => ((EnabledControlBinding) c).OnSiteChanged();
  }
}
