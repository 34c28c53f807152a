/*
 * Holds one x/y sample of a curve for protobuf serialization, with X as field 1 and Y as field 2.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
	[Serializable]
	[ProtoContract]
	public struct CurvePoint
	{
		/// <summary>
		/// Represents an empty point
		/// </summary>
		public static readonly CurvePoint Empty;

		public class Tags
		{
			public const int X = 1;
			public const int Y = 2;
		}

		[ProtoMember(1)]
		public double X;
		[ProtoMember(2)]
		public double Y;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CurvePoint(double x, double y)
		{
			X = x;
			Y = y;
		}

		/// <summary>
		/// A point is empty when either coordinate is NaN, so (NaN, 3) counts as empty just as
		/// Empty does.
		/// </summary>
		public bool IsEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return double.IsNaN(Y) || double.IsNaN(X); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static CurvePoint()
		{
			Empty = new CurvePoint(double.NaN, double.NaN);
		}
	}
}
