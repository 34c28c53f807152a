using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Modules.ParameterBrowser.Grid;
using Core.Modules.ParameterBrowser.Views;

using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets {
	/// <summary>
	/// User set repository view model interface which groups all the user sets.
	/// </summary>
	public interface IUserSetRepositoryViewModel : IDisposable {
		/// <summary>
		/// Source connection state has changed.
		/// </summary>
		event EventHandler<ConnectionChangedEventArgs> SourceConnectionChanged;

		/// <summary>
		/// Gets the created user sets count NOT including initial state.
		/// </summary>
		int CreatedUserSetsCount { get; }

		/// <summary>
		/// Determines whether any user set has unsaved changes.
		/// </summary>
		bool IsAnyUserSetNotSaved { get; }

		/// <summary>
		/// Gets a value determining whether user sets was enabled for this repository.
		/// </summary>
		bool IsEnabled { get; }

		/// <summary>
		/// Gets the maximum user sets count.
		/// </summary>
		int MaxUserSetsCount { get; }

		/// <summary>
		/// Add new user set.
		/// </summary>
		/// <param name="index">The parameter that identifies the user set.</param>
		/// <param name="mode">The mode displayed for user on UI.</param>
		/// <param name="sourceIndex">The source user set index.</param>
		bool AddUserSet(int index, AddNewUserSetMode mode, int sourceIndex);

		/// <summary>
		/// Clears the parameter values.
		/// </summary>
		/// <param name="groupIndex">The zero based group index.</param>
		void ClearParameters(int groupIndex);

		/// <summary>
		/// Clears the parameters values in the certian group and user set.
		/// </summary>
		/// <param name="groupIndex">The zero based group index.</param>
		/// <param name="userSetIndex">The zero based user set index.</param>
		void ClearParameters(int groupIndex, int userSetIndex);

		/// <summary>
		/// Gets the user set column details.
		/// </summary>
		/// <param name="userSetColumnWidth">The parameter columns width.</param>
		/// <returns>The read-only collection user set column details.</returns>
		IEnumerable<GridColumnDetails> GetUserSetColumnDetails(double userSetColumnWidth);

		/// <summary>
		/// Gets the user set data grid columns.
		/// </summary>
		/// <param name="userSetColumnWidth">The parameter columns width.</param>
		/// <param name="columnStyle">The column style.</param>
		/// <returns>The read-only collection of user set columns.</returns>
		IEnumerable<ValueColumn> GetUserSetColumns(double userSetColumnWidth, System.Windows.Style columnStyle);

		/// <summary>
		/// Gets the certain user set parameter value.
		/// </summary>
		/// <param name="groupIndex">The zero based group index.</param>
		/// <param name="parameterIndex">The zero based parameter index.</param>
		/// <param name="userSetIndex">The zero based user set index.</param>
		ParameterViewModel GetUserSetParameterViewModel(int groupIndex, int parameterIndex, int userSetIndex);

		/// <summary>
		/// Gets the user sets identifiers.
		/// </summary>
		/// <returns>The collection of ordered user sets idenitifiers.</returns>
		List<int> GetUserSetsIdentifiers();

		/// <summary>
		/// Gets the all user sets parameters.
		/// </summary>
		/// <param name="groupIndex">The zero based group index.</param>
		/// <param name="expectedParametersCount">The expected parameters count.</param>
		/// <returns>The ordered collection of user sets parameters.</returns>
		List<List<ParameterViewModel>> GetUserSetsParameters(int groupIndex, int expectedParametersCount);

		/// <summary>
		/// Gets all the parameter values keeping order for the certain parameter position.
		/// </summary>
		/// <param name="groupIndex">The zero based group index.</param>
		/// <param name="parameterIndex">The zero based parameter index.</param>
		/// <returns>The read-only collection of parameters.</returns>
		List<ParameterViewModel> GetUserSetsParameterViewModels(int groupIndex, int parameterIndex);

		/// <summary>
		/// Perform the initialization.
		/// </summary>
		void Initialize();

		/// <summary>
		/// Loads the user set parameters for all user sets.
		/// </summary>
		/// <param name="groupIndex">The zero based index of the sender group.</param>
		void LoadParameters(int groupIndex);

		/// <summary>
		/// Loads the parameter for the certain group and the certaint user set.
		/// </summary>
		/// <param name="groupIndex">The zero based group index.</param>
		/// <param name="userSetIndex">The zero based user set index.</param>
		void LoadParameters(int groupIndex, int userSetIndex);

		/// <summary>
		/// Loads the user sets from all connected sources.
		/// </summary>
		bool LoadUserSets();

		/// <summary>
		/// Remove the user set.
		/// </summary>
		/// <param name="index">The user set index to remove.</param>
		bool RemoveUserSet(int index);

		/// <summary>
		/// Remove the user set.
		/// </summary>
		/// <param name="userSetsIdentifiers">The user set identifiers to remove.</param>
		bool RemoveUserSets(List<int> userSetsIdentifiers);

		/// <summary>
		/// Saves the user set xml files on all child sources.
		/// </summary>
		bool SaveUserSets();

		/// <summary>
		/// Sets the user set modified by position.
		/// </summary>
		/// <param name="position">The zero based user set position.</param>
		void SetModified(int position);

		/// <summary>
		/// Set the user set parameter value.
		/// </summary>
		/// <param name="groupIndex">The zero based group index.</param>
		/// <param name="parameterIndex">The zero based parameter index.</param>
		/// <param name="userSetIndex">The zero based user set index.</param>
		/// <param name="value">The value to set into view model by the expected position.</param>
		/// <returns></returns>
		bool SetUserSetParameterViewModel(int groupIndex, int parameterIndex, int userSetIndex, ParameterViewModel value);

		/// <summary>
		/// Tells the sources to suppress drive busy/ok/alarm/fault messages.
		/// </summary>
		/// <param name="suspend">Check to suspend the messages or uncheck to enable them.</param>
		/// <param name="sourceIndex">The source index.</param>
		void SupressReloadMessage(bool suspend, int sourceIndex);
	}
}
