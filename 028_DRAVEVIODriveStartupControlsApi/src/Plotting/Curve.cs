using Core.Lib.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
	[Serializable]
	[ProtoContract(IgnoreListHandling = true)]
	public class Curve : IEnumerable<CurvePoint>
	{
		public class Tags
		{
			public const int Points = 1;
		}

		/// <summary>
		/// The lock is static, so every Curve instance shares it.
		/// </summary>
		private readonly static object lockObj = new object();

		[ProtoMember(1)]
		public List<CurvePoint> Points { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Curve()
		{
			Points = new List<CurvePoint>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Curve(int capacity)
		{
			Points = new List<CurvePoint>(capacity);
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Points.Count; }
		}

		public CurvePoint this[int index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Points[index]; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(double x, double y)
		{
			// Only the adding, removing and clearing methods take the lock; reads and searches do not.
			lock (lockObj)
			{
				Points.Add(new CurvePoint(x, y));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddRange(Curve curve)
		{
			lock (lockObj)
			{
				Points.AddRange(curve.Points);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddRange(IEnumerable<CurvePoint> points)
		{
			lock (lockObj)
			{
				Points.AddRange(points);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			lock (lockObj)
			{
				Points.Clear();
			}
		}

		/// <summary>
		/// Finds the index for curve point with the closest x-value to a value
		/// </summary>
		/// <param name="xValue">x value</param>
		/// <returns>Index of closest point</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int FindClosest(double xValue)
		{
			// The binary search assumes Points is sorted ascending by X; unsorted points give an
			// arbitrary index. An empty curve returns -1.
			var index = Points.BinarySearch(new CurvePoint(xValue, 0), CurvePointComparer.Default);
			if (index < 0)
				index = ~index;
			// A value past the last X clamps to the last point.
			if (index == Points.Count)
				index = Points.Count - 1;
			// Between two points, the lower one is taken when it is nearer.
			else if (index > 0 && xValue - Points[index - 1].X < Points[index].X - xValue)
				index--;
			return index;
		}

		/// <summary>
		/// Finds the range of points that have x-values contained in the provided min and max
		/// </summary>
		/// <param name="min">Inclusive</param>
		/// <param name="max">Inclusive</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Range FindRange(double min, double max)
		{
			var minIndex = Points.BinarySearch(new CurvePoint(min, 0), CurvePointComparer.Default);
			var maxIndex = Points.BinarySearch(new CurvePoint(max, 0), CurvePointComparer.Default);
			if (minIndex < 0)
				minIndex = ~minIndex ;
			if (maxIndex < 0)
				maxIndex = ~maxIndex - 1;
			return new Range(minIndex, maxIndex); 
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<CurvePoint> GetEnumerator()
		{
			return Points.GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return Points.GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveRange(int index, int count)
		{
			lock (lockObj)
			{
				Points.RemoveRange(index, count);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CurvePoint[] ToArray()
		{
			return Points.ToArray();
		}
	}
}
