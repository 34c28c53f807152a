/*
 * Holds a localized list title and bullet strings for data binding, and re-translates them from
 * stored lookup paths whenever the localization provider raises LanguageChanging. The constructor
 * subscribes to that event, Initialize stores the paths and fills the list, and Dispose
 * unsubscribes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using System.Runtime.CompilerServices;

namespace FirmwareManager.Common
{
	public class BulletPointListViewModel : BaseViewModel, IBulletPointListViewModel
	{
		private readonly ILocalizationProvider _localizationProvider;

		private List<string> _bulletPointXPaths;
		private string _listTitle;
		private string _listTitleXPath;
		/// <summary>
		/// One collection instance lives for the object's lifetime, so bindings stay attached; each
		/// refresh clears and refills it rather than replacing it.
		/// </summary>
		private readonly ObservableCollection<string> _bulletPoints;

		#region ctor

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BulletPointListViewModel(ILocalizationProvider localizationProvider)
		{
			_localizationProvider = localizationProvider;
			_bulletPoints = new ObservableCollection<string> ();
			AttachEventHandlers ();
		}
		#endregion

		public ObservableCollection<string> BulletPoints
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _bulletPoints; }
		}

		public string ListTitle
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _listTitle ?? string.Empty; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Raises no change notification when the title is unchanged.
				if (_listTitle == value) return;

				_listTitle = value;
				NotifyPropertyChanged();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(string listTitleXPath,
			List<string> bulletPointXPaths)
		{
			_listTitleXPath = listTitleXPath;
			_bulletPointXPaths = bulletPointXPaths;

			UpdateBulletPoints();
		}

		#region Protected Members
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Detaching the handler stops the provider from refreshing this instance and from
			// holding a reference to it.
			_localizationProvider.LanguageChanging -= OnLanguageChanging;
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AttachEventHandlers()
		{
			_localizationProvider.LanguageChanging += OnLanguageChanging;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
		{
			UpdateBulletPoints();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateBulletPoints()
		{
			// The title is translated even when no bullet paths are set, and in that case the list
			// is left empty.
			ListTitle = _localizationProvider.GetTranslation(_listTitleXPath);

			BulletPoints.Clear();

			var bullets = _bulletPointXPaths;
			if (bullets == null) return;

			bullets.ForEach(e =>
			{
				// Each path is trimmed before lookup, so " a/b " is looked up as "a/b".
				BulletPoints.Add(_localizationProvider.GetTranslation(e.Trim()));
			});
		}
	}
}
