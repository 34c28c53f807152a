/*
 * Builds the property list a property grid shows for a DataLoggerSettingsViewModel. It takes the
 * base converter's descriptors and runs the visibility updates for Index, Board, Status and
 * TriggeredBy against the model and its parent's LoggerManager. It keeps only properties whose
 * Browsable attribute is true. For Interval, it also fills in the display name and read-only
 * state. The kept descriptors are returned sorted by their PropertyOrder values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Ordering;
using JetBrains.Annotations;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.Converters
{
	/// <summary>
	/// Data Logger settings <see>ViewModel</see> converter. Does not convert
	/// as this would make the UI hard to maintain, but instead gives additional
	/// data about the properties, e.g., whether they are read-only or if they
	/// are visible at all.
	/// </summary>
	public class DataLoggerSettingsViewModelConverter : ViewModelConverter
	{
		/// <inheritdoc/>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
			[NotNull] object value,
			Attribute[] attributes)
		{
			// The model comes from the context's instance, not from value, so a null context or
			// another instance type takes the plain base path.
			var model = context?.Instance as DataLoggerSettingsViewModel;

			if (model == null)
				return base.GetProperties(context, value, attributes);

			// Attributes are passed as null here, so the base result is not filtered yet and the
			// Browsable check below does the filtering.
			var basePropertyDescriptors = base.GetProperties(context, value, null);

			var orderPairs = new List<PropertyOrderPair>();
			var propertyDescriptorList = new List<PropertyDescriptor>();

			foreach (var propertyDescriptor in basePropertyDescriptors.OfType<PropertyDescriptor>())
			{
				// These four updates run before the Browsable attribute is read, so their effect
				// on the descriptor is seen by that check.
				UpdateBrowsableIfExist(propertyDescriptor, nameof(DataLoggerSettingsViewModel.Index),
					() => model.IsIndexBrowsable(), model.Parent?.LoggerManager);
				UpdateBrowsableIfExist(propertyDescriptor, nameof(DataLoggerSettingsViewModel.Board),
					() => model.IsBoardBrowsable(), model.Parent?.LoggerManager);
				UpdateBrowsableIfExist(propertyDescriptor, nameof(DataLoggerSettingsViewModel.Status),
					() => model.IsStatusBrowsable(), model.Parent?.LoggerManager);
				UpdateBrowsableIfExist(propertyDescriptor, nameof(DataLoggerSettingsViewModel.TriggeredBy),
					() => model.IsTriggeredByBrowsable(), model.Parent?.LoggerManager);
				var browsableAttribute = propertyDescriptor.Attributes.OfType<BrowsableAttribute>().FirstOrDefault();

				// A property with no Browsable attribute is dropped just as one marked false is.
				if (browsableAttribute == null || !browsableAttribute.Browsable)
					continue;

				var displayOrder =
					propertyDescriptor.Attributes.OfType<PropertyOrderAttribute>().FirstOrDefault();
				// A property without a PropertyOrder attribute gets order 0.
				orderPairs.Add(new PropertyOrderPair(propertyDescriptor.Name, displayOrder?.Order ?? 0));

				if (propertyDescriptor.Name == nameof(DataLoggerSettingsViewModel.Interval))
				{
					var localizedDisplayNameAttribute =
						propertyDescriptor.Attributes.OfType<LocalizedDisplayNameAttribute>().FirstOrDefault();

					if (localizedDisplayNameAttribute != null)
						localizedDisplayNameAttribute.OutsideName =
							string.Format(Translator.Translate(localizedDisplayNameAttribute.ResourceName), 1);

					UpdateReadOnlyIfExist(propertyDescriptor, nameof(DataLoggerSettingsViewModel.Interval),
						() => model.IsIntervalReadonly(), model.Parent?.LoggerManager);
				}

				propertyDescriptorList.Add(propertyDescriptor);
			}

			// The pairs are ordered by PropertyOrderPair's own comparison, and their names then
			// give the display order.
			orderPairs.Sort();

			var propertyDescriptors = new PropertyDescriptorCollection(propertyDescriptorList.ToArray());	
			// Every kept descriptor has a pair, so the name array covers the whole collection.
			return propertyDescriptors.Sort(orderPairs.Select(x => x.Name).ToArray());
		}

	}
}
