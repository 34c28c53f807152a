/*
 * Rebuilds the dynamic parameters that hang off a source parameter of an offline X80 drive. The
 * method reads the source parameter's current value, asks GetParameterSet for the parameters that
 * value brings in, and merges them into the source's group. Without a user parameter set it
 * rewrites the drive's own group in place: it drops every dynamic parameter recorded in
 * _parameterGroups for that group number and appends the new ones. With a set it adds fresh copies
 * to the set's matching group and leaves the drive's group alone. A shared state object carries
 * the group, index, found parameter and set between the lookups, and ReadParameterFromLanguageFile
 * supplies the final result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Core.Lib.Interface;
using Core.Lib.Extensions;
using Core.Lib.BaseClass;
using System.Windows;

using System.Runtime.CompilerServices;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public partial class OfflineDriveX80 : IOpcDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        /// <summary>
        /// Returns false, with nothing changed, when driveParameterSource is null, the set returns
        /// no group list, or the source's group or parameter cannot be found. Otherwise it returns
        /// whatever ReadParameterFromLanguageFile returns. uniqueInstanceNumber is overwritten with
        /// the source parameter's value as soon as that parameter is found, and every parameter
        /// added later is stamped with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool wIW93jRMDb(DynamicSourceParameter source, ref double? uniqueInstanceNumber, IUserParameterSet userParameterSet = null)
        {
            // g, i and macro are assigned on the state object before any of its predicates are
            // passed to FirstOrDefault below.
            hg state = new hg();
            state.macro = userParameterSet;
            if (driveParameterSource == null)
                return false;

            state.g = source.Address.Group;
            state.i = source.Address.Index;
            IDriveParameterGroup group = null;
            state.par = null;

            // Without a user parameter set, the group is looked up in the drive's own GroupList.
            // Fourth sources use a different parameter predicate from all other kinds, in both
            // branches.
            if (state.macro == null)
            {
                group = Enumerable.FirstOrDefault<IDriveParameterGroup>(driveParameterSource.GroupList, state.ama);
                if (group == null)
                    return false;

                if (source.Type == SourceParameterKind.Fourth)
                    state.par = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.amc);
                else
                    state.par = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.amb);
            }
            else
            {
                // With a set, the group is looked up in the set's own groups. A null list ends the
                // call with false, and an empty one ends it through the null group check.
                List<IDriveParameterGroup> groups = state.macro.GetAllGroups();
                if (groups == null)
                    return false;

                group = groups.FirstOrDefault(state.alx);
                if (group == null)
                    return false;

                if (source.Type == SourceParameterKind.Fourth)
                    state.par = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.alz);
                else
                    state.par = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.aly);
            }

            if (state.par == null)
                return false;

            // This value decides which parameter set GetParameterSet returns for group g.
            double value = ConvertToDouble(ValueOfViewModel(state.par));
            uniqueInstanceNumber = value;
            bool isOptionSource = false;
            state.optModPrePar = default(GrpIndex);
            // Only Fourth sources are treated as option sources. When their PreDependency is of
            // kind First and its text parses to a group above zero, the value of that named
            // parameter replaces value for the set lookup. uniqueInstanceNumber still holds the
            // source's own value.
            if (source.Type == SourceParameterKind.Fourth)
            {
                isOptionSource = true;
                if (source.PreDependency.Type == DependencyKind.First)
                {
                    string preferredParameterName = source.PreDependency.Text;
                    if (!IsNullOrEmptyText(preferredParameterName))
                    {
                        state.optModPrePar = ParseGroupIndex(preferredParameterName);
                        // A parsed group of zero or below leaves value as read from the source
                        // parameter.
                        if (state.optModPrePar.Group > 0)
                        {
                            ParameterViewModel preferredParameter = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.amd);
                            if (preferredParameter != null)
                                value = ConvertToDouble(ValueOfViewModel(preferredParameter));
                        }
                    }
                }
            }

            // This may return null. The branches below then either re-enable existing parameters,
            // for Fourth sources, or add nothing.
            List<OfflineDriveParameterViewModelX80> parameterSet = GetParameterSet(state.g, (object)value, isOptionSource);

            // Collects the index of every dynamic parameter currently registered under group g, so
            // those entries can be removed from the group before new ones are added. Only indexes
            // are compared here, not groups.
            List<int> excludedIndexes = new List<int>();
            foreach (OfflineDriveParameterGroupViewModelX80 setEntry in _parameterGroups)
            {
                if (setEntry.Group != state.g)
                    continue;

                foreach (OfflineDriveParameterViewModelX80 candidate in setEntry.DynamicParameters)
                {
                    int candidateIndex = IndexOfParameter(ParameterOf(candidate));
                    // For a Fourth source with a First pre-dependency, the source itself and its
                    // preferred parameter must survive the rebuild, so they are kept off the
                    // exclusion list.
                    if (source.Type == SourceParameterKind.Fourth && source.PreDependency.Type == DependencyKind.First)
                    {
                        var candidateGroup = GroupOfParameter(ParameterOf(candidate));
                        if (candidateGroup == source.Address.Group)
                        {
                            if (candidateIndex == source.Address.Index)
                                continue;
                            // The long mask keeps only bits 16 to 31 of the index, so a candidate
                            // that extends the source index with a low sub-index is also kept. For
                            // example, candidate 0x30005 masks to 0x30000 and matches a source
                            // index of 0x30000.
                            if ((candidateIndex & 4294901760L) == source.Address.Index)
                                continue;
                        }

                        if (candidateGroup == state.optModPrePar.Group && candidateIndex == state.optModPrePar.Index)
                            continue;
                    }

                    if (!excludedIndexes.Contains(candidateIndex))
                        excludedIndexes.Add(candidateIndex);
                }
            }

            // Building the filtered copy in its own collection lets the group's list be cleared
            // and refilled at the end without losing the entries that are kept.
            state.updateGrp = new ObservableCollection<ParameterViewModel>();
            // The enumerator is disposed in the finally block, as a foreach would do.
            IEnumerator<ParameterViewModel> enumerator = group.ParameterList.GetEnumerator();
            try
            {
                while (MoveNextOf(enumerator))
                {
                    ParameterViewModel parameter = enumerator.Current;
                    if (!excludedIndexes.Contains(IndexOfParameter(ParameterOf(parameter))))
                        state.updateGrp.Add(parameter);
                }
            }
            finally
            {
                if (enumerator != null)
                    DisposeOf(enumerator);
            }

            // In this branch the drive's group is never rewritten and updateGrp goes unused. The
            // new entries go into the set's group that matches the source parameter's group.
            if (state.macro != null)
            {
                hh macroState = new hh();
                macroState.ame = state;
                // macroState keeps a reference to the outer state together with the set's matching
                // group. macrogroup may be null, and then only the parameterSet loop below can add
                // anything.
                macroState.macrogroup = (IDriveParameterGroup)GroupOfSet(macroState.ame.macro, GroupOfViewModel(macroState.ame.par));
                if (macroState.macrogroup != null && macroState.macrogroup.ParameterList != null)
                {
                    // Indexes are copied to a separate list first, so amf runs over this snapshot
                    // and not while the group's list is being enumerated.
                    List<int> macroIndexes = new List<int>();
                    enumerator = macroState.macrogroup.ParameterList.GetEnumerator();
                    try
                    {
                        while (MoveNextOf(enumerator))
                        {
                            ParameterViewModel macroParameter = enumerator.Current;
                            macroIndexes.Add(IndexOfParameter(ParameterOf(macroParameter)));
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                            DisposeOf(enumerator);
                    }

                    macroIndexes.ForEach(macroState.amf);
                }

                if (parameterSet != null)
                {
                    foreach (OfflineDriveParameterViewModelX80 setParameter in parameterSet)
                    {
                        // Each set entry becomes a new DriveParameter. Its value list is rebuilt
                        // into a new ParameterList and its bit names go into a new list, so the
                        // copy added to the set gets its own list objects instead of the set
                        // entry's.
                        DriveParameter driveParameter = new DriveParameter((IDriveParameter)ParameterOf(setParameter), false);
                        if (ParameterListOf(ParameterOf(setParameter)) != null && ((ParameterList)ParameterListOf(ParameterOf(setParameter))).Values != null)
                            SetParameterListOf(driveParameter, new ParameterList((ValueListItem[])ToValueListArray(((ParameterList)ParameterListOf(ParameterOf(setParameter))).Values)));

                        if (((IDriveParameter)ParameterOf(setParameter)).BitNames != null)
                            driveParameter.BitNames = new List<string>(((IDriveParameter)ParameterOf(setParameter)).BitNames);

                        // The new view model is tied to driveParameterSource and stamped with the
                        // instance number. Its value is reset to a copy of its default before it
                        // is added to the set under the source parameter's group.
                        OfflineDriveParameterViewModelX80 viewModel = new OfflineDriveParameterViewModelX80((IDriveParameter)driveParameter, true);
                        SetParentParameterSourceOf(viewModel, driveParameterSource);
                        viewModel.UniqueInstanceNumber = uniqueInstanceNumber;
                        SetParameterValueOf(ParameterOf(viewModel), CopyOfValue(DefaultValueOf(ParameterOf(viewModel))));
                        AddParameterToSet(macroState.ame.macro, GroupOfViewModel(macroState.ame.par), viewModel);
                    }
                }
                else if (source.Type == SourceParameterKind.Fourth && macroState.macrogroup != null && macroState.macrogroup.ParameterList != null)
                {
                    // With no parameter set for a Fourth source, each parameter already in the
                    // set's group is re-enabled, stamped, reset to its default and added to the
                    // set again.
                    enumerator = macroState.macrogroup.ParameterList.GetEnumerator();
                    try
                    {
                        while (MoveNextOf(enumerator))
                        {
                            ParameterViewModel macroParameter = enumerator.Current;
                            SetIsDummyOf(macroParameter, false);
                            macroParameter.UniqueInstanceNumber = uniqueInstanceNumber;
                            SetParameterValueOf(ParameterOf(macroParameter), CopyOfValue(DefaultValueOf(ParameterOf(macroParameter))));
                            AddParameterToSet(macroState.ame.macro, GroupOfViewModel(macroState.ame.par), macroParameter);
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                            DisposeOf(enumerator);
                    }
                }
            }
            else
            {
                // The new parameters are re-enabled, stamped and appended after the kept entries,
                // so the group ends up with its surviving parameters followed by the new set.
                if (parameterSet != null)
                {
                    foreach (OfflineDriveParameterViewModelX80 setParameter in parameterSet)
                    {
                        // For this kind of source the source parameter itself stayed in updateGrp.
                        // A set entry at the same group and index is skipped when one is already
                        // present, so the source address keeps a single entry.
                        if (source.Type == SourceParameterKind.Fourth && source.PreDependency.Type == DependencyKind.First && GroupOfParameter(ParameterOf(setParameter)) == source.Address.Group && IndexOfParameter(ParameterOf(setParameter)) == source.Address.Index)
                        {
                            bool alreadyAdded = false;
                            enumerator = state.updateGrp.GetEnumerator();
                            try
                            {
                                while (MoveNextOf(enumerator))
                                {
                                    ParameterViewModel added = enumerator.Current;
                                    if (GroupOfParameter(ParameterOf(added)) == source.Address.Group && IndexOfParameter(ParameterOf(added)) == source.Address.Index)
                                    {
                                        alreadyAdded = true;
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                if (enumerator != null)
                                    DisposeOf(enumerator);
                            }

                            if (alreadyAdded)
                                continue;
                        }

                        SetIsDummyOf(setParameter, false);
                        setParameter.UniqueInstanceNumber = uniqueInstanceNumber;
                        state.updateGrp.Add(setParameter);
                    }
                }
                else if (source.Type == SourceParameterKind.Fourth)
                {
                    // With no parameter set for a Fourth source, the filtered list is thrown away
                    // and every parameter of the group is re-added, re-enabled and reset to its
                    // default. Nothing is removed from the group in this case.
                    ClearViewModelList(state.updateGrp);
                    enumerator = group.ParameterList.GetEnumerator();
                    try
                    {
                        while (MoveNextOf(enumerator))
                        {
                            ParameterViewModel parameter = enumerator.Current;
                            SetIsDummyOf(parameter, false);
                            parameter.UniqueInstanceNumber = uniqueInstanceNumber;
                            SetParameterValueOf(ParameterOf(parameter), CopyOfValue(DefaultValueOf(ParameterOf(parameter))));
                            // Only the first parameter found at the source address is added, and
                            // any later one with the same group and index is dropped.
                            if (source.Type == SourceParameterKind.Fourth && source.PreDependency.Type == DependencyKind.First)
                            {
                                bool alreadyAdded = false;
                                IEnumerator<ParameterViewModel> addedEnumerator = state.updateGrp.GetEnumerator();
                                try
                                {
                                    while (MoveNextOf(addedEnumerator))
                                    {
                                        ParameterViewModel added = addedEnumerator.Current;
                                        if (GroupOfParameter(ParameterOf(added)) == source.Address.Group && IndexOfParameter(ParameterOf(added)) == source.Address.Index)
                                        {
                                            alreadyAdded = true;
                                            break;
                                        }
                                    }
                                }
                                finally
                                {
                                    if (addedEnumerator != null)
                                        DisposeOf(addedEnumerator);
                                }

                                if (alreadyAdded)
                                    continue;
                            }

                            state.updateGrp.Add(parameter);
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                            DisposeOf(enumerator);
                    }
                }

                // The group's list is cleared and refilled only here, after all enumeration of
                // group.ParameterList above has finished.
                ClearGroupParameterList(group);
                LINQExtensions.AddRange<ParameterViewModel>(group.ParameterList, state.updateGrp);
            }

            // Both branches end here. state.macro is null when no set was passed in.
            return ReadParameterFromLanguageFile(state.macro, source);
        }
    }
}
