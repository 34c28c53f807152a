using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DriveStartup.Parameters
{
	/// <summary>
	///  Capabilities of parameter source.
	///  </summary>
	/// <remarks>Has to be flags.</remarks>
	[System.Flags]
	public enum ParameterSourceCapabilities
	{
		/// <summary>
		///  Source has no capabilities.
		///  </summary>
		/// <remarks>
		///  If this capability is set, it should be the only one set.
		///  </remarks>
		None = 0x0,

		/// <summary>
		///  Source can update parameter.
		///  </summary>
		Update = 0x1,
		/// <summary>
		///  Source can add a new parameter.
		///  </summary>
		Add = 0x2,
		/// <summary>
		///  Source can remove a parameter.
		///  </summary>
		Remove = 0x8,
		/// <summary>
		///  Source can accept the changes.
		///  </summary>
		Accept = 0x4,
	}

	/// <summary>
	///  Load component of parameter source*
	///  </summary>
	public interface IParameterLoader
	{
		/// <summary>
		///  Loads parameter from source.
		///  </summary>
		/// <param name="url">
		///  Path to source.
		///  </param>
		void Load(string url);
	}

	/// <summary>
	///  Main parameter source contract.
	///  </summary>
	public interface IParameterSource:IParameterLoader
	{
		/// <summary>
		/// Returns a value indicating whether parameter source is a multi-language source.
		/// </summary>
		bool IsMultilanguageSource { get; }

		/// <summary>
		/// A read-only list of of languages supported by this parameter source.
		/// </summary>
		IList<IDriveLanguageSourceItem> SupportedDriveLanguagesList { get; }

		/// <summary>
		/// Gets the parameter item for given <paramref name="driveLanguage"/>
		/// </summary>
		IParameterSourceItem GetParameterItem(string address, DriveLanguageEnum driveLanguage);

		/// <summary>
		/// Gets all parameter items
		/// </summary>
		IEnumerable<IParameterSourceItem> GetParameterItems(DriveLanguageEnum driveLanguage);

		/// <summary>
		/// Gets a list of items (one item for each language) for a given address (parameter).
		/// </summary>
		IEnumerable<IParameterSourceItem> GetParameterItemForAllLanguages(string address);

		/// <summary>
		/// Gets a list of items (one item for each language). This list can be used to 
		/// get all parameter items for one particular language.
		/// (This is like returning a three dimensional array).
		/// </summary>
		IEnumerable<IParameterSourceItem> GetParameterItemsForAllLanguages();

		/// <summary>
		///  Gets source capabilities.
		///  </summary>
		ParameterSourceCapabilities Capabilities { get; }

		/// <summary>
		///  Adds specified parameter to source.
		///  </summary>
		/// <param name="paremeter">
		///  Parameter source item to add.
		///  </param>
		void Add(IParameterSourceItem paremeter);

		/// <summary>
		///  Removes specified parameter from source.
		///  </summary>
		/// <param name="paremeter">
		///  Parameter source item to remove.
		///  </param>
		void Remove(IParameterSourceItem paremeter);

		/// <summary>
		///  Applies changes to parameter source.
		///  </summary>
		void CommitChanges();
	}

	/// <summary>
	///  Parameter source with implementation for linking to parameter version.
	///  </summary>
	public interface IVersionedParameterSource : IParameterSource
	{
		/// <summary>
		///  Gets specified item from source by Address and Version.
		///  </summary>
		/// <param name="address">
		///  Parameter address.
		///  </param>
		///  <param name="parameterVersion">
		///  Parameter version.
		///  </param>
		/// <returns>
		///  <see cref="IParameterSourceItem"/>.
		///  </returns>
		IParameterSourceItem GetParameterItem(string address, DriveLanguageEnum driveLanguage, string parameterVersion);
	}
}
