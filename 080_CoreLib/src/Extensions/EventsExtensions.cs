using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Core.Lib.Extensions;

/// <summary>
/// Each overload checks for null before calling, so callers can raise events without first testing
/// for subscribers.
/// </summary>
public static class EventsExtensions
{
  /// <summary>
  /// Extension method to easily invoke event handlers
  ///
  /// https://stackoverflow.com/questions/1219075/eventhandlertargs-that-has-aggregated-inheritance
  /// </summary>
  /// <param name="handler">Event handler being invoked</param>
  /// <param name="sender">Current sender</param>
  /// <param name="e">Event argument</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void Raise(this EventHandler handler, object sender, EventArgs e)
  {
    // Copying the delegate to a local means the null check and the call use the same reference, so
    // a subscriber removed in between cannot cause a null call.
    var modelChanged = handler;

    if (modelChanged is not null)
    {
      // Handlers run in subscription order on the caller's thread; an exception from one stops the
      // rest and reaches the caller.
      modelChanged(sender, e);
    }
  }

  /// <summary>
  /// Extension method to easily invoke event handlers
  /// </summary>
  /// <typeparam name="T">Event argument type</typeparam>
  /// <param name="handler">Event handler being invoked</param>
  /// <param name="sender">Current sender</param>
  /// <param name="args">Event arguments</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void Raise<T>(this EventHandler<T> handler, object sender, T args)
      where T : EventArgs
  {
    // A null handler means no subscribers; raising then does nothing and does not throw.
    if (handler != null)
    {
      handler(sender, args);
    }
  }

  /// <summary>
  /// Extension method to easily invoke event handlers
  /// </summary>
  /// <typeparam name="TEventArgs">Collection changed event argument</typeparam>
  /// <param name="handler">Event handler being invoked</param>
  /// <param name="sender">Current sender</param>
  /// <param name="e">Event arguments</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void Raise<TEventArgs>(this NotifyCollectionChangedEventHandler handler, object sender, TEventArgs e)
    where TEventArgs : NotifyCollectionChangedEventArgs
  {
    // The local copy keeps the check and the call on one delegate even if the event field is
    // reassigned meanwhile.
    NotifyCollectionChangedEventHandler handler2 = handler;
    if (handler2 != null)
    {
      handler2(sender, e);
    }
  }

  /// <summary>
  /// Extension method to easily invoke event handlers
  /// </summary>
  /// <typeparam name="TEventArgs">Data received handler</typeparam>
  /// <param name="handler">Event handler being invoked</param>
  /// <param name="sender">Current sender</param>
  /// <param name="e">Event arguments</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void Raise<TEventArgs>(this DataReceivedEventHandler handler, object sender, TEventArgs e)
    where TEventArgs : DataReceivedEventArgs
  {
    // Same pattern: with no subscribers, nothing is raised.
    DataReceivedEventHandler handler2 = handler;
    if (handler2 != null)
    {
      handler2(sender, e);
    }
  }

  /// <summary>
  /// Extension method to easily invoke event handlers 
  /// </summary>
  /// <typeparam name="TEventArgs">Property changed event argument</typeparam>
  /// <param name="handler">Event handler being invoked</param>
  /// <param name="sender">Current sender</param>
  /// <param name="e">Event arguments</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void Raise<TEventArgs>(this PropertyChangedEventHandler handler, object sender, TEventArgs e)
      where TEventArgs : PropertyChangedEventArgs
  {
    // With no subscribers, nothing is raised and no exception is thrown.
    PropertyChangedEventHandler handler2 = handler;
    if (handler2 != null)
    {
      handler2(sender, e);
    }
  }
}
