/*
 * Opens diagram windows for a drive or for a package file. Each window's view model is built once
 * and kept in a cache keyed by drive name or file path. For a drive, GetWindowItem lists the
 * drive's /DIAG/ folder, downloads the first GRAPHS_ entry into a local DIAG folder, unzips it and
 * loads PackageDefinition.xml. When unzipping fails, the user can pick a local .DAT package
 * instead. Opening a window clears the item's LastTimeUsed, and DisposeWindow stamps it with the
 * current time when the window goes away. A five-minute timer then evicts stale stamped items, and
 * a drive logout closes that drive's windows.
 */
using Dravevio.DriveUser.GraphHost.Core;
using Dravevio.DriveUser.GraphHost.Window.ViewModels;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Files.Dialog;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Utils;
using Unity;
using System;
using System.Collections.Generic;
using System.IO;
// Ionix -Zipping
using Ionic.Zip;
using System.Linq;
using Core.Lib.UsageAnalytics;

namespace Dravevio.DriveUser.GraphHost
{
    /// <summary>
    /// Caches one view model per drive name or package path so a closed window can be reopened
    /// without downloading and unpacking again. The timer pass is handed to the UI thread, so the
    /// cache dictionary is not changed from the timer thread.
    /// </summary>
    public class GraphHostManager : IDisposable
    {
        private readonly IDriveService driveService;
        private readonly IRepository repository;
        private readonly IUnityContainer unityContainer;
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
        private readonly IWindowManager windowManager;
        /// <summary>
        /// Drive names and package file paths share this one dictionary as keys, so each name or
        /// path maps to at most one cached window.
        /// </summary>
        private readonly Dictionary<string, GraphHostWindowCacheItem> windowsCache = new Dictionary<string, GraphHostWindowCacheItem>();
        /// <summary>
        /// Set to null by Dispose so that a second Dispose call does nothing.
        /// </summary>
        private System.Timers.Timer cacheTimer;
        /// <summary>
        /// Set by ActivateWindow and used by LanguageChanging and CloseWindow. File-opened and
        /// restored windows never update it.
        /// </summary>
        private Guid winGuid;
        public GraphHostManager(IWindowManager windowManager, IUnityContainer unityContainer, IRepository repository, IDriveService driveService, IUsageAnalyticsCollector usageAnalyticsCollector)
        {
            this.windowManager = windowManager;
            this.unityContainer = unityContainer;
            this.repository = repository;
            this.driveService = driveService;
            this.usageAnalyticsCollector = usageAnalyticsCollector;
            InstanceContainer.Localization.LanguageChanging += LanguageChanging;
            // 5 * 60000 ms is 300000 ms. System.Timers.Timer repeats by default, so a cache pass
            // runs every five minutes until Dispose.
            cacheTimer = new System.Timers.Timer(5 * 60000); //5 min
            cacheTimer.Elapsed += ClearCache;
            cacheTimer.Start();
        }

        /// <summary>
        /// Called from the drive navigation item registered by GraphHostModule, with the drive's
        /// name, channel and node.
        /// </summary>
        public void ActivateWindow(string driveName, int channel, int node)
        {
            usageAnalyticsCollector.PublishFormData("Diagrams");

            // The cast throws if the returned drive does not implement IAuthenticatedDrive. The
            // subscription lets a later logout close this drive's windows.
            IAuthenticatedDrive drive = (IAuthenticatedDrive)driveService.GetDrive(channel, node);
            drive.UserAuthenticationStateChanged += DriveUserAuthenticationStateChangedHandler;

            // GetWindowItem returns null when the package cannot be unzipped and the user declines
            // or cancels the local-file fallback.
            GraphHostWindowCacheItem windowItem = GetWindowItem(driveName, channel, node, true);
            if (windowItem == null)
                return;

            // Only the most recently activated window is remembered, so the title update acts on
            // that one alone.
            winGuid = windowItem.WindowGuid;

            var windowTitle = InstanceContainer.Localization.GetTranslation("/GraphicalHost/WindowTitle");

            // The two lambdas read the cached item when the window manager calls them, so they see
            // the view model's current state. DisposeWindow is passed along so the item gets
            // stamped for eviction.
            windowManager.Activate(winGuid, windowTitle, "GraphHostModule", () => { return windowItem.ViewModel.SerializedState; }, () => { return windowItem.ViewModel.View; },
                                   DisposeWindow, (string)null);
        }

        public void ActiveWindowFromFile(string drive, int channel, int node)
        {
            // With loadFromDrive false, GetWindowItem has no null return, so no check is needed
            // here. The view model's DataSource may still be null when the parameter file is
            // missing.
            GraphHostWindowCacheItem windowItem = GetWindowItem(drive, 0, 0, false);

            usageAnalyticsCollector.PublishFormData("Diagrams");

            windowManager.Activate(windowItem.WindowGuid, drive, "GraphHostModule", () => { return windowItem.ViewModel.SerializedState; },
                               () => { return windowItem.ViewModel.View; },
                               DisposeWindow, (string)null);
        }

