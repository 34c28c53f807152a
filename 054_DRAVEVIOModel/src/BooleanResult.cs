/*
 * Specialises Result for bool so a plain true or false can be returned where a BooleanResult is
 * expected; the conversion adds an empty description.
 */
using System.Runtime.CompilerServices;

namespace DRAVEVIO.Model
{
	public class BooleanResult : Result<bool>
	{
		public static readonly BooleanResult Empty;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BooleanResult(bool value, string description)
			: base(value, description)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator BooleanResult(bool value)
		{
			return new BooleanResult(value, string.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static BooleanResult()
		{
			// Built once, so every use of Empty shares one false instance.
			Empty = new BooleanResult(false, string.Empty);
		}
	}
}
