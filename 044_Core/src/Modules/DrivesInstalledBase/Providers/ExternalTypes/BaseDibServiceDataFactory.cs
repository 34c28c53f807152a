/*
 * Reads values out of a wizard configuration for derived factories that build DIB service data.
 * Initialize stores the value provider and a clone of the input args. Every later lookup walks the
 * configuration's pages and components, matching each component's data target, ignoring case,
 * against a binding that the subclass computes from a property name in GetDataBinding. Scalar
 * lookups return the first matching component's value, optionally decoded to bool, DateTime or
 * double by the value provider. CreateComponents instead gathers the pages holding a matching
 * binding and passes each page position and binding suffix to a creator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using Core.Modules.DrivesInstalledBase.Models;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes;

abstract class BaseDibServiceDataFactory: IBaseDibServiceDataFactory
{
	/// <summary>
	/// Joins a binding and a suffix in one data target, so several components can share a binding,
	/// as in "Motor|2".
	/// </summary>
	public const char   MultiBindingSeparator = '|';
	/// <summary>
	/// Makes Dispose(bool) run its cleanup once; later calls return at once.
	/// </summary>
	private     bool    _disposed;
	protected   DibSenderInputArgs      inputData;
	protected   IWizardComponentValueProvider valueProvider;

	public BaseDibServiceDataFactory()
	{
	}

	/// <summary>
	/// False before Initialize, after Dispose, and when Initialize got null args; what counts as
	/// empty is decided by DibSenderInputArgs.IsNullOrEmpty.
	/// </summary>
	public bool Initialized => !DibSenderInputArgs.IsNullOrEmpty(inputData);

	public void Dispose()
	{
		Dispose(true);
	}

	public virtual void Initialize(IWizardComponentValueProvider provider, DibSenderInputArgs args)
	{
		valueProvider = provider;
		// A clone is kept, so Dispose frees the factory's own copy; null args, or a clone that is
		// not DibSenderInputArgs, leaves inputData null and Initialized false.
		inputData     = args?.Clone() as DibSenderInputArgs;
	}

	/// <summary>
	/// Finds the first table component whose data target equals targetBinding and which has a value; if found, decodes its rows and returns them
	/// </summary>
	protected internal List<WizardTableRowValues> FindFirstTableWithData(string targetBinding)
	{
		if (!Initialized)
			return null;

		// The predicate needs a table type, an equal data target ignoring case and a non-empty
		// value; a miss returns WizardComponentConfiguration.Empty rather than null, hence both
		// checks below.
		WizardComponentConfiguration component = FindFirstComponent((p, c) => c is WizardTableConfiguration && string.Equals(c.DataTarget, targetBinding, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(c.Value));
		if(component == null || component == WizardComponentConfiguration.Empty)
			return null;

		if (component is not WizardTableConfiguration tableComponent)
			return null;

		return valueProvider.DecodeTableValue(tableComponent);
	}

	protected List<T> CreateComponents<T>(Func<uint, string, T> creator, params string[] propertyNames)
	{
		if (!Initialized || creator == null)
			return null;

		var components = FindPagesConnectedWithProperties(propertyNames);
		// Pages without a matching binding are left out of the dictionary, so an empty one means
		// no component uses any of the names.
		if (!components.Any())
			return null;

		List<T> list = new List<T>();

		foreach (KeyValuePair<uint, List<string>> pair in components)
		{
			foreach (string dataTarget in pair.Value)
			{
				// The creator gets the page position and the suffix, which is empty for an exact
				// binding match; null results are dropped, and an empty list is returned as null.
				var component = creator(pair.Key, dataTarget);
				if (component != null)
					list.Add(component);
			}
		}

		return list.Count > 0
			       ? list
			       : null;
	}

	protected virtual void Dispose(bool disposing)
	{
		if (_disposed)
			return;

		if (disposing)
		{
			// dispose managed objects
			valueProvider = null;
			if (!DibSenderInputArgs.IsNullOrEmpty(inputData))
				inputData.Dispose();
			inputData = null;
		}
		_disposed     = true;
	}

	protected Dictionary<uint, List<string>> FindPagesConnectedWithProperties(params string[] propertyNames)
	{
		Dictionary<uint, List<string>> result = new Dictionary<uint, List<string>>();
		if(propertyNames == null || propertyNames.Length == 0)
			return result;

		// Bindings are computed once here rather than once per component.
		var names = propertyNames.Select(propertyName => GetDataBinding(propertyName)).ToList();

		// Reads inputData without checking Initialized, so callers must test it first, as
		// CreateComponents does.
		foreach (WizardPageConfiguration page in inputData.Configuration.Pages)
		{
			if(page == null)
				continue;

			List<string> dataTargets = new List<string>();

			foreach (WizardComponentConfiguration component in page.Components)
			{
				if (string.IsNullOrEmpty(component?.DataTarget))
					continue;

				foreach (var name in names)
				{
					// An exact match records an empty suffix; a "name|" prefix records the target
					// with leading characters of name stripped by TrimStart, so binding "Motor"
					// and target "Motor|2" give "|2".
					if (string.Equals(name, component.DataTarget, StringComparison.OrdinalIgnoreCase))
						dataTargets.Add(string.Empty);
					else if (component.DataTarget.StartsWith($"{name}{MultiBindingSeparator}", StringComparison.OrdinalIgnoreCase))
						dataTargets.Add(component.DataTarget.TrimStart(name.ToCharArray()));
				}
			}

			// Duplicates collapse to one entry; Dictionary.Add throws if two pages share a
			// Position.
			dataTargets = dataTargets.Distinct().ToList();
			if (dataTargets.Count > 0)
				result.Add(page.Position, dataTargets);
		}

		return result;
	}

	protected bool? FirstOrDefaultBooleanValue(string propertyName, string propertyNamePostFix = "")
	{
		// Each typed overload decodes the string lookup through the value provider, so its result
		// depends on what that lookup returned.
		return valueProvider.DecodeToBoolean(FirstOrDefaultValue(propertyName, propertyNamePostFix));
	}

	protected bool? FirstOrDefaultBooleanValue(uint pagePosition, string propertyName, string propertyNamePostFix = "")
	{
		return valueProvider.DecodeToBoolean(FirstOrDefaultValue(pagePosition, propertyName, propertyNamePostFix));
	}

	protected DateTime? FirstOrDefaultDateTimeValue(string propertyName, string propertyNamePostFix = "")
	{
		return valueProvider.DecodeToDateTime(FirstOrDefaultValue(propertyName, propertyNamePostFix));
	}

	protected DateTime? FirstOrDefaultDateTimeValue(uint pagePosition, string propertyName, string propertyNamePostFix = "")
	{
		return valueProvider.DecodeToDateTime(FirstOrDefaultValue(pagePosition, propertyName, propertyNamePostFix));
	}

	protected double? FirstOrDefaultDoubleValue(string propertyName, string propertyNamePostFix = "")
	{
		return valueProvider.DecodeToDouble(FirstOrDefaultValue(propertyName, propertyNamePostFix));
	}

	protected double? FirstOrDefaultDoubleValue(uint pagePosition, string propertyName, string propertyNamePostFix = "")
	{
		return valueProvider.DecodeToDouble(FirstOrDefaultValue(pagePosition, propertyName, propertyNamePostFix));
	}

	protected string FirstOrDefaultValue(string propertyName, string propertyNamePostFix = "")
	{
		if (!Initialized)
			return null;

		// The postfix is appended before mapping, so "Speed" with "Max" becomes
		// GetDataBinding("SpeedMax").
		string dataBinding = GetDataBinding(propertyName + propertyNamePostFix);
		WizardComponentConfiguration component = FindFirstComponent((_, c) => string.Equals(c.DataTarget, dataBinding, StringComparison.OrdinalIgnoreCase));
		if (component == null)
			return null;

		return component.Value;
	}

	protected string FirstOrDefaultValue(uint pagePosition, string propertyName, string propertyNamePostFix = "")
	{
		if (!Initialized)
			return null;

		string dataBinding = GetDataBinding(propertyName + propertyNamePostFix);
		// Same search as the overload above, limited to the page at pagePosition.
		WizardComponentConfiguration component = FindFirstComponent((p, c) => p.Position == pagePosition &&
		                                                                       string.Equals(c.DataTarget, dataBinding, StringComparison.OrdinalIgnoreCase));
		return component?.Value;
	}

	/// <summary>
	/// Maps a property name to the data target string that components carry.
	/// </summary>
	protected abstract string GetDataBinding(string propertyName);

	WizardComponentConfiguration FindFirstComponent(Func<WizardPageConfiguration, WizardComponentConfiguration, bool> comparer)
	{
		// Pages and then components are scanned in order, so the earliest page's first match wins;
		// with no match the result is Empty.
		foreach (WizardPageConfiguration page in inputData.Configuration.Pages)
		{
			WizardComponentConfiguration targetComponent = page.Components.FirstOrDefault(c => comparer.Invoke(page, c));
			if (targetComponent != null)
				return targetComponent;
		}

		return WizardComponentConfiguration.Empty;
	}

	WizardComponentConfiguration FindFirstComponent(Func<WizardComponentConfiguration, bool> comparer)
	{
		// Adapts a component-only predicate by ignoring the page.
		return FindFirstComponent((page, component) => comparer.Invoke(component));
	}
}
