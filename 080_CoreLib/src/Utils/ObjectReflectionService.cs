/*
 * Reads and writes public instance properties by name through reflection, matching the name
 * without regard to case. A null source, an empty name or an unknown property gives null on read
 * and false on write.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;

namespace Core.Lib.Utils
{
	public class ObjectReflectionService : IObjectReflectionService
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetPropertyValue(object source, string propertyName)
		{
			var property = FindProperty(source, propertyName);
			return property != null ? property.GetValue(source, null) : null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SetPropertyValue(object source, string propertyName, object value)
		{
			try
			{
				var property = FindProperty(source, propertyName);
				if (property == null)
				{
					return false;
				}

				// An unchanged value returns false, so true means the property actually took a new
				// value. Any exception, such as a type mismatch or a missing setter, also returns
				// false.
				if (object.Equals(property.GetValue(source, null), value))
				{
					return false;
				}

				property.SetValue(source, value);
				return true;
			}
			catch
			{
				return false;
			}
		}

		private static PropertyInfo FindProperty(object source, string propertyName)
		{
			return (source == null || string.IsNullOrEmpty(propertyName))
				? (null)
				: (source.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase));
		}
	}
}
