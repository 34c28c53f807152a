/*
 * Generic base for wizard components that pair one WinForms control type T with one configuration
 * type TConfig. The factory overrides build fresh instances of both through their parameterless
 * constructors. The typed Config and Control properties cast the base class's objects back to
 * these types. GetControlType derives a display name for a component type from DisplayName
 * attributes or type names.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Components
{
    public abstract class DsGenericComponent<T, TConfig> : WizardComponent
    where T : Control, new()
    where TConfig : ComponentConfig, new()
{
        /// <summary>
        /// The component keeps the size its configuration defines instead of being docked into its
        /// cell.
        /// </summary>
        protected virtual void ChangeComponentWidthBehaviourToUseADefinedSize()
        {
            Config.Dock = System.Windows.Forms.DockStyle.None;
        }

        public virtual TConfig Config
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // This is a direct cast, so it throws InvalidCastException if the base config is
                // of another type.
                return (TConfig)base.Config;
            }
        }
        public virtual T Control
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The as-cast yields null when no control exists or it is not a T, which is why
                // derived classes test Control for null.
                return base.Control as T;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Control CreateControl()
        {
            return new T();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override IComponentConfig CreateConfig()
        {
            return new TConfig();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override string GetControlType(Type type)
        {
            string displayName = string.Empty;
            // A type whose direct base is not generic is named by its own DisplayName attribute,
            // or else by its class name.
            if (!type.BaseType.IsGenericType)
            {
                object[] customAttributes = type.GetCustomAttributes(typeof(DisplayNameAttribute), inherit: false);
                if (customAttributes.Length != 0)
                {
                    return ((DisplayNameAttribute)customAttributes[0]).DisplayName;
                }
                return type.Name;
            }
            // Otherwise the first generic argument of the direct base supplies the name. Example:
            // DsComments derives from DsGenericComponent<CommentsControl, ComponentConfig>, so the
            // result is CommentsControl's DisplayName if it declares one, otherwise
            // "CommentsControl".
            Type[] genericArguments = type.BaseType.GetGenericArguments();
            if (genericArguments.Length == 0)
            {
                return displayName;
            }
            Type argumentType = genericArguments[0];
            // Only Control subclasses are checked for the attribute, and inherit: false ignores
            // attributes on their base classes. Other argument types fall through to their plain
            // type name.
            if (argumentType.IsSubclassOf(typeof(Control)))
            {
                object[] argumentAttributes = argumentType.GetCustomAttributes(typeof(DisplayNameAttribute), inherit: false);
                if (argumentAttributes.Length != 0)
                {
                    return ((DisplayNameAttribute)argumentAttributes[0]).DisplayName;
                }
            }
            displayName = argumentType.Name;
            return displayName;
        }
    }
}
