/*
 * Inserts the rows of one drive parameter group into a browser view model's flat Parameters list,
 * directly after the last row that belongs to that group. Initialize must supply the view model
 * first. UpdateGroupParameters then takes one of two paths. The plain path adds one row for each
 * missing parameter. The user-set path runs when user sets are enabled and at least one exists: it
 * merges indexes from the drive group and from the user sets, and for each index builds a main row
 * plus extra rows for user-set values whose descriptor differs. Parameters already present,
 * matched by group and index, are skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.UserSets;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    internal class GroupsParameterBuilder : IGroupsParameterBuilder
    {
        private readonly ICustomLogger _logger;
        /// <summary>
        /// Set by Initialize. GetGroupIndex and the validity check tolerate null, but both
        /// insertion paths dereference it, so Initialize must run before UpdateGroupParameters.
        /// </summary>
        private IBaseParameterBrowserViewModel mViewModel;

        public GroupsParameterBuilder(ICustomLogger logger)
        {
            this._logger = logger;
        }

        /// <summary>
        /// True only when a user-set view model exists, is enabled and reports at least one created
        /// set. This selects the user-set path and also guarantees that UserSetViewModel is
        /// non-null for the calls made on that path.
        /// </summary>
        private bool IsValidViewModelAndUserSet
        {
            get
            {
                return mViewModel?.UserSetViewModel != null
                       && mViewModel.UserSetViewModel.IsEnabled
                       && (mViewModel.UserSetViewModel.CreatedUserSetsCount > 0);
            }
        }

        public void Initialize(IBaseParameterBrowserViewModel viewModel)
        {
            mViewModel = viewModel;
        }

        public void UpdateGroupParameters(BrowserParameterItem groupItem)
        {
            if (groupItem == null)
            {
                _logger.Debug("Cannot update group, group item is null");
                return;
            }

            IDriveParameterGroup group = groupItem.Group;
            if (group == null)
            {
                _logger.Debug($"{nameof(groupItem.Group)} is null in groupItem {groupItem}");
                return;
            }

            // Rows go just after the last row of this group. If no row matches, GetGroupIndex
            // returns 0, so rows go at position 1.
            int groupIndex = GetGroupIndex(group) + 1;

            // Sorting by the low 16 bits in descending order and inserting each row at the same
            // position leaves the rows ascending: indexes 5, 3, 1 inserted in that order at
            // position 4 end up as 1, 3, 5.
            var groupParameters = group.ParameterList.OrderByDescending(p => p.Index & 0xffff).ToList();
            if (IsValidViewModelAndUserSet)
            {
                // The callee's groupIndex parameter receives the group's own Index, and its
                // insertionIndex receives the list position computed above.
                InsertNotExistingParametersWithUserSets(group.Index, groupIndex, groupParameters);
                return;
            }

            InsertNotExistingParameters(groupIndex, groupParameters);
        }

        /// <summary>
        /// Rows start hidden. IndexText shows only the low 16 bits, so an Index of 0x20005 is
        /// displayed as "5".
        /// </summary>
        protected internal static BrowserParameterItem CreateBrowseParameterItem(ParameterViewModel parameter, ObservableCollection<ParameterViewModel> userSetParameterValueViewModels)
        {
            var item = new BrowserParameterItem
            {
                IsVisible = false,
                IsGroup = false,
                ParameterViewModel = parameter,
                UserSetViewModels = userSetParameterValueViewModels,
                IndexText = (parameter.Index & 0xffff).ToString()
            };

            return item;
        }

        /// <summary>
        /// Builds one placeholder per user set so a later step can overwrite a column by its
        /// position. A count of 0 gives an empty collection.
        /// </summary>
        protected internal static ObservableCollection<ParameterViewModel> CreateEmptyUserSets(int count
            , int groupIndex
            , int parameterIndex)
        {
            var userSetParameterValueViewModels = new ObservableCollection<ParameterViewModel>();
            for (int i = 0; i < count; i++)
            {
                userSetParameterValueViewModels.Add(new InvalidParameterViewModel(groupIndex, parameterIndex));
            }

            return userSetParameterValueViewModels;
        }

        /// <summary>
        /// The main row always comes first in the result. A valid user-set value is placed in the
        /// column of a row with a matching descriptor, or a new row is added for it. Null or
        /// invalid values leave the placeholder in their column.
        /// </summary>
        protected internal static List<BrowserParameterItem> CreateItems(ParameterViewModel mainParameterModel, List<ParameterViewModel> userSetsModels)
        {
            var items = new List<BrowserParameterItem>();
            var ownUserSets = CreateEmptyUserSets(userSetsModels.Count, mainParameterModel.Group, mainParameterModel.Index);
            var mainItem = CreateBrowseParameterItem(mainParameterModel, ownUserSets);

            items.Add(mainItem);
            for (int i = 0; i < userSetsModels.Count; i++)
            {
                var model = userSetsModels[i];
                if (model != null
                    && model.IsValueValid)
                {
                    // Copying the main parameter's display settings makes every user-set column of
                    // this parameter format its value the same way.
                    model.UseCustomDisplayFormat
                        = mainParameterModel.UseCustomDisplayFormat;
                    model.CustomDisplayFormat = mainParameterModel.CustomDisplayFormat;
                    // Rows match only when name, min, max, unit and default are all equal under
                    // ordinal comparison. For example, with two sets where set 1 differs only in
                    // Max, set 0 fills column 0 of the main row and set 1 gets a new row.
                    BrowserParameterItem targetParameterItem =
                        items.FirstOrDefault(x => x.ParameterViewModel != null
                                                  && string.Equals(x.ParameterViewModel.Name, model.Name, StringComparison.Ordinal)
                                                  && string.Equals(x.ParameterViewModel.Min, model.Min, StringComparison.Ordinal)
                                                  && string.Equals(x.ParameterViewModel.Max, model.Max, StringComparison.Ordinal)
                                                  && string.Equals(x.ParameterViewModel.Unit, model.Unit, StringComparison.Ordinal)
                                                  && string.Equals(x.ParameterViewModel.Default, model.Default, StringComparison.Ordinal));

                    if (targetParameterItem == null)
                    {
                        targetParameterItem = CreateBrowseParameterItem(new InvalidParameterViewModel(model.Parameter), CreateEmptyUserSets(userSetsModels.Count, model.Group, model.Index));
                        items.Add(targetParameterItem);
                    }

                    // In that example the new row holds set 1's value in column 1, and its column
                    // 0 keeps the placeholder.
                    targetParameterItem.UserSetViewModels[i] = model;
                }
            }

            return items;
        }

        /// <summary>
        /// Uses the given models directly as columns, without matching or placeholders. They are
        /// copied into a new collection, so later changes to the list do not alter the row.
        /// </summary>
        protected internal static BrowserParameterItem CreateOneItem(ParameterViewModel mainParameterModel, List<ParameterViewModel> userSetsModels)
        {
            var ownUserSets = new ObservableCollection<ParameterViewModel>(userSetsModels);
            var mainItem = CreateBrowseParameterItem(mainParameterModel, ownUserSets);
            return mainItem;
        }

        /// <summary>
        /// Rows on this path get null UserSetViewModels because no user-set columns are shown.
        /// </summary>
        protected internal void InsertNotExistingParameters(int insertionIndex, List<ParameterViewModel> groupParameters)
        {
            foreach (var parameter in groupParameters)
            {
                var matchedParameterModel =
                    mViewModel.Parameters.FirstOrDefault(p => !p.IsGroup
                                                              && p.ParameterViewModel.Group == parameter.Group
                                                              && p.ParameterViewModel.Index == parameter.Index);
                if (matchedParameterModel == null)
                {
                    var item = CreateBrowseParameterItem(parameter, null);
                    if (item != null)
                        mViewModel.Parameters.Insert(insertionIndex, item);
                }
            }
        }

        protected internal void InsertNotExistingParametersWithUserSets(int groupIndex
            , int insertionIndex
            , List<ParameterViewModel> groupParameters)
        {
            // BuildIndexes appends user-set-only indexes unsorted, so the list is re-sorted here.
            // The order is descending for the same same-position insertion reason as in
            // UpdateGroupParameters.
            var indexes = BuildIndexes(groupIndex, groupParameters).parameterIndexes.OrderByDescending(x => x & 0xffff).ToList();
            foreach (int parameterIndex in indexes)
            {
                // The whole index is skipped if any non-group row with it exists, so repeated
                // calls don't add its main or extra rows again.
                if (mViewModel.Parameters.Where(p => !p.IsGroup
                                            && p.ParameterViewModel.Group == groupIndex
                                            && p.ParameterViewModel.Index == parameterIndex)
                                  .Count() > 0)
                    continue;

                var parameterModel = groupParameters.FirstOrDefault(p => p.Index == parameterIndex);
                var userSetParametersModels = mViewModel.UserSetViewModel?.GetUserSetsParameterViewModels(groupIndex, parameterIndex);
                // The index appears only in user sets and not in the drive's group. The row is
                // then based on the first valid user-set value, and if there is none, the index
                // is skipped.
                if (parameterModel == null)
                {
                    var model = userSetParametersModels.FirstOrDefault(x => x.IsValueValid);
                    if (model?.Parameter == null)
                        continue;

                    parameterModel = new InvalidParameterViewModel(model.Parameter);
                }

                List<BrowserParameterItem> items = CreateItems(parameterModel, userSetParametersModels);
                // Each reversed row is inserted at the same position, so the main row ends up
                // first, followed by the extra rows in creation order. Later, lower indexes push
                // earlier blocks down.
                items.Reverse();

                foreach (var item in items)
                {
                    if (item == null)
                        continue;

                    mViewModel.Parameters.Insert(insertionIndex, item);
                }
            }
        }

        /// <summary>
        /// Starts from the group's indexes in ascending order and adds each unseen index found in
        /// the user sets, ignoring -1 and placeholder entries. Contains keeps each index only once.
        /// The flag is true when at least one index came only from the user sets.
        /// </summary>
        protected internal (List<int> parameterIndexes, bool hasInvalidParameter) BuildIndexes(int groupIndex, List<ParameterViewModel> groupParameters)
        {
            var indexes = groupParameters.Select(p => p.Index).OrderBy(x => x).ToList();
            var userSetsParameters = mViewModel.UserSetViewModel.GetUserSetsParameters(groupIndex, groupParameters.Count);
            bool hasInvalidParameter = false;
            foreach (var list in userSetsParameters)
            {
                foreach (var parameterModel in list)
                {
                    if (parameterModel.Index == -1
                        || parameterModel is InvalidParameterViewModel)
                        continue;

                    if (!indexes.Contains(parameterModel.Index))
                    {
                        indexes.Add(parameterModel.Index);
                        hasInvalidParameter = true;
                    }
                }
            }

            return (indexes, hasInvalidParameter);
        }

        /// <summary>
        /// Returns the position of the last row whose Group has the same Index, because each match
        /// overwrites the previous one. It returns 0 when the group, view model or list is null or
        /// nothing matches, which looks the same as a match at position 0.
        /// </summary>
        protected internal int GetGroupIndex(IDriveParameterGroup group)
        {
            if (group == null)
                return 0;

            ObservableCollection<BrowserParameterItem> parameter = mViewModel?.Parameters;
            if (parameter == null)
                return 0;

            int index = 0;
            for (int i = 0; i < parameter.Count; i++)
            {
                var element = parameter[i];
                if (element == null)
                    continue;

                var parameterGroup = element.Group;
                if (parameterGroup != null
                    && parameterGroup.Index == group.Index)
                {
                    index = i;
                }
            }

            return index;
        }
    }
}
