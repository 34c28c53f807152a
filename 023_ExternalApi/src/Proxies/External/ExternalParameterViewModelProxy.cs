using Core.Lib.BaseClass;
using ExternalApi.Enums;
using ExternalApi.Interfaces;
using System;
using System.ComponentModel;
using System.Linq;

namespace ExternalApi.Proxies.External
{
	/// <summary>
	/// Provides an implementation for the IParameterViewModel contract.
	/// <see cref="IParameterViewModel"/> contract for more details.
	/// </summary>
	internal class ExternalParameterViewModelProxy : IParameterViewModel, INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Indicates whether this object has been disposed.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// The parameter view model that will be exposted via this view model.
		/// </summary>
		private ParameterViewModel parameterViewModel;

		/// <summary>
		/// Required by the <see cref="INotifyPropertyChanged"/> interface.  
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;


		/// <summary>
		/// Explicit conversion operator to return a view model for exposure in this API.
		/// </summary>
		/// <param name="parameter">The view model being represented by this API.</param>
		public static explicit operator ExternalParameterViewModelProxy(ParameterViewModel parameter)
		{
			// A null view model maps to a null proxy rather than a proxy around nothing, so
			// callers can convert optional values without a separate null check.
			return parameter == null ? null : new ExternalParameterViewModelProxy(parameter);
		}


		/// <summary>
		/// Explcit view model constructor. Requires the view model to be passed at the point of view assignment.
		/// </summary>
		/// <param name="parameterViewModel">The parameter view model that will be exposted via this view model.</param>
		public ExternalParameterViewModelProxy(ParameterViewModel parameterViewModel)
		{
			// A null view model is accepted here, but every property getter except
			// ParentParameterSource dereferences it without a check and will throw on read.
			this.parameterViewModel = parameterViewModel;
			// The subscription is what lets this proxy re-raise the inner object's change notices.
			// The inner view model then holds a reference to this proxy until Dispose removes the
			// handler.
			if (this.parameterViewModel != null)
			{
				// Notices are forwarded with the same property names, so the proxy's properties
				// must keep the inner names for bindings to refresh.
				this.parameterViewModel.PropertyChanged += this.OnPropertyChanged;
			}
		}


		/// <summary>
		/// Gets a value indicating whether the ParameterViewModel class is use bit mask.
		/// </summary>
		public bool BitMask => this.parameterViewModel.BitMask;

		/// <summary>
		/// Gets a value indicating whether the ParameterViewModel class is continual valie change.
		/// </summary>
		public bool ContChanging => this.parameterViewModel.ContChanging;

		/// <summary>
		/// Gets a default value of the ParameterViewModel class.
		/// </summary>
		public string Default => this.parameterViewModel.Default;

		/// <summary>
		/// Gets a Group of the parameter, this is used for deciding which console the parameter will be displayed on.
		/// </summary>
		public int Group => this.parameterViewModel.Group;

		/// <summary>
		/// Gets a Index of the parameter.
		/// </summary>
		public int Index => this.parameterViewModel.Index;

		/// <summary>
		/// Gets a value indicating whether the Value property is IsAtDefault value.
		/// </summary>
		public bool IsAtDefault => this.parameterViewModel.IsAtDefault;

		/// <summary>
		/// Gets a value indicating whether the ParameterViewModel class is Copy.
		/// </summary>
		public bool IsCopySrc => this.parameterViewModel.IsCopySrc;

		/// <summary>
		/// Gets a value indicating whether the Value property is IsDummy value.
		/// </summary>
		public bool IsDummy => this.parameterViewModel.IsDummy;

		/// <summary>
		/// Gets a value indicating whether instance is Locked.
		/// </summary>
		public bool IsLocked => this.parameterViewModel.IsLocked;

		/// <summary>
		/// Gets a value indicating whether the ParameterViewModel class is read only.
		/// </summary>
		public bool IsReadOnly => this.parameterViewModel.IsReadOnly;

		/// <summary>
		/// Gets a value indicating whether the ParameterViewModel class is signal.
		/// </summary>
		public bool IsSignal => this.parameterViewModel.IsSignal;

		/// <summary>
		/// Gets a value indicating whether the property is IsValueValid value.
		/// </summary>
		public bool IsValueValid => this.parameterViewModel.IsValueValid;

		/// <summary>
		/// Gets a Max of the parameter.
		/// </summary>
		public string Max => this.parameterViewModel.Max;

		/// <summary>
		/// Gets a Min of the parameter.
		/// </summary>
		public string Min => this.parameterViewModel.Min;

		/// <summary>
		/// Gets a Name of the parameter.
		/// </summary>
		public string Name => this.parameterViewModel.Name;

		/// <summary>
		/// Gets a value indicating whether the ParameterViewModel class is no compare.
		/// </summary>
		public bool NoCompare => this.parameterViewModel.NoCompare;

		/// <summary>
		/// Gets the source for the parent parameter source - this is used to determine if the parameter has been diverged or not.
		/// </summary>
		public IDriveParameterSource ParentParameterSource => this.parameterViewModel?.ParentParameterSource == null ? null : new ExternalDriveParameterSourceProxy(this.parameterViewModel.ParentParameterSource);

		/// <summary>
		/// Gets a Type of the parameter.
		/// </summary>
		public ExternalApi.Enums.DriveParameterType Type => (ExternalApi.Enums.DriveParameterType)this.parameterViewModel.Type;

		/// <summary>
		/// Gets a Unit of the parameter.
		/// </summary>
		public string Unit => this.parameterViewModel.Unit;

		/// <summary>
		/// Gets a value indicating whether the parameter uses the custom display format for the instance of ParameterViewModel class.
		/// </summary>
		public bool UseCustomDisplayFormat => this.parameterViewModel.UseCustomDisplayFormat;

		/// <summary>
		/// Gets a Vlaue of the parameter.
		/// </summary>
		public string Value => this.parameterViewModel.Value;

		/// <summary>
		/// Gets a Vlaue of the parameter as a object.
		/// </summary>
		public object ValueAsObject => this.parameterViewModel.ValueAsObject;


		/// <summary>
		/// Dispose the managed resources for this object, but only if Dispose method is called.
		/// </summary>
		public void Dispose()
		{
			// Dispose of managed resources, but only if the dispose method was called.
			this.Dispose(true);
		}


		/// <summary>
		/// Dispose the managed resources for this object, but only if Dispose method is called.
		/// </summary>
		/// <param name="disposing">Called from the dispose method, to determine is a dispose should proceed.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Dispose may be called more than once; later calls return here without touching the
			// already-cleared reference.
			if (this.disposed)
			{
				return;
			}

			// Unsubscribing happens only on the explicit path, because the class declares no
			// finalizer that would pass false.
			if (disposing)
			{
				// Unsubscribe to event handlers.
				if (this.parameterViewModel != null)
				{
					// The handler must be removed before the reference is cleared, since
					// afterwards there is nothing left to unsubscribe from.
					this.parameterViewModel.PropertyChanged -= this.OnPropertyChanged;
					// After this, every property getter except ParentParameterSource throws a
					// NullReferenceException, so the proxy is unusable once disposed.
					this.parameterViewModel = null;
				}
			}

			// Indicate disposed is complete.
			this.disposed = true;
		}


		/// <summary>
		/// Called when the internal value changes
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only allow fire the event if some one is listening.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			// The handler is copied into a local first, so a subscriber detaching on another
			// thread cannot turn the delegate null between the check and the call.
			if (handler == null)
			{
				return;
			}

			// fire an event since a propert has been set.
			handler(this, e);
		}
	}
}
