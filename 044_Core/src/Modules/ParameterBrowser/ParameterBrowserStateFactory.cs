/*
 * Builds the starting ParameterBrowserState for a drive from its name, channel and node. The state
 * has a visible view and a fixed set of grid columns. A blank name gives null instead of a state.
 */
using System.Collections.Generic;

using Core.Lib.BaseClass;
using Core.Modules.ParameterBrowser;
using Core.Modules.ParameterBrowser.ViewModel;

namespace Core.Modules.ParameterBrowser
{
	internal class ParameterBrowserStateFactory : IParameterBrowserStateFactory
	{
		public ParameterBrowserState Create(string driveName, int channel, int node)
		{
			// Null, empty or whitespace-only names return null, so callers must check the result
			// before using it.
			if(string.IsNullOrWhiteSpace(driveName))
			{
				return null;
			}

			var parameterBrowserState = new ParameterBrowserState();
			parameterBrowserState.DataSourceType = 0;
			parameterBrowserState.Identifier = driveName;
			parameterBrowserState.IsViewInvisible = false;
			parameterBrowserState.Channel = channel;
			parameterBrowserState.DriveNode = node;
			// Column identifiers come from BaseParameterBrowserViewModel constants. Each call
			// builds a new list, so editing one state's columns does not affect another state.
			parameterBrowserState.VisibleColumns = new List<string>
			{
				BaseParameterBrowserViewModel.ColumnExpanderId,
				BaseParameterBrowserViewModel.ColumnIndexId,
				BaseParameterBrowserViewModel.ColumnNameId,
				BaseParameterBrowserViewModel.ColumnValueId,
				BaseParameterBrowserViewModel.ColumnUnitId,
				BaseParameterBrowserViewModel.ColumnMinId,
				BaseParameterBrowserViewModel.ColumnMaxId,
				BaseParameterBrowserViewModel.ColumnDefaultId,
				BaseParameterBrowserViewModel.ColumnPinnedId
			};

			return parameterBrowserState;
		}
	}
}
