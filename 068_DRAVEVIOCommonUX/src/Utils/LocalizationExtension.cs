/*
 * A XAML markup extension that turns a resource name into a one-way binding on the
 * LocalizationBinding indexer, so the text updates when the culture changes. The resource manager
 * is taken from the LocalizationResource attached property on the target element, or on the XAML
 * root if the target has none.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xaml;

namespace DRAVEVIO.CommonUX.Utils
{
  public class LocalizationExtension: MarkupExtension
  {
    #region Ctor.

    public LocalizationExtension(string resourceName)
    {
      ResourceName = resourceName;
    }

    #endregion

    #region Public properties

    public string ResourceName { get; }

    #endregion

    #region Private methods

    /// <summary>
    /// Finding a manager also registers it with the shared instance, so the indexer can resolve the
    /// binding path.
    /// </summary>
    private ResourceManager? GetAttachedResourceManager(object control)
    {
      if (control is DependencyObject dependencyObject
        && dependencyObject.GetValue(LocalizationResource.ResourceManagerProperty) is ResourceManager resourceManager)
      {
        LocalizationBinding.Instance.AddResourceManager(resourceManager);
        return resourceManager;
      }
      return null;
    }

    #endregion

    #region Public methods

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      var target = (serviceProvider as IProvideValueTarget)?.TargetObject;
      // When the target's type is named SharedDp, that target is returned as is and no binding is
      // created.
      if (target?.GetType().Name == "SharedDp")
      {
        return target;
      }

      var resourceManagerBaseName = GetAttachedResourceManager(target)?.BaseName ?? string.Empty;
      if (string.IsNullOrEmpty(resourceManagerBaseName))
      {
        var rootObject = (serviceProvider as IRootObjectProvider)?.RootObject;
        resourceManagerBaseName = GetAttachedResourceManager(rootObject)?.BaseName ?? string.Empty;
      }

      // The path indexes the shared instance with "[BaseName.ResourceName]". FallbackValue shows
      // the bare resource name if the binding cannot produce a value.
      var binding = new Binding
      {
        Mode = BindingMode.OneWay,
        Path = new PropertyPath($"[{resourceManagerBaseName}.{ResourceName}]"),
        Source = LocalizationBinding.Instance,
        FallbackValue = ResourceName
      };
      // The binding is left to produce the actual value for the target property.
      return binding.ProvideValue(serviceProvider);
    }

    #endregion
  }
}
