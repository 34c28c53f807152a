/*
 * Base for parameter groups that keep an observable list of parameter view models. The list starts
 * empty in the constructor, and ClearParameters empties it in place without replacing it.
 */
using System.Collections.ObjectModel;

using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser
{
	public abstract class DriveParameterGroupBase
	{
		protected DriveParameterGroupBase()
		{
			this.ParameterList = new ObservableCollection<ParameterViewModel>();
		}

		public ObservableCollection<ParameterViewModel> ParameterList { get; private set; }

		public void ClearParameters()
		{
			this.ParameterList.Clear();
		}
	}
}
