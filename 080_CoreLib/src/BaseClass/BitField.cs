namespace Core.Lib.BaseClass
{
	/// <summary>
	/// Class to utilize the Word as a controller of BitStatus
	/// </summary>
	public class BitField
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BitField" /> class.
		/// </summary>
		public BitField()
		{
			Word = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BitField" /> class with the specified Word.
		/// </summary>
		/// <param name="word">The specified Word that flag bit detailed</param>
		public BitField(uint word)
		{
			Word = word;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the word holding the bit status.
		/// </summary>
		/// <value>
		/// The Word status.
		/// </value>
		public uint Word { get; set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Gets a value indicating whether the bit is on or off.
		/// </summary>
		/// <param name="bit">The bit to check</param>
		/// <returns>The boolean value of the bit</returns>
		public bool GetBitStatus(int bit)
		{
			uint shiftBit = 0b1;
			// Bit numbers outside 0 to 31 read as off instead of throwing an exception.
			if (bit < 0)
			{
				return false;
			}

			if (bit > 31)
			{
				return false;
			}

			// The range check must come first: C# masks an int shift count to 5 bits, so 1 << 33
			// would silently test bit 1.
			shiftBit = shiftBit << bit;

			if ((Word & shiftBit) != 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sets the bit status.
		/// </summary>
		/// <param name="bit">The bit.</param>
		/// <param name="status">The status.</param>
		public void SetBitStatus(int bit, bool status)
		{
			uint shiftBit = 0b1;
			if (bit < 0)
			{
				// Bit numbers outside 0 to 31 are ignored, which leaves Word unchanged.
				return;
			}

			if (bit > 31)
			{
				return;
			}

			shiftBit = shiftBit << bit;
			if (status == false)
			{
				// Clearing inverts the mask, so only the target bit is reset and all the other
				// bits are kept.
				this.Word &= ~shiftBit;
			}
			else
			{
				this.Word |= shiftBit;
			}
		}

		#endregion Methods
	}
}
