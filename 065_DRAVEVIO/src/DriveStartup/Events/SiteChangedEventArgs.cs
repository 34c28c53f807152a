/*
 * Event data that carries one site object. Empty is a single shared instance, created with a null
 * site, so calling SetSite on it changes the data of every later raise that uses Empty.
 */
using System;

namespace DriveStartup.Events
{
  internal class SiteChangedEventArgs : EventArgs
  {
    public static object Empty;
    private object site;

    public object GetSite() => this.site;

    public void SetSite(object value) => this.site = value;

    static SiteChangedEventArgs()
    {
      SiteChangedEventArgs args = new SiteChangedEventArgs();
      SiteChangedEventArgs.SetSite(args, null);
      SiteChangedEventArgs.Empty = args;
    }

    internal static void SetSite(object c, object e) => ((SiteChangedEventArgs) c).SetSite(e);
  }
}
