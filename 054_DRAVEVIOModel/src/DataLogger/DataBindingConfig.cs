/*
 * Wraps one data binding string, the item DataLoggerConfig stores for each signal; the setter
 * accepts any value, null included.
 */
using System.Runtime.CompilerServices;

namespace DRAVEVIO.Model.DataLogger
{
	public class DataBindingConfig : IDataBindingConfig
	{
		private string dataBinding;

		public string DataBinding
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return dataBinding;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dataBinding = value;
			}
		}
	}
}
