/*
 * Orders curve points by X alone, so points with equal X compare equal whatever their Y; Curve's
 * binary searches rely on this ordering.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
	public class CurvePointComparer: IComparer<CurvePoint>
	{
		internal readonly static CurvePointComparer Default = new CurvePointComparer();
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Compare(CurvePoint p1, CurvePoint p2)
		{
			return Comparer<double>.Default.Compare(p1.X, p2.X);
		}
	}
}
