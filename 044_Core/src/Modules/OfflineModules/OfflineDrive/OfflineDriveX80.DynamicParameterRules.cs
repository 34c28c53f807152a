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
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool wIW93jRMDb(sDaubQs6N1ZOnCwStM source, ref double? uniqueInstanceNumber, IUserParameterSet userParameterSet = null)
        {
            hg state = new hg();
            state.macro = userParameterSet;
            // Without this object nothing can be looked up, so the method gives up before touching
            // any group.
            if (driveParameterSource == null)
                return false;

            state.g = source.BtQ4aWRtIkF.Group;
            state.i = source.BtQ4aWRtIkF.Index;
            IDriveParameterGroup group = null;
            state.par = null;

            // Without a macro set, the drive's own group list is searched and later rewritten in
            // place. With a macro set, the macro's groups are searched and the results are written
            // into the macro instead.
            if (state.macro == null)
            {
                group = Enumerable.FirstOrDefault<IDriveParameterGroup>(driveParameterSource.GroupList, state.ama);
                if (group == null)
                    return false;

                // For an option source, the parameter is matched with a different predicate than
                // for other source types.
                if (source.Type == (M2EFn4mY3Qt6JcPBlW)4)
                    state.par = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.amc);
                else
                    state.par = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.amb);
            }
            else
            {
                List<IDriveParameterGroup> groups = state.macro.GetAllGroups();
                // A macro that returns no group list fails the call rather than falling back to
                // the drive's groups.
                if (groups == null)
                    return false;

                group = groups.FirstOrDefault(state.alx);
                if (group == null)
                    return false;

                if (source.Type == (M2EFn4mY3Qt6JcPBlW)4)
                    state.par = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.alz);
                else
                    state.par = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.aly);
            }

            // Every path needs the source parameter, both for its value and for the macro group
            // lookup at line 141.
            if (state.par == null)
                return false;

            // The value read from the source parameter selects which parameter set is loaded at
            // line 89. The caller also gets it back through uniqueInstanceNumber.
            double value = pcdw09UcnF9NwEmQ8Tpk(ggj8EMUgudXaQeT59Mff(state.par));
            // uniqueInstanceNumber is set before any later work. A caller that gets false from
            // line 291 has still had it updated.
            uniqueInstanceNumber = value;
            bool isOptionSource = false;
            state.optModPrePar = default(GrpIndex);
            if (source.Type == (M2EFn4mY3Qt6JcPBlW)4)
            {
                isOptionSource = true;
                if (((qZj3P1iD8XNEqsrAFZ)source.FgW4a4pknM2).Type == (rDG1gQSugWVhdkWaoW)1)
                {
                    string preferredParameterName = ((qZj3P1iD8XNEqsrAFZ)source.FgW4a4pknM2).MbR4yUZ2EDO;
                    if (!rC78uLUxx4ZvoLKeCEuu(preferredParameterName))
                    {
                        state.optModPrePar = ParseGroupIndex(preferredParameterName);
                        // A group of 0 or less means the preferred name did not resolve. In that
                        // case the value from the source parameter is used.
                        if (state.optModPrePar.Group > 0)
                        {
                            ParameterViewModel preferredParameter = group.ParameterList.FirstOrDefault<ParameterViewModel>(state.amd);
                            // If the preferred parameter is found in the same group, its value
                            // replaces the source value for choosing the parameter set.
                            // uniqueInstanceNumber keeps the source value.
                            if (preferredParameter != null)
                                value = pcdw09UcnF9NwEmQ8Tpk(ggj8EMUgudXaQeT59Mff(preferredParameter));
                        }
                    }
                }
            }

            List<OfflineDriveParameterViewModelX80> parameterSet = GetParameterSet(state.g, (object)value, isOptionSource);

            List<int> excludedIndexes = new List<int>();
            // Indexes held by loaded parameter sets of the same group are collected here. Those
            // parameters are then left out of the rebuilt list so they are not listed twice.
            foreach (OfflineDriveParameterGroupViewModelX80 setEntry in _parameterGroups)
            {
                if (setEntry.Group != state.g)
                    continue;

                foreach (OfflineDriveParameterViewModelX80 candidate in setEntry.DynamicParameters)
                {
                    int candidateIndex = YUm65uUcAUfPt6FneWKJ(LE9nUfUc1gmbIaMUeK8n(candidate));
                    // Only for an option source whose option is of type 1 do the source parameter
                    // and the preferred parameter escape exclusion. In every other case, each
                    // index found in a matching loaded set is dropped.
                    if (source.Type == (M2EFn4mY3Qt6JcPBlW)4 && ((qZj3P1iD8XNEqsrAFZ)source.FgW4a4pknM2).Type == (rDG1gQSugWVhdkWaoW)1)
                    {
                        var candidateGroup = aJ5fDlUgfwbgL6PUf2oL(LE9nUfUc1gmbIaMUeK8n(candidate));
                        if (candidateGroup == source.BtQ4aWRtIkF.Group)
                        {
                            if (candidateIndex == source.BtQ4aWRtIkF.Index)
                                continue;
                            // The int index is widened to long and masked with its upper 16 bits.
                            // For example, 0x00120003 masks to 0x00120000, so a loaded entry is
                            // also kept when its index with the low half cleared equals the source
                            // index.
                            if ((candidateIndex & 4294901760L) == source.BtQ4aWRtIkF.Index)
                                continue;
                        }

                        // The preferred parameter stays in the rebuilt list even when a loaded set
                        // covers it. If no preferred parameter was resolved, optModPrePar keeps
                        // its default from line 69.
                        if (candidateGroup == state.optModPrePar.Group && candidateIndex == state.optModPrePar.Index)
                            continue;
                    }

                    // Several loaded sets can hold the same index, so each index is stored only
                    // once.
                    if (!excludedIndexes.Contains(candidateIndex))
                        excludedIndexes.Add(candidateIndex);
                }
            }

            // The kept parameters are copied into a separate collection first. This matters
            // because group.ParameterList is replaced at the end with this collection's contents,
            // and the source list cannot be read and rebuilt at the same time.
            state.updateGrp = new ObservableCollection<ParameterViewModel>();
            IEnumerator<ParameterViewModel> enumerator = group.ParameterList.GetEnumerator();
            try
            {
                while (IlS8k3UcU3iAT35JITdw(enumerator))
                {
                    ParameterViewModel parameter = enumerator.Current;
                    if (!excludedIndexes.Contains(YUm65uUcAUfPt6FneWKJ(LE9nUfUc1gmbIaMUeK8n(parameter))))
                        state.updateGrp.Add(parameter);
                }
            }
            finally
            {
                if (enumerator != null)
                    A3MSIlUcBa5wTl7kaiir(enumerator);
            }

            if (state.macro != null)
            {
                hh macroState = new hh();
                macroState.ame = state;
                // The macro group is located through the source parameter found above.
                macroState.macrogroup = (IDriveParameterGroup)A8mCemUghPjKyyf5NRCe(macroState.ame.macro, VvHAxbUcTyJCGaAihgEr(macroState.ame.par));
                if (macroState.macrogroup != null && macroState.macrogroup.ParameterList != null)
                {
                    List<int> macroIndexes = new List<int>();
                    enumerator = macroState.macrogroup.ParameterList.GetEnumerator();
                    try
                    {
                        while (IlS8k3UcU3iAT35JITdw(enumerator))
                        {
                            ParameterViewModel macroParameter = enumerator.Current;
                            macroIndexes.Add(YUm65uUcAUfPt6FneWKJ(LE9nUfUc1gmbIaMUeK8n(macroParameter)));
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                            A3MSIlUcBa5wTl7kaiir(enumerator);
                    }

                    macroIndexes.ForEach(macroState.amf);
                }

                // When a parameter set was returned, each entry is added to the macro as a new
                // view model built from a new DriveParameter. The original entries are not added.
                if (parameterSet != null)
                {
                    foreach (OfflineDriveParameterViewModelX80 setParameter in parameterSet)
                    {
                        DriveParameter driveParameter = new DriveParameter((IDriveParameter)LE9nUfUc1gmbIaMUeK8n(setParameter), false);
                        // The value list is rebuilt only when both the list and its Values are
                        // present. Otherwise the new parameter keeps whatever its constructor gave
                        // it.
                        if (l4PFohUgd67sWmTOERZ8(LE9nUfUc1gmbIaMUeK8n(setParameter)) != null && ((ParameterList)l4PFohUgd67sWmTOERZ8(LE9nUfUc1gmbIaMUeK8n(setParameter))).Values != null)
                            laIJmCUggSuWjA7FVNkk(driveParameter, new ParameterList((ValueListItem[])vGPldLUgcLIn4627UulR(((ParameterList)l4PFohUgd67sWmTOERZ8(LE9nUfUc1gmbIaMUeK8n(setParameter))).Values)));

                        if (((IDriveParameter)LE9nUfUc1gmbIaMUeK8n(setParameter)).BitNames != null)
                            driveParameter.BitNames = new List<string>(((IDriveParameter)LE9nUfUc1gmbIaMUeK8n(setParameter)).BitNames);

                        OfflineDriveParameterViewModelX80 viewModel = new OfflineDriveParameterViewModelX80((IDriveParameter)driveParameter, true);
                        uA1rpqUxE9Cq2RFxvgQh(viewModel, driveParameterSource);
                        // Every added parameter carries the same instance number, which ties it to
                        // the selected source value.
                        viewModel.UniqueInstanceNumber = uniqueInstanceNumber;
                        YdKdVkUge4sFhlBfQdQ4(LE9nUfUc1gmbIaMUeK8n(viewModel), bpcKMXUgKRBCOSJZnyix(lMdBjxUgrZCi7Nikspcm(LE9nUfUc1gmbIaMUeK8n(viewModel))));
                        e7gWK2UgQYcYJdRsee05(macroState.ame.macro, VvHAxbUcTyJCGaAihgEr(macroState.ame.par), viewModel);
                    }
                }
                else if (source.Type == (M2EFn4mY3Qt6JcPBlW)4 && macroState.macrogroup != null && macroState.macrogroup.ParameterList != null)
                {
                    enumerator = macroState.macrogroup.ParameterList.GetEnumerator();
                    try
                    {
                        while (IlS8k3UcU3iAT35JITdw(enumerator))
                        {
                            ParameterViewModel macroParameter = enumerator.Current;
                            U6WRkXUgandeDF547RKs(macroParameter, false);
                            macroParameter.UniqueInstanceNumber = uniqueInstanceNumber;
                            YdKdVkUge4sFhlBfQdQ4(LE9nUfUc1gmbIaMUeK8n(macroParameter), bpcKMXUgKRBCOSJZnyix(lMdBjxUgrZCi7Nikspcm(LE9nUfUc1gmbIaMUeK8n(macroParameter))));
                            e7gWK2UgQYcYJdRsee05(macroState.ame.macro, VvHAxbUcTyJCGaAihgEr(macroState.ame.par), macroParameter);
                        }
                    }
                    finally
                    {
                        if (enumerator != null)
                            A3MSIlUcBa5wTl7kaiir(enumerator);
                    }
                }
            }
            else
            {
                if (parameterSet != null)
                {
                    foreach (OfflineDriveParameterViewModelX80 setParameter in parameterSet)
                    {
                        // The source parameter may already be in updateGrp, because the exclusion
                        // pass kept it for type-1 options. It is skipped here so it is not added a
                        // second time.
                        if (source.Type == (M2EFn4mY3Qt6JcPBlW)4 && ((qZj3P1iD8XNEqsrAFZ)source.FgW4a4pknM2).Type == (rDG1gQSugWVhdkWaoW)1 && aJ5fDlUgfwbgL6PUf2oL(LE9nUfUc1gmbIaMUeK8n(setParameter)) == source.BtQ4aWRtIkF.Group && YUm65uUcAUfPt6FneWKJ(LE9nUfUc1gmbIaMUeK8n(setParameter)) == source.BtQ4aWRtIkF.Index)
                        {
                            bool alreadyAdded = false;
                            enumerator = state.updateGrp.GetEnumerator();
                            try
                            {
                                while (IlS8k3UcU3iAT35JITdw(enumerator))
                                {
                                    ParameterViewModel added = enumerator.Current;
                                    if (aJ5fDlUgfwbgL6PUf2oL(LE9nUfUc1gmbIaMUeK8n(added)) == source.BtQ4aWRtIkF.Group && YUm65uUcAUfPt6FneWKJ(LE9nUfUc1gmbIaMUeK8n(added)) == source.BtQ4aWRtIkF.Index)
                                    {
                                        alreadyAdded = true;
                                        break;
                                    }
                                }
                            }
                            finally
                            {
                                if (enumerator != null)
                                    A3MSIlUcBa5wTl7kaiir(enumerator);
                            }

                            if (alreadyAdded)
                                continue;
                        }

                        U6WRkXUgandeDF547RKs(setParameter, false);
                        setParameter.UniqueInstanceNumber = uniqueInstanceNumber;
                        // Entries from the parameter set are appended after the kept parameters of
                        // the group.
                        state.updateGrp.Add(setParameter);
                    }
                }
                else if (source.Type == (M2EFn4mY3Qt6JcPBlW)4)
                {
                    VFLiFiUgMOWgnIfJJc3U(state.updateGrp);
                    enumerator = group.ParameterList.GetEnumerator();
                    try
                    {
                        while (IlS8k3UcU3iAT35JITdw(enumerator))
                        {
                            ParameterViewModel parameter = enumerator.Current;
                            U6WRkXUgandeDF547RKs(parameter, false);
                            parameter.UniqueInstanceNumber = uniqueInstanceNumber;
                            YdKdVkUge4sFhlBfQdQ4(LE9nUfUc1gmbIaMUeK8n(parameter), bpcKMXUgKRBCOSJZnyix(lMdBjxUgrZCi7Nikspcm(LE9nUfUc1gmbIaMUeK8n(parameter))));
                            // This uses the same duplicate check as line 208, applied to the
                            // group's own parameters when there is no parameter set.
                            if (source.Type == (M2EFn4mY3Qt6JcPBlW)4 && ((qZj3P1iD8XNEqsrAFZ)source.FgW4a4pknM2).Type == (rDG1gQSugWVhdkWaoW)1)
                            {
                                bool alreadyAdded = false;
                                IEnumerator<ParameterViewModel> addedEnumerator = state.updateGrp.GetEnumerator();
                                try
                                {
                                    while (IlS8k3UcU3iAT35JITdw(addedEnumerator))
                                    {
                                        ParameterViewModel added = addedEnumerator.Current;
                                        if (aJ5fDlUgfwbgL6PUf2oL(LE9nUfUc1gmbIaMUeK8n(added)) == source.BtQ4aWRtIkF.Group && YUm65uUcAUfPt6FneWKJ(LE9nUfUc1gmbIaMUeK8n(added)) == source.BtQ4aWRtIkF.Index)
                                        {
                                            alreadyAdded = true;
                                            break;
                                        }
                                    }
                                }
                                finally
                                {
                                    if (addedEnumerator != null)
                                        A3MSIlUcBa5wTl7kaiir(addedEnumerator);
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
                            A3MSIlUcBa5wTl7kaiir(enumerator);
                    }
                }

                // This runs only after updateGrp is complete. updateGrp then replaces the group's
                // parameter list.
                OcCi35UgLITjP82F2o0W(group);
                LINQExtensions.AddRange<ParameterViewModel>(group.ParameterList, state.updateGrp);
            }

            return ReadParameterFromLanguageFile(state.macro, source);
        }
    }
}
