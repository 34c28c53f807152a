using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Providers
{
	using Interface;

	/// <summary>
	/// Custom <see cref="ICustomWizardDataBindingConverter"/>.
	/// </summary>
	public class CustomWizardDataBindingConverter : ICustomWizardDataBindingConverter
	{
		/// <summary>
		/// Regex for reading the prefix (Module) of the binding.
		/// </summary>
		private readonly string bindingModuleRegex = @"^(?<module>.+?)(\.Parameter\.)(?<input>.+?)$";

		#region Implementation of ICustomWizardDataBindingConverter
		/// <summary>Converts the specified data binding.</summary>
		/// <param name="dataBinding">Data Binding (string) to be converted.</param>
		/// <returns>Returns <see cref="T:System.Tuple" />, where T1 = dataBindingModule (string), T2 = prefixedDataBinding (string) and T3 = isNewFormat (bool).</returns>
		public System.Tuple<string, string, bool> Convert(string dataBinding)
		{
			string vDataBinding = dataBinding?.Trim() ?? string.Empty;

			// Null or whitespace input yields empty module and binding and the old format.
			if (string.IsNullOrEmpty(vDataBinding))
			{
				return new System.Tuple<string, string, bool>(string.Empty, string.Empty, false);
			}

			// Both groups are lazy, so "A.Parameter.B.Parameter.C" gives module "A" and input
			// "B.Parameter.C".
			var veDataBindingMatch = Regex.Match(vDataBinding, this.bindingModuleRegex);

			if (veDataBindingMatch.Success)
			{
				string vDataBindingModule = veDataBindingMatch.Groups["module"]?.Value?.Trim() ?? string.Empty;
				string vprefixedDataBinding = veDataBindingMatch.Groups["input"]?.Value?.Trim() ?? string.Empty;

				// The new-format flag is false only when the trimmed module is empty, as in "
				// .Parameter.X".
				return new System.Tuple<string, string, bool>(vDataBindingModule, vprefixedDataBinding, 
					!string.IsNullOrEmpty(vDataBindingModule));
			}

			// Without ".Parameter." the whole trimmed text is returned as the binding, with an
			// empty module, and counts as old format.
			return new System.Tuple<string, string, bool>(string.Empty, vDataBinding, false);
		}
		#endregion
	}
}
