using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Ordering;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.Converters
{
	/// <summary>
	/// Converter used to convert the TriggerSettingsViewModel in a readable format in PropertyGrid
	/// </summary>
	/// <seealso cref="System.ComponentModel.TypeConverter" />
	public class TriggerSettingsViewModelConverter : ViewModelConverter
	{
		#region Overrides
		/// <summary>
		/// Converts the given value object to the specified type.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="culture">A <see cref="T:System.Globalization.CultureInfo" />. If <see langword="null" /> is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
		/// <param name="destType">The <see cref="T:System.Type" /> to convert the <paramref name="value" /> parameter to.</param>
		/// <returns>
		/// An <see cref="T:System.Object" /> that represents the converted value.
		/// </returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(string) && value is TriggerSettingsViewModel)
			{
				// The grid shows, for example, "Start: (Collection)", with the label in the
				// current language.
				return (value as TriggerSettingsViewModel).Name + @": " + Translator.Translate(@"(Collection)");
			}

			return base.ConvertTo(context, culture, value, destType);
		}

		/// <summary>
		/// Gets a collection of properties for the type of object specified by the value parameter, using the specified context and attributes.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that specifies the context.</param>
		/// <param name="value">The value.</param>
		/// <param name="attributes">An array of type <see cref="T:System.Attribute" /> that is used as a filter.</param>
		/// <returns>
		/// The properties with the specified attributes for the object that is specified by the value parameter, or null if there are no properties.
		/// </returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// The instance from the context is preferred. The value is used only when that
			// instance is not a TriggerSettingsViewModel.
			TriggerSettingsViewModel model = context?.Instance as TriggerSettingsViewModel;

			if (null == model)
			{
				model = value as TriggerSettingsViewModel;
			}

			// For anything that is not a trigger model, the default properties are returned
			// unchanged.
			if (null == model)
			{
				//do nothing if model is not defined
				return base.GetProperties(context, value, attributes) as PropertyDescriptorCollection;
			}

			// The attribute filter is not passed on here, so that hidden properties still come
			// back and can be made visible by the updates below. Visibility is decided by the
			// Browsable check in this loop instead.
			PropertyDescriptorCollection propertyDescriptorCollection = base.GetProperties(context, value, null);

			List<PropertyOrderPair> propertyOrderPairs = new List<PropertyOrderPair>();

			List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
			foreach (PropertyDescriptor propertyDescriptor in propertyDescriptorCollection.OfType<PropertyDescriptor>())
			{
				// The Browsable updates must run before the BrowsableAttribute is read below, or
				// the check would see the state from the previous call. LoggerManager is null when
				// the model has no Parent or grandparent.
				this.UpdateBrowsableIfExist(propertyDescriptor, @"TimeLevel", () => { return model.IsTimeLevelBrowseable(); },
				(model.Parent)?.Parent?.LoggerManager);
				this.UpdateBrowsableIfExist(propertyDescriptor, @"Variable", () => { return model.IsVariableBrowseable(); },
				(model.Parent)?.Parent?.LoggerManager);
				this.UpdateBrowsableIfExist(propertyDescriptor, @"Hysteresis", () => { return model.IsHysteresisBrowseable(); },
				(model.Parent)?.Parent?.LoggerManager);
				this.UpdateBrowsableIfExist(propertyDescriptor, @"HysteresisHexadecimal", () => { return model.IsHysteresisHexadecimalBrowseable(); },
				(model.Parent)?.Parent?.LoggerManager);
				this.UpdateBrowsableIfExist(propertyDescriptor, @"LevelHexadecimal", () => { return model.IsLevelHexadecimalBrowseable(); },
				(model.Parent)?.Parent?.LoggerManager);
				this.UpdateBrowsableIfExist(propertyDescriptor, @"Level", () => { return model.IsLevelBrowseable(); },
				(model.Parent)?.Parent?.LoggerManager);

				BrowsableAttribute browsableAttribute =
						propertyDescriptor.Attributes.OfType<BrowsableAttribute>().FirstOrDefault();

				// A property with no BrowsableAttribute at all is treated as hidden, so only
				// properties explicitly marked browsable are listed.
				if ((browsableAttribute == null) || (!browsableAttribute.Browsable))
				{
					continue;
				}

				PropertyOrderAttribute propertyOrderAttribute =
						propertyDescriptor.Attributes.OfType<PropertyOrderAttribute>().FirstOrDefault();
				// A property without PropertyOrderAttribute gets order 0 and so sorts alongside,
				// or ahead of, the explicitly ordered ones.
				propertyOrderPairs.Add(new PropertyOrderPair(propertyDescriptor.Name, propertyOrderAttribute != null ? propertyOrderAttribute.Order : 0));

				// Read-only state is only updated for properties that passed the visibility check,
				// and only for these four names. The two hexadecimal properties keep their
				// declared read-only state.
				this.UpdateReadOnlyIfExist(propertyDescriptor, @"TimeLevel", () => { return model.IsTimeLevelReadonly(); },
				(model.Parent)?.Parent?.LoggerManager);
				this.UpdateReadOnlyIfExist(propertyDescriptor, @"Hysteresis", () => { return model.IsHysteresisReadonly(); },
				(model.Parent)?.Parent?.LoggerManager);
				this.UpdateReadOnlyIfExist(propertyDescriptor, @"Level", () => { return model.IsLevelReadonly(); },
				(model.Parent)?.Parent?.LoggerManager);
				this.UpdateReadOnlyIfExist(propertyDescriptor, @"Variable", () => { return model.IsVariableReadonly(); },
				(model.Parent)?.Parent?.LoggerManager);
				propertyDescriptors.Add(propertyDescriptor);
			}

			// Sorting relies on the comparison defined by PropertyOrderPair.
			propertyOrderPairs.Sort();

			// The names array fixes the display order. Every visible property has a pair, so none
			// falls back to the collection's default order.
			return new PropertyDescriptorCollection(propertyDescriptors.ToArray()).Sort(propertyOrderPairs.Select(x => x.Name).ToArray());
		}
		#endregion
	}
}
