using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
	/// <summary>
	/// Converter class used to convert <b>true</b>, <b>false</b> and <b>unset</b> to string.
	/// </summary>
	public class NullableBoolConverter : NullableConverter
	{
		/// <summary>
		/// Shared by all instances and filled on first use by GetStandardValues.
		/// </summary>
		private static StandardValuesCollection standardValues;

		public NullableBoolConverter() : base(typeof(bool?))
		{
		}

		/// <summary>
		/// Gets a value indicating whether the object that uses the <see cref="Type"/> object can 
		/// accept a standard set of values 
		/// </summary>
		/// <param name="context">The context of the type descriptor.</param>
		/// <returns> <b>true</b> if the type implementing this type converter can retuns the standard
		/// set of values, <b>false</b> otherwise.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Gets a value indicating whether a combo box arrow appeared for the object that uses
		/// the <see cref="Type"/> object. 
		/// </summary>
		/// <param name="context">The context of the type descriptor.</param>
		/// <returns>This method returns <b>true</b> to indicate that the object that uses the <see cref="Type"/> object 
		/// should not allow editing.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Exclusive values make the editor a plain drop-down, so no text outside the three
			// choices can be typed in.
			return true;
		}

		/// <summary>
		/// Gets a collection of standard value objects 
		/// </summary>
		/// <param name="context">The context of the type descriptor.</param>
		/// <returns>a collection that holds a standard set of valid values, or null if the data type does 
		/// not support a standard set of values.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The collection is built once on first request and shared by every instance, since
			// the three choices never change.
			if (standardValues == null)
			{
				ArrayList objectList = new ArrayList(3);
				objectList.Add(true);
				objectList.Add(false);
				// The null entry is the unset choice, so the drop-down always offers exactly three
				// values.
				objectList.Add(null);
				standardValues = new StandardValuesCollection(objectList.ToArray());
			}
			return standardValues;
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the attributes of the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The object to convert.</param>
		/// <param name="destinationType">The type to convert value to.</param>
		/// <returns>an object that represents the converted value.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// The base conversion returns the text with its capitalisation, so it is lowered
				// here so that true and false are displayed as "true" and "false"; the cast
				// assumes the base call returns a string when asked for one.
				return ((string)base.ConvertTo(context, culture, value, destinationType)).ToLower();
			}
			// Every other destination type is left to the base conversion unchanged.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
