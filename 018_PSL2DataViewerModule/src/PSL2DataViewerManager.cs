/*
 * Keeps one viewer window per derived id, each pairing a Psl2DataViewModel resolved from the Unity
 * container with a new Psl2DataView, and hands it to the window manager to show. Ids come from the
 * module name plus a type name, or plus drive, channel, node and type, turned into a Guid by the
 * metadata collector. The windowsData dictionary is the state every method shares. Language
 * changes retitle tracked windows, Dispose(Guid) drops one entry, and Dispose tears down all of
 * them.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.UserControls.MessageWindowServices;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using PSL2DataViewerModule.ViewModels;
using PSL2DataViewerModule.Views;
using System;
using System.Collections.Generic;

namespace PSL2DataViewerModule
{
    public class PSL2DataViewerManager
    {
        private const string WindowTitle = "/PSL2DataViewerModule/Views/WindowTitle";
        private readonly string moduleName;
        private LocalizationProvider localizationProvider;
        private IUnityContainer unityContainer;
        private IWindowMetadataCollector windowHelper;
        private IWindowManager windowManager;
        /// <summary>
        /// An entry exists from first activation for its id until Dispose(Guid) removes it or
        /// Dispose clears every entry.
        /// </summary>
        private Dictionary<Guid, WindowData> windowsData = new Dictionary<Guid, WindowData>();

        public PSL2DataViewerManager(IUnityContainer container, IWindowManager manager, LocalizationProvider localizationProvider,
            IWindowMetadataCollector windowHelper, string moduleName)
        {
            this.windowHelper = windowHelper;
            this.moduleName = moduleName;
            windowManager = manager;
            unityContainer = container;
            this.localizationProvider = localizationProvider;
            // The provider is optional: with null no language handler is attached and titles fall
            // back to the raw translation key.
            if (this.localizationProvider != null)
            {
                this.localizationProvider.LanguageChanging += OnLanguageChanging;
            }
        }

        public void ActivateWindow() => ActivateWindow<Psl2DataViewModel>(WindowTitle);
        /// <summary>
        /// Opens a viewer attached to one drive; different drive, channel or node values give a
        /// different id string and so a separate window.
        /// </summary>
        public void ActivateWindow(string drive, int channel, int drivenode) => ActivateWindow<Psl2DataViewModel>(drive, channel, drivenode, WindowTitle);

        /// <summary>
        /// Disposes each tracked view before its model, then nulls the dictionary and dependencies,
        /// so any later call on the manager hits those null fields.
        /// </summary>
        public virtual void Dispose()
        {
            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging -= OnLanguageChanging;
            }
            foreach (var window in windowsData)
            {
                window.Value?.Model?.View?.Dispose();
                window.Value?.Model?.Dispose();
            }

            windowsData.Clear();
            windowsData = null;
            windowManager = null;
            unityContainer = null;
            localizationProvider = null;
            windowHelper = null;
        }

        private void ActivateWindow<T>(string translationKey) where T : Psl2DataViewModel
        {
            Guid id = CreateWindowId(typeof(T).ToString());
            // Only the first activation for an id builds the model and view; later ones skip
            // straight to re-showing the stored entry.
            if (!windowsData.ContainsKey(id))
            {
                T model = unityContainer.Resolve<T>();
                Psl2DataView view = new Psl2DataView(
                    unityContainer.Resolve<EventAggregator>(),
                    model, Core.Lib.BaseClass.Logger.Instance,
                    unityContainer.Resolve<MessageWindowService>(),
                    unityContainer.Resolve<Core.Lib.Interface.ILocalizationProvider>());
                model.View = view;
                view.IsActive = true;
                windowsData[id] = new WindowData(model, translationKey);
            }

            // An entry whose model or view is null stays tracked but is not shown.
            if (windowsData[id]?.Model?.View == null)
            {
                return;
            }

            windowsData[id].Model.View.ModuleName = moduleName;
            // The view callback looks the entry up on each call instead of holding the view
            // instance.
            windowManager.Activate(id, windowsData[id].GetTitle(localizationProvider), moduleName, () => string.Empty,
                () => windowsData[id].Model.View, Dispose);
        }

        private void ActivateWindow<T>(string drive, int channel, int drivenode, string translationKey) where T : Psl2DataViewModel
        {
            Guid id = CreateWindowId(drive, channel, drivenode, typeof(T).ToString());
            if (!windowsData.ContainsKey(id))
            {
                T model = unityContainer.Resolve<T>();
                Psl2DataView view = new Psl2DataView(
                    unityContainer.Resolve<EventAggregator>(),
                    model, Core.Lib.BaseClass.Logger.Instance,
                    unityContainer.Resolve<MessageWindowService>(),
                    unityContainer.Resolve<Core.Lib.Interface.ILocalizationProvider>());
                model.View = view;
                // Binds the model to the channel and node once, when the entry is created;
                // reactivating the same id does not rebind.
                model.AttachToDrive(channel, drivenode);
                windowsData[id] = new WindowData(model, translationKey, drive);
            }
            if (windowsData[id]?.Model?.View == null) 
                return;
            
            windowsData[id].Model.View.ModuleName = moduleName;
            windowManager.Activate(id, windowsData[id].GetTitle(localizationProvider), moduleName, () => string.Empty,
                () => windowsData[id].Model.View, Dispose);
        }

        private Guid CreateWindowId(string type) => GetWindowId(type ?? string.Empty);
        /// <summary>
        /// Example: drive "A", channel 2 and node 5 give "A_2_5_" followed by the type's full name,
        /// which GetWindowId then prefixes with the module name.
        /// </summary>
        private Guid CreateWindowId(string drive, int channel, int drivenode, string type) =>
            GetWindowId(string.Format("{0}_{1}_{2}_{3}", drive, channel, drivenode, type));

        /// <summary>
        /// Disposes one entry's model (not its view) and removes the entry; an unknown id is
        /// ignored, and the next activation for that id builds a new model and view.
        /// </summary>
        private void Dispose(Guid param)
        {
            if (windowsData.ContainsKey(param))
            {
                WindowData windowData = windowsData[param];
                windowData?.Model?.Dispose();
                windowsData.Remove(param);
            }
        }

        private Guid GetWindowId(string drive) => windowHelper.GetWindowId(moduleName + drive);

        /// <summary>
        /// Recomputes each title through GetTitle with the current provider, skipping entries
        /// without a model, then updates the layout once after all titles are set.
        /// </summary>
        private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            foreach (KeyValuePair<Guid, WindowData> window in windowsData)
            {
                if(window.Value?.Model != null)
                {
                    windowManager.SetTitle(window.Value.GetTitle(localizationProvider), window.Key, moduleName);
                }

            }
            windowManager.UpdateLayout();
        }

        private class WindowData
        {
            public WindowData(Psl2DataViewModel model, string translationKey)
            {
                Model = model;
                TranslationKey = translationKey;
            }

            public WindowData(Psl2DataViewModel model, string translationKey, string drive)
            {
                Model = model;
                TranslationKey = translationKey;
                Drive = drive;
            }

            public string Drive { get; private set; }
            public Psl2DataViewModel Model { get; private set; }
            public string TranslationKey { get; private set; }

            /// <summary>
            /// Example: key "/PSL2DataViewerModule/Views/WindowTitle" with Drive "A" gives its
            /// translation plus " A"; with no provider it gives the key itself plus " A". A null or
            /// whitespace Drive adds nothing.
            /// </summary>
            public string GetTitle(LocalizationProvider localizationProvider)
            {
                string drivestring = string.IsNullOrWhiteSpace(Drive) ? string.Empty : " " + Drive;
                return localizationProvider == null ? TranslationKey + drivestring : localizationProvider.GetTranslation(TranslationKey) + drivestring;
            }
        }
    }
}
