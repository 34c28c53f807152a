using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.ViewModel;

namespace Core.Modules.ParameterBrowser.GroupsAndParameters
{
    /// <inheritdoc cref="IGroupsParameterBuilder" />
    internal class GroupsParameterBuilder : IGroupsParameterBuilder
    {
        /// <summary>
        /// <see cref="ICustomLogger" />
        /// </summary>
        private readonly ICustomLogger _logger;

        /// <summary>
        /// <see cref="IBaseParameterBrowserViewModel" />
        /// </summary>
        private readonly IBaseParameterBrowserViewModel _viewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewModel">associated parameter browser <see cref="IBaseParameterBrowserViewModel" /></param>
        /// <param name="logger"><see cref="_logger" /></param>
        public GroupsParameterBuilder(IBaseParameterBrowserViewModel viewModel, ICustomLogger logger)
        {
            this._viewModel = viewModel;
            this._logger = logger;
        }

        /// <summary>
        /// If <see cref="IBaseParameterBrowserViewModel.UserSetViewModel" /> is available
        /// and <see cref="IUserSetRepositoryViewModel.CreatedUserSetsCount" /> > 0 <see langword="true" /> otherwise <see langword="false" />
        /// </summary>
        private bool DataContextContainsUserSetViewModel => (this._viewModel?.UserSetViewModel != null)
                                                            && this._viewModel.UserSetViewModel.IsEnabled
                                                            && this._viewModel.UserSetViewModel.CreatedUserSetsCount > 0;

        /// <inheritdoc cref="IGroupsParameterBuilder.UpdateGroupParameters" />
        public void UpdateGroupParameters(IList<BrowserParameterItem> parameters, BrowserParameterItem groupItem)
        {
            if (groupItem == null)
            {
                this._logger.Debug(@"groupItem is null");
                return;
            }

            IDriveParameterGroup group = groupItem.Group;
            if (group == null)
            {
                this._logger.Debug(@"group is null");
                return;
            }

            // GetGroupIndex gives the position of the group's header row, so adding 1 places new
            // rows directly below it. If no row belongs to the group, or either argument is null,
            // it gives 0 and rows go in at position 1.
            int groupInsertionIndex = GetGroupIndex(parameters, group) + 1;
            // Every row is inserted at the same position, so each insert pushes the earlier ones
            // down. Sorting by descending low 16 bits makes the rows read in ascending order. For
            // example, indexes 3, 1 and 2 are inserted as 3, then 2, then 1, which leaves 1, 2, 3
            // on screen.
            List<ParameterViewModel> groupParameters = group.ParameterList
                .OrderByDescending(
                    p => p.Index & ushort.MaxValue) // take the sub-index into consideration as well, so that it gets sorted
                .ToList();
            // User-set columns are built only when a user set view model exists, is enabled and
            // has at least one created set. Otherwise only device parameters are inserted.
            if (!this.DataContextContainsUserSetViewModel)
            {
                this.InsertNotExistingParameters(parameters, groupInsertionIndex, groupParameters);
            }
            else
            {
                // The group's own Index is passed so that user-set lookups and existing-row
                // matching use the same group number.
                this.InsertNotExistingParametersWithUserSets(parameters, group.Index, groupInsertionIndex,
                    groupParameters);
            }
        }

        /// <summary> Creates a new browse parameter item.</summary>
        /// <param name="parameter">Main parameter item</param>
        /// <param name="userSetParameterValueViewModels">User set values</param>
        /// <returns> new <see cref="BrowserParameterItem" />. </returns>
        protected internal static BrowserParameterItem CreateBrowseParameterItem(ParameterViewModel parameter, ObservableCollection<ParameterViewModel> userSetParameterValueViewModels)
        {
            // New rows start hidden; showing them is left to the caller. IndexText holds only the
            // low 16 bits of Index.
            return new BrowserParameterItem
            {
                IsVisible = false,
                IsGroup = false,
                ParameterViewModel = parameter,
                UserSetViewModels = userSetParameterValueViewModels,
                // set IndexText to show on SSoT view
                IndexText = (parameter.Index & ushort.MaxValue).ToString()
            };
        }

