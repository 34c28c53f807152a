/*
 * Pairs a value of type T with a description text; both are fixed at construction because the
 * setters are private. Implicit conversions turn a bare T into a Result with an empty description
 * and let a Result be used where a T is expected.
 */
using System.Runtime.CompilerServices;

namespace DRAVEVIO.Model
{
	public class Result<T>
	{
		public static readonly Result<T> Empty;

		private string description;

		private T value;

		public string Description
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return description;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				description = value;
			}
		}

		public T Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.value = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Result(T value, string description)
		{
			Value = value;
			Description = description;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator Result<T>(T value)
		{
			return new Result<T>(value, string.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator T(Result<T> value)
		{
			// Reads Value directly, so converting a null Result reference throws
			// NullReferenceException.
			return value.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Result()
		{
			// Empty holds default(T), for example 0 for int or null for reference types, with an
			// empty description.
			Empty = new Result<T>(default(T), string.Empty);
		}
	}
}
