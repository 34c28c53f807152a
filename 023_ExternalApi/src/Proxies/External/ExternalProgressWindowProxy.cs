using Core.Lib.Interface;
using ExternalApi.Interfaces;
using System;

namespace ExternalApi.Proxies.External
{
	/// <summary>
	/// Provides an implementation for the IProgressWindow contract.
	/// <see cref="ExternalApi.Interfaces.IProgressWindow"/> contract for more details.
	/// </summary>
	internal class ExternalProgressWindowProxy : ExternalApi.Interfaces.IProgressWindow
	{
		/// <summary>
		/// Backing store for the progress window
		/// </summary>
		private readonly Core.Lib.Interface.IProgressWindow innerProgressWindow;


		/// <summary>
		/// Used to expose and provider a wrapper around the repository.
		/// </summary>
		public ExternalProgressWindowProxy(Core.Lib.Interface.IProgressWindow internalProgressWindow)
		{
			// The inner window is stored unchecked. A null argument only fails later, on the first
			// member access.
			this.innerProgressWindow = internalProgressWindow;
		}


		/// <summary>
		/// Gets or sets CancelProcedure property.
		/// </summary>
		public Action CancelProcedure
		{
			// The delegate is not wrapped, so reading it back returns exactly what the inner
			// window holds, including a value set by host code.
			get => this.innerProgressWindow.CancelProcedure;
			set => this.innerProgressWindow.CancelProcedure = value;
		}


		/// <summary>
		/// Close progress window.
		/// </summary>
		public void Close()
		{
			this.innerProgressWindow.Close();
		}


		/// <summary>
		/// Show progress window.
		/// </summary>
		/// <param name="description">Description of the operation.</param>
		/// <param name="CancelButtonVisibility">Window visibility.</param>
		/// <param name="blockToolBar">Boolean value to allow blocking of the toolbar.</param>
		public void Show(string description, System.Windows.Visibility CancelButtonVisibility, bool blockToolBar)
		{
			this.innerProgressWindow.CreateAndShowDialog(description, CancelButtonVisibility, blockToolBar);
		}
	}
}
