namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
	using System;
	using System.Linq;
	using System.Runtime.InteropServices;
	using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
	using Core.Lib;
	using Core.Lib.Interface;

	/// <summary>
	/// Exposes attributes of parameter on drive
	/// </summary>
	public class DriveParameterAttributes
	{
		/// <summary>
		/// The empty attributes
		/// </summary>
		public static readonly DriveParameterAttributes Empty;

		/// <summary>
		/// Static class constructor
		/// </summary>
		static DriveParameterAttributes()
		{
			// Shared instance built through the private constructor, so it carries the same
			// defaults as a null data item.
			Empty = new DriveParameterAttributes();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DriveParameterAttributes"/> class that represents a generic parameter.
		/// </summary>
		private DriveParameterAttributes()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DriveParameterAttributes"/> class.
		/// </summary>
		/// <param name="dataItem">Drive attribute</param>
		public DriveParameterAttributes(IDataItem dataItem)
		{
			// A null item leaves every property at its default: no type, not readable or
			// writeable, limits 0 rather than NaN.
			if (dataItem == null)
			{
				return;
			}

			// GetSystemType may yield null for a variant type it does not map; such parameters
			// fall back to double so CanonicalType is never null once a data item is given.
			this.CanonicalType = ((VarEnum)dataItem.ValueType).GetSystemType() ?? typeof(double);
			// Access rights are a bit set: 1 is read, 2 is write, so 3 gives both.
			this.IsReadable = ((AccessFlags)dataItem.AccessRights).HasFlag(AccessFlags.Read);
			this.IsWriteable = ((AccessFlags)dataItem.AccessRights).HasFlag(AccessFlags.Write);
			// Limits reported as anything other than a boxed double, including null or a boxed
			// int, are treated as absent and stored as NaN. Callers must test with double.IsNaN,
			// since every comparison with NaN is false.
			if (dataItem.ValueMin is double)
			{
				this.MinValue = (double)dataItem.ValueMin;
			}
			else
			{
				this.MinValue = double.NaN;
			}

			if (dataItem.ValueMax is double)
			{
				this.MaxValue = (double)dataItem.ValueMax;
			}
			else
			{
				this.MaxValue = double.NaN;
			}

			if (dataItem.ItemType == ItemType.Enumerated)
			{
				// Only value-list items get named values. A value list without names leaves
				// PossibleValues null rather than an empty array, and each value is kept as its
				// string form paired with its name.
				this.PossibleValues = dataItem.ValueNames?.Select(x => new EnumValue(x.Value.ToString(), (string)x.Name)).ToArray();
			}

			this.DisplayFormatValue = dataItem.DisplayFormat;
			this.Description = (string)dataItem.Name;
		}

		/// <summary>
		/// Access flags of a drive data item
		/// </summary>
		[Flags]
		private enum AccessFlags
		{
			/// <summary>
			/// No access
			/// </summary>
			None = 0,

			/// <summary>
			/// Read access
			/// </summary>
			Read = 1,

			/// <summary>
			/// Write access
			/// </summary>
			Write = 2
		}

		#region Properties

		/// <summary>
		/// Gets or sets the type used to represent the Canonical value of the paramter. Canonical value is a driver view value.
		/// </summary>
		public virtual Type CanonicalType { get; set; }

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		public virtual string Description { get; set; }

		/// <summary>
		/// Gets or sets the display format value as per the enum General.DisplayFormat.
		/// </summary>
		public virtual int DisplayFormatValue { get; set; }

		/// <summary>
		/// Gets a value indicating whether gets if the value is readable.
		/// </summary>
		public virtual bool IsReadable { get; set; }

		/// <summary>
		/// Gets a value indicating whether indicates read only
		/// </summary>
		public virtual bool IsReadOnly => this.IsReadable && !this.IsWriteable;

		/// <summary>
		/// Gets a value indicating whether gets if the value is writable.
		/// </summary>
		public virtual bool IsWriteable { get; set; }

		/// <summary>
		/// Gets a value indicating whether indicates write only
		/// </summary>
		public virtual bool IsWriteOnly => !this.IsReadable && this.IsWriteable;

		/// <summary>
		/// Gets or sets the maximum value.
		/// </summary>
		public virtual double MaxValue { get; set; }

		/// <summary>
		/// Gets or sets the minimum value.
		/// </summary>
		public virtual double MinValue { get; set; }

		/// <summary>
		/// Gets or sets the possible values.
		/// </summary>
		public virtual EnumValue[] PossibleValues { get; set; }
		#endregion
	}
}
