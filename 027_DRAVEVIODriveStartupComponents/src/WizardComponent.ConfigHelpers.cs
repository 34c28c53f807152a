/*
 * Static adapters that take their arguments as object, cast them to a concrete type and forward to
 * exactly one member. The types are the wizard component, its IComponentConfig, the configuration
 * store, WinForms controls, reflection members and designer services. Each one is marked
 * NoInlining, so the JIT keeps it as a separate call frame instead of folding it into the caller.
 * A wrong argument type fails at the cast with InvalidCastException. A null target passes the
 * reference cast and then fails with NullReferenceException at the member access. Most
 * IComponentConfig fields come as Get/Set pairs over the same property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;
using ConfigurationItem = DRAVEVIO.WizardEngine.Api.Configuration.ConfigurationItem;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// Designer class for WPA Wizard Wizard Component. Provides basic implementation of PropertyChanged event raise
    /// </summary>
    public abstract partial class WizardComponent : IWizardConnectable, IWizardComponent, IDisposable
    {
        #region helpers

        /// <summary>
        /// Reads the grid column from the configuration; SetConfigColumn below writes the same
        /// property, so a value set there is what this returns unless IComponentConfig's
        /// implementation changes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetConfigColumn(object config)
        {
            return ((IComponentConfig)config).Column;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigColumn(object config, int column)
        {
            ((IComponentConfig)config).Column = column;
        }

        /// <summary>
        /// The comment argument is cast to string, so null is passed through unchanged and stored
        /// as null, while a non-string object such as a boxed int throws InvalidCastException
        /// before the config is touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigComment(object config, object comment)
        {
            ((IComponentConfig)config).Comment = (string)comment;
        }

        /// <summary>
        /// The string comes back typed as object, so callers must cast it back to string
        /// themselves; a null Comment is returned as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigComment(object config)
        {
            return ((IComponentConfig)config).Comment;
        }

        /// <summary>
        /// Detaches a handler attached through AddPropertyChangedHandler; the caller must pass the
        /// same delegate it attached, since the cast only changes the static type and not which
        /// delegate is removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemovePropertyChangedHandler(object source, object handler)
        {
            ((INotifyPropertyChanged)source).PropertyChanged -= (PropertyChangedEventHandler)handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddPropertyChangedHandler(object source, object handler)
        {
            ((INotifyPropertyChanged)source).PropertyChanged += (PropertyChangedEventHandler)handler;
        }

        /// <summary>
        /// Casts to the abstract WizardComponent class rather than to IWizardComponent, so an
        /// object that only implements the interface fails here with InvalidCastException; the same
        /// holds for every helper in this region that casts to WizardComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfiguration(object component)
        {
            return ((WizardComponent)component).Configuration;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsDataBound(object component)
        {
            return ((WizardComponent)component).IsDataBound;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDataBinding(object component)
        {
            return ((WizardComponent)component).DataBinding;
        }

        /// <summary>
        /// Looks the key up through the IConfiguration string indexer; the key must be a string or
        /// null, and what a missing key yields is decided by the IConfiguration implementation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigurationEntry(object configuration, object key)
        {
            return ((IConfiguration)configuration)[(string)key];
        }

        /// <summary>
        /// The configpkg language and drive language selectors are both exposed as plain ints; this
        /// helper and the next read the two separate properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetConfigCurrentConfigpkgLanguageEnum(object config)
        {
            return ((IComponentConfig)config).CurrentConfigpkgLanguageEnum;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetConfigCurrentDriveLanguageEnum(object config)
        {
            return ((IComponentConfig)config).CurrentDriveLanguageEnum;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetContext(object component)
        {
            return ((WizardComponent)component).Context;
        }

        /// <summary>
        /// Returns true for both null and "", and false for whitespace such as " ", which has
        /// length 1; a non-string argument throws instead of returning false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmptyString(object text)
        {
            return string.IsNullOrEmpty((string)text);
        }

        /// <summary>
        /// Does no null or format checking of its own; the whole decision is made by
        /// ParameterAddress.IsValid on the string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsValidParameterAddress(object address)
        {
            return ParameterAddress.IsValid((string)address);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetConfigRow(object config)
        {
            return ((IComponentConfig)config).Row;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigRow(object config, int row)
        {
            ((IComponentConfig)config).Row = row;
        }

        /// <summary>
        /// This overload takes an explicit language and is told apart from the one further down
        /// only by its count of six parameters, since every argument is typed object; note that the
        /// component comes before the property name here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddOrUpdateConfigTranslation(object config, object component, object property, object language, object value, bool forceUpdate)
        {
            return ((IComponentConfig)config).AddOrUpdateTranslation((IWizardComponent)component, (string)property, (string)language, (string)value, forceUpdate);
        }

        /// <summary>
        /// Activator.CreateInstance(Type) needs a constructor it can call with no arguments; an
        /// abstract type or one without such a constructor throws, and a value type comes back as
        /// its boxed default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateInstanceOfType(Type type)
        {
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// Returns whatever IComponentConfig.Clone produces, typed as object, so the caller decides
        /// what type to cast the copy back to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CloneConfig(object config)
        {
            return ((IComponentConfig)config).Clone();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsDesignMode(object component, bool value)
        {
            ((WizardComponent)component).IsDesignMode = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetValue(object component)
        {
            return ((WizardComponent)component).Value;
        }

        /// <summary>
        /// Uses the string inequality operator, which compares ordinally and is case-sensitive:
        /// "Speed" vs "speed" gives true, null vs "" gives true, and null vs null gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringsDiffer(object first, object second)
        {
            return (string)first != (string)second;
        }

        /// <summary>
        /// Routes through the StringExtensions helper in Core.Lib rather than string.IsNullOrEmpty;
        /// like IsNullOrEmptyString, it casts first, so a non-string argument throws before that
        /// helper runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNotNullAndNotEmptyString(object text)
        {
            return StringExtensions.IsNotNullAndNotEmpty((string)text);
        }

        /// <summary>
        /// Reads Mode through WizardComponent; GetComponentMode further down reads the same-named
        /// property through IWizardComponent and so also accepts components that are not
        /// WizardComponent subclasses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ControlMode GetMode(object component)
        {
            return ((WizardComponent)component).Mode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetVisible(object component)
        {
            return ((WizardComponent)component).Visible;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetValueRequired(object component)
        {
            return ((WizardComponent)component).ValueRequired;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTranslatedDisplayName(object component)
        {
            return ((WizardComponent)component).TranslatedDisplayName;
        }

        /// <summary>
        /// Control.IsDisposed can still be read after the control has been disposed, so this can be
        /// used as a guard before other calls on the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsControlDisposed(object control)
        {
            return ((Control)control).IsDisposed;
        }

        /// <summary>
        /// Returns the child ControlCollection typed as object; AddToControlCollection casts it
        /// back to Control.ControlCollection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControls(object control)
        {
            return ((Control)control).Controls;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetComponentControl(object component)
        {
            return ((IWizardComponent)component).Control;
        }

        /// <summary>
        /// In WinForms, adding a control that already has a parent moves it out of the old parent's
        /// collection, and adding null returns without doing anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToControlCollection(object controls, object control)
        {
            ((Control.ControlCollection)controls).Add((Control)control);
        }

        /// <summary>
        /// Calls the Mapp overload that takes the whole config and no property name;
        /// MapControlProperty below calls the overload that takes a property name and returns a
        /// bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void MapControl(object mapper, object control, object config)
        {
            ((PropertyMapper)mapper).Mapp((Control)control, (IComponentConfig)config);
        }

        /// <summary>
        /// MemberInfo.GetCustomAttributes returns an object array holding only attributes of
        /// attributeType or a derived type, and an empty array when there are none; for properties
        /// and events the inherit flag is ignored by reflection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberCustomAttributes(object member, Type attributeType, bool inherit)
        {
            return ((MemberInfo)member).GetCustomAttributes(attributeType, inherit);
        }

        /// <summary>
        /// Expects an element of the array above, so it only works when the attribute type asked
        /// for was DisplayNameAttribute or a type derived from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDisplayNameAttributeValue(object attribute)
        {
            return ((DisplayNameAttribute)attribute).DisplayName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberName(object member)
        {
            return ((MemberInfo)member).Name;
        }

        /// <summary>
        /// string.Concat treats null arguments as empty, so ("Speed", null, "1") gives "Speed1" and
        /// the result is never null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetEnabled(object component)
        {
            return ((WizardComponent)component).Enabled;
        }

        /// <summary>
        /// Calls the OnChildComponentAdded hook directly on the component; it does not go through
        /// AddChildControl, which adds the child via IWizardComponent.AddControl.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallOnChildComponentAdded(object component, object child)
        {
            ((WizardComponent)component).OnChildComponentAdded((IWizardComponent)child);
        }

        /// <summary>
        /// The null handling of this path is left to EventsExtensions.Raise, unlike InvokeHandler
        /// below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RaiseEvent(object handler, object sender, object args)
        {
            EventsExtensions.Raise((EventHandler)handler, sender, (EventArgs)args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetParentStep(object component)
        {
            return ((WizardComponent)component).ParentStep;
        }

        /// <summary>
        /// Hands the evaluator to the component through the interface, so any IWizardComponent
        /// works here, not only WizardComponent subclasses.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PrepareComponentEvaluation(object component, object evaluator)
        {
            ((IWizardComponent)component).PrepareEvaluation((IExpressionEvaluator)evaluator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetParentComponent(object component)
        {
            return ((WizardComponent)component).ParentComponent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddChildControl(object component, object child)
        {
            ((IWizardComponent)component).AddControl((IWizardComponent)child);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ControlMode GetComponentMode(object component)
        {
            return ((IWizardComponent)component).Mode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallOnValueChanged(object component, object args)
        {
            ((WizardComponent)component).OnValueChanged((EventArgs)args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsControlCreated(object component)
        {
            return ((WizardComponent)component).IsControlCreated;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPropertyName(object args)
        {
            return ((PropertyChangedEventArgs)args).PropertyName;
        }

        /// <summary>
        /// For strings the == operator calls string.Equals, so this gives the same result as
        /// StringEquals for every input and is always the inverse of StringsDiffer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSameString(object first, object second)
        {
            return (string)first == (string)second;
        }

        /// <summary>
        /// Returns the result of SaveValueAndCheckMode typed as object, whatever its declared type
        /// is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallSaveValueAndCheckMode(object component)
        {
            return ((WizardComponent)component).SaveValueAndCheckMode();
        }

        /// <summary>
        /// Calls the delegate directly, so a null handler throws NullReferenceException, and every
        /// handler in an invocation list runs in order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeHandler(object handler, object sender, object args)
        {
            ((EventHandler)handler).Invoke(sender, (EventArgs)args);
        }

        /// <summary>
        /// TypeDescriptor.GetProperties returns properties as the component model sees them, which
        /// can include ones added or filtered by type descriptor providers and designers, not just
        /// the reflected public properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTypeProperties(object component)
        {
            return TypeDescriptor.GetProperties(component);
        }

        /// <summary>
        /// PropertyDescriptorCollection.Find returns null when nothing matches; with ignoreCase set
        /// to true, "value" finds a descriptor named "Value".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FindProperty(object properties, object name, bool ignoreCase)
        {
            return ((PropertyDescriptorCollection)properties).Find((string)name, ignoreCase);
        }

        /// <summary>
        /// Reads through the descriptor rather than through reflection; a null descriptor from
        /// FindProperty has to be checked before calling this, or it throws NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPropertyValue(object property, object component)
        {
            return ((PropertyDescriptor)property).GetValue(component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object first, object second)
        {
            return string.Equals((string)first, (string)second);
        }

        /// <summary>
        /// Passes the component to the translation service, which updates the translations recorded
        /// for that component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RenameComponentTranslations(object translationService, object component)
        {
            ((IConfigpkgTranslationService)translationService).RenameTranslationsForComponent((IWizardComponent)component);
        }

        /// <summary>
        /// Overload without a language argument, five parameters against six in the one above; it
        /// calls the AddOrUpdateTranslation overload on IComponentConfig that also takes no
        /// language.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AddOrUpdateConfigTranslation(object config, object component, object property, object value, bool forceUpdate)
        {
            return ((IComponentConfig)config).AddOrUpdateTranslation((IWizardComponent)component, (string)property, (string)value, forceUpdate);
        }

        /// <summary>
        /// Component.Site is null when the component has not been sited, as is normal outside a
        /// design surface.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetComponentSite(object component)
        {
            return ((Component)component).Site;
        }

        /// <summary>
        /// By IServiceProvider convention a service that is not available comes back as null, and
        /// this helper passes that null on to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetServiceOfType(object provider, Type serviceType)
        {
            return ((IServiceProvider)provider).GetService(serviceType);
        }

        /// <summary>
        /// Announces a member change to the designer's IComponentChangeService; the service usually
        /// comes from GetComponentSite then GetServiceOfType, and a null site or service has to be
        /// checked first, or the casts here or in GetServiceOfType let a null through to a
        /// NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void NotifyComponentChanged(object changeService, object component, object member, object oldValue, object newValue)
        {
            ((IComponentChangeService)changeService).OnComponentChanged(component, (MemberDescriptor)member, oldValue, newValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsDisplayed(object component)
        {
            return ((WizardComponent)component).IsDisplayed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTranslatedDefaultValue(object component)
        {
            return ((WizardComponent)component).TranslatedDefaultValue;
        }

        /// <summary>
        /// The value is cast to string before it is assigned, so only a string or null can be
        /// stored through this helper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValue(object component, object value)
        {
            ((WizardComponent)component).Value = (string)value;
        }

        /// <summary>
        /// Returns the bool that the named-property Mapp overload gives back for this control and
        /// config.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MapControlProperty(object mapper, object propertyName, object control, object config)
        {
            return ((PropertyMapper)mapper).Mapp((string)propertyName, (Control)control, (IComponentConfig)config);
        }

        /// <summary>
        /// ColumnSpan and RowSpan below are ints read and written straight through
        /// IComponentConfig, with no checks of their own on range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetConfigColumnSpan(object config)
        {
            return ((IComponentConfig)config).ColumnSpan;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigColumnSpan(object config, int columnSpan)
        {
            ((IComponentConfig)config).ColumnSpan = columnSpan;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigDataBinding(object config)
        {
            return ((IComponentConfig)config).DataBinding;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigDataBinding(object config, object dataBinding)
        {
            ((IComponentConfig)config).DataBinding = (string)dataBinding;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigDefaultValue(object config)
        {
            return ((IComponentConfig)config).DefaultValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigDefaultValue(object config, object defaultValue)
        {
            ((IComponentConfig)config).DefaultValue = (string)defaultValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigDescription(object config)
        {
            return ((IComponentConfig)config).Description;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigDescription(object config, object description)
        {
            ((IComponentConfig)config).Description = (string)description;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigDisplayName(object config)
        {
            return ((IComponentConfig)config).DisplayName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigDisplayName(object config, object displayName)
        {
            ((IComponentConfig)config).DisplayName = (string)displayName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallOnEnabledChanged(object component, object args)
        {
            ((WizardComponent)component).OnEnabledChanged((EventArgs)args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigId(object config)
        {
            return ((IComponentConfig)config).Id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigId(object config, object id)
        {
            ((IComponentConfig)config).Id = (string)id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ControlMode GetConfigMode(object config)
        {
            return ((IComponentConfig)config).Mode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigMode(object config, ControlMode mode)
        {
            ((IComponentConfig)config).Mode = mode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigTranslatedDefaultValue(object config)
        {
            return ((IComponentConfig)config).TranslatedDefaultValue;
        }

        /// <summary>
        /// Takes the value before the component, the reverse of the AddOrUpdateConfigTranslation
        /// overloads; the same order is used for the description and display-name update helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateConfigTranslatedDefaultValue(object config, object value, object component)
        {
            ((IComponentConfig)config).UpdateTranslatedDefaultValue((string)value, (IWizardComponent)component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigTranslatedDescription(object config)
        {
            return ((IComponentConfig)config).TranslatedDescription;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateConfigTranslatedDescription(object config, object value, object component)
        {
            ((IComponentConfig)config).UpdateTranslatedDescription((string)value, (IWizardComponent)component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigTranslatedDisplayName(object config)
        {
            return ((IComponentConfig)config).TranslatedDisplayName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateConfigTranslatedDisplayName(object config, object value, object component)
        {
            ((IComponentConfig)config).UpdateTranslatedDisplayName((string)value, (IWizardComponent)component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetConfigRowSpan(object config)
        {
            return ((IComponentConfig)config).RowSpan;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigRowSpan(object config, int rowSpan)
        {
            ((IComponentConfig)config).RowSpan = rowSpan;
        }

        /// <summary>
        /// Unwraps FormattedValue.Value, handing it back typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFormattedValue(object formattedValue)
        {
            return ((FormattedValue)formattedValue).Value;
        }

        /// <summary>
        /// ConfigurationItem here is the alias for
        /// DRAVEVIO.WizardEngine.Api.Configuration.ConfigurationItem from the using directive, not
        /// a type in this namespace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOwnConfigurationItem(object component)
        {
            return ((WizardComponent)component).ConfigurationItem;
        }

        /// <summary>
        /// Reads Value from the aliased ConfigurationItem type, such as the item that
        /// GetOwnConfigurationItem returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetConfigurationItemValue(object item)
        {
            return ((ConfigurationItem)item).Value;
        }

        /// <summary>
        /// ValueRequired and WriteDefault come as bool Get/Set pairs over IComponentConfig.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetConfigValueRequired(object config)
        {
            return ((IComponentConfig)config).ValueRequired;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigValueRequired(object config, bool valueRequired)
        {
            ((IComponentConfig)config).ValueRequired = valueRequired;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CallOnVisibleChanged(object component, object args)
        {
            ((WizardComponent)component).OnVisibleChanged((EventArgs)args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetConfigWriteDefault(object config)
        {
            return ((IComponentConfig)config).WriteDefault;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConfigWriteDefault(object config, bool writeDefault)
        {
            ((IComponentConfig)config).WriteDefault = writeDefault;
        }

        /// <summary>
        /// Calls ValueMeaningBuilder on the component with the value cast to string;
        /// BuildTranslatedValueMeaning does the same through TranslatedValueMeaningBuilder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BuildValueMeaning(object component, object forValue)
        {
            return ((WizardComponent)component).ValueMeaningBuilder((string)forValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BuildTranslatedValueMeaning(object component, object forValue)
        {
            return ((WizardComponent)component).TranslatedValueMeaningBuilder((string)forValue);
        }

        /// <summary>
        /// Detaches through the IWizardComponent event, so the handler given must be the one
        /// attached through AddValueChangedHandler to the same component.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RemoveValueChangedHandler(object component, object handler)
        {
            ((IWizardComponent)component).ValueChanged -= (EventHandler)handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddValueChangedHandler(object component, object handler)
        {
            ((IWizardComponent)component).ValueChanged += (EventHandler)handler;
        }

        /// <summary>
        /// Assigns the parent through the interface; a null parent passes the cast and is assigned
        /// as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetParentComponent(object component, object parent)
        {
            ((IWizardComponent)component).ParentComponent = (IWizardComponent)parent;
        }

        #endregion
    }
}
