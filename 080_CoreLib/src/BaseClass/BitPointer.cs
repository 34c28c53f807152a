namespace Core.Lib.BaseClass
{
	/// <summary>
	/// Abstract class for BitPointer
	/// </summary>
	public abstract class BitPointer
	{
		#region Properties

		/// <summary>
		/// Gets or sets the index of the bit.
		/// </summary>
		/// <value>
		/// The index of the bit.
		/// </value>
		public abstract int BitIndex { get; set; }

		/// <summary>
		/// Gets the boolean value.
		/// </summary>
		public abstract bool BooleanValue { get; }

		/// <summary>
		/// Gets or sets the index of the group.
		/// </summary>
		/// <value>
		/// The index of the group.
		/// </value>
		public abstract int GroupIndex { get; set; }

		/// <summary>
		/// Gets or sets the index of the parameter.
		/// </summary>
		/// <value>
		/// The index of the parameter.
		/// </value>
		public abstract int ParameterIndex { get; set; }

		#endregion Properties

		#region Virtual Properties

		/// <summary>
		/// Gets or sets the constant value.
		/// </summary>
		public virtual int ConstantValue
		{
			get
			{
				// The cast runs in the default unchecked context, so raw values above int.MaxValue
				// come back as negative numbers.
				return (int)this.Value;
			}

			// The base setter discards the value; only a derived class that overrides it can store
			// it.
			set
			{
			}
		}

		/// <summary>
		/// Gets the type of the pointer.
		/// </summary>
		/// <value>
		/// The type of the pointer.
		/// </value>
		public BitPointerType PointerType { get; protected set; }

		/// <summary>
		/// Gets or sets the selected datatype.
		/// </summary>
		/// <value>
		/// The selected datatype.
		/// </value>
		public virtual int SelectedDatatype
		{
			get
			{
				// By default there is no datatype selection, so the value is always 0 and writes
				// are ignored.
				return 0;
			}

			set
			{
			}
		}

		/// <summary>
		/// Gets a value indicating whether [support datatype selection].
		/// </summary>
		/// <value>
		///   <c>true</c> if [support datatype selection]; otherwise, <c>false</c>.
		/// </value>
		public virtual bool SupportDatatypeSelection
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [supports invert bit].
		/// </summary>
		/// <value>
		///   <c>true</c> if [supports invert bit]; otherwise, <c>false</c>.
		/// </value>
		public virtual bool SupportsInvertBit
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the raw value.
		/// </summary>
		public uint Value { get; protected set; }

		/// <summary>
		/// Gets or sets a value indicating whether the value is inverted.
		/// </summary>
		public virtual bool ValueIsInverted
		{
			get
			{
				// By default inversion is unsupported, so this always reads false and writes are
				// ignored.
				return false;
			}

			set
			{
			}
		}

		#endregion Virtual Properties

		#region Methods

		/// <summary>
		/// Sets the bit pointer value.
		/// </summary>
		/// <param name="groupIndex">Index of the group.</param>
		/// <param name="parameterIndex">Index of the parameter.</param>
		/// <param name="bitNumber">The bit number.</param>
		public abstract void SetBitPointerValue(int groupIndex, int parameterIndex, int bitNumber);

		/// <summary>
		/// Sets the parameter boolean value.
		/// </summary>
		/// <param name="booleanValue">If set to <c>true</c> [boolean value].</param>
		public abstract void SetParameterBooleanValue(bool booleanValue);

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			string bitPointerString;
			// The PointerType decides the text form: Undefined and unknown types give an empty string,
			// so callers must handle that.
			switch (this.PointerType)
			{
				case BitPointerType.Undefined:
					bitPointerString = string.Empty;
					break;

				case BitPointerType.BooleanType:
					bitPointerString = string.Format("Value.{0}", this.BooleanValue ? "True" : "False");
					break;

				case BitPointerType.BitPointer:
					// A bit pointer shows as PAR.group_parameter_bit, for example PAR.2_15_3.
					bitPointerString = string.Format("PAR.{0}_{1}_{2}", this.GroupIndex, this.ParameterIndex, this.BitIndex);
					break;
				default:
					bitPointerString = string.Empty;
					break;
			}

			return bitPointerString;
		}


		#endregion Methods
	}
}
