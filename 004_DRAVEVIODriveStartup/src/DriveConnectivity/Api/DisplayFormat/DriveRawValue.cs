using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
	/// <summary>
	/// <para>Represents a value from a drive, containing both the raw value as well as the
	/// time that it was read.</para>
	/// </summary>
	public class DriveRawValue
	{
		/// <summary>
		/// <para>The <see cref="DriveRawValue"/> for which no value has been supplied.</para>
		/// </summary>
		public static readonly DriveRawValue Empty = new DriveRawValue(null, DateTime.MinValue);

		/// <summary>
		/// <para>The raw value received from the drive.</para>
		/// </summary>
		/// <remarks>
		/// <para>Not all drives will support all possible types of raw values.  Before using
		/// <see cref="Value"/> reference other components to determine the cabilities of
		/// the drive. </para>
		/// </remarks>
		public virtual object Value { get; private set; }

		/// <summary>
		/// <para>The time that the this value was read.</para>
		/// </summary>
		public virtual DateTime TimeStamp { get; private set; }

		/// <summary>
		/// <para>Initializes a new instance of <see cref="DriveRawValue"/></para>
		/// </summary>
		/// <param name="value">The raw value received from the drive.</param>
		/// <param name="stamp">The time that the value was read.</param>
		public DriveRawValue(object value, DateTime stamp)
		{
			// The stored object is returned as-is; a null value here is what marks Empty.
			Value = value;
			// DateTime.MinValue marks the Empty instance, so a real read should carry a later
			// stamp to stay distinguishable.
			TimeStamp = stamp;
		}
	}
}
