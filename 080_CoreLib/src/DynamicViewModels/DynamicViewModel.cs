/*
 * Lets a view model gain properties at runtime and validate their values. Runtime properties are
 * descriptors kept in a list, and GetProperties merges them with the reflected ones so that
 * TypeDescriptor consumers see both. Each added descriptor is subscribed to value changes. A
 * change runs that property's validator, updates the error dictionary, raises ErrorsChanged,
 * refreshes IsValid and then raises PropertyChanged. Dispose unhooks the descriptors and drops all
 * of this state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Core.Lib.DynamicViewModels
{
  public class DynamicViewModel : CustomTypeDescriptor, INotifyPropertyChanged, IDisposable, INotifyDataErrorInfo
  {
    /// <summary>
    /// Runtime descriptors, appended after the reflected properties in GetProperties; each stays
    /// subscribed to PropertyValueChangedHandler while it is in this list.
    /// </summary>
    private List<PropertyDescriptor> dynamicProperties;

    private bool disposed;

    private bool isValid;

    private DynamicViewModel parent;

    /// <summary>
    /// An entry exists only while the last validation of that property failed, so HasErrors is
    /// simply whether the count is above zero.
    /// </summary>
    private Dictionary<string, ICollection<string>> propertyErrors;

    /// <summary>
    /// Holds one validator per property name, looked up case-sensitively, unlike the
    /// case-insensitive descriptor lookup.
    /// </summary>
    private Dictionary<string, PropertyValueValidator<object>> propertyValidators;
    #region Public Events

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Public Properties

    /// <summary>
    /// After Dispose the dictionary is null, so the null-conditional gives null, null &gt; 0 is
    /// false, and the model reports no errors.
    /// </summary>
    public bool HasErrors => propertyErrors?.Count > 0;

    public bool IsValid
    {
      get => isValid;
      set
      {
        isValid = value;
        OnPropertyChanged(nameof(IsValid));
      }
    }

    public DynamicViewModel Parent
    {
      get => parent;
      private set => parent = value;
    }

    #endregion

    #region Constructors

    public DynamicViewModel()
    {
      dynamicProperties = new List<PropertyDescriptor>();
      isValid = true;
      propertyErrors = new Dictionary<string, ICollection<string>>();
      propertyValidators = new Dictionary<string, PropertyValueValidator<object>>();

      // Empty handlers keep the events non-null until Dispose sets them to null.
      ErrorsChanged += (sender, e) => { };
      PropertyChanged += (sender, e) => { };
    }

    public DynamicViewModel(DynamicViewModel parent)
    {
      dynamicProperties = new List<PropertyDescriptor>();
      isValid = true;
      propertyErrors = new Dictionary<string, ICollection<string>>();
      propertyValidators = new Dictionary<string, PropertyValueValidator<object>>();

      ErrorsChanged += (sender, e) => { };
      PropertyChanged += (sender, e) => { };

      Parent = parent;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Uses the runtime type of this instance as the descriptor's type. Returns false when any
    /// reflected or dynamic property already has the name in any casing.
    /// </summary>
    public bool AddProperty<TProperty>(string propertyName)
    {
      return AddPropertyInternal<TProperty>(propertyName, GetType());
    }

    public bool AddProperty<TProperty, TViewModel>(string propertyName) where TViewModel : DynamicViewModel
    {
      return AddPropertyInternal<TProperty>(propertyName, typeof(TViewModel));
    }

    public void AddValidator(string propertyName, PropertyValueValidator<object> validator)
    {
      if (validator == null)
      {
        return;
      }

      // The indexer replaces a validator already registered under the same name.
      propertyValidators[propertyName] = validator;
    }

    public void Dispose()
    {
      Dispose(true);
    }

    public IEnumerable GetErrors(string propertyName)
    {
      if (string.IsNullOrEmpty(propertyName))
      {
        return null;
      }

      // Returns the stored collection itself, or null when the property currently has no errors.
      return propertyErrors.ContainsKey(propertyName) ? propertyErrors[propertyName] : null;
    }

    public override PropertyDescriptorCollection GetProperties()
    {
      // Passing true skips this custom descriptor, so reading the reflected properties does not
      // call back into this override and recurse.
      var localProperties = TypeDescriptor.GetProperties(this, true).Cast<PropertyDescriptor>().ToArray();

      return new PropertyDescriptorCollection(localProperties.Concat(dynamicProperties).ToArray());
    }

    public TProperty GetPropertyValue<TProperty>(string propertyName)
    {
      var propertyDescriptors = GetPropertyDescriptorsByName(propertyName);

      // Fails on zero matches and on several, for example reflected properties "Id" and "ID" that
      // both match case-insensitively.
      if (propertyDescriptors == null || propertyDescriptors.Count() != 1)
      {
        throw new Exception("");
      }

      // The cast is an unboxing for value types, so a stored int read as long throws
      // InvalidCastException.
      return (TProperty) propertyDescriptors.First()
                                            .GetValue(this);
    }

    public bool IsPropertyExists(string propertyName)
    {
      return GetPropertyDescriptorsByName(propertyName)
        .Any();
    }

    public bool IsValidatorDefined(string propertyName)
    {
      if (string.IsNullOrEmpty(propertyName))
      {
        return false;
      }

      return propertyValidators.ContainsKey(propertyName);
    }

    public void SetPropertyValue<TProperty>(string propertyName, TProperty propertyValue)
    {
      var propertyDescriptors = GetPropertyDescriptorsByName(propertyName);

      if (propertyDescriptors == null || propertyDescriptors.Count() != 1)
      {
        throw new Exception("");
      }

      propertyDescriptors.First()
                         .SetValue(this, propertyValue);
    }
    #endregion

    #region Protected Methods

    protected virtual void Dispose(bool disposing)
    {
      if (disposed)
      {
        return;
      }

      // With disposing false, only the flag is set and the managed state is left alone.
      if (!disposing)
      {
        disposed = true;
        return;
      }

      if (propertyValidators != null)
      {
        propertyValidators.Clear();
        propertyValidators = null;
      }

      if (propertyErrors != null)
      {
        propertyErrors.Clear();
        propertyErrors = null;
      }

      // Raised before PropertyChanged is cleared below, so subscribers still see the reset.
      IsValid = true;

      if (dynamicProperties != null)
      {
        foreach (var prop in dynamicProperties)
        {
          // Removal passes the same method group that was added, so delegate equality matches the
          // subscription.
          prop?.RemoveValueChanged(this, PropertyValueChangedHandler);
        }

        dynamicProperties.Clear();
        dynamicProperties = null;
      }

      PropertyChanged = null;
      ErrorsChanged = null;

      disposed = true;
    }

    protected virtual void OnPropertyChanged(string propertyName)
    {
      // Copying the handler to a local means an unsubscribe between the check and the call cannot
      // leave it null.
      var handler = PropertyChanged;
        if (handler == null)
        {
            return;
        }

        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    #endregion

    #region Private Methods

    private bool AddPropertyInternal<TProperty>(string propertyName, Type propertyType)
    {
      if (IsPropertyExists(propertyName))
      {
        return false;
      }

      var propertyDescriptor = new DynamicPropertyDescriptor<TProperty>(propertyName, propertyType);

      dynamicProperties.Add(propertyDescriptor);
      propertyDescriptor.AddValueChanged(this, PropertyValueChangedHandler);

      return true;
    }

    private IEnumerable<PropertyDescriptor> GetPropertyDescriptorsByName(string propertyName)
    {
      // Every lookup rebuilds the full merged collection, so its cost grows with the number of
      // properties.
      return GetProperties()
        .Cast<PropertyDescriptor>()
        .Where(prop => string.Compare(prop?.Name, propertyName, StringComparison.OrdinalIgnoreCase) == 0);
    }

    private void PropertyValueChangedHandler(object sender, EventArgs e)
    {
        if (!(e is PropertyValueChangedEventArgs args))
        {
            return;
        }

        // Validation runs first, so PropertyChanged handlers that read HasErrors or GetErrors see
        // the updated state.
        ValidateProperty(args.PropertyName, args.Value);
        OnPropertyChanged(args.PropertyName);
        }

    private void RaiseErrorsChanged(string propertyName)
    {
      ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
    }

    private void ValidateProperty(string propertyName, object value)
    {
      if (!propertyValidators.ContainsKey(propertyName))
      {
        return;
      }

      var validator = propertyValidators[propertyName];

      if (validator == null)
      {
        return;
      }

      // Example: the validator fails with ["Required"], so the list is stored and ErrorsChanged
      // fires. A later valid value makes Remove return true, and it fires again. A further valid
      // value makes Remove return false, and nothing is raised.
      if (validator(value, out ICollection<string> validationResult))
      {
        if (propertyErrors.Remove(propertyName))
        {
          RaiseErrorsChanged(propertyName);
        }
      }
      else
      {
        propertyErrors[propertyName] = validationResult;
        RaiseErrorsChanged(propertyName);
      }

      // Assigning through the property raises PropertyChanged for IsValid on every validation,
      // even when the value is unchanged.
      IsValid = !HasErrors;
    }
    #endregion
  }
}
