/*
 * Defines an attached ResourceManager property for elements. Setting it registers the manager with
 * LocalizationBinding.Instance through the change callback, so localization bindings can resolve
 * strings under that manager's base name.
 */
using System.Resources;
using System.Windows;

namespace DRAVEVIO.CommonUX.Utils
{
  public class LocalizationResource : DependencyObject
  {
    #region Public methods

    public static readonly DependencyProperty ResourceManagerProperty = DependencyProperty.RegisterAttached(
      "ResourceManager",
      typeof(ResourceManager),
      typeof(LocalizationResource),
      new PropertyMetadata(PropertyChangedCallback));

    #endregion

    #region Private methods

    /// <summary>
    /// Runs whenever the attached value changes. It only registers the manager, and earlier
    /// registrations are not removed.
    /// </summary>
    private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d.GetValue(ResourceManagerProperty) is ResourceManager resourceManager)
      {
        LocalizationBinding.Instance.AddResourceManager(resourceManager);
      }
    }

    /// <summary>
    /// This static getter and setter pair is what lets XAML use the attached property syntax.
    /// </summary>
    public static ResourceManager GetResourceManager(DependencyObject dependencyObject)
    {
      return (ResourceManager)dependencyObject.GetValue(ResourceManagerProperty);
    }

    public static void SetResourceManager(DependencyObject dependencyObject, ResourceManager value)
    {
      dependencyObject.SetValue(ResourceManagerProperty, value);
    }

    #endregion
  }
}
