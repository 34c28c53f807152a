/*
 * Base class for a module that keeps its injected services, starts the window activator under the
 * module's name on Initialize, and registers translated drive-navigation entries. Each Add helper
 * looks up text by translation path, registers nothing when the text is empty, and otherwise
 * passes path, text and callback to the register callback. It then writes the text into the
 * caller's ref variable, which UpdateDriveNavigationItemName later receives as the old name to
 * rename. The constructor subscribes OnLanguageChanging, and Dispose unsubscribes it, disposes the
 * window activator and clears the references.
 */
using System;
using Core.Lib.Events;
using Core.Lib.Interface;
using Unity;

namespace Core.Lib.BaseClass
{
	public class BaseModuleWithWindowActivator : ModuleBase, IDisposable
	{
		private bool disposed;
		public IDriveNavigationRegisterCallback driveNavigationRegisterCallback;


		public BaseModuleWithWindowActivator(IUnityContainer container, ILocalizationProvider localizationProvider,
		                                     IDriveNavigationRegisterCallback driveNavigationRegisterCallback,
		                                     IWindowActivator windowActivator, IIconService iconService, string moduleName)
			: base(container, moduleName)
		{
			Container = container;
			LocalizationProvider = localizationProvider;
			this.driveNavigationRegisterCallback = driveNavigationRegisterCallback;
			WindowActivator = windowActivator;
			IconService = iconService;
			// Dispose takes this handler off again.
			LocalizationProvider.LanguageChanging += OnLanguageChanging;
		}

		protected IUnityContainer Container { get; private set; }

		protected IIconService IconService { get; private set; }
		protected ILocalizationProvider LocalizationProvider { get; private set; }
		protected IWindowActivator WindowActivator { get; private set; }



		public void Dispose()
		{
			Dispose(true);
		}


		public override void Initialize()
		{
			WindowActivator.Initialize(ModuleName);
		}

		protected void AddDriveNavigationItem(string translationXPath, ref string itemName,
		                                      Action<string, int, int> callback)
		{
			string translation = LocalizationProvider.GetTranslation(translationXPath);
			// A null or empty translation leaves itemName unchanged and registers nothing.
			if (string.IsNullOrEmpty(translation)) return;

			driveNavigationRegisterCallback.AddItemAndRegisterActionToAllDrives(translationXPath, translation, callback);

			// The caller's variable now holds the shown text, which UpdateDriveNavigationItemName
			// needs as its old name.
			itemName = translation;
		}

		protected void AddDriveNavigationItemToOfflineVirtualDrives(string translationXPath,
		                                                            ref string itemName,
		                                                            Action<string, int, int> callback)
		{
			string translation = LocalizationProvider.GetTranslation(translationXPath);
			if (string.IsNullOrEmpty(translation)) return;

			driveNavigationRegisterCallback.AddItemToOfflineVirtualDrive(translationXPath, translation, callback);

			itemName = translation;
		}

		protected void AddDriveNavigationItemBluetoothDrive(string translationXPath,
		                                                            ref string itemName,
		                                                            Action<string, int, int, bool> callback)
		{
			string translation = LocalizationProvider.GetTranslation(translationXPath);
			// As in the other helpers, a missing translation leaves itemName unchanged.
			if (string.IsNullOrEmpty(translation)) return;

			driveNavigationRegisterCallback.AddItemToBluetoothDrive(translationXPath, translation, callback);

			itemName = translation;
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only the first call does any work.
			if (disposed) return;

			if (disposing)
			{
				if (LocalizationProvider != null)
					LocalizationProvider.LanguageChanging -= OnLanguageChanging;
				// After disposal, the helpers that use these references can no longer be called.
				driveNavigationRegisterCallback = null;

				if(WindowActivator != null)
					WindowActivator.Dispose();

				WindowActivator = null;
				LocalizationProvider = null;
				Container = null;
			}

			disposed = true;
		}

		/// <summary>
		/// Empty hook that subclasses override to relabel their entries when the language changes.
		/// </summary>
		protected virtual void OnLanguageChanging(object sender, LanguageChangedEventArgs e) { }

		protected void UpdateDriveNavigationItemName(string translationXpath, ref string oldName)
		{
			var translation = LocalizationProvider.GetTranslation(translationXpath);

			if(string.IsNullOrEmpty(translation))
			{
				return;
			}

			// The item is found by its current text, so oldName must be the text that was last
			// registered.
			driveNavigationRegisterCallback.ChangeLanguage(oldName, translation);
			// Storing the new text lets the next language change find the item again.
			oldName = translation;
		}
	}
}
