using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Events;
using Core.UserControls;

namespace Core.Modules.ParameterBrowser.Views
{
	public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView, IViewWithClosing, IView, INotifyPropertyChanged
	{
		/// <summary>
		/// Sets the enabled and checked state of the grid's context menu entries for the current
		/// selection. Each entry is matched by its Name. Branches guarded by a flag only switch an
		/// entry on, so when the flag is false the entry keeps its earlier state.
		/// </summary>
		void UpdateContextMenuItems(ContextMenu cm)
		{
			List<BrowserParameterItem> selectedGridContextItem = GetSelectedBrowserParameters();
			if (cm == null)
			{
				return;
			}
			BaseParameterBrowserViewModel vm = GetViewModel();
			// The row the menu was opened on. It is null when the menu's DataContext is not a
			// BrowserParameterItem, and then every format entry is unchecked.
			BrowserParameterItem pp_item = cm.DataContext as BrowserParameterItem;

			foreach (var item in cm.Items)
			{
				MenuItem menuItem = item as MenuItem;
				if (menuItem == null)
				{
					continue;
				}

				menuItem.Header = loc.GetTranslation(this, menuItem.Name.ToString());

				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(578))
				{
					if (!IsProjectLocked())
					{
						menuItem.IsEnabled = CanEditSelection();
					}
					else
					{
						menuItem.IsEnabled = false;
					}
				}

				// Only switches the entry on. When IsCopyEnabled is false, IsEnabled is left as it
				// was.
				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(403) && IsCopyEnabled)
				{
					menuItem.IsEnabled = true;
				}

				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(447) && IsCopyEnabled)
				{
					menuItem.IsEnabled = true;
				}

				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(751))
				{
					// Needs exactly one selected row first. CanEditSelection is consulted only
					// when a view model exists.
					menuItem.IsEnabled = selectedGridContextItem.Count == 1;
					if (vm != null && menuItem.IsEnabled)
					{
						menuItem.IsEnabled = CanEditSelection();
					}
				}

				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(801))
				{
					menuItem.IsEnabled = true;
				}

				// When CanDeleteParameter is false, this entry's state is not touched.
				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(889) && CanDeleteParameter)
				{
					menuItem.IsEnabled = !IsProjectLocked();
				}

				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(404))
				{
					// The cast throws InvalidCastException when DataContext does not implement
					// IParameterBrowserDataSource. Only File and Drive sources enable the entry.
					IParameterBrowserDataSource selectedBrowserDataSource = (IParameterBrowserDataSource)DataContext;
					DataSourceType dataSourceType = selectedBrowserDataSource.DriveParameterSource.DriveProperties.SourceType;
					menuItem.IsEnabled = dataSourceType == DataSourceType.File || dataSourceType == DataSourceType.Drive;
				}

				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(575))
				{
					IParameterBrowserDataSource selectedBrowserDataSource = (IParameterBrowserDataSource)DataContext;
					DataSourceType dataSourceType = selectedBrowserDataSource.DriveParameterSource.DriveProperties.SourceType;
					menuItem.IsEnabled = dataSourceType == DataSourceType.File || dataSourceType == DataSourceType.Drive;
				}

				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(910) && CanChangeDriveItem)
				{
					menuItem.IsEnabled = true;
				}

				if (menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(900)
					|| menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(470)
					|| menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(583)
					|| menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(487)
					|| menuItem.Name.ToString() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(613))
				{
					// Check marks follow the clicked row only when it is the single selected row;
					// any other selection clears them.
					if (pp_item != null && selectedGridContextItem.Count == 1)
					{
						menuItem.IsChecked = IsMenuItemChecked(menuItem.Name.ToString(), pp_item);
					}
					else
					{
						menuItem.IsChecked = false;
					}
				}
			}
		}

		/// <summary>
		/// A display-format entry is checked when the row's value shows in that format.
		/// </summary>
		private bool IsMenuItemChecked(string name, BrowserParameterItem item)
		{
			// Unchecked whenever the row has no view model or custom formatting is off, even if
			// the stored format matches the entry.
			return item.ParameterViewModel != null && item.ParameterViewModel.UseCustomDisplayFormat && item.ParameterViewModel.CustomDisplayFormat == customDisplayFormatTypeConverter.Convert(name);
		}

		/// <summary>
		/// A parameter row shows while the row of its group is opened.
		/// </summary>
		private static void UpdateGroupVisibility(List<BrowserParameterItem> items)
		{
			// Group rows are left as they are. A parameter row is hidden when no expanded group
			// row shares its Group, including when its Group has no group row at all.
			foreach (BrowserParameterItem item in items.Where(i => !i.IsGroup))
			{
				item.IsVisible = items.Any(g => g.IsGroup && g.Group == item.Group && g.IsExpanded);
			}
		}

		private void GroupCheckBoxClick(BrowserParameterItem parameter)
		{
			parameter.IsVisible = !parameter.IsVisible;

			EventHandler<GroupVisibilityEventArgs> handler = groupVisibilityChangingHandler;
			if (handler != null)
			{
				GroupVisibilityEventArgs evt = new GroupVisibilityEventArgs();
				evt.ParameterItem = parameter;
				evt.IsVisible = parameter.IsVisible;
				// IsChecked must not be null here; .Value throws InvalidOperationException for an
				// indeterminate check box.
				evt.IsFilteringAtDefault = FilterNotAtDefault.IsChecked.Value;

				handler.Invoke(this, evt);
			}
		}

		private void toggleParemeters(bool selectedValue)
		{
			foreach (BrowserParameterItem parameter in GetSelectedBrowserParameters())
			{
				// IsExpanded must be set before UpdateGroupVisibility runs, since visibility is
				// derived from it.
				parameter.IsExpanded = selectedValue;
			}

			PropertyChangedEventHandler handler = propertyChangedHandler;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("FilterNotAtDefault"));
			}

			List<BrowserParameterItem> gridItems = GetAllSelectedParameter(headerGrid.Items);
			UpdateGroupVisibility(gridItems);
			RefreshView(true);
		}

		private void UserControlDragEnter(object sender, DragEventArgs e)
		{
			// Copy is offered when the drag carries no file-value items, or when the event's
			// original source is this control itself.
			if (!e.Data.GetDataPresent(FileValueTreeGridTextColumn.FileValueItemFormat) ||
				Object.ReferenceEquals(sender, e.OriginalSource))
			{
				e.Effects = DragDropEffects.Copy;
			}
		}

		private void UserControlDrop(object sender, DragEventArgs e)
		{
			// Only a List<ParameterBaseDTO> stored under its full type name is pasted. Any other
			// format, or data of another type under that name, is ignored.
			string packageParameterFormat = typeof(List<ParameterBaseDTO>).FullName;
			List<ParameterBaseDTO> packageParameters;

			if (e.Data.GetDataPresent(packageParameterFormat))
			{
				packageParameters = e.Data.GetData(packageParameterFormat) as List<ParameterBaseDTO>;

				if (packageParameters != null)
				{
					PasteParameters(packageParameters);
				}
			}
		}
	}
}