        /// <summary> Creates an empty user sets - a generic list of the <see cref="InvalidParameterViewModel" /> type.</summary>
        /// <param name="count">Count of items in the result list</param>
        /// <param name="groupIndex">Group index of parameter</param>
        /// <param name="parameterIndex">Index of parameter</param>
        /// <returns> A generic list with <see cref="InvalidParameterViewModel" />s.</returns>
        protected internal static ObservableCollection<ParameterViewModel> CreateEmptyUserSets(int count, int groupIndex, int parameterIndex)
        {
            ObservableCollection<ParameterViewModel> userSets = new ObservableCollection<ParameterViewModel>();
            // A count of zero or less gives an empty collection.
            for (int i = 0; i < count; i++)
            {
                userSets.Add(new InvalidParameterViewModel(groupIndex, parameterIndex));
            }

            return userSets;
        }

        /// <summary> Creates an item.</summary>
        /// <param name="mainParameterModel">Main parameter model</param>
        /// <param name="userSetsModels">List of user set models</param>
        /// <returns> <see cref="BrowserParameterItem" /> </returns>
        protected internal static BrowserParameterItem CreateOneItem(ParameterViewModel mainParameterModel, List<ParameterViewModel> userSetsModels)
        {
            // This copies the list, so later edits to userSetsModels do not change the row.
            ObservableCollection<ParameterViewModel> parameterValueViewModels =
                new ObservableCollection<ParameterViewModel>(userSetsModels);

            return CreateBrowseParameterItem(mainParameterModel, parameterValueViewModels);
        }

        /// <summary>Gets group index.</summary>
        /// <param name="parameters">Device parameter list</param>
        /// <param name="group">Current group</param>
        /// <returns>Description of the returned value </returns>
        protected internal static int GetGroupIndex(IList<BrowserParameterItem> parameters, IDriveParameterGroup group)
        {
            if (group is null || parameters is null)
            {
                // A null group or list falls back to 0, the same result as a group that was not
                // found.
                return 0;
            }

            int groupInsertionIndex = 0;
            for (int i = 0; i < parameters.Count; i++)
            {
                BrowserParameterItem item = parameters[i];

                // Parameter rows without a group, and null entries, are passed over.
                if (item?.Group is null)
                {
                    continue;
                }

                // No break is used here, so when several rows carry the group index the last one
                // wins.
                if (item.Group.Index == group.Index)
                {
                     groupInsertionIndex = i;
                }
            }

            return groupInsertionIndex;
        }

        /// <summary>Builds indexes.</summary>
        /// <param name="groupIndex">Index of the group</param>
        /// <param name="groupParameters">Parameters in the group</param>
        /// <returns>Tuple, index 1 :: list of indexes of group parameters (needs to be always in order groupsParameters -> collapse) </returns>
        protected internal (List<int>, bool) BuildIndexes(int groupIndex, List<ParameterViewModel> groupParameters)
        {
            // This list starts in ascending order. Indexes found only in user sets are appended
            // after it unsorted, and the caller sorts them again before inserting.
            List<int> indexes = groupParameters.Select(p => p.Index).OrderBy(x => x).ToList();

            List<List<ParameterViewModel>> userSets = this._viewModel?.UserSetViewModel?.GetUserSetsParameters(groupIndex, groupParameters.Count);
            bool isUserSetParamNew = false;
            if (userSets != null)
            {
                foreach (List<ParameterViewModel> userSet in userSets)
                {
                    foreach (ParameterViewModel parameter in userSet)
                    {
                        // An index of -1 and InvalidParameterViewModel entries stand for absent
                        // values, so they add no index. The Contains check keeps each index once,
                        // even when several user sets hold it.
                        if (parameter.Index != -1 && parameter is not InvalidParameterViewModel && !indexes.Contains(parameter.Index))
                        {
                            indexes.Add(parameter.Index);
                            // This is set only when a user set adds an index the device group
                            // lacks.
                            isUserSetParamNew = true;
                        }
                    }
                }
            }

            return (indexes, isUserSetParamNew);
        }

