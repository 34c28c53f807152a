/*
 * Holds one card's settings as five CollectionModel and three LimitedValueModel instances, each
 * exposed through a property tagged with a Parameter attribute. Every setter returns early when
 * given the instance it already holds. Otherwise it hands the new model to the base class's
 * SetField, together with the change handler for that model kind, and then raises a change
 * notification for the property by name. Dispose goes through the same eight fields, releasing
 * each through DisposeField with the handler its setter used and clearing it, and only then calls
 * the base Dispose.
 */
#region Usings

using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;

#endregion

namespace SafetySetting2.ViewModel
{
  using SafetySetting2.View;

  internal class ProfiSafeActivationCardViewModel : CardViewModel<ProfiSafeActivationCardView>
  {
      /// <summary>
      /// Adds no state of its own: the container and the owning settings view model go straight to
      /// the base card. The eight model fields stay null until their setters are called.
      /// </summary>
      public ProfiSafeActivationCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
          : base(container, safetySettingsViewModel)
      {
      }

    #region Private Fields

    /// <summary>
    /// Selection model. Like every CollectionModel field here, it is paired with
    /// OnCollectionModelSelectedPropertyChanged both in its setter and in Dispose.
    /// </summary>
    private CollectionModel activityAndVersion;

    /// <summary>
    /// The f dest add
    /// </summary>
    private LimitedValueModel<uint> f_Dest_Add;

    /// <summary>
    /// Bounded numeric model. Like the other LimitedValueModel fields, it is paired with
    /// OnLimitedValueModelValuePropertyChanged in its setter and in Dispose.
    /// </summary>
    private LimitedValueModel<double> fieldBusPositionScaling;

    private CollectionModel safetyBusType;

    private CollectionModel safetyFieldbusAdapterSlot;

    private LimitedValueModel<double> speedScaling;

    private CollectionModel stoIndicationPassivation;

    private CollectionModel telegramType;

    #endregion

    #region Public Properties

    [Parameter(150, 1)]
    public CollectionModel ActivityAndVersion
    {
      get { return activityAndVersion; }
      set
      {
        // Reassigning the same instance returns here, so SetField is not called and no change
        // notification is raised.
        if (activityAndVersion == value)
        {
          return;
        }

        // SetField gets the field by reference along with the selection handler. The
        // OnPropertyChanged call after it raises the notification for this property by name.
        SetField(ref activityAndVersion, value, OnCollectionModelSelectedPropertyChanged);

        OnPropertyChanged(nameof(ActivityAndVersion));
      }
    }

    /// <summary>
    /// Fixed identifier string for this card, overriding the base member.
    /// </summary>
    public override string AutomationId => "ProfiSafeActivationCard";

    [Parameter(151, 11)]
    public LimitedValueModel<uint> F_Dest_Add
    {
      get { return f_Dest_Add; }
      set
      {
        // Compares through the getter rather than the field. The getter returns the field
        // unchanged, so the early return behaves as in the setters that read the field directly.
        if (F_Dest_Add == value)
        {
          return;
        }

        // F_Dest_Add holds a LimitedValueModel<uint>, so it takes the value handler rather than
        // the selection handler.
        SetField(ref f_Dest_Add, value, OnLimitedValueModelValuePropertyChanged);
        OnPropertyChanged(nameof(F_Dest_Add));
      }
    }

    /// <summary>
    /// Gets or sets the Fieldbus Position Scaling
    /// </summary>
    [Parameter(150, 7)]
    public LimitedValueModel<double> FieldBusPositionScaling
    {
      get { return fieldBusPositionScaling; }
      set
      {
        if (FieldBusPositionScaling == value)
        {
          return;
        }

        SetField(ref fieldBusPositionScaling, value, OnLimitedValueModelValuePropertyChanged);
        OnPropertyChanged(nameof(FieldBusPositionScaling));
      }
    }

    /// <summary>
    /// Gets or sets the collection of safety bustypes
    /// </summary>
    [Parameter(200, 222)]
    public CollectionModel SafetyBusType
    {
      get { return safetyBusType; }
      set
      {
        if (safetyBusType == value)
        {
          return;
        }

        SetField(ref safetyBusType, value, OnCollectionModelSelectedPropertyChanged);
        OnPropertyChanged(nameof(SafetyBusType));
      }
    }

    [Parameter(200, 223)]
    public CollectionModel SafetyFieldbusAdapterSlot
    {
      get { return safetyFieldbusAdapterSlot; }
      set
      {
        if (safetyFieldbusAdapterSlot == value)
        {
          return;
        }

        SetField(ref safetyFieldbusAdapterSlot, value, OnCollectionModelSelectedPropertyChanged);
        OnPropertyChanged(nameof(SafetyFieldbusAdapterSlot));
      }
    }

    /// <summary>
    /// Gets or sets the speed scaling.
    /// </summary>
    [Parameter(150, 6)]
    public LimitedValueModel<double> SpeedScaling
    {
      get { return speedScaling; }
      set
      {
        if (SpeedScaling == value)
        {
          return;
        }

        SetField(ref speedScaling, value, OnLimitedValueModelValuePropertyChanged);
        OnPropertyChanged(nameof(SpeedScaling));
      }
    }

    /// <summary>
    /// Gets or sets the STO indication passivation.
    /// </summary>
    [Parameter(150, 10)]
    public CollectionModel StoIndicationPassivation
    {
      get { return stoIndicationPassivation; }
      set
      {
        if (stoIndicationPassivation == value)
        {
          return;
        }

        SetField(ref stoIndicationPassivation, value, OnCollectionModelSelectedPropertyChanged);
        OnPropertyChanged(nameof(StoIndicationPassivation));
      }
    }

    /// <summary>
    /// Gets or sets the collection of telegram types
    /// </summary>
    [Parameter(151, 12)]
    public CollectionModel TelegramType
    {
      get { return telegramType; }
      set
      {
        if (telegramType == value)
        {
          return;
        }

        SetField(ref telegramType, value, OnCollectionModelSelectedPropertyChanged);
        OnPropertyChanged(nameof(TelegramType));
      }
    }

    #endregion

    #region Public Methods

    public override void Dispose()
    {
      // Each field is released through DisposeField with the same handler its setter passed to
      // SetField. It is then set to null, so the property getters return null after disposal.
      DisposeField(ref telegramType, OnCollectionModelSelectedPropertyChanged);
      telegramType = null;

      DisposeField(ref stoIndicationPassivation, OnCollectionModelSelectedPropertyChanged);
      stoIndicationPassivation = null;

      DisposeField(ref safetyBusType, OnCollectionModelSelectedPropertyChanged);
      safetyBusType = null;

      DisposeField(ref safetyFieldbusAdapterSlot, OnCollectionModelSelectedPropertyChanged);
      safetyFieldbusAdapterSlot = null;

      DisposeField(ref activityAndVersion, OnCollectionModelSelectedPropertyChanged);
      activityAndVersion = null;

      DisposeField(ref speedScaling, OnLimitedValueModelValuePropertyChanged);
      speedScaling = null;

      DisposeField(ref fieldBusPositionScaling, OnLimitedValueModelValuePropertyChanged);
      fieldBusPositionScaling = null;

      DisposeField(ref f_Dest_Add, OnLimitedValueModelValuePropertyChanged);
      f_Dest_Add = null;

      // Base disposal runs last, after all eight fields have been released and cleared.
      base.Dispose();
    }

    #endregion
  }
}
