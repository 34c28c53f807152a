/*
 * Presents one IParameter as a read-only row whose properties each read from the wrapped
 * parameter, with ColumnIndex attributes placing them in columns matching the ColumnIndexes
 * constants. Every setter throws NotSupportedException. The getters fall back to null, an empty
 * string or a default enum when no parameter is held, which can only happen through the protected
 * parameterless constructor. Derived items can override the virtual members; the base Accept does
 * nothing and GetSubKeys returns no sub-keys.
 */
using System;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Parameters
{
	public class ParameterSourceItem : IParameterSourceItem
	{
		/// <summary>
		/// Joins an item's sub-keys into one comparison key.
		/// </summary>
		public const string ParameterAddressDelimiter = ".";

		/// <summary>
		/// Mirrors the ColumnIndex attribute values on the properties below, so code addressing
		/// columns by number can use these names.
		/// </summary>
		public class ColumnIndexes
		{
			public const int Address = 0;

			public const int Name = 1;

			public const int DefaultValue = 2;

			public const int Unit = 3;

			public const int Min = 4;

			public const int Max = 5;

			public const int PossibleValues = 6;

			public const int BitDescriptions = 7;

			public const int DriveLanguage = 8;
		}

		/// <summary>
		/// Protected so that derived items built with the parameterless constructor can assign the
		/// wrapped parameter themselves.
		/// </summary>
		protected IParameter m_parameter;

		private readonly string m_name;

		[ColumnIndex(0)]
		[ColumnWidth(70)]
		public virtual string Address
		{
			get
			{
				string result = null;
				if (Parameter != null)
				{
					if (Parameter.Channel != null)
					{
						// Writes the channel's board type into the address of a clone, not into
						// Parameter's own address, before reading the unified form.
						IParameter parameter = (IParameter)Parameter.Clone();
						parameter.Address.BoardIdentyfier = Parameter.Channel.BoardType;
						result = parameter.Address.UnifiedForm;
					}
					else
					{
						result = Parameter.Address.UnifiedForm;
					}
				}
				return result;
			}
		}

		[ColumnIndex(1)]
		public virtual string Name
		{
			get
			{
				return m_name;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[ColumnIndex(2)]
		public virtual string DefaultValue
		{
			get
			{
				if (Parameter != null)
				{
					return Parameter.DefaultValue;
				}
				return null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[ColumnIndex(3)]
		[ColumnWidth(50)]
		public virtual string Unit
		{
			get
			{
				if (Parameter != null)
				{
					return Parameter.Unit;
				}
				return null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[ColumnIndex(4)]
		[ColumnWidth(50)]
		public virtual string Min
		{
			get
			{
				if (Parameter != null)
				{
					return Parameter.Min;
				}
				return null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[ColumnIndex(5)]
		[ColumnWidth(50)]
		public virtual string Max
		{
			get
			{
				if (Parameter != null)
				{
					return Parameter.Max;
				}
				return null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[ColumnIndex(6)]
		[System.ComponentModel.DisplayName("Possible Values")]
		public virtual EnumValue[] PossibleValues
		{
			get
			{
				if (Parameter is IEnumParameter enumParameter)
				{
					return enumParameter.PossibleValues;
				}
				return null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[ColumnIndex(7)]
		[System.ComponentModel.DisplayName("Bit Descriptions")]
		public virtual BitDescription[] BitDescriptions
		{
			get
			{
				if (Parameter is IBitParameter bitParameter)
				{
					return bitParameter.BitDescriptions;
				}
				return null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[ColumnIndex(8)]
		[System.ComponentModel.Browsable(false)]
		public virtual DriveLanguageEnum DriveLanguage
		{
			get
			{
				if (Parameter == null)
				{
					return default(DriveLanguageEnum);
				}
				return Parameter.DriveLanguage;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Shares column index 8 with DriveLanguage; both are hidden from property browsing.
		/// </summary>
		[ColumnIndex(8)]
		[System.ComponentModel.Browsable(false)]
		public virtual string LanguageId
		{
			get
			{
				if (Parameter == null)
				{
					return string.Empty;
				}
				return Parameter.LanguageId;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public IParameter Parameter => m_parameter;

		[System.ComponentModel.Browsable(false)]
		public virtual ParameterState State
		{
			get
			{
				// The base item always reports the default state; only derived items can report
				// another.
				return default(ParameterState);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public ParameterSourceItem(IParameter parameter)
		{
			// The name is fixed once here from ToString, and a null parameter throws
			// NullReferenceException at this line.
			m_name = parameter.ToString();
			m_parameter = parameter;
		}

		/// <summary>
		/// Leaves m_name null for good, since it is readonly and private, so Name returns null for
		/// derived items built this way.
		/// </summary>
		protected ParameterSourceItem()
		{
		}

		public virtual void Accept()
		{
		}

		public virtual string[] GetSubKeys()
		{
			// A new empty array on each call means the base item has no sub-keys.
			return new string[0];
		}
	}
}