        /// <summary>Creates the item and its user sets.</summary>
        /// <param name="mainParameterModel">Main Parameter, from device - it can be invalid</param>
        /// <param name="userSetsModels">Parameter Viewmodel list of user sets. can't be <see langword="null" /></param>
        /// <returns> List of <see cref="BrowserParameterItem" />.</returns>
        protected internal List<BrowserParameterItem> CreateItems(ParameterViewModel mainParameterModel, List<ParameterViewModel> userSetsModels)
        {
            List<BrowserParameterItem> browserItems = new List<BrowserParameterItem>();

            // CreateEmptyUserSets needs userSetsModels to be non-null, since it reads Count.
            this._logger.Debug(@"Creating Parameter for User sets: " + this.GetParameterDebugStr(mainParameterModel));
            // empty list with empty user set items:
            ObservableCollection<ParameterViewModel> parameterValueViewModels =
                CreateEmptyUserSets(userSetsModels.Count, mainParameterModel.Group, mainParameterModel.Index);
            BrowserParameterItem mainItem = CreateBrowseParameterItem(mainParameterModel, parameterValueViewModels);
            browserItems.Add(mainItem);

            for (int i = 0; i < userSetsModels.Count; i++)
            {
                ParameterViewModel userSetModel = userSetsModels[i];

                this._logger.Debug($"Model {i}: {this.GetParameterDebugStr(userSetModel)}");

                // Null or invalid user-set values are skipped, so their column keeps the
                // placeholder.
                if ((userSetModel is null) || !userSetModel.IsValueValid)
                {
                    continue;
                }

                // set the format from the current one
                userSetModel.UseCustomDisplayFormat = mainParameterModel.UseCustomDisplayFormat;
                // The device parameter's display format is copied so that user-set values are
                // shown the same way as the device value.
                userSetModel.CustomDisplayFormat = mainParameterModel.CustomDisplayFormat;

                // A user-set value joins an existing row only when Name, Min, Max, Unit and
                // Default all match ordinally. If any one of them differs, the value gets its own
                // row. The main item is first in browserItems, so a value matching the device
                // parameter sits beside it.
                BrowserParameterItem existingBrowserItem = browserItems.FirstOrDefault(x =>
                    x.ParameterViewModel != null &&
                    string.Equals(x.ParameterViewModel.Name, userSetModel.Name, StringComparison.Ordinal) &&
                    string.Equals(x.ParameterViewModel.Min, userSetModel.Min, StringComparison.Ordinal) &&
                    string.Equals(x.ParameterViewModel.Max, userSetModel.Max, StringComparison.Ordinal) &&
                    string.Equals(x.ParameterViewModel.Unit, userSetModel.Unit, StringComparison.Ordinal) &&
                    string.Equals(x.ParameterViewModel.Default, userSetModel.Default, StringComparison.Ordinal));

                if (existingBrowserItem is null)
                {
                    // the parameter in the userset doesn't exist as main parameter
                    this._logger.Debug(@"No main parameter");
                    // we need to create the main parameter, that doesn't exist
                    existingBrowserItem = CreateBrowseParameterItem(
                        new InvalidParameterViewModel(userSetModel.Parameter)
                        {
                            UseCustomDisplayFormat = userSetModel.UseCustomDisplayFormat,
                            CustomDisplayFormat = userSetModel.CustomDisplayFormat
                        },
                        CreateEmptyUserSets(userSetsModels.Count, userSetModel.Group, userSetModel.Index)
                    );
                    browserItems.Add(existingBrowserItem);
                }

                // UserSetViewModels was filled with exactly userSetsModels.Count placeholders, so
                // slot i always exists. Slot i lines up with user set i, and any slot left unset
                // keeps its InvalidParameterViewModel.
                existingBrowserItem.UserSetViewModels[i] = userSetModel;
            }

            return browserItems;
        }

        /// <summary>Goes through the param indexes and inserts items if they don't exist yet</summary>
        /// <param name="parameters">List of all device parameters</param>
        /// <param name="insertionIndex">Index in the list for the insertion</param>
        /// <param name="groupParameters">List of the parameters in the group</param>
        protected internal void InsertNotExistingParameters(IList<BrowserParameterItem> parameters, int insertionIndex,
            List<ParameterViewModel> groupParameters)
        {
            foreach (ParameterViewModel parameter in groupParameters)
            {
                // A row counts as present when it is not a group row and its group and index both
                // match. Group rows are filtered out first because they may carry no
                // ParameterViewModel.
                if (parameters.FirstOrDefault(p => !p.IsGroup && p.ParameterViewModel.Group == parameter.Group && p.ParameterViewModel.Index == parameter.Index) != null)
                {
                    // item with this index already exists
                    continue;
                }

                // Device-only rows are created with no user-set values.
                BrowserParameterItem mainItem = CreateBrowseParameterItem(parameter, null);
                if (mainItem is null)
                {
                    this._logger.Warn("GroupsParameterBuilder.InsertNotExistingParameters: Cannot create ParameterItem for " + $"Group: {parameter.Group}, Index: {parameter.Index} - skipping");
                    continue;
                }

                parameters.Insert(insertionIndex, mainItem);
            }
        }

