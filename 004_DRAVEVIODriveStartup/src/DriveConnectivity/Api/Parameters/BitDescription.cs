using System;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    /// <summary>
    /// Pieceof information about bit state.
    /// </summary>
    public class BitDescription: ICloneable
	{
        /// <summary>
        /// Standard parameter columns indexes
        /// </summary>
        public class ColumnIndexes
        {
            /// <summary>
            /// Bits name column
            /// </summary>
            public const int Name = 0;
            /// <summary>
            /// Bits number column
            /// </summary>
            public const int BitNumber = 1;
            /// <summary>
            /// Bit meaning when On column
            /// </summary>
            public const int OnMeaning = 2;
            /// <summary>
            /// Bit meaning when Off column
            /// </summary>
            public const int OffMeaning = 3;
            /// <summary>
            /// Bit description comment column
            /// </summary>
            public const int Comment = 4;
        }

        /// <summary>
        /// The constructor
        /// </summary>
        public BitDescription(int bitNumber, string name)
		{
			// Nothing checks that the bit number is in range or unique, and OnMeaning, OffMeaning
			// and Comment stay null until set by the caller.
			this.BitNumber = bitNumber;
			this.Name = name;
		}

		/// <summary>
		/// Name of the bit. Value of this property is used in UI controls for display to user.
		/// </summary>
		[DRAVEVIO.DriveStartup.Utils.ColumnIndex(BitDescription.ColumnIndexes.Name)]
		public virtual string Name { get; set; }

		/// <summary>
		/// Number of the bit.
		/// </summary>
		[DRAVEVIO.DriveStartup.Utils.ColumnIndex(BitDescription.ColumnIndexes.BitNumber)]
		public virtual int BitNumber { get; set; }

		/// <summary>
		/// Meaning of the On state of the bit. Value of this property is used in UI controls for display to user.
		/// </summary>
		[DRAVEVIO.DriveStartup.Utils.ColumnIndex(BitDescription.ColumnIndexes.OnMeaning)]
		public virtual string OnMeaning { get; set; }

		/// <summary>
		/// Meaning of the Off state of the bit. Value of this property is used in UI controls for display to user.
		/// </summary>
		[DRAVEVIO.DriveStartup.Utils.ColumnIndex(ColumnIndexes.OffMeaning)]
		public virtual string OffMeaning { get; set; }

		/// <summary>
		/// Comment for the bit. Value of this property is used in UI controls for display to user.
		/// </summary>
		[DRAVEVIO.DriveStartup.Utils.ColumnIndex(BitDescription.ColumnIndexes.Comment)]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public virtual string Comment { get; set; }

		/// <summary>
		/// see <see cref="System.ICloneable.Clone()"/>.
		/// </summary>
		public virtual object Clone()
		{
			// MemberwiseClone copies all five properties as they are; since they are strings and
			// an int, the clone shares no changeable state with the original.
			return this.MemberwiseClone();
		}
	}
}