        /// <summary>
        /// Unlike the timer pass, this drops every item, including those whose windows are still
        /// open. GraphHostModule.ShutDown calls it.
        /// </summary>
        public void ClearCache()
        {
            windowsCache.Clear();
            Logger.Instance.Info($"Graphical Host's window cache cleared.");
        }

        public void Dispose()
        {
            if (cacheTimer != null)
            {
                cacheTimer.Elapsed -= ClearCache;
                cacheTimer.Dispose();
            }
            cacheTimer = null;
        }


        /// <summary>
        /// Only stamps the cache item; the view model stays cached until a timer pass removes it.
        /// </summary>
        public void DisposeWindow(Guid param)
        {
            Logger.Instance.Info("Window disposing called.");
            SetLastTimeUsedToCacheItem(param);
            Logger.Instance.Info("Window disposed.");
        }

        public GraphHostWindowViewModel GetViewFromSerializedData(Window.GraphHostWindowState state)
        {
            // A state saved from a drive window is rebuilt by downloading from the drive again,
            // and a file window by reloading the file at DriveName.
            bool isSourceDrive = state.SourceFrom == Window.GraphHostWindowState.SourceType.Drive;

            // The saved WindowId is reused only when the key is not cached yet. A cache hit keeps
            // the existing item's Guid.
            GraphHostWindowCacheItem item = GetWindowItem(state.DriveName, state.DriveChannel, state.DriveNode, isSourceDrive, state.WindowId);
            if (item == null)
                return null;

            // Navigates the rebuilt view to the item that was selected when the state was saved.
            item.ViewModel.NavigationCommand.Execute(state.SelectedItemId);

            return item.ViewModel;
        }
        public void OpenGraphHostContentFile(string fileName)
        {
            Logger.Instance.Info($"Opening Content Package: {fileName}");
            // The path is used as the cache key and as the window title. Channel and node are 0
            // because no drive is involved.
            ActiveWindowFromFile(fileName, 0, 0);
        }

