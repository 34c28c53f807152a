using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.Utils;

#nullable enable

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.Converters
{
	/// <summary>
	/// ViewModelConverter dla dataloggera.
	/// </summary>
	public class ViewModelConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Updates BrowsableAttribute value if a property is found.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <param name="name">The property name.</param>
		/// <param name="isBrowsable">The is browsable predicate.</param>
		/// <param name="loggerManager">The data logger manager.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void UpdateBrowsableIfExist(PropertyDescriptor property, string name, Func<bool> isBrowsable, IDSLoggerManager? loggerManager)
		{
			// Any exception, including one thrown by the predicate, is logged rather than thrown;
			// with a null loggerManager it is dropped silently.
			try
			{
				// The comparison is ordinal and case-sensitive, so "Rate" does not match "rate".
				if (property.Name == name)
				{
					var attribute = property.Attributes.OfType<BrowsableAttribute>().FirstOrDefault();
					// The null-conditional skips the whole call, so isBrowsable is never invoked
					// when the property has no BrowsableAttribute.
					attribute?.SetValue(isBrowsable());
				}
			}
			catch (Exception exception)
			{
				loggerManager?.DebugLog(exception);
			}
		}

		/// <summary>
		/// Updates DisplayNameAttribute value if a property is found.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <param name="displayNameCreator">The display name creator.</param>
		/// <param name="loggerManager">The data logger manager.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void UpdateDisplayNameIfExist(PropertyDescriptor property, Func<string> displayNameCreator, IDSLoggerManager? loggerManager)
		{
			// Unlike the other two updates, this takes no name and applies to whatever property it
			// is given, so the caller must pick the property.
			try
			{
				var attribute = property.Attributes.OfType<DisplayNameAttribute>().FirstOrDefault();
				// displayNameCreator runs only when a DisplayNameAttribute is present.
				attribute?.SetValue(displayNameCreator());
			}
			catch (Exception exception)
			{
				loggerManager?.DebugLog(exception);
			}
		}

		/// <summary>
		/// Updates ReadOnlyAttribute value if a property is found.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <param name="name">The property name.</param>
		/// <param name="isReadonly">The is readonly predicate.</param>
		/// <param name="loggerManager">The data logger manager.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void UpdateReadOnlyIfExist(PropertyDescriptor property, string name, Func<bool> isReadonly, IDSLoggerManager? loggerManager)
		{
			try
			{
				if (property.Name == name)
				{
					var attribute = property.Attributes.OfType<ReadOnlyAttribute>().FirstOrDefault();
					// isReadonly is evaluated only for a matching name and an existing
					// ReadOnlyAttribute.
					attribute?.SetValue(isReadonly());
				}
			}
			catch (Exception exception)
			{
				loggerManager?.DebugLog(exception);
			}
		}
	}
}
