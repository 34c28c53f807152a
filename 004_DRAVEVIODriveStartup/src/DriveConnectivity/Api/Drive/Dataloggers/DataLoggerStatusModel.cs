/*
 * Holds a data logger's status as nine observable values and raises PropertyChanged whenever a
 * setter actually changes one. The values are initialized, filled, running, triggered, the trigger
 * source, offline and three timestamps. State comes in through the constructor taking a
 * Core.Lib.BaseClass.DataloggerStatus, which maps the device status and marks the model online, or
 * through CopyFrom on another model, which Clone also uses. Equality, hashing and the == and !=
 * operators compare the same nine values and ignore subscribers. ToString turns the state into
 * translated text: one message when offline, otherwise a joined list of flag messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;

public class DataLoggerStatusModel : INotifyPropertyChanged, IDisposable, IEquatable<DataLoggerStatusModel>, ICloneable
{
  /// <summary>
  /// Shared instance built once by the static constructor and handed out by Empty(). It is a single
  /// object, so any property set on it is seen by every later caller of Empty().
  /// </summary>
  private static readonly DataLoggerStatusModel emptyInstance;

  /// <summary>
  /// Starts as an empty delegate, so OnPropertyChanged has a handler to call even with no
  /// subscribers; only Dispose sets it to null.
  /// </summary>
  private PropertyChangedEventHandler propertyChanged = delegate { };

  private uint triggeredBy;

  /// <summary>
  /// Backing field for Offline. The default constructor sets it to true, while CopyFrom from a
  /// device status sets it to false.
  /// </summary>
  private bool offline;

  private bool filled;

  private bool initialized;

  private bool running;

  private DateTime startTime;

  private DateTime stopTime;

  private bool triggered;

  private DateTime triggeringTime;

  public virtual event PropertyChangedEventHandler PropertyChanged
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    add
    {
      PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
      while (true)
      {
        PropertyChangedEventHandler propertyChangedEventHandler2 = propertyChangedEventHandler;
        // Lock-free add: combine the handler with a snapshot of the list and publish the result
        // only if the field still holds that snapshot.
        PropertyChangedEventHandler propertyChangedEventHandler3 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
        propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, propertyChangedEventHandler3, propertyChangedEventHandler2);
        // If another thread changed the field meanwhile, CompareExchange returned the newer list,
        // and the loop retries with it.
        if ((object)propertyChangedEventHandler == propertyChangedEventHandler2)
        {
          break;
        }
      }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    remove
    {
      PropertyChangedEventHandler propertyChangedEventHandler = propertyChanged;
      PropertyChangedEventHandler propertyChangedEventHandler2;
      do
      {
        propertyChangedEventHandler2 = propertyChangedEventHandler;
        // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler that was
        // never added leaves the list unchanged.
        PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
        propertyChangedEventHandler = Interlocked.CompareExchange(ref propertyChanged, value2, propertyChangedEventHandler2);
      }
      while ((object)propertyChangedEventHandler != propertyChangedEventHandler2);
    }
  }

  public virtual uint TriggeredBy
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return triggeredBy;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      // Raises PropertyChanged only on an actual change, so assigning the current value is silent;
      // the other setters follow the same pattern.
      if (triggeredBy != value)
      {
        triggeredBy = value;
        OnPropertyChanged("TriggeredBy");
      }
    }
  }

  public virtual bool Offline
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return offline;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (offline != value)
      {
        offline = value;
        OnPropertyChanged("Offline");
      }
    }
  }

  public virtual bool Filled
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return filled;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (filled != value)
      {
        filled = value;
        OnPropertyChanged("Filled");
      }
    }
  }

  public virtual bool Initialized
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return initialized;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (initialized != value)
      {
        initialized = value;
        OnPropertyChanged("Initialized");
      }
    }
  }

  public virtual bool Running
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return running;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (running != value)
      {
        running = value;
        OnPropertyChanged("Running");
      }
    }
  }

  public virtual DateTime StartTime
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return startTime;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      // DateTime equality compares ticks only, so two values that differ only in Kind count as
      // equal and raise no event.
      if (!DateTime.Equals(startTime, value))
      {
        startTime = value;
        OnPropertyChanged("StartTime");
      }
    }
  }

  public virtual DateTime StopTime
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return stopTime;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (!DateTime.Equals(stopTime, value))
      {
        stopTime = value;
        OnPropertyChanged("StopTime");
      }
    }
  }

  public virtual bool Triggered
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return triggered;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (triggered != value)
      {
        triggered = value;
        OnPropertyChanged("Triggered");
      }
    }
  }

  public virtual DateTime TriggeringTime
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    get
    {
      return triggeringTime;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    set
    {
      if (!DateTime.Equals(triggeringTime, value))
      {
        triggeringTime = value;
        OnPropertyChanged("TriggeringTime");
      }
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public DataLoggerStatusModel()
  {
    // The fields already hold these values, since default(DateTime) is DateTime.MinValue, so only
    // Offline = true changes anything. That raises one PropertyChanged for Offline, which reaches
    // only the empty delegate because nobody can subscribe yet.
    Filled = false;
    Initialized = false;
    Running = false;
    StartTime = DateTime.MinValue;
    StopTime = DateTime.MinValue;
    TriggeringTime = DateTime.MinValue;
    Triggered = false;
    Offline = true;
    TriggeredBy = 0u;
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="T:DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers.DataLoggerStatusModel" /> class.
  /// </summary>
  /// <param name="status">The status.</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public DataLoggerStatusModel(Core.Lib.BaseClass.DataloggerStatus status)
  {
    // Fields start at their defaults here, with Offline false, and CopyFrom then overwrites every
    // value.
    CopyFrom(status);
  }

  /// <summary>
  /// Create an empty instance of <see cref="T:DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers.DataLoggerStatusModel" />.
  /// </summary>
  /// <returns>An empty instance of <see cref="T:DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers.DataLoggerStatusModel" />.</returns>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static DataLoggerStatusModel Empty()
  {
    // Returns the same shared object on each call rather than a new instance.
    return emptyInstance;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public virtual object Clone()
  {
    // The new instance starts offline with default values. CopyFrom then copies all nine values,
    // while subscribers of this instance are not carried over.
    DataLoggerStatusModel dataLoggerStatusModel = new DataLoggerStatusModel();
    dataLoggerStatusModel.CopyFrom(this);
    return dataLoggerStatusModel;
  }

  /// <summary>
  /// Copies from.
  /// </summary>
  /// <param name="status">The status.</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public virtual void CopyFrom(Core.Lib.BaseClass.DataloggerStatus status)
  {
    // The device reports emptiness, so Filled is its negation: Empty true gives Filled false.
    Filled = !status.Empty;
    Initialized = status.Inited;
    Running = status.Running;
    StartTime = status.StartTime;
    StopTime = status.StopTime;
    TriggeringTime = status.TriggeringTime;
    Triggered = status.Triggered;
    TriggeredBy = status.TriggeredBy;
    // A status read from the device means the logger is reachable, so the model is marked online
    // whatever the previous value was.
    Offline = false;
  }

  /// <summary>
  /// Copies from.
  /// </summary>
  /// <param name="status">The status.</param>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public virtual void CopyFrom(DataLoggerStatusModel status)
  {
    // A null source leaves this instance unchanged and raises no events.
    if (status == null)
    {
      return;
    }
    // Each assignment goes through its setter, so subscribers receive one PropertyChanged per
    // value that differs from the current one.
    Filled = status.Filled;
    Initialized = status.Initialized;
    Running = status.Running;
    Triggered = status.Triggered;
    TriggeredBy = status.TriggeredBy;
    Offline = status.Offline;
    StartTime = status.StartTime;
    StopTime = status.StopTime;
    TriggeringTime = status.TriggeringTime;
  }

  /// <summary>
  /// Disposes this instance.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public virtual void Dispose()
  {
    // Dropping the delegate detaches all subscribers. OnPropertyChanged checks for null
    // afterwards, and a later add starts a new list from null.
    propertyChanged = null;
  }

  /// <summary>
  /// Equalses the specified status.
  /// </summary>
  /// <param name="status">The other instance.</param>
  /// <returns><see langword="true" /> if all properties equal; otherwise, <see langword="false" />.</returns>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public virtual bool Equals(DataLoggerStatusModel status)
  {
    // A null argument is never equal. The checks then compare the same nine values that
    // GetHashCode hashes, stopping at the first difference.
    if (status == null)
    {
      return false;
    }
    if (!object.Equals(Filled, status.Filled))
    {
      return false;
    }
    if (!object.Equals(Initialized, status.Initialized))
    {
      return false;
    }
    if (!object.Equals(Running, status.Running))
    {
      return false;
    }
    if (!object.Equals(Triggered, status.Triggered))
    {
      return false;
    }
    if (!object.Equals(StartTime, status.StartTime))
    {
      return false;
    }
    if (!object.Equals(StopTime, status.StopTime))
    {
      return false;
    }
    if (!object.Equals(TriggeringTime, status.TriggeringTime))
    {
      return false;
    }
    if (!object.Equals(TriggeredBy, status.TriggeredBy))
    {
      return false;
    }
    return object.Equals(Offline, status.Offline);
  }

  /// <summary>
  /// Determines whether the specified <see cref="T:System.Object" /> is equal to this instance.
  /// </summary>
  /// <param name="obj">The object to compare with the current object.</param>
  /// <returns><see langword="true" /> if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, <see langword="false" />.</returns>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public override bool Equals(object obj)
  {
    // The as cast turns an object of any other type into null, which the typed overload reports as
    // unequal.
    return Equals(obj as DataLoggerStatusModel);
  }

  /// <summary>
  /// Returns a hash code for this instance.
  /// </summary>
  /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public override int GetHashCode()
  {
    // Combines the nine values with seed 17 and multiplier 23, so equal instances hash alike. For
    // example, the first step is 17 * 23 = 391 plus Filled's hash, which is 1 for true and 0 for
    // false. The products can exceed the int range and wrap in an unchecked context.
    return ((((((((17 * 23 + Filled.GetHashCode()) * 23 + Initialized.GetHashCode()) * 23 + Running.GetHashCode()) * 23 + Triggered.GetHashCode()) * 23 + StartTime.GetHashCode()) * 23 + StopTime.GetHashCode()) * 23 + TriggeringTime.GetHashCode()) * 23 + TriggeredBy.GetHashCode()) * 23 + Offline.GetHashCode();
  }

  /// <summary>
  /// Returns a <see cref="T:System.String" /> that represents this instance.
  /// </summary>
  /// <returns>A <see cref="T:System.String" /> that represents this instance.</returns>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public override string ToString()
  {
    object result;
    // An offline logger is described by a single translated message, whatever its other flags
    // hold.
    if (Offline)
    {
      string text = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(NMKockuN24n6TO2MKEu.DSJXw0rxQq(34072));
      result = text;
    }
    else
    {
      // Separator placed between the messages built by PrintStatus.
      string c = NMKockuN24n6TO2MKEu.DSJXw0rxQq(34208);
      List<string> value = PrintStatus();
      result = string.Join(c, value);
    }
    return (string)result;
  }

  /// <summary>
  /// Prints the status.
  /// </summary>
  /// <returns>A human readable form.</returns>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private List<string> PrintStatus()
  {
    List<string> list = new List<string>();
    string value = default;
    // Exactly one of these two messages is always added, so the list is never empty and holds one
    // to four entries.
    if (Initialized)
    {
      value = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(NMKockuN24n6TO2MKEu.DSJXw0rxQq(34266));
      list.Add(value);
    }
    else
    {
      value = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(NMKockuN24n6TO2MKEu.DSJXw0rxQq(34398));
      list.Add(value);
    }
    // Each remaining flag adds its own message only when set, and clear flags add nothing. The
    // timestamps and TriggeredBy are not shown.
    if (Filled)
    {
      list.Add(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(NMKockuN24n6TO2MKEu.DSJXw0rxQq(34616)));
    }
    if (Running)
    {
      list.Add(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(NMKockuN24n6TO2MKEu.DSJXw0rxQq(34780)));
    }
    if (Triggered)
    {
      list.Add(DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate(NMKockuN24n6TO2MKEu.DSJXw0rxQq(35076)));
    }
    return list;
  }

  /// <summary>
  /// Implements the !=.
  /// </summary>
  /// <param name="left">The left.</param>
  /// <param name="right">The right.</param>
  /// <returns>The result of the operator.</returns>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static bool operator !=(DataLoggerStatusModel left, DataLoggerStatusModel right)
  {
    // object.Equals handles nulls first: two nulls are equal and one null is unequal; otherwise
    // the virtual Equals(object) decides.
    return !object.Equals(left, right);
  }

  /// <summary>
  /// Implements the ==.
  /// </summary>
  /// <param name="left">The left.</param>
  /// <param name="right">The right.</param>
  /// <returns>The result of the operator.</returns>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static bool operator ==(DataLoggerStatusModel left, DataLoggerStatusModel right)
  {
    return object.Equals(left, right);
  }

  /// <summary>
  /// Initializes static members of the <see cref="T:DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers.DataLoggerStatusModel" /> class.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  static DataLoggerStatusModel()
  {
    // Runs once before first use, so Empty() returns this default, offline instance unless a
    // caller has changed it.
    emptyInstance = new DataLoggerStatusModel();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public virtual void OnPropertyChanged(string propertyName)
  {
    // Copies the field into a local, so a concurrent Dispose or remove between the null check and
    // the call cannot null the handler being invoked.
    PropertyChangedEventHandler handler = propertyChanged;
    if (handler != null)
    {
      handler(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
