using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper
{
  /// <summary>
  /// Represents a polled item with functionalities for managing its update state, 
  /// caching, force updates, and polling priority.
  /// </summary>
  public class PolledItem
  {

    /// <summary>
    /// Represents a private readonly field which holds an instance of the <c>IDataItem</c> interface.
    /// This field is part of the <c>PolledItem</c> class, providing the foundation for 
    /// managing polled data items within the OPC server.
    /// </summary>
    private readonly IDataItem itemDataObject;

    /// <summary>
    /// Represents a boolean flag indicating whether the item is marked as polled.
    /// This variable is a part of the internal logic within the PolledItem class
    /// used to notify whether the item is being actively polled.
    /// </summary>
    private bool isPolled;

    /// <summary>
    /// Initializes a new instance of the <see cref="PolledItem"/> class for the given data item.
    /// </summary>
    /// <param name="item">The data item to be polled.</param>
    public PolledItem(IDataItem item)
    {
      itemDataObject = item;
      // Every new wrapper starts as polled; callers must clear the flag explicitly to exclude an
      // item.
      isPolled = true;
    }

    /// <summary>
    /// Gets a value indicating whether all polling check properties for the associated item are valid.
    /// </summary>
    public bool CheckAllProperties
    {
      // Each of these properties reads the data item on every access, so its value reflects the
      // item's current state rather than a snapshot.
      get => itemDataObject.PollingCheckProperties;
    }

    /// <summary>
    /// Gets a value indicating whether the data item is currently cached.
    /// </summary>
    public bool IsCached
    {
      get => itemDataObject.IsCached;
    }

    /// <summary>
    /// Gets a value indicating whether the associated data item has been marked for forced updates.
    /// When true, the item is updated even if its value has not changed.
    /// </summary>
    public bool IsForceUpdate
    {
      get => itemDataObject.IsForceUpdate;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the item is polled.
    /// Returns true if the item's polling priority is set to AlwaysPolled or if the internal polling flag is true.
    /// </summary>
    /// <remarks>
    /// When the item's polling priority is AlwaysPolled, this property will always return true.
    /// Otherwise, the polling status is determined by the internal polling flag.
    /// </remarks>
    public bool IsPolled
    {
      get
      {
        // An AlwaysPolled priority overrides the flag, so setting IsPolled to false has no visible
        // effect for such items until their priority changes.
        if (Priority == ItemPollingPriority.AllwaysPolled) return true;
        return isPolled;
      }
      // The stored flag is kept even when the priority masks it, so it applies again once the
      // priority is no longer AlwaysPolled.
      set => isPolled = value;
    }

    /// <summary>
    /// Gets the data item associated with this polled item.
    /// </summary>
    /// <remarks>
    /// The <c>Item</c> property provides access to the underlying <c>IDataItem</c>
    /// instance. This allows interaction with the data item, including retrieving
    /// its polling status and performing update operations.
    /// </remarks>
    public IDataItem Item
    {
      get => itemDataObject;
    }

    /// <summary>
    /// Gets the polling priority of the data item associated with this instance.
    /// </summary>
    /// <value>
    /// An <see cref="ItemPollingPriority"/> value indicating the priority level of polling for the underlying data item.
    /// </value>
    public ItemPollingPriority Priority
    {
      get => itemDataObject.PollingPriority;
    }

    /// <summary>
    /// Forces an immediate update of the item's value, bypassing the value comparison.
    /// </summary>
    /// <param name="newValue">The new value to be set.</param>
    public void ForceUpdateValue(object newValue)
    {
      // Unlike UpdateItem, this writes regardless of both the force flag and value equality.
      itemDataObject.UpdateValue(newValue);
    }

    /// <summary>
    /// Updates the data item with a new value if a forced update is pending
    /// or the value differs from the current one.
    /// </summary>
    /// <param name="newValue">
    /// The new value to set.
    /// </param>
    public void UpdateItem(object newValue)
    {
      // A pending forced update writes the value even when it equals the current one, so the
      // equality check is skipped entirely in that case.
      if (itemDataObject.IsForceUpdate)
      {
        itemDataObject.UpdateValue(newValue);
        // Return here so the same value is not compared and written a second time below.
        return;
      }
      // Outside a forced update, an unchanged value is never written; only a value that
      // ValueEquals rejects reaches UpdateValue.
      if (!itemDataObject.ValueEquals(newValue))
      {
        itemDataObject.UpdateValue(newValue);
      }
    }
  }
}
