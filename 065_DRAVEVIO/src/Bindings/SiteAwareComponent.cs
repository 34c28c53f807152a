/*
 * Wraps a component so that callers can enable it and be told when its site changes. Handlers are
 * kept in one delegate field, which is changed without locks through compare-and-swap loops.
 * OnSiteChanged raises the event with the wrapped component as sender and the shared empty event
 * data.
 */
using Core.Lib.Extensions;
using DriveStartup.Events;
using System;
using System.ComponentModel;
using System.Threading;

namespace Bindings
{
  internal abstract class SiteAwareComponent
  {
    private readonly object component;
    private EventHandler<SiteChangedEventArgs> siteChanged;

    public abstract void SetEnabled(bool value);

    protected SiteAwareComponent(Component component)
    {
      this.component = component;
    }

    public void AddSiteChangedHandler(EventHandler<SiteChangedEventArgs> value)
    {
      // Reads the current delegate, combines the new handler into it, and swaps the result in only
      // if the field still holds the value that was read. If another thread changed the field in
      // between, the loop retries with that thread's value, so no concurrent add is lost.
      EventHandler<SiteChangedEventArgs> current = this.siteChanged;
      EventHandler<SiteChangedEventArgs> expected;
      do
      {
        expected = current;
        EventHandler<SiteChangedEventArgs> updated = (EventHandler<SiteChangedEventArgs>) Delegate.Combine(expected, value);
        current = Interlocked.CompareExchange<EventHandler<SiteChangedEventArgs>>(ref this.siteChanged, updated, expected);
      }
      while (current != expected);
    }

    public void RemoveSiteChangedHandler(EventHandler<SiteChangedEventArgs> value)
    {
      EventHandler<SiteChangedEventArgs> current = this.siteChanged;
      EventHandler<SiteChangedEventArgs> expected;
      do
      {
        // This works like the add loop, so a removal that runs at the same time as an add keeps
        // both changes.
        expected = current;
        EventHandler<SiteChangedEventArgs> updated = (EventHandler<SiteChangedEventArgs>) Delegate.Remove(expected, value);
        current = Interlocked.CompareExchange<EventHandler<SiteChangedEventArgs>>(ref this.siteChanged, updated, expected);
      }
      while (current != expected);
    }

    /// <summary>
    /// The component must have a site, because a null Site makes the Name read throw.
    /// </summary>
    public string GetSiteName() => (string) SiteAwareComponent.GetSiteName(SiteAwareComponent.GetSite(this.component));

    protected virtual void OnSiteChanged() => EventsExtensions.Raise<SiteChangedEventArgs>(this.siteChanged, this.component, (SiteChangedEventArgs) SiteChangedEventArgs.Empty);

    /// <summary>
    /// Passes the caller's sender and event data through unchanged, unlike the overload without
    /// parameters.
    /// </summary>
    protected virtual void OnSiteChanged(object sender, SiteChangedEventArgs e) => EventsExtensions.Raise<SiteChangedEventArgs>(this.siteChanged, sender, e);

    internal static object GetSite(object c) => ((Component) c).Site;

    internal static object GetSiteName(object c) => ((ISite) c).Name;
  }
}
