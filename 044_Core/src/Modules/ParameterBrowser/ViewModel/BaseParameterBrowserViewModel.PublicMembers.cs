/*
 * Provides part of a parameter browser view model: view setup and refresh, saving the parameter
 * source to a file, keeping a copy-source list in step with the row selection, filtering and
 * expanding group and parameter rows, and attaching or detaching the drive parameter source. Most
 * members work on shared state: DriveParameterSource, the Parameters rows, CopySrcList and the
 * filter fields (IsFiltering, FilterString, FilteringAtDefault, CommandOriginator). Visibility is
 * decided in two steps: rows are hidden first, then the matching parameters and their group rows
 * are shown and expanded. A new source is attached only after the previous one has been
 * unsubscribed and disposed.
 */
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Modules.ParameterBrowser.GroupsAndParameters;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.Utils;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public abstract partial class BaseParameterBrowserViewModel : BaseViewModel, IBaseParameterBrowserViewModel, IParameterBrowserDataSource
    {
        #region properties
        /// <summary>
        /// Unwraps a FilterableParameterSource to the source it filters. Any other source, or null,
        /// is returned as it is.
        /// </summary>
        protected IDriveParameterSource OriginalSource =>
                (((DriveParameterSource as FilterableParameterSource)?.OriginalDataSource)) ??
                DriveParameterSource;

        protected IRepository Repository
        {
            get => repository;
            private set => repository = value;
        }

        protected IServer ServerInstance
        {
            get => serverInstance;
            private set => serverInstance = value;
        }

        protected IUnityContainer UnityContainer => unityContainer;

        protected IWindowManager WindowManager
        {
            get => windowManager;
            private set => windowManager = value;
        }
        #endregion

        #region methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsParameterOperationAllowed(List<BrowserParameterItem> parameters)
        {
            // Returns false as soon as any row belongs to an OfflineDriveParameterSourceX80 and
            // true for an empty list. A null list throws ArgumentNullException from
            // FirstOrDefault.
            return (((parameters.FirstOrDefault(
                parameter => parameter.ParameterViewModel?.ParentParameterSource is OfflineModules.OfflineDrive.OfflineDriveParameterSourceX80))) == null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? DisableView()
        {
            return DispatcherProxy?.Invoke(() =>
            {
                double? scrollbarVerticalOffset = null;
                return scrollbarVerticalOffset;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose(Guid id)
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnableView(double? scrollbarVerticalOffset = null)
        {
            // Runs on the dispatcher. Nothing happens when DispatcherProxy is null, when no offset
            // is given, or when no view is attached.
            DispatcherProxy?.Invoke(() => ScrollToVerticalOffset(scrollbarVerticalOffset));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Initialize()
        {
            // Builds the view first, then hooks up events.
            InitializeView();
            RegisterEvents();
            RegisterUnregisterEventHandlers();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitializeAndRefresh()
        {
            // EnrichWithInformation goes through DispatcherProxy, which must not be null here,
            // unlike in EnableView.
            DispatcherProxy.Invoke(new Action(() => EnrichWithInformation()));
        }

        /// <summary>
        ///     Used to load the Group and their parameters from other sources. Like user sets and warning and faults.
        /// </summary>
        /// <param name="groupIndex">the current group index that must be loaded.</param>
        /// <param name="isGroupVisible">Is the group visible</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void LoadGroupParamsFromOtherSources(int groupIndex, bool isGroupVisible)
        {
            // Only visible groups load user-set parameters. A null UserSetViewModel skips the
            // load.
            if (isGroupVisible)
            {
                UserSetViewModel?.LoadParameters(groupIndex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SaveParameterSource(string fileName = null, bool isPartialBackup = false)
        {
            string filePath;

            // UseDefaultBackupFolder takes precedence, so a fileName passed in is ignored while it
            // is set. For example, SaveParameterSource("a.h2z") with the flag set saves to the
            // generated backup path, and with the flag clear it saves to "a.h2z" without a dialog.
            if (UseDefaultBackupFolder)
            {
                if (!TryGetDefaultBackupFilePath(out filePath))
                {
                    // If no path could be generated, the method returns without saving.
                    return;
                }
            }
            else if (string.IsNullOrEmpty(fileName))
            {
                if (!TryGetSaveFilePath(out filePath))
                {
                    // A cancelled dialog ends the save without writing anything.
                    return;
                }
            }
            else
            {
                filePath = fileName;
            }

            ActionSaveAs(filePath, isPartialBackup);
        }

        /// <summary>
        ///     saves the parameter source to the given file path without true isPartialBackUp flag
        /// </summary>
        /// <param name="fname">File path</param>
        /// <summary>
        /// When set, a save without a file name goes to the next free file in the public documents
        /// folder instead of asking for one.
        /// </summary>
        protected bool UseDefaultBackupFolder { get; set; }

        private bool TryGetDefaultBackupFilePath(out string filePath)
        {
            // Builds the name from DriveName with invalid characters removed (an empty string when
            // DriveName is null), with the "h2z" extension, in the public documents folder. The
            // generator picks the next free file name there.
            filePath = fileNameGenerator.GetNextAvailableFileName(Core.Lib.Utils.ApplicationFoldersProvider.Instance.PublicDocumentsDriveWare,
                fileNameGenerator.RemoveInvalidCharacters(DriveName ?? string.Empty), "h2z", 1);
            return !string.IsNullOrEmpty(filePath);
        }

        private bool TryGetSaveFilePath(out string filePath)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = fileNameGenerator.RemoveInvalidCharacters(DriveName ?? string.Empty),
                OverwritePrompt = true,
                DefaultExt = ".h2z",
                Filter = "*.h2z|*.h2z|*.h2b|*.h2b"
            };
            // ShowDialog returns a nullable bool. Only true accepts the chosen name, so false and
            // null both give a null path.
            filePath = dialog.ShowDialog() == true ? dialog.FileName : null;
            return filePath != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SaveParameterSourceToFilePath(string fname)
        {
            ActionSaveAs(fname, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParameters(IList<BrowserParameterItem> parameters)
        {
            // Always creates a new collection instead of changing the old one, and a null input
            // gives an empty collection, so Parameters is never null after this call.
            Parameters = parameters == null
                ? new ObservableCollection<BrowserParameterItem>()
                : new ObservableCollection<BrowserParameterItem>(parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ClearCopyList()
        {
            // Clears the IsCopySrc flag on every row before emptying the list, so no row still
            // shows as a copy source.
            foreach (var item in CopySrcList.GetBrowserCopyItems())
            {
                item.Parameter.IsCopySrc = false;
            }

            CopySrcList.ClearBrowserCopyItems();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void HandleSelectedParameters(List<BrowserParameterItem> addedItems, List<BrowserParameterItem> removedItems, List<BrowserParameterItem> selectedItems)
        {
            // An empty or null selection means nothing is copied any more, so the whole copy list
            // is cleared.
            if ((selectedItems == null || selectedItems.Count <= 0))
            {
                ClearCopyList();
                return;
            }

            // A selection change that added and removed nothing leaves the copy list as it is.
            if ((addedItems == null || addedItems.Count <= 0) && (removedItems == null || removedItems.Count <= 0))
            {
                return;
            }
            var copyList = new List<ParameterBrowserCopyItem>();
            if (removedItems != null && removedItems.Count > 0)
            {
                foreach (var item in removedItems)
                {
                    // Another selected row can refer to the same parameter (same group, index and
                    // parent source). The copy entry is dropped only when no selected row still
                    // refers to it.
                    if (!selectedItems.Any(selectedItem => selectedItem.ParameterViewModel?.Group == item.ParameterViewModel?.Group &&
                            selectedItem.ParameterViewModel?.Index == item.ParameterViewModel?.Index &&
                            selectedItem.ParameterViewModel?.ParentParameterSource == item.ParameterViewModel?.ParentParameterSource))
                    {
                        RemoveItemFromCopyList(item);
                    }
                }
            }

            if ((addedItems != null && addedItems.Count > 0))
            {
                foreach (var item in addedItems)
                {
                    // New entries are gathered into a local list first and then passed through the
                    // filter below before they reach CopySrcList.
                    AddParameterToCopyList(copyList, item);
                }
            }

            foreach (var parameterBrowserCopyItem in copyList)
            {
                // Skips entries that have neither a parameter nor a column id.
                if (!(parameterBrowserCopyItem.Parameter == null && string.IsNullOrEmpty(parameterBrowserCopyItem.ColumnId)))
                {
                    CopySrcList.AddItem(parameterBrowserCopyItem);
                }
            }

            // Refreshes the user-set menu so its items match the new copy list.
            UserSetMenuViewModel?.RefreshMenuItemsOnUI();
        }
        private static void AddParameterToCopyList(List<ParameterBrowserCopyItem> copyList, BrowserParameterItem item)
        {
            // Group rows are headers and never go into the copy list.
            if (!item.IsGroup)
            {
                copyList.Add(new ParameterBrowserCopyItem(item.ParameterViewModel, ColumnValueId));
            }
        }

        private void RemoveItemFromCopyList(BrowserParameterItem item)
        {
            if (!item.IsGroup)
            {
                // Builds an equivalent entry (same parameter view model, value column) for
                // CopySrcList to remove, instead of keeping the entry that was added.
                CopySrcList.RemoveItem(new ParameterBrowserCopyItem(item.ParameterViewModel, ColumnValueId));
            }
        }

        private void ScrollToVerticalOffset(double? scrollbarVerticalOffset)
        {
            if (scrollbarVerticalOffset.HasValue && ParameterBrowserView != null)
            {
                ParameterBrowserView.ScrollbarVerticalOffset = scrollbarVerticalOffset.Value;
            }
        }
        #endregion

        #region utility methods
        /// <summary>
        ///     waterfall to determine is each group is expanded
        /// </summary>
        /// <param name="parameters">list of parameters</param>
        /// <param name="expandGroups">flag to expand groups</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal static void ChangeGroupsAndParametersExpandAndVisibilityState(IEnumerable<BrowserParameterItem> parameters, bool expandGroups)
        {
            if ((parameters == null))
            {
                return;
            }

            foreach (var parameterOrGroup in parameters)
            {
                // Group rows stay visible in both cases and only their expanded state follows the
                // flag. Parameter rows are shown only when groups are expanded, so false collapses
                // the list to its group headers.
                if ((parameterOrGroup.IsGroup))
                {
                    parameterOrGroup.IsVisible = true;
                    parameterOrGroup.IsExpanded = expandGroups;
                    continue;
                }

                parameterOrGroup.IsVisible = expandGroups;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal static string ShortenLongNumber(string valueToBeConverted)
        {
            if (string.IsNullOrEmpty(valueToBeConverted))
            {
                return string.Empty;
            }

            // Strings no longer than ScientificNotationThreshold characters are returned
            // unchanged.
            if (valueToBeConverted.Length <= ScientificNotationThreshold)
            {
                return valueToBeConverted;
            }

            var decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var decimalPlaceHolders = new string('#', ScientificNotationThreshold);

            // Parsing uses the invariant culture, so the culture's separator is swapped to "."
            // first. The swap is undone on the formatted result.
            valueToBeConverted = valueToBeConverted.Replace(decimalSeparator, ".");

            if (!double.TryParse(valueToBeConverted,
                   NumberStyles.Float,
                   CultureInfo.InvariantCulture,
                   out var value))
            {
                return valueToBeConverted;
            }

            var indexOfDecimalPoint = valueToBeConverted.IndexOf('.');

            // Integers, values below 1 in magnitude and numbers whose point lies beyond the
            // threshold use the last four '#' plus ScientificNotationFormatSuffix. Otherwise the
            // point is inserted at its own index. For example, "12345.678901" has its point at
            // index 5, so the format has five '#' before the point and the remaining threshold
            // minus five after it.
            if (indexOfDecimalPoint < 0 || indexOfDecimalPoint > ScientificNotationThreshold || Math.Abs(value) < 1)
            {
                decimalPlaceHolders = decimalPlaceHolders.Remove(0, decimalPlaceHolders.Length - 4);
                decimalPlaceHolders = decimalPlaceHolders + ScientificNotationFormatSuffix;
            }
            else
            {
                decimalPlaceHolders = decimalPlaceHolders.Insert(indexOfDecimalPoint, ".");
            }

            return value.ToString(decimalPlaceHolders, CultureInfo.InvariantCulture).Replace(".", decimalSeparator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static IEnumerable<BrowserParameterItem> GetValidParameterRows(IEnumerable<BrowserParameterItem> parameters)
        {
            IEnumerable<BrowserParameterItem> validParameters = null;

            if ((parameters != null))
            {
                // Rows whose view model is an InvalidParameterViewModel are left out.
                validParameters = parameters.Where(parameter =>
                    !(parameter.ParameterViewModel is InvalidParameterViewModel));
            }
            // If filtering removes every row, the unfiltered input is returned instead, and a null
            // input comes back as null. The filtered result is a lazy query, so it is evaluated
            // again each time it is enumerated.
            if ((validParameters != null && validParameters.Count() > 0))
            {
                return validParameters;
            }

            return parameters;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AttachDriveParameterSource(IDriveParameterSource source)
        {
            // Unsubscribes and disposes the current source first, so the old source's events no
            // longer reach this view model.
            DetachDriveParameterSource();

            DriveParameterSource = source;

            // A null source leaves the browser with no source and no event subscriptions.
            if ((DriveParameterSource == null))
            {
                return;
            }

            ((IDriveParameterSource)DriveParameterSource).ConnectionChanged += ParameterSourceConnectionChangedEventHandler;
            ((IAuthenticatedDriveParameterSource)DriveParameterSource).UserAuthenticationStateChanged += ParameterSourceUserAuthenticationStateChangedHandler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ChangeGroupsAndParametersExpandAndVisibilityState(bool updateAll = true)
        {
            IEnumerable<BrowserParameterItem> updateParentersTemp;

            if (updateAll)
            {
                // With updateAll false, groups that have no parameters are left out by the
                // handler.
                updateParentersTemp = Parameters;
            }
            else
            {
                updateParentersTemp = groupsAndParametersHandler.GetParametersWithoutEmptyGroups(Parameters);
            }

            if (CommandOriginator == ParameterFilterEventArgs.FilteringCommandOriginator.ExpandCollapse)
            {
                // During expand or collapse, IsFiltering is the expand flag.
                ChangeGroupsAndParametersExpandAndVisibilityState(updateParentersTemp, IsFiltering);
                return;
            }

            // With no active text filter and no not-at-default filter, every group is collapsed.
            if (!(IsFiltering && !string.IsNullOrEmpty(FilterString)) && !FilteringAtDefault)
            {
                ChangeGroupsAndParametersExpandAndVisibilityState(updateParentersTemp, false);
                return;
            }

            // Hides every row first. Only the matches are shown again afterwards.
            SetItemsVisibility(updateParentersTemp, false);

            var parameterList = IsThereSupportedParameter(updateParentersTemp, IsFiltering, FilterString, FilteringAtDefault);

            // If filtering was cancelled, the rows fall back to the collapsed state instead of
            // staying hidden.
            if (CancellationPending)
            {
                ChangeGroupsAndParametersExpandAndVisibilityState(updateParentersTemp, false);
                return;
            }

            ShowItemsAndExpandGroups(parameterList);
        }

        /// <summary>
        /// The parameters that pass the filter text and the not-at-default filter, with the rows of
        /// their groups.
        /// </summary>
        private static List<BrowserParameterItem> IsThereSupportedParameter(IEnumerable<BrowserParameterItem> items, bool isFiltering, string filter, bool filteringAtDefault)
        {
            // A parameter matches when it passes the text filter (when isFiltering is set) and is
            // not at its default (when filteringAtDefault is set). For example, group rows G1 and
            // G2 with p1 and p2 in G1 and p3 in G2, where only p1 matches, give the rows G1 and
            // then p1. All group rows come before all matched parameters.
            var matches = items.Where(item => !item.IsGroup
                && (!isFiltering || GroupsAndParametersHandler.MatchToFilter(item, filter))
                && !(filteringAtDefault && item.ParameterViewModel.IsAtDefault)).ToList();
            var groups = matches.Select(item => item.ParameterViewModel.Group).Distinct().ToList();
            return items.Where(item => item.IsGroup && groups.Contains(item.ParameterViewModel.Group)).Concat(matches).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CloseWindow()
        {
            // Without a window manager this does nothing.
            if ((WindowManager == null))
            {
                return;
            }

            WindowManager.CloseWindow(WindowId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DetachDriveParameterSource()
        {
            // Safe to call repeatedly; the wrapper's Dispose runs only once.
            if ((DriveParameterSource == null))
            {
                return;
            }

            ((IDriveParameterSource)DriveParameterSource).ConnectionChanged -= ParameterSourceConnectionChangedEventHandler;
            ((IAuthenticatedDriveParameterSource)DriveParameterSource).UserAuthenticationStateChanged -= ParameterSourceUserAuthenticationStateChangedHandler;

            // Unsubscribing comes before Dispose, so the handlers are removed while the source
            // still exists.
            DriveParameterSource.Dispose();

            // After this the source is null, so a second call returns at the null check.
            DriveParameterSource = null;
        }
        #endregion
    }
}