        private void ClearCache(object sender, System.Timers.ElapsedEventArgs e)
        {
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            // When no WPF Application exists, the dispatcher is null and the pass runs on the
            // timer thread.
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new Action(() => ClearCache(sender, e)));
                return;
            }
            Logger.Instance.Info($"Running GraphHost Window cache clearing pass.");
            var now = DateTime.Now;
            // Iterates over a snapshot so entries can be removed from the dictionary inside the
            // loop.
            foreach (var item in windowsCache.ToList())
            {
                // DateTime.MinValue is what GetWindowItem stores while a window is open, so open
                // windows are never evicted here.
                if (item.Value.LastTimeUsed != DateTime.MinValue)
                {
                    // Example: a window closed at 10:00 survives a pass at 10:04 and is removed by
                    // the pass at 10:09. Eviction therefore happens five to ten minutes after
                    // closing.
                    if (item.Value.LastTimeUsed.AddMinutes(5) <= now)
                    {
                        Logger.Instance.Info($"Removing cache item from the cache: Key = {item.Key}.");
                        windowsCache.Remove(item.Key);
                        Logger.Instance.Info($"Removed item from the cache.");
                    }
                }
            }
            Logger.Instance.Info($"GraphHost Window cache pass done.");
        }

        private void CloseWindow()
        {
            windowManager.CloseWindow(winGuid);
        }

        private void DriveUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            // Only a logout closes that drive's windows, and the handler unsubscribes itself first.
            if (!e.IsUserAuthenticated)
            {
                ((IAuthenticatedDrive)e.Drive).UserAuthenticationStateChanged -= DriveUserAuthenticationStateChangedHandler;
                // Only drive-sourced items on the logged-out drive's channel and node are closed.
                // The snapshot keeps the loop off the live collection.
                foreach (var item in windowsCache.Values.Where(i => i.ViewModel.SourceFrom == Window.GraphHostWindowState.SourceType.Drive && i.Channel == e.Drive.Channel && i.Node == e.Drive.DriveNode).ToList())
                {
                    windowManager.CloseWindow(item.WindowGuid);
                }
            }
        }

        private IDriveParameterSource GetDataSourceFromDrive(int channel, int node)
        {
            return repository.Load(channel, node);
        }

        /// <summary>
        /// Looks for the parameter file next to the package definition file. Any load failure is
        /// logged and yields null, not an exception.
        /// </summary>
        private IDriveParameterSource GetDataSourceFromFile(string path)
        {
            FileInfo f = new FileInfo(path);

            try
            {
                // Example: for C:\Pkg\PackageDefinition.xml this loads
                // C:\Pkg\TestParameterFile.dcparams.
                return repository.Load(new FileInfo(f.Directory?.ToString() + "\\TestParameterFile.dcparams"));
            }
            catch (Exception e)
            {
                Logger.Instance.Warn("GraphHost", e.GetType(), "File parameter repository could not be located from the same directory as the package definition. Loading aborted.");
                return null;
            }
        }

        /// <summary>
        /// On a cache miss this builds and caches a view model, either from the drive or from the
        /// file at drive. Every successful return marks the item as in use. guidToUse sets the new
        /// item's window Guid.
        /// </summary>
        private GraphHostWindowCacheItem GetWindowItem(string drive, int channel, int node, bool loadFromDrive, Guid? guidToUse = null)
        {
            string filePath = string.Empty;

            if (!windowsCache.ContainsKey(drive))
            {
                GraphHostWindowViewModel viewModel = unityContainer.Resolve<GraphHostWindowViewModel>();

                if (loadFromDrive)
                {
                    string content = "";
                    string name = "";

                    var dirs = new string[] { };

                    // Lists /DIAG/ on the drive through the view's server. A null list leaves
                    // content empty.
                    viewModel.View.getServer().DirList(channel, node, "/DIAG/", out dirs);

                    if (dirs != null)
                    {
                        // Only the first entry whose name contains GRAPHS_ is used.
                        foreach (string dir in dirs)
                        {
                            if (dir.Contains("GRAPHS_"))
                            {
                                content = dir;
                                break;
                            }
                        }
                    }

                    string driveAlias = viewModel.View.getServer().GetDrive(channel, node).Properties.ManualIdentifier;

                    // Only the text before the first space is kept. Example: "Pump A" becomes
                    // "Pump". A leading space (index 0) leaves the identifier unchanged.
                    int spaceIndex = driveAlias.IndexOf(' ');

                    if (spaceIndex > 0)
                    {
                        driveAlias = driveAlias.Substring(0, spaceIndex);
                    }

                    string appFolder = Path.Combine(ApplicationFoldersProvider.Instance.ComposerDocuments, "DIAG\\");

                    // Example: alias Pump and entry GRAPHS_1 give the local file name
                    // Pump_GRAPHS_1.
                    name = driveAlias + "_" + content;

                    // If a local copy with this name already exists, it is reused and nothing is
                    // read from the drive. That includes a copy that failed to unzip before.
                    if (!File.Exists(appFolder + name))
                    {
                        var result = new byte[] { };

                        viewModel.View.getServer().ReadFile(channel, node, "/", "/DIAG/" + content, out result);
                        if (result != null)
                        {
                            if (!Directory.Exists(appFolder))
                            {
                                Directory.CreateDirectory(appFolder);
                            }
                            using (FileStream fs = File.Create(appFolder + name))
                            {
                                using (BinaryWriter bw = new BinaryWriter(fs))
                                {
                                    // The downloaded bytes are written one at a time into the new
                                    // local file.
                                    foreach (var bt in result)
                                    {
                                        bw.Write(bt);
                                    }
                                    bw.Close();
                                }
                                fs.Close();
                                fs.Dispose();
                            }
                        }
                    }

                    bool extractStatus = true;

                    string diagZipFile = appFolder + name;
                    // Each drive alias gets its own extraction folder under DIAG. Existing files
                    // there are overwritten by ExtractEntry.
                    string diagExtractFolder = appFolder + driveAlias + "\\";

                    //ionic
                    try
                    {
                        using (var zip = ZipFile.Read(diagZipFile))
                        {
                            foreach (ZipEntry e in zip)
                            {
                                ExtractEntry(e, diagExtractFolder);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Info("GraphHost:" + ex.ToString());
                        extractStatus = false;
                    }

                    // When the drive package cannot be unzipped, the user is asked whether to load
                    // a local diagram file instead. Declining returns null.
                    if (!extractStatus)
                    {
                        var loadCaption = FactoryInstanceContainer.Localization.GetTranslation("GraphicalHost/LoadLocalTitle");
                        var loadMsg = FactoryInstanceContainer.Localization.GetTranslation("GraphicalHost/LoadLocal");
                        var result = System.Windows.MessageBox.Show(loadMsg, loadCaption, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                        if (result == System.Windows.MessageBoxResult.Yes)
                        {
                            filePath = OpenGraphHostContentFile();
                            if (string.IsNullOrEmpty(filePath))
                            {
                                return null;
                            }
                            diagZipFile = filePath;
                            // Every fallback package is unzipped into the same t folder, whichever
                            // drive it was chosen for.
                            diagExtractFolder = appFolder + "t\\";
                            //ionic
                            try
                            {
                                using (var zip = ZipFile.Read(diagZipFile))
                                {
                                    foreach (ZipEntry e in zip)
                                    {
                                        ExtractEntry(e, diagExtractFolder);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Info("GraphHost:" + ex.ToString());
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }

                    // The definition is read from the folder that was actually unzipped, whether
                    // it came from the drive or from the fallback file.
                    filePath = diagExtractFolder + "PackageDefinition.xml";
                    Logger.Instance.Info("Loading definition file from the drive.");
                    // Parameter data comes from the drive even when the diagrams came from a local
                    // fallback package.
                    viewModel.DataSource = GetDataSourceFromDrive(channel, node);
                    viewModel.LoadNavigationService(filePath);
                    viewModel.SourceFrom = Window.GraphHostWindowState.SourceType.Drive;
                }
                else
                {
                    Logger.Instance.Info("Loading definition file from the file system.");
                    // In file mode the key drive is the path of the definition file itself, which
                    // goes straight to LoadNavigationService.
                    viewModel.DataSource = GetDataSourceFromFile(drive);
                    viewModel.LoadNavigationService(drive);
                    viewModel.SourceFrom = Window.GraphHostWindowState.SourceType.File;
                }

                Logger.Instance.Info("Loading datasource and navigation is done.");

                windowsCache[drive] = new GraphHostWindowCacheItem
                {
                    WindowGuid = guidToUse.HasValue ? guidToUse.Value : Guid.NewGuid(),
                    ViewModel = viewModel,
                    DriveName = drive,
                    Channel = channel,
                    Node = node
                };

                var cacheItem = windowsCache[drive];
                // Copies the cache item's identity onto the view model, matching the fields
                // GraphHostWindowState stores.
                viewModel.WindowGuid = cacheItem.WindowGuid;
                viewModel.DriveName = drive;
                viewModel.DriveChannel = channel;
                viewModel.DriveNode = node;
            }

            var windowItem = windowsCache[drive];
            // default(DateTime) is DateTime.MinValue, the in-use marker. It is reset on cache hits
            // too, so reopening a closed window stops its eviction.
            windowItem.LastTimeUsed = default(DateTime);
            return windowItem;
        }
        /// <summary>
        /// Rejects any zip entry whose resolved path would land outside extractFolder by throwing
        /// IOException. The callers' catch blocks treat this as a failed unzip.
        /// </summary>
        private static void ExtractEntry(ZipEntry entry, string extractFolder)
        {
            string baseFolder = Path.GetFullPath(extractFolder);
            if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops a sibling folder from passing the prefix test. For
                // example, C:\Docs\DIAG\Pump2\a does not start with C:\Docs\DIAG\Pump\.
                baseFolder += Path.DirectorySeparatorChar;
            }
            // Example: base C:\Docs\DIAG\Pump\ with entry ..\x.txt resolves to C:\Docs\DIAG\x.txt,
            // which fails the prefix check.
            string targetPath = Path.GetFullPath(Path.Combine(baseFolder, entry.FileName));
            if (!targetPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException($"Zip entry '{entry.FileName}' resolves outside the extraction folder.");
            }
            entry.Extract(extractFolder, ExtractExistingFileAction.OverwriteSilently);
        }

        private bool IsFileExist(string contentPackagePath)
        {
            var fileInfo = new FileInfo(contentPackagePath);

            return fileInfo.Exists;
        }

        private void LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            var windowTitle = InstanceContainer.Localization.GetTranslation("/GraphicalHost/WindowTitle");
            windowManager.SetTitle(windowTitle, winGuid, "GraphHostModule");
        }

        private string OpenGraphHostContentFile()
        {
            IOpenFileDialogService openFileDialogService = unityContainer.Resolve<IOpenFileDialogService>();

            // Only *.DAT files are offered. An empty or null result is treated by GetWindowItem as
            // a cancel.
            return openFileDialogService.Show(true, false, "Diagram file (*.DAT)|*.DAT");
        }

        private void SetLastTimeUsedToCacheItem(Guid windowId)
        {
            Logger.Instance.Info($"Window instance disposed. Setting last time used to cache item. Guid ={windowId}.");

            // Stamps only the first item with this Guid, then returns. The log line after the loop
            // runs only when no cached item matches.
            foreach (var item in windowsCache.Where(pair => (pair.Value.WindowGuid == windowId)))
            {
                Logger.Instance.Info($"Cache item found from with Key {item.Key}.");
                item.Value.LastTimeUsed = DateTime.Now;
                Logger.Instance.Info($"Cache item updated. LastTimeUsed = {item.Value.LastTimeUsed}");
                return;
            }
            Logger.Instance.Info($"Window instance was not from the cache.");
        }
    }
}
