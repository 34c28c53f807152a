using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Core.Lib.Events;
using Core.Lib.Interface;

namespace FirmwareManager.Common
{
	/// <summary>
	/// Caption for one entry in a progress bar stack. The caption text is looked up from a
	/// translation path each time it is read, so a language change only needs a change
	/// notification, not a stored string.
	/// </summary>
	public class ProgressBarStackItemViewModel : IProgressBarStackItemViewModel
	{
		private readonly ILocalizationProvider _localizationProvider;

		private string _captionTextXPath;
		private IDeterminateProgressViewModel _determinateProgressViewModel;
		private bool _disposed;
		private bool _visible;

		private PropertyChangedEventHandler _propertyChanged;

		#region ctor

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProgressBarStackItemViewModel(ILocalizationProvider localizationProvider,
			string captionTextPath)
		{
			_localizationProvider = localizationProvider;
			CaptionTextXPath = captionTextPath;
			AttachEventHandlers();

			// Set directly so the constructor raises no change event; items start visible.
			_visible = true;
		}
		#endregion

		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { _propertyChanged += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { _propertyChanged -= value; }
		}

		public string CaptionText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _localizationProvider.GetTranslation(CaptionTextXPath); }
		}

		public string CaptionTextXPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _captionTextXPath; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_captionTextXPath == value) return;

				_captionTextXPath = value;
				// Raises CaptionText rather than CaptionTextXPath, because bindings show the
				// translated text; a new path changes what CaptionText returns.
				NotifyPropertyChanged(nameof(CaptionText));
			}
		}

		public IDeterminateProgressViewModel DeterminateProgressViewModel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _determinateProgressViewModel; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_determinateProgressViewModel == value) return;

				_determinateProgressViewModel = value;
				NotifyPropertyChanged();
			}
		}

		public bool Visible
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _visible; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_visible == value) return;

				_visible = value;
				NotifyPropertyChanged();
			}
		}

		#region IDisposable Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);

			// Take yourself off the Finalization queue
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		#endregion

		#region Protected Members

		/// <summary>
		/// Dispose(bool disposing) executes in two distinct scenarios.
		/// If disposing equals true, the method has been called directly
		/// or indirectly by a user's code. Managed and unmanaged resources
		/// can be disposed.
		/// If disposing equals false, the method has been called by the
		/// runtime from inside the finalizer and you should not reference
		/// other objects. Only unmanaged resources can be disposed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if (!_disposed)
			{
				// If disposing equals true, dispose all managed
				// and unmanaged resources.
				if (disposing)
				{
					// Unsubscribing here lets the localization provider stop holding this item
					// alive through its event list.
					_localizationProvider.LanguageChanging -= OnLanguageChanging;

					// The progress display is owned by this item and disposed with it; it is cast
					// to IDisposable, so any value assigned must implement it or Dispose throws.
					if (DeterminateProgressViewModel != null)
					{
						DeterminateProgressViewModel.Dispose();
						// Clearing the property raises a change notification, so bound views drop
						// the disposed progress display.
						DeterminateProgressViewModel = null;
					}

					// Indicate that the instance has been disposed.
					_disposed = true;
				}
			}
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// Copied to a local so a handler removed on another thread between the null check and
			// the call cannot cause a null reference.
			var handler = _propertyChanged;
			if (handler == null) return;

			handler(this, new PropertyChangedEventArgs(propertyName));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AttachEventHandlers()
		{
			_localizationProvider.LanguageChanging += OnLanguageChanging;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
		{
			// Fires while the language is changing; the caption is re-read from the provider when
			// bindings respond.
			NotifyPropertyChanged(nameof(CaptionText));
		}
	}
}
