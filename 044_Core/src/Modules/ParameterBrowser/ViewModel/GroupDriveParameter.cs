using System;
using System.Collections.Generic;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.ViewModel
{
   /// <summary>
   /// Stand-in IDriveParameter object representing a parameter group.
   /// </summary>
   public class GroupDriveParameter : IDriveParameter, System.ComponentModel.INotifyPropertyChanged
   {
      #region Private Attribute ---------------------------------------------------
      /// <inheritdoc cref="PropertyChanged"/>
      private event System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
      /// <inheritdoc cref="OpcAddress"/>
      private readonly string opcAddress_ = string.Empty;
      /// <inheritdoc cref="BitMask"/>
      private bool bitMask_;
      /// <inheritdoc cref="DataInfo"/>
      private uint dataInfo_;
      /// <inheritdoc cref="EDSDataType"/>
      private int eDSDataType_;
      /// <inheritdoc cref="Group"/>
      private int index_;
      /// <inheritdoc cref="Index"/>
      private int indexIntenal_;
      /// <inheritdoc cref="IsList"/>
      private bool isList_;
      /// <inheritdoc cref="Name"/>
      private string name_;
      /// <inheritdoc cref="NoCompare"/>
      private bool noCompare_;
      /// <inheritdoc cref="ParameterSetIndex"/>
      private int parameterSetIndex_;
      /// <inheritdoc cref="ValueNames"/>
      private List<ValueListItem> valueNames_;
      #endregion

      #region Construction -------------------------------------------------------
      /// <summary>
      /// Standard constructor.
      /// </summary>
      /// <remarks>Initialize ValueName, because sometimes the paramter has no value names.</remarks>
      public GroupDriveParameter()
      {
         // Always start with an empty list so that readers of ValueNames can enumerate it without
         // a null check. A caller can still assign null through the setter.
         ValueNames = new List<ValueListItem>();
      }
      #endregion

      #region Public IDriveParameter Members -------------------------------------

      /// <summary>
      /// Event which invokes a PropertyChanged event
      /// </summary>
      /// <remarks>
      /// This is especially for the GroupParameter-Override
      /// because there is no hard-coded conncetion to the Drive-
      /// Parameter for values.
      /// </remarks>
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
      {
         // Handlers are stored in the private PropertyChangedEvent field, so that Refresh can
         // raise it. The field-like event PropertyChanged could not be invoked by name once it has
         // explicit accessors.
         add
         {
            this.PropertyChangedEvent += value;
         }
         remove
         {
            this.PropertyChangedEvent -= value;
         }
      }

      /// <inheritdoc cref="IDriveParameter.OpcAddress"/>
      public string OpcAddress
      {
         get { return opcAddress_; }
      }

      /// <inheritdoc cref="IDriveParameter.BitMask"/>
      public bool BitMask
      {
         get { return bitMask_; }
         set { bitMask_ = value; }
      }

      /// <inheritdoc cref="IDriveParameter.BitNames"/>
      public List<string> BitNames
      {
         get
         {
            // A new empty list is returned on every get, and the setter ignores its value. Changes
            // made to the returned list are never kept.
            return new List<string>();
         }

         set
         {

         }
      }

      /// <inheritdoc cref="IDriveParameter.ContChanging"/>
      public bool ContChanging
      {
         get { return false; }
      }

      /// <inheritdoc cref="IDriveParameter.DataInfo"/>
      public uint DataInfo
      {
         get { return dataInfo_; }
         set { dataInfo_ = value; }
      }

      /// <inheritdoc cref="IDriveParameter.DefaultValue"/>
      public object DefaultValue
      {
         // A group has no value of its own, so every value-like member (default, min, max, raw
         // forms) reports an empty string instead of null.
         get { return String.Empty; }
      }

      /// <inheritdoc cref="IDriveParameter.DisplayDecimals"/>
      public int DisplayDecimals
      {
         // -1 is used as the "not applicable" value for the number of decimals, matching UnitId.
         get { return -1; }
      }

      /// <inheritdoc cref="IDriveParameter.EDSDataType"/>
      public int EDSDataType
      {
         get { return eDSDataType_; }
         set { eDSDataType_ = value; }
      }

      /// <inheritdoc cref="IDriveParameter.Group"/>
      public int Group
      {
         // Group is backed by index_ and Index by indexIntenal_. Keep this pairing in mind when
         // editing either property, because the field names do not line up with the property
         // names.
         get { return index_; }
         set { index_ = value; }
      }

      /// <inheritdoc cref="IDriveParameter.Index"/>
      public int Index
      {
         get { return indexIntenal_; }
         set { indexIntenal_ = value; }
      }

      /// <inheritdoc cref="IDriveParameter.IsAtDefault"/>
      public bool IsAtDefault
      {
         get { return false; }
      }

      /// <inheritdoc cref="IDriveParameter.IsList"/>
      public bool IsList
      {
         get
         {
            return isList_;
         }
         set
         {
            isList_ = value;
         }
      }

      /// <inheritdoc cref="IDriveParameter.IsLocked"/>
      public bool IsLocked
      {
         get { return false; }
      }

      /// <inheritdoc cref="IDriveParameter.IsReadOnlyWhenStartActive"/>
      public bool IsReadOnlyWhenStartActive
      {
         get { return false; }
      }

      /// <inheritdoc cref="IDriveParameter.IsSignal"/>
      public bool IsSignal
      {
         // A group reports itself as a signal and not as a source.
         get { return true; }
      }

      /// <inheritdoc cref="IDriveParameter.IsSource"/>
      public bool IsSource
      {
         get { return false; }
      }

      /// <inheritdoc cref="IDriveParameter.Max"/>
      public object Max
      {
         get { return String.Empty; }
      }

      /// <inheritdoc cref="IDriveParameter.Min"/>
      public object Min
      {
         get { return String.Empty; }
      }

      /// <inheritdoc cref="IDriveParameter.Name"/>
      public string Name
      {
         get { return name_; }
         set { name_ = value; }
      }

      /// <inheritdoc cref="IDriveParameter.NativeDataType"/>
      public ParameterNativeDataType NativeDataType
      {
         // The native data type is fixed at Int16 and the type at Dsp402, whatever the group
         // holds. Code that branches on these values will always treat a group this way.
         get { return ParameterNativeDataType.Int16; }
      }

      /// <inheritdoc cref="IDriveParameter.NoCompare"/>
      public bool NoCompare
      {
         get { return noCompare_; }
         set { noCompare_ = value; }
      }

      /// <inheritdoc cref="IDriveParameter.Online"/>
      public bool Online
      {
         get { return false; }
         // Online cannot be changed, so a group never goes online, even when the drive does.
         set { }
      }

      /// <inheritdoc cref="IDriveParameter.ParameterList"/>
      public ParameterList ParameterList
      {
         get
         {
            // Each get returns a new, empty ParameterList. A group never exposes the list it
            // belongs to, and two reads never return the same instance.
            return new ParameterList();
         }
      }

      /// <inheritdoc cref="IDriveParameter.ParameterSetIndex"/>
      public int ParameterSetIndex
      {
         get { return parameterSetIndex_; }
         set { parameterSetIndex_ = value; }
      }

      /// <inheritdoc cref="IDriveParameter.RawDefaultValue"/>
      public object RawDefaultValue
      {
         get { return String.Empty; }
      }

      /// <inheritdoc cref="IDriveParameter.RawMax"/>
      public object RawMax
      {
         get { return String.Empty; }
      }

      /// <inheritdoc cref="IDriveParameter.RawMin"/>
      public object RawMin
      {
         get { return String.Empty; }
      }

      /// <inheritdoc cref="IDriveParameter.RawValue"/>
      public object RawValue
      {
         get
         {
            return string.Empty;
         }
         set
         {

         }
      }

      /// <inheritdoc cref="IDriveParameter.Type"/>
      public DriveParameterType Type
      {
         get { return DriveParameterType.Dsp402; }
      }

      /// <inheritdoc cref="IDriveParameter.Unit"/>
      public string Unit
      {
         get { return String.Empty; }
         set { }
      }

      /// <inheritdoc cref="IDriveParameter.UnitId"/>
      public int UnitId
      {
         get { return -1; }
      }

      /// <inheritdoc cref="IDriveParameter.Value"/>
      public object Value
      {
         // The setter ignores writes, so binding a value editor to a group row never changes
         // anything.
         get { return String.Empty; }
         set { }
      }

      /// <inheritdoc cref="IDriveParameter.ValueNames"/>
      public List<ValueListItem> ValueNames
      {
         get { return valueNames_; }
         set { valueNames_ = value; }
      }

      /// <inheritdoc cref="IDriveParameter.WriteOnlyToDefaultValue"/>
      public bool WriteOnlyToDefaultValue
      {
         get { return false; }
      }


      /// <inheritdoc cref="IDriveParameter.WriteResult"/>
      public bool WriteResult
      {
         // Always reports a successful write, so no write error is ever shown for a group.
         // ClearWriteError therefore has nothing to clear.
         get { return true; }
      }

      /// <inheritdoc cref="IDriveParameter.ClearWriteError"/>
      public void ClearWriteError()
      {
      }

      /// <inheritdoc cref="IDriveParameter.Refresh"/>
      public void Refresh()
      {
         #region Body
         // Take the null check away and Refresh throws when no handler is attached. The event is
         // read twice, so a handler removed on another thread between the check and the call could
         // still leave it null.
         if (this.PropertyChangedEvent != null)
         {
            // The name raised must match the property the list binds to, or the row will not refresh.
            this.PropertyChangedEvent(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Value)));
         }
         #endregion
      }

      /// <inheritdoc cref="IDriveParameter.SetToDefault()"/>
      public void SetToDefault()
      {
      }
      #endregion

   }
}
