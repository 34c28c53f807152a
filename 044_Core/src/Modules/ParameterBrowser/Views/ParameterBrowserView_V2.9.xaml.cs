using System;
using System.Collections.Generic;
using System.ComponentModel;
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
	public partial class ParameterBrowserView_V2 : ViewControl, IParameterBrowserView, IViewWithClosing, IView, INotifyPropertyChanged, IComponentConnector, IStyleConnector
	{
		void UpdateContextMenuItems(ContextMenu cm)
		{
			List<BrowserParameterItem> selectedGridContextItem = GetSelectedGridContextItems();
			if (cm == null)
			{
				return;
			}
			BaseParameterBrowserViewModel vm = GetDataContext();
			BrowserParameterItem pp_item = cm.DataContext as BrowserParameterItem;

			foreach (var item in cm.Items)
			{
				MenuItem menuItem = item as MenuItem;
				if (menuItem == null)
				{
					continue;
				}

				menuItem.Header = loc.GetTranslation(this, menuItem.Name.ToString());

				if (menuItem.Name.ToString() == ML.GetString(578))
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

				if (menuItem.Name.ToString() == ML.GetString(403) && IsCopyEnabled)
				{
					menuItem.IsEnabled = true;
				}

				if (menuItem.Name.ToString() == ML.GetString(447) && IsCopyEnabled)
				{
					menuItem.IsEnabled = true;
				}

				if (menuItem.Name.ToString() == ML.GetString(751))
				{
					menuItem.IsEnabled = selectedGridContextItem.Count == 1;
					if (vm != null && menuItem.IsEnabled)
					{
						menuItem.IsEnabled = vm.IsParameterEditable;
					}
				}

				if (menuItem.Name.ToString() == ML.GetString(801))
				{
					menuItem.IsEnabled = true;
				}

				if (menuItem.Name.ToString() == ML.GetString(889) && CanDeleteParameter)
				{
					menuItem.IsEnabled = !IsProjectLocked();
				}

				if (menuItem.Name.ToString() == ML.GetString(404))
				{
					IParameterBrowserDataSource selectedBrowserDataSource = GetSelectedBrowserDataSource(this);
					DataSourceType dataSourceType = selectedBrowserDataSource.GetDataSourceType();
					menuItem.IsEnabled = dataSourceType == DataSourceType.File || dataSourceType == DataSourceType.Drive;
				}

				if (menuItem.Name.ToString() == ML.GetString(575))
				{
					IParameterBrowserDataSource selectedBrowserDataSource = GetSelectedBrowserDataSource(this);
					DataSourceType dataSourceType = selectedBrowserDataSource.GetDataSourceType();
					menuItem.IsEnabled = dataSourceType == DataSourceType.File || dataSourceType == DataSourceType.Drive;
				}

				if (menuItem.Name.ToString() == ML.GetString(910) && CanChangeDriveItem)
				{
					menuItem.IsEnabled = true;
				}

				if (menuItem.Name.ToString() == ML.GetString(900)
					|| menuItem.Name.ToString() == ML.GetString(470)
					|| menuItem.Name.ToString() == ML.GetString(583)
					|| menuItem.Name.ToString() == ML.GetString(487)
					|| menuItem.Name.ToString() == ML.GetString(613))
				{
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

		private void GroupCheckBoxClick(BrowserParameterItem parameter)
		{
			parameter.IsVisible = !parameter.IsVisible;

			EventHandler<GroupVisibilityEventArgs> handler = do1fqO7sGN;
			if (handler != null)
			{
				GroupVisibilityEventArgs evt = new GroupVisibilityEventArgs();
				evt.Parameter = parameter;
				evt.IsVisible = parameter.IsVisible;
				evt.IsFilterNotAtDefaultChecked = FilterNotAtDefault.IsChecked.Value;

				handler.Invoke(this, evt);
			}
		}

		private void toggleParemeters(bool selectedValue)
		{
			foreach (BrowserParameterItem parameter in GetSelectedGridContextItems())
			{
				parameter.IsShowChildrenChecked = selectedValue;
			}

			PropertyChangedEventHandler handler = azr;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("FilterNotAtDefault"));
			}

			List<BrowserParameterItem> gridItems = GetGridItems();
			UpdateGroupVisibility(gridItems);
			RefreshView(true);
		}

		private void UserControlDragEnter(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(FileValueTreeGridTextColumn.FileValueItemFormat) ||
				Object.ReferenceEquals(sender, e.OriginalSource))
			{
				e.Effects = DragDropEffects.Copy;
			}
		}

		private void UserControlDrop(object sender, DragEventArgs e)
		{
			string packageParameterFormat = typeof(List<ParameterBaseDTO>).FullName;
			List<ParameterBaseDTO> packageParameters;

			if (e.Data.GetDataPresent(packageParameterFormat))
			{
				packageParameters = e.Data.GetData(packageParameterFormat) as List<ParameterBaseDTO>;

				if (packageParameters != null)
				{
					addPackageParamsToProject(packageParameters);
				}
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void InitializeComponent()
		{
			if (b8wfc646eW)
			{
				return;
			}
			b8wfc646eW = true;
			System.Uri resourceLocater = new System.Uri("/Core;component/views/parameterbrowser/parameterbrowserview_v2.xaml", System.UriKind.Relative);
			System.Windows.Application.LoadComponent(this, resourceLocater);
		}

		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
		{
			return System.Delegate.CreateDelegate(delegateType, this, handler);
		}
	}
}
