/*
 * Lets a XAML markup extension push new values into the property it was applied to after its first
 * evaluation. ProvideValue records the target object and property, then hands off to the
 * subclass's ProvideValueInternal. Later, a subclass calls UpdateValue, which writes either a
 * dependency property on the target's thread or a plain CLR property through reflection.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace Dravevio.Tools.Common.Localization.Models
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public class RootViewTypeAttribute : Attribute
    {
        public Type RootViewType { get; private set; }

        public RootViewTypeAttribute(Type rootViewtype)
        {
            RootViewType = rootViewtype;
        }
    }

    public abstract class UpdatableMarkupExtension : MarkupExtension
    {
        protected abstract object ProvideValueInternal(IServiceProvider serviceProvider);

        protected object TargetObject { get; private set; }
        protected object TargetProperty { get; private set; }

        /// <summary>
        /// Sealed so every subclass goes through the target capture. Without an IProvideValueTarget
        /// service, the target keeps its earlier values, which are null at first.
        /// </summary>
        public sealed override object ProvideValue(IServiceProvider serviceProvider)
        {
            var pvt = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;

            if (pvt != null)
            {
                TargetObject = pvt.TargetObject;
                TargetProperty = pvt.TargetProperty;
            }

            return ProvideValueInternal(serviceProvider);
        }

        protected void UpdateValue(object value)
        {
            var context = new UpdateContext();
            context.value = value;

            // Updates are dropped when no target object was captured.
            if (TargetObject == null)
                return;

            if (TargetProperty is DependencyProperty)
            {
                context.target = TargetObject as DependencyObject;
                context.prop = TargetProperty as DependencyProperty;

                Action writeback = context.Apply;

                // A DependencyObject may only be set on its owning thread. Invoke blocks until the
                // write is done.
                if (context.target.CheckAccess())
                    writeback();
                else
                    context.target.Dispatcher.Invoke(writeback);
            }
            else
            {
                (TargetProperty as PropertyInfo).SetValue(TargetObject, context.value, null);
            }
        }

        /// <summary>
        /// Bundles the value and target so Apply can run as a parameterless Action on the
        /// dispatcher.
        /// </summary>
        private sealed class UpdateContext
        {
            public object value;
            public DependencyObject target;
            public DependencyProperty prop;

            internal void Apply()
            {
                target.SetValue(prop, value);
            }
        }
    }
}