        /// <summary>Goes through the param indexes from the operating device and user sets.
        /// Inserts items if they don't exist - existing ones are ignored in the user set list.</summary>
        /// <remarks>If a user set scheme contains unsupported by the device parameter, the whole set will be invalid.</remarks>
        /// <param name="parameters">List of all device parameters</param>
        /// <param name="groupIndex">Index of the param group</param>
        /// <param name="insertionIndex">Index in the list for the insertion</param>
        /// <param name="groupParameters">List of the real device parameters in the group</param>
        protected internal void InsertNotExistingParametersWithUserSets(IList<BrowserParameterItem> parameters, int groupIndex,
            int insertionIndex,
            List<ParameterViewModel> groupParameters)
        {
            (List<int> indexes, _) = this.BuildIndexes(groupIndex, groupParameters);

            // This uses the same descending order on the low 16 bits as the device-only path, so
            // the rows end up ascending below the group. When a row for this group and index is
            // already present, that index is skipped and the loop goes on with the next one.
            foreach (int parameterIndex in indexes.OrderByDescending(x => x & ushort.MaxValue))
            {
                if (parameters
                    .Where(p => !p.IsGroup &&
                                p.ParameterViewModel.Group == groupIndex &&
                                p.ParameterViewModel.Index == parameterIndex).Count() > 0)
                {
                    // item with this index already exists
                    continue;
                }

                ParameterViewModel? mainParameterItem =
                    groupParameters.FirstOrDefault(x => x.Index == parameterIndex);

                List<ParameterViewModel> userSetsModels =
                    this._viewModel?.UserSetViewModel?.GetUserSetsParameterViewModels(groupIndex, parameterIndex);

                if (mainParameterItem is null)
                {
                    // The first valid user-set value supplies the parameter metadata for a
                    // placeholder main row, because the device has no such parameter.
                    ParameterViewModel? invalidParameterItem = userSetsModels?.Where(x => x.IsValueValid).FirstOrDefault();

                    // main parameter model in the current device not found. However, that shouldn't be the case,
                    // because then the whole user set would be invalid.
                    if (invalidParameterItem?.Parameter is null)
                    {
                        // If no user set holds a valid value with a Parameter, no placeholder main
                        // row can be built. Only this index is then skipped.
                        continue;
                    }

                    // The placeholder main row keeps the user-set parameter's description but
                    // holds no device value.
                    mainParameterItem = new InvalidParameterViewModel(invalidParameterItem.Parameter);
                }

                List<BrowserParameterItem> items = this.CreateItems(mainParameterItem, userSetsModels);
                // All items go in at the same position, so reversing first keeps the main item on
                // top. The placeholder rows for user-set-only variants then follow in the order
                // CreateItems made them.
                items.Reverse();
                foreach (BrowserParameterItem item in items)
                {
                    if (item is null)
                    {
                        continue;
                    }
                    parameters.Insert(insertionIndex, item);
                }
            }
        }

        /// <summary> Gets parameter debug str.</summary>
        /// <param name="p">parameter</param>
        /// <returns> Parameter as string. </returns>
        private string GetParameterDebugStr(ParameterViewModel p)
        {
            // Building this debug text must never break the item building, so any exception is
            // logged and the method falls back to ToString.
            try
            {
                if (p == null)
                {
                    return "null";
                }

                if (p.Parameter != null)
                {
                    return string.Format(
                        "Name: {0} ~ Min:{1} ~ Max: {2} ~ Unit: {3} ~ Def: {4} ~ Val: {5}",
                        p.Name, p.Min, p.Max, p.Unit, p.Default, p.IsValueValid);
                }

                // Models without a Parameter, such as placeholders, are described by their type
                // name.
                return $"PType: {p.GetType().Name} Param: {p.IsValueValid}";
            }
            catch (Exception e)
            {
                this._logger.Debug(e.ToString());
                // If p is null this returns null.
                return p?.ToString();
            }
        }
    }
}
