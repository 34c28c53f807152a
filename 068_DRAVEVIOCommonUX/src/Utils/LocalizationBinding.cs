/*
 * Serves localized strings to XAML bindings through one shared instance. Resource managers are
 * registered by their base name, and the indexer looks up a key in the current culture. Changing
 * the culture raises a change notification for every property, which makes all bound strings
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace DRAVEVIO.CommonUX.Utils
{
  public class LocalizationBinding : INotifyPropertyChanged
  {
    #region Private fields

    private readonly Dictionary<string, ResourceManager> _resourceManagers = new Dictionary<string, ResourceManager>();
    private CultureInfo _currentCulture = CultureInfo.InstalledUICulture;

    #endregion

    #region Public properties

    public event PropertyChangedEventHandler? PropertyChanged;
    
    public static LocalizationBinding Instance { get; } = new LocalizationBinding();
    
    public string this[string key]
    {
      get
      {
        // The key is split at its last dot. For example, "App.Strings.Title" gives the manager key
        // "App.Strings" and the resource key "Title".
        int index = key.LastIndexOf('.');
        string resourceManagerKey = key.Substring(0, index);
        string resourceKey = key.Substring(index + 1);
        if (_resourceManagers.ContainsKey(resourceManagerKey))
        {
          return _resourceManagers[resourceManagerKey].GetString(resourceKey, CurrentCulture);
        }
        // If no manager is registered under the prefix, the full key is returned so that it shows
        // in the UI.
        return key;
      }
    }

    public CultureInfo CurrentCulture
    {
      get => _currentCulture;
      set
      {
        if (_currentCulture != value)
        {
          _currentCulture = value;
          // This also becomes the default culture for threads that have not set their own.
          CultureInfo.DefaultThreadCurrentCulture = value;
          CultureInfo.DefaultThreadCurrentUICulture = value;
          // An empty property name tells WPF that all properties changed, including indexer
          // bindings, so every localized binding reads its value again.
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
      }
    }

    #endregion

    #region Public methods

    public void AddResourceManager(ResourceManager resourceManager)
    {
      // The first manager registered under a base name is kept, and later ones with the same name
      // are ignored.
      if (!_resourceManagers.ContainsKey(resourceManager.BaseName))
      {
        _resourceManagers.Add(resourceManager.BaseName, resourceManager);
      }
    }

    #endregion

  }
}
