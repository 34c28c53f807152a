using System;
using System.Xml.Serialization;
using System.Windows;
using System.Linq;

namespace Xml2UffTool
{
	public partial class Xml2UffTool
	{
		#region Internal types

		/// <summary>
		/// A class to simplify management of uff mapping file by permitting
		/// a multikey search and mapping, like
		/// (from groudId and paramID) to and attribute pointer
		/// </summary>
		internal partial class AttributeHandle
		{
			#region internal properties
			/// <summary>
			/// Which parameter for this group
			/// </summary>
			internal byte Parameter { get; private set; }
			/// <summary>
			/// The type of attribute being handled
			/// </summary>
			internal AttributeType Type { get; private set; }
			#endregion internal properties

			#region constructor
			/// <summary>
			/// create the handle from the xml attribute description
			/// </summary>
			/// <param name="t">the type of attribute</param>
			/// <param name="g">the group id</param>
			/// <param name="p">the parameter id</param>
			internal AttributeHandle(byte g, byte p, AttributeType t)
			{
				// The setters are private and only the constructor assigns them, so the hash stays
				// stable while the handle is used as a dictionary key.
				Group = g;
				Parameter = p;
				Type = t;
			}
			#endregion constructor

			#region Methods for monitoring search and/or ordering
			/// <summary>
			/// Overrides the native version in order to cope with monitoring search
			/// </summary>
			/// <param name="obj">the object to compare with</param>
			/// <returns>
			/// true if the attributes matches
			/// </returns>
			public override bool Equals(Object obj)
			{
				//Check for the correct type
				if (obj.GetType() != typeof(AttributeHandle))
				{
					// The type must match exactly, so instances of a derived type never compare
					// equal to this handle.
					return false;
				}

				//Cast back in order to acces specific values
				AttributeHandle tmp = obj as AttributeHandle;

				//Compare the group number
				if (tmp.Group != Group)
				{
					return false;
				}

				//Compare the parameter number
				if (tmp.Parameter != Parameter)
				{
					return false;
				}

				//Compare the attribute type
				if (tmp.Type != Type)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// returns the hash code of the values used in the Equals method.
			/// </summary>
			/// <returns>the complete hash key</returns>
			public override int GetHashCode()
			{
				// Group takes the bits above 16, Parameter bits 8 to 15 and Type only its low
				// byte. For example, group 2, parameter 5 and type 3 give 0x020503. Handles that
				// are equal by Equals always get the same hash.
				return Group << 16 | Parameter << 8 | (byte)Type;
			}
			#endregion Methods for monitoring search and/or ordering
		}

		/// <summary>
		/// A class to simplify management of translation by permitting
		/// a multikey search and ordering by, for example.
		/// from float and type to typed string
		/// </summary>
		internal class ValueHandle
		{
			#region internal properties
			/// <summary>
			/// The type of sub section as string
			/// </summary>
			internal value_type ValType { get; private set; }
			/// <summary>
			/// The value to convert for this type
			/// </summary>
			internal Decimal Value { get; private set; }
			/// <summary>
			/// Units of measurement 
			/// </summary>
			internal string Unit { get; private set; }
			/// <summary>
			/// The format string
			/// </summary>
			internal string Format { get; private set; }
			#endregion internal properties

			#region constructor
			/// <summary>
			/// create the handle from the xml attribute description
			/// </summary>
			/// <param name="vt">the sub section type</param>
			/// <param name="v">teh unformatted value</param>
			/// <param name="unit">Measurement units, can be null</param>
			/// <param name="format">Measurement format, Can be null</param>
			internal ValueHandle(value_type vt, Decimal v, string unit, string format)
			{
				// The values are fixed here for the handle's lifetime, which keeps the hash stable
				// for lookups.
				ValType = vt;
				Value = v;
				Unit = unit;
				Format = format;
			}
			#endregion constructor

			#region Methods for monitoring search and/or ordering
			/// <summary>
			/// Overrides the native version in order to cope with monitoring search
			/// </summary>
			/// <param name="obj">the object to compare with</param>
			/// <returns>
			/// true if the attributes matches
			/// </returns>
			public override bool Equals(Object obj)
			{
				//Check for the correct type
				if (obj.GetType() != typeof(ValueHandle))
				{
					// The type must match exactly, so instances of a derived type never compare
					// equal to this handle.
					return false;
				}

				//Cast back in order to acces specific values
				ValueHandle tmp = obj as ValueHandle;
				//Compare the value type
				if (tmp.ValType != ValType)
				{
					return false;
				}

				//Compare the value
				if (tmp.Value != Value)
				{
					// Decimal equality ignores scale, so 1.0 and 1.00 match here and hash alike.
					return false;
				}

				//Compare the unit
				if (tmp.Unit != Unit)
				{
					// String comparison is by ordinal content; a null unit matches only another
					// null unit.
					return false;
				}

				//Compare the format
				if (tmp.Format != Format)
				{
					return false;
				}

				return true;
			}

			/// <summary>
			/// returns the hash code of the values used in the Equals method.
			/// </summary>
			/// <returns>the complete hash key</returns>
			public override int GetHashCode()
			{
				// Only ValType and the integer part of Value feed the hash; Unit and Format are
				// left out. That is allowed because equal handles still hash alike. For example,
				// type 1 with value 2.75 truncates to 2 and gives 0x01000002. Casting a Decimal
				// beyond the int range throws OverflowException.
				return (int)ValType << 24 | (int)Value & 0xffffff;
			}
			#endregion Methods for monitoring search and/or ordering
		}
	#endregion Internal types
	}
}
