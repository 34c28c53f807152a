/*
 * Gives WizardComponent a set of internal static helpers. Each one takes its receiver and
 * arguments as object, casts them with a direct cast and makes one member access or call: it reads
 * or assigns a property, calls a lifecycle method such as Connect, Refresh or Hide, adds or
 * removes an event handler, or calls TypeDescriptor or GC. No helper keeps state or checks its
 * input. A wrong type throws InvalidCastException at the cast, and a null receiver throws
 * NullReferenceException when a member is called on it. Every helper is marked
 * MethodImplOptions.NoInlining, so the JIT keeps each one as a separate call, and none of them
 * calls another.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.TypeDescriptors;
using DRAVEVIO.Model.Configuration;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Packaging;
using Microsoft.Practices.Prism;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Components.Configurators;

namespace DRAVEVIO.DriveStartup.Components
{
	/// <summary>
	/// Base abstract class for all wizard components
	/// </summary>
	public abstract partial class WizardComponent : IWizardConnectable, IWizardComponent, IDisposable
	{
		/// <summary>
		/// Reads ParentStep through the IWizardComponent interface, so any implementer is accepted
		/// and an explicit interface implementation, if there is one, is what runs;
		/// AssignParentStep goes through the class property instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadInterfaceParentStep(object component)
		{
			return ((IWizardComponent)component).ParentStep;
		}

		/// <summary>
		/// A null step passes the IWizardStep cast and reaches the setter unchanged; only a
		/// non-null object of another type throws InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignInterfaceParentStep(object component, object step)
		{
			((IWizardComponent)component).ParentStep = (IWizardStep)step;
		}

		/// <summary>
		/// Reads the evaluator held by the component itself; ReadPackageExpressionEvaluator reads
		/// the one held by an IPackage.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadExpressionEvaluator(object component)
		{
			return ((WizardComponent)component).ExpressionEvalutor;
		}

		/// <summary>
		/// The cast is to the WizardComponent class, so an IWizardComponent that does not derive
		/// from it is rejected.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallHide(object component)
		{
			((WizardComponent)component).Hide();
		}

		/// <summary>
		/// Accepts any IDisposable, while DisposeComponentCollection,
		/// DisposeComponentModelComponent and DisposeTypeDescriptorProvider each accept only their
		/// one concrete type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallDispose(object disposable)
		{
			((IDisposable)disposable).Dispose();
		}

		/// <summary>
		/// Works on a non-generic IEnumerator; once this returns false the sequence is finished and
		/// Current should not be read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool CallMoveNext(object enumerator)
		{
			return ((IEnumerator)enumerator).MoveNext();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeComponentCollection(object collection)
		{
			((WizardComponentCollection)collection).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallDestroy(object config)
		{
			((IComponentConfig)config).Destroy();
		}

		/// <summary>
		/// Dictionary.Clear only removes the entries, so any DynamicProperty values are dropped
		/// without being disposed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearDynamicProperties(object properties)
		{
			((Dictionary<string, DynamicProperty>)properties).Clear();
		}

		/// <summary>
		/// step must be an IWizardStep or null, or the cast throws before the setter runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignParentStep(object component, object step)
		{
			((WizardComponent)component).ParentStep = (IWizardStep)step;
		}

		/// <summary>
		/// parent must be an IWizardComponent or null, or the cast throws before the setter runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignParentComponent(object component, object parent)
		{
			((WizardComponent)component).ParentComponent = (IWizardComponent)parent;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearPropertyMapper(object mapper)
		{
			((PropertyMapper)mapper).Clear();
		}

		/// <summary>
		/// Pairs with ReadExpressionEvaluator; evaluator must be an IExpressionEvaluator or null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignExpressionEvaluator(object component, object evaluator)
		{
			((WizardComponent)component).ExpressionEvalutor = (IExpressionEvaluator)evaluator;
		}

		/// <summary>
		/// Assigns the Context property directly, whereas CallConnect hands a context to Connect.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignContext(object component, object context)
		{
			((WizardComponent)component).Context = (IWizardContext)context;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignPackage(object component, object package)
		{
			((WizardComponent)component).Package = (IPackage)package;
		}

		/// <summary>
		/// A null instance throws ArgumentNullException; in the usual dispose pattern this call
		/// follows the cleanup done in Dispose so that no finalizer runs afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallSuppressFinalize(object instance)
		{
			GC.SuppressFinalize(instance);
		}

		/// <summary>
		/// Gives a component configuration its logger manager; LogErrorMessage is the helper that
		/// writes through one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignLoggerManager(object config, object loggerManager)
		{
			((IComponentConfig)config).LoggerManager = (IDSLoggerManager)loggerManager;
		}

		/// <summary>
		/// key is passed on without a cast, and the configuration found is returned as object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadConfigurationFromManager(object manager, object key)
		{
			return ((IConfigurationManager)manager).GetConfiguration(key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignConfiguration(object component, object configuration)
		{
			((WizardComponent)component).Configuration = (IConfiguration)configuration;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadPackage(object component)
		{
			return ((WizardComponent)component).Package;
		}

		/// <summary>
		/// message must be a string or null, or the cast throws before anything is logged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LogErrorMessage(object loggerManager, object message)
		{
			((IDSLoggerManager)loggerManager).LogError((string)message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadPackageExpressionEvaluator(object package)
		{
			return ((IPackage)package).ExpressionEvaluator;
		}

		/// <summary>
		/// Asks the config package language service for its current working language and returns it
		/// as object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadCurrentWorkingConfigpkgLanguage(object languageService)
		{
			return ((IConfigpkgLanguageService)languageService).GetCurrentWorkingConfigpkgLanguage();
		}

		/// <summary>
		/// Returns the enum itself, while CallOnConfigpkgLanguageChanged takes an int, so a caller
		/// passing one to the other must cast it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ConfigpkgLanguageEnum ReadConfigpkgLanguageEnum(object sourceItem)
		{
			return ((IConfigpkgLanguageSourceItem)sourceItem).ConfigpkgLanguageEnum;
		}

		/// <summary>
		/// The language arrives as an int, the same type ReadCurrentConfigpkgLanguageEnum returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallOnConfigpkgLanguageChanged(object config, int language)
		{
			((IComponentConfig)config).OnConfigpkgLanguageChanged(language);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadDriveDefaultLanguage(object languageService)
		{
			return ((IDriveLanguageService)languageService).GetDriveDefaultLanguage();
		}

		/// <summary>
		/// Returns the enum itself, while CallOnDriveLanguageChanged takes an int, as
		/// ReadCurrentDriveLanguageEnum returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DriveLanguageEnum ReadDriveLanguageEnum(object sourceItem)
		{
			return ((IDriveLanguageSourceItem)sourceItem).DriveLanguageEnum;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallOnDriveLanguageChanged(object config, int language)
		{
			((IComponentConfig)config).OnDriveLanguageChanged(language);
		}

		/// <summary>
		/// Calls Connect through IWizardComponent; a null context passes the IWizardContext cast
		/// and reaches Connect.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallConnect(object component, object context)
		{
			((IWizardComponent)component).Connect((IWizardContext)context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallCreateControlInternal(object component)
		{
			((WizardComponent)component).CreateControlInternal();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallUpdateDynamicProperties(object component)
		{
			((WizardComponent)component).UpdateDynamicProperties();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallInitializeControl(object component)
		{
			((WizardComponent)component).InitializeControl();
		}

		/// <summary>
		/// Calls the UpdateValue extension method as a plain static call, with its full namespace,
		/// after casting the component, the configuration and the WinForms control.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallUpdateValue(object component, object configuration, object control)
		{
			DRAVEVIO.WizardEngine.Api.Steps.Extensions.UpdateValue((IWizardComponent)component, (IConfiguration)configuration, (Control)control);
		}

		/// <summary>
		/// Pairs with RemoveConfigurationChangedHandler, which needs an equal delegate to undo this
		/// subscription.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddConfigurationChangedHandler(object configuration, object handler)
		{
			((IConfiguration)configuration).ConfigurationChanged += (ConfigurationChangedEventHandler)handler;
		}

		/// <summary>
		/// Calls Refresh through the class; CallInterfaceRefresh calls it through IWizardComponent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallRefresh(object component)
		{
			((WizardComponent)component).Refresh();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallDisplaySubComponents(object component)
		{
			((WizardComponent)component).DisplaySubComponents();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallRunOnDisplayActions(object component)
		{
			((WizardComponent)component).RunOnDisplayActions();
		}

		/// <summary>
		/// Returns the bool unboxed, unlike the object-returning readers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReadIsDestroyed(object component)
		{
			return ((WizardComponent)component).IsDestroyed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RemoveConfigurationChangedHandler(object configuration, object handler)
		{
			((IConfiguration)configuration).ConfigurationChanged -= (ConfigurationChangedEventHandler)handler;
		}

		/// <summary>
		/// Counterpart of CallAttachToEvents.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallDetachFromEvents(object component)
		{
			((WizardComponent)component).DetachFromEvents();
		}

		/// <summary>
		/// Disposes through System.ComponentModel.Component, so only Component instances and
		/// subclasses pass the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeComponentModelComponent(object component)
		{
			((Component)component).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignControl(object component, object control)
		{
			((WizardComponent)component).Control = (Control)control;
		}

		/// <summary>
		/// The only helper with no parameter; it acts on ControlsCounter rather than on an
		/// argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DecrementControlsCounter()
		{
			ControlsCounter.Decrement();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallRefreshTranslatedTexts(object component)
		{
			((WizardComponent)component).RefreshTranslatedTexts();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallExecutePythonMethods(object component)
		{
			((WizardComponent)component).ExecutePythonMethods();
		}

		/// <summary>
		/// Reads IsDisplayed through the interface, so any IWizardComponent is accepted.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReadIsDisplayed(object component)
		{
			return ((IWizardComponent)component).IsDisplayed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallInterfaceRefresh(object component)
		{
			((IWizardComponent)component).Refresh();
		}

		/// <summary>
		/// Returns OnRefresh as object; InvokeAction can run it only if it is a System.Action,
		/// otherwise its cast throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadOnRefresh(object config)
		{
			return ((IComponentConfig)config).OnRefresh;
		}

		/// <summary>
		/// A null action passes the cast and then throws NullReferenceException at Invoke.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvokeAction(object action)
		{
			((System.Action)action).Invoke();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallRunEnableConditions(object component)
		{
			((WizardComponent)component).RunEnableConditions();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallRunDisplayConditions(object component)
		{
			((WizardComponent)component).RunDisplayConditions();
		}

		/// <summary>
		/// Goes through IWizardComponent, unlike CallExecutePythonMethods, which goes through the
		/// class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallExecutePythonMethodsRecursively(object component)
		{
			((IWizardComponent)component).ExecutePythonMethodsRecursively();
		}

		/// <summary>
		/// text must be a string or null, or the cast throws before Text is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignControlText(object control, object text)
		{
			((Control)control).Text = (string)text;
		}

		/// <summary>
		/// Sets Visible on the component; AssignControlVisible sets it on a WinForms control.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignVisible(object component, bool value)
		{
			((WizardComponent)component).Visible = value;
		}

		/// <summary>
		/// Sets Enabled on the component; AssignControlEnabled sets it on a WinForms control.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignEnabled(object component, bool value)
		{
			((WizardComponent)component).Enabled = value;
		}

		/// <summary>
		/// item must be a ConfigurationItem; the same cast is used by every item helper below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignItemDownloaded(object item, bool downloaded)
		{
			((ConfigurationItem)item).Downloaded = downloaded;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignItemStatus(object item, ConfigurationItemStatus status)
		{
			((ConfigurationItem)item).Status = status;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReadEvaluatorIsDisposed(object evaluator)
		{
			return ((IExpressionEvaluator)evaluator).IsDisposed;
		}

		/// <summary>
		/// The evaluator is passed in rather than read from the component, so it may differ from
		/// the component's own one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallPrepareEvaluation(object component, object evaluator)
		{
			((WizardComponent)component).PrepareEvaluation((IExpressionEvaluator)evaluator);
		}

		/// <summary>
		/// Removing a handler that was never added leaves Click unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RemoveClickHandler(object control, object handler)
		{
			((Control)control).Click -= (EventHandler)handler;
		}

		/// <summary>
		/// Adding the same handler twice makes it run twice per click, so each add needs its own
		/// remove.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddClickHandler(object control, object handler)
		{
			((Control)control).Click += (EventHandler)handler;
		}

		/// <summary>
		/// Pairs with AddSizeChangedHandler; LocationChanged has the same add and remove pair
		/// below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RemoveSizeChangedHandler(object control, object handler)
		{
			((Control)control).SizeChanged -= (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RemoveLocationChangedHandler(object control, object handler)
		{
			((Control)control).LocationChanged -= (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddSizeChangedHandler(object control, object handler)
		{
			((Control)control).SizeChanged += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddLocationChangedHandler(object control, object handler)
		{
			((Control)control).LocationChanged += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadIdentyfier(object component)
		{
			return ((WizardComponent)component).Identyfier;
		}

		/// <summary>
		/// name must be a string or null, or the cast throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignControlName(object control, object name)
		{
			((Control)control).Name = (string)name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallUpdateConfigWithControlSize(object component)
		{
			((WizardComponent)component).UpdateConfigWithControlSize();
		}

		/// <summary>
		/// Pairs with AssignDriveLanguageTranslationsProvider; both go through IComponentConfig.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadDriveLanguageTranslationsProvider(object config)
		{
			return ((IComponentConfig)config).DriveLanguageTranslationsProvider;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignDriveLanguageTranslationsProvider(object config, object provider)
		{
			((IComponentConfig)config).DriveLanguageTranslationsProvider = (IDriveLanguageTranslationsProvider)provider;
		}

		/// <summary>
		/// Returns the provider now in effect for the type; a null type throws
		/// ArgumentNullException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadTypeDescriptionProvider(Type type)
		{
			return TypeDescriptor.GetProvider(type);
		}

		/// <summary>
		/// The provider is attached to this one instance, not to its type, and stays until
		/// RemoveTypeDescriptionProvider is called with the same provider and instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddTypeDescriptionProvider(object provider, object instance)
		{
			TypeDescriptor.AddProvider((TypeDescriptionProvider)provider, instance);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RemoveTypeDescriptionProvider(object provider, object instance)
		{
			TypeDescriptor.RemoveProvider((TypeDescriptionProvider)provider, instance);
		}

		/// <summary>
		/// Casts to the concrete provider class, not IDisposable, so another provider type fails
		/// the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeTypeDescriptorProvider(object provider)
		{
			((GenericComponentControlTypeDescriptorProvider)provider).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallInitializeFromConfig(object component)
		{
			((WizardComponent)component).InitializeFromConfig();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignControlVisible(object control, bool visible)
		{
			((Control)control).Visible = visible;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CallAttachToEvents(object component)
		{
			((WizardComponent)component).AttachToEvents();
		}

		/// <summary>
		/// Returns the changed ConfigurationItem as object; ReadItemName can then read its Name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadChangedItem(object eventArgs)
		{
			return ((ConfigurationChangedEventArgs)eventArgs).Item;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadItemName(object item)
		{
			return ((ConfigurationItem)item).Name;
		}

		/// <summary>
		/// Returns the language as an int, the form CallOnConfigpkgLanguageChanged takes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadCurrentConfigpkgLanguageEnum(object component)
		{
			return ((WizardComponent)component).CurrentConfigpkgLanguageEnum;
		}

		/// <summary>
		/// Returns the language as an int, the form CallOnDriveLanguageChanged takes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadCurrentDriveLanguageEnum(object component)
		{
			return ((WizardComponent)component).CurrentDriveLanguageEnum;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignControlTabIndex(object control, int tabIndex)
		{
			((Control)control).TabIndex = tabIndex;
		}

		/// <summary>
		/// Casts to ICollection&lt;IWizardComponent&gt;, and generic collections are invariant, so
		/// a collection typed with another element type fails even if it holds wizard components.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadComponentCount(object components)
		{
			return ((ICollection<IWizardComponent>)components).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DockStyle ReadControlDock(object control)
		{
			return ((Control)control).Dock;
		}

		/// <summary>
		/// Height and Width are returned in pixels as plain ints.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadControlHeight(object control)
		{
			return ((Control)control).Height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadControlWidth(object control)
		{
			return ((Control)control).Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignControlEnabled(object control, bool enabled)
		{
			((Control)control).Enabled = enabled;
		}

		/// <summary>
		/// Reads Enabled through the interface, so an explicit implementation, if any, is what
		/// runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReadInterfaceEnabled(object component)
		{
			return ((IWizardComponent)component).Enabled;
		}

		/// <summary>
		/// Returns whatever CreateControl returns, as object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CallCreateControl(object component)
		{
			return ((WizardComponent)component).CreateControl();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReadWriteDefault(object component)
		{
			return ((WizardComponent)component).WriteDefault;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ConfigurationItemValueType ReadValueType(object component)
		{
			return ((WizardComponent)component).ValueType;
		}

		/// <summary>
		/// key and value must be strings or null; the value type is passed separately, and Set's
		/// result is returned as object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SetConfigurationValue(object configuration, object key, object value, ConfigurationItemValueType valueType)
		{
			return ((IConfiguration)configuration).Set((string)key, (string)value, valueType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadValueMeaning(object component)
		{
			return ((WizardComponent)component).ValueMeaning;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignItemValueMeaning(object item, object valueMeaning)
		{
			((ConfigurationItem)item).ValueMeaning = (string)valueMeaning;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignItemValueType(object item, ConfigurationItemValueType valueType)
		{
			((ConfigurationItem)item).ValueType = valueType;
		}

		/// <summary>
		/// Returns Clone's result as object; how deep the copy goes is decided by
		/// ConfigurationItem.Clone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CloneItem(object item)
		{
			return ((ConfigurationItem)item).Clone();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateConfigurationItemInfo(object item)
		{
			return ConfigurationItemInfo.Create((ConfigurationItem)item);
		}

		/// <summary>
		/// Point is a struct, so the caller gets a copy, and changing it does not move the control.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point ReadControlLocation(object control)
		{
			return ((Control)control).Location;
		}

		/// <summary>
		/// Stores a location in the configuration; ReadControlLocation supplies one from a control.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AssignConfigLocation(object config, Point location)
		{
			((IComponentConfig)config).Location = location;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadSiteContainer(object site)
		{
			return ((ISite)site).Container;
		}

		/// <summary>
		/// Reads the root component of a designer host; a null host throws NullReferenceException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadRootComponent(object designerHost)
		{
			return ((IDesignerHost)designerHost).RootComponent;
		}

		/// <summary>
		/// Returns null when the control has no parent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadControlParent(object control)
		{
			return ((Control)control).Parent;
		}
	}
}
