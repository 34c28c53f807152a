/*
 * Supplies translated strings to XAML through a markup extension that looks up its Key in
 * LocalizationManager.Instance, using either the target object or a chosen ancestor view as the
 * lookup context. ProvideValueInternal validates the key, subscribes the instance to
 * LocalizationManager.LanguageChangedEvent and returns the first translation. When the language
 * changes, the handler translates again for the stored TargetObject and passes the result to
 * UpdateValue. The ancestor is found by climbing FrameworkElement.Parent links toward the view
 * type named by the first loaded assembly that carries RootViewTypeAttribute.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using Dravevio.Tools.Common.Localization.Models;

namespace Dravevio.Tools.Common.Localization
{
    /// <summary>
    /// Declares the markup result as a string; the translation key is held in Key.
    /// </summary>
    [MarkupExtensionReturnType(typeof(string))]
    [ContentProperty("Key")]
    public class LocalizationExtension : UpdatableMarkupExtension
    {
        #region Properties
        public string Key { get; set; }
        #endregion

        #region Methods
        protected override object ProvideValueInternal(IServiceProvider serviceProvider)
        {
            // An empty or missing key is rejected at once, so lookups never run with a blank key.
            if(string.IsNullOrEmpty(this.Key))
            {
                throw new ArgumentException($"The property {nameof(this.Key)} must have a valid value.");
            }

            var provideValueTarget = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;

            if(provideValueTarget == null)
            {
                // With no target service there is nothing to bind to, so a placeholder is
                // returned; Key "Title" gives "LocalizationExtension [Title] ".
                return string.Format("LocalizationExtension [{0}] ", this.Key);
            }

            var targetObject = provideValueTarget.TargetObject;

            // Removing the handler before adding it keeps one subscription per instance, even if
            // ProvideValueInternal runs several times.
            LocalizationManager.LanguageChangedEvent -= this.HandleLanguageChange;
            LocalizationManager.LanguageChangedEvent += this.HandleLanguageChange;

            return this.TranslateValue(targetObject);
        }

        private object TranslateValue(object targetObject)
        {
            // Objects that are not FrameworkElements are passed to the indexer as they are.
            if(!(targetObject is FrameworkElement))
            {
                return LocalizationManager.Instance[targetObject, this.Key];
            }
            FrameworkElement image = targetObject as FrameworkElement;
            Type rootViewType = this.GetRootViewType();
            return LocalizationManager.Instance[this.GetAncestor(image, rootViewType), this.Key];
        }

        /// <summary>
        /// Checks each parent rather than o itself: for Button in Grid in MainView, with u
        /// MainView, the call returns MainView; if no parent matches, or u is null, it returns the
        /// topmost element.
        /// </summary>
        private FrameworkElement GetAncestor(FrameworkElement o, Type u)
        {
            if(o != null)
            {
                FrameworkElement parent = o.Parent as FrameworkElement;
                if(parent == null)
                {
                    return o;
                }
                if(parent.GetType() == u)
                {
                    return parent;
                }
                return this.GetAncestor(parent, u);
            }
            return null;
        }

        private Type GetRootViewType()
        {
            // Assemblies are scanned in AppDomain order, so the first one carrying the attribute
            // wins; null means no assembly has it.
            foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                object[] attributes = a.GetCustomAttributes(typeof(RootViewTypeAttribute), false);

                if(attributes.Length == 0)
                {
                    continue;
                }

                return ((RootViewTypeAttribute)attributes[0]).RootViewType;
            }

            return null;
        }

        private void HandleLanguageChange(object sender, EventArgs e)
        {
            if(this.TargetObject is DependencyObject dependencyObject)
            {
                var dispatcher = dependencyObject.Dispatcher;
                // Re-translation only runs while the target's dispatcher thread is alive and not
                // shutting down.
                if(dispatcher?.Thread != null && !dispatcher.HasShutdownStarted && !dispatcher.HasShutdownFinished)
                {
                    if(dispatcher.Thread.IsAlive)
                    {
                        this.UpdateValue(this.TranslateValue(this.TargetObject));
                        return;
                    }
                }
            }

            // Reached when the target is gone or its dispatcher is unusable, so the handler
            // removes itself and stops receiving changes.
            LocalizationManager.LanguageChangedEvent -= this.HandleLanguageChange;
        }

        #endregion
    }
}
