/*
 * Keeps the parameter rows of browser groups in line with dynamic parameters, meaning the rows
 * that the value of a group's source parameter selects through the offline drive source. The
 * source parameter of each group is read, converted to a double and passed with the group number
 * to GetDynamicParameterSet. Macro parameter sets from the same offline source add rows to browser
 * groups with a matching Index, and they also add dynamic parameters to the set that a group is
 * checked against. The Set and Remove methods then flag rows through IsValueValid and drop rows
 * that fail, in place on the browser source's ParameterList collections.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    internal class BrowserMacroDynamicParametersHandler
    {
        /// <summary>
        /// Browser side whose GroupList entries are edited in place: rows are added by
        /// AddParametersToBrowserGroup and removed by the invalid-row methods.
        /// </summary>
        protected IDriveParameterSource _browsersource;
        /// <summary>
        /// Offline side that supplies the macro list, the offline group definitions and each
        /// dynamic parameter set for a group number and selected value.
        /// </summary>
        protected OfflineDriveParameterSourceX80 _offlinedriveSource;

        public BrowserMacroDynamicParametersHandler(IDriveParameterSource browsersource, OfflineDriveParameterSourceX80 parameterSource)
        {
            _browsersource = browsersource;
            _offlinedriveSource = parameterSource;
        }

        /// <summary>
        /// For every group of every macro set, copies any missing dynamic rows into the browser
        /// group with the same Index; a null or empty macro list adds nothing.
        /// </summary>
        public virtual void AddMacroParameters()
        {
            List<OfflineUserParameterSet> paramset = _offlinedriveSource.GetMacroList();
            if (paramset != null && paramset.Count > 0)
            {
                paramset.ForEach(m =>
                {
                    List<IDriveParameterGroup> lgrp = m.GetAllGroups();

                    if (lgrp != null)
                    {
                        lgrp.ForEach(a => AddParametersToBrowserGroup(a));
                    }
                });
            }
        }

        /// <summary>
        /// Same as AddMacroParameters, but only the group whose Index equals groupno is taken from
        /// each macro set; macro sets without groups are skipped.
        /// </summary>
        public virtual void AddMacroParametersToGroup(int groupno)
        {
            List<OfflineUserParameterSet> paramset = _offlinedriveSource.GetMacroList();
            if (paramset != null && paramset.Count > 0)
            {
                paramset.ForEach(m =>
                {
                    List<IDriveParameterGroup> lgrp = m.GetAllGroups();
                    if (lgrp == null)
                    {
                        return;
                    }
                    IDriveParameterGroup brwsergrp = lgrp.FirstOrDefault(g => g.Index == groupno);

                    if (brwsergrp != null)
                    {
                        AddParametersToBrowserGroup(brwsergrp);
                    }
                });
            }
        }

        /// <summary>
        /// Returns the dynamic set that the group's current source value selects, joined with the
        /// dynamic parameters of all macros for the group's Index. Returns null when the group has
        /// no source parameter, when the offline source gives no set, or when the joined list is
        /// empty.
        /// </summary>
        public virtual List<ParameterViewModel> GetAllDynamicParameterViewModel(IDriveParameterGroup grp)
        {
            List<ParameterViewModel> alldynamicParameters = new List<ParameterViewModel>();
            ParameterViewModel sourceParameter = GetSourceParameter(grp);
            if (sourceParameter != null)
            {
                double selectedValue = 0;
                selectedValue = GetParameterValue(sourceParameter);

                // The set is looked up by the source parameter's own Group number, not by
                // grp.Index.
                List<ParameterViewModel> dynamicSourceParameters = _offlinedriveSource.GetDynamicParameterSet(sourceParameter.Group, selectedValue);

                if (dynamicSourceParameters == null)
                {
                    return null;
                }

                // The version in this class always returns a list, possibly empty, so the join
                // below runs unless an override returns null.
                List<ParameterViewModel> macroparameters = GetGroupMacroDynamicParameters(grp.Index);

                if (macroparameters != null)
                {
                    alldynamicParameters.AddRange(dynamicSourceParameters);
                    macroparameters.ForEach(a =>
                    {
                        // Contains uses the equality of ParameterViewModel, so a macro row already
                        // in the source set is added only once.
                        if (!alldynamicParameters.Contains(a))
                        {
                            alldynamicParameters.Add(a);
                        }
                    });
                }
            }

            if (alldynamicParameters.Count > 0)
            {
                return alldynamicParameters;
            }

            return null;
        }

        /// <summary>
        /// Collects, across all macro sets, the dynamic parameters that each macro's own source
        /// value selects for the group with this index. Null entries and repeats are dropped, and
        /// an empty list, never null, is returned when there are no macros or no matches.
        /// </summary>
        public virtual List<ParameterViewModel> GetGroupMacroDynamicParameters(int groupIndex)
        {
            List<ParameterViewModel> dynamicParameters = new List<ParameterViewModel>();

            List<OfflineUserParameterSet> paramset = _offlinedriveSource.GetMacroList();
            if (paramset != null && paramset.Count > 0)
            {
                paramset.ForEach(m =>
                {
                    IDriveParameterGroup macrogrp = m.GetGroup(groupIndex);

                    if (macrogrp != null)
                    {
                        ParameterViewModel sourceParameter = GetSourceParameter(macrogrp);

                        if (sourceParameter != null)
                        {
                            double selectedValue = 0;
                            // The value comes from the macro group's source parameter, so two
                            // macros with different source values can add different sets for the
                            // same group.
                            selectedValue = GetParameterValue(sourceParameter);

                            List<ParameterViewModel> macroparameters = _offlinedriveSource.GetDynamicParameterSet(sourceParameter.Group, selectedValue);
                            if (macroparameters != null)
                            {
                                macroparameters.ForEach(pvm =>
                                {
                                    if (pvm != null)
                                    {
                                        if (!dynamicParameters.Contains(pvm))
                                        {
                                            dynamicParameters.Add(pvm);
                                        }
                                    }
                                });
                            }
                        }
                    }
                });
            }
            return dynamicParameters;
        }

        /// <summary>
        /// Runs the removal pass on every browser group that is non-null and has a parameter list.
        /// </summary>
        public virtual void RemoveInValidRows()
        {
            foreach (IDriveParameterGroup brwsergrp in _browsersource.GroupList)
            {
                if (brwsergrp != null)
                {
                    if (brwsergrp.ParameterList != null)
                    {
                        RemoveInValidRowsforGroup(brwsergrp);
                    }
                }
            }
        }

        /// <summary>
        /// Removes rows that have no map set values, are not signals and are not IsValueValid. A
        /// row with at least one map set value is always kept. Rows are collected first and removed
        /// afterwards, so the list is not changed while it is being enumerated.
        /// </summary>
        public void RemoveInValidRowsforGroup(IDriveParameterGroup brwsergrp)
        {
            List<ParameterViewModel> removingparam = new List<ParameterViewModel>();
            foreach (ParameterViewModel p in brwsergrp.ParameterList)
            {
                if (p.ParameterMapSetValues != null)
                {
                    if (p.ParameterMapSetValues.Count > 0)
                    {
                        continue;
                    }
                }
                if (p.IsSignal)
                {
                    continue;
                }
                if (p.IsValueValid)
                {
                    continue;
                }

                removingparam.Add(p);
            }
            if (removingparam.Count > 0)
            {
                removingparam.ForEach(p =>
                {
                    if (p != null)
                        brwsergrp.ParameterList.Remove(p);
                });
            }
        }

        /// <summary>
        /// Checks one browser group by number, but only while at least one macro set exists;
        /// returns false when there are no macros or no group with that Index.
        /// </summary>
        public virtual bool SetInValidRowsforGroup(int groupno)
        {
            List<OfflineUserParameterSet> paramset = _offlinedriveSource.GetMacroList();
            if (paramset != null && paramset.Count > 0)
            {
                IDriveParameterGroup brwsergrp = _browsersource.GroupList.FirstOrDefault(g => g.Index == groupno);
                if (brwsergrp != null)
                {
                    return SetInValidRowsforGroup(brwsergrp);
                }
            }
            return false;
        }

        /// <summary>
        /// Sets IsValueValid for every non-signal row against the set the group's source value
        /// activates, then removes the rows that fail. Returns false only when there is no source
        /// parameter or no active set; otherwise it returns true, even when nothing was changed.
        /// </summary>
        public virtual bool SetInValidRowsforGroup(IDriveParameterGroup brwsergrp)
        {
            List<ParameterViewModel> removingparam = new List<ParameterViewModel>();
            ParameterViewModel sourceParameter = GetSourceParameter(brwsergrp);

            if (sourceParameter == null)
            {
                return false;
            }

            double selectedValue = 0;
            selectedValue = GetParameterValue(sourceParameter);

            // GetAllActiveGroupDynamicParameters is virtual, so a subclass can supply the active
            // set differently from GetDynamicParameterSet.
            List<ParameterViewModel> activeParameters = GetAllActiveGroupDynamicParameters(sourceParameter.Group, selectedValue);

            if (activeParameters == null)
            {
                return false;
            }

            List<ParameterViewModel> macroparameters = GetGroupMacroDynamicParameters(brwsergrp.Index);

            // Example: active rows with index 10 and 11 and macro rows with 11 and 12 join into
            // 10, 11 and 12. Row 10 stays valid, row 12 becomes invalid, and a row 13 outside the
            // join is removed unless it has map set values.
            List<ParameterViewModel> alldynamicParameters = new List<ParameterViewModel>();

            if (macroparameters != null)
            {
                alldynamicParameters.AddRange(activeParameters);
                macroparameters.ForEach(pvm =>
                {
                    if (!alldynamicParameters.Contains(pvm))
                    {
                        alldynamicParameters.Add(pvm);
                    }
                });
            }

            // An empty join leaves every row and its IsValueValid flag as it was.
            if (alldynamicParameters.Count > 0)
            {
                foreach (ParameterViewModel param in brwsergrp.ParameterList)
                {
                    // Signal rows are never flagged or removed here.
                    if (param.IsSignal)
                    {
                        continue;
                    }

                    // Rows are matched by the view model Index here, not by Parameter.Index.
                    if (alldynamicParameters.FirstOrDefault(p => p.Index == param.Index) == null)
                    {
                        // A row outside the join that carries map set values is kept and its
                        // IsValueValid flag is left as it was.
                        if (param.ParameterMapSetValues != null)
                        {
                            if (param.ParameterMapSetValues.Count > 0)
                            {
                                continue;
                            }
                        }

                        param.IsValueValid = false;
                        removingparam.Add(param);
                        continue;
                    }

                    // A row is valid only when the current source value of this group activates
                    // it. A row known only to a macro is marked invalid and stays only while it
                    // carries map set values; otherwise it is removed, as RemoveInValidRowsforGroup
                    // does.
                    param.IsValueValid = activeParameters.FirstOrDefault(p => p.Index == param.Index) != null;

                    if (param.ParameterMapSetValues != null)
                    {
                        if (param.ParameterMapSetValues.Count > 0)
                        {
                            continue;
                        }
                    }

                    if (param.IsValueValid)
                    {
                        continue;
                    }

                    removingparam.Add(param);
                }

                if (removingparam.Count > 0)
                {
                    removingparam.ForEach(p =>
                    {
                        if (p != null)
                            brwsergrp.ParameterList.Remove(p);
                    });
                }
            }
            return true;
        }

        /// <summary>
        /// Re-checks every browser group, but only while the offline source has macro sets; with
        /// none, all rows keep their current flags.
        /// </summary>
        public virtual void SetInValidValueRows()
        {
            List<OfflineUserParameterSet> paramset = _offlinedriveSource.GetMacroList();
            if (paramset == null || paramset.Count == 0)
            {
                return;
            }
            foreach (IDriveParameterGroup brwsergrp in _browsersource.GroupList)
            {
                if (brwsergrp != null)
                {
                    if (brwsergrp.ParameterList != null)
                    {
                        SetInValidRowsforGroup(brwsergrp);
                    }
                }
            }
        }

        /// <summary>
        /// Adds to the browser group with the macro group's Index each macro row whose Index is not
        /// already there. The new row is taken from the dynamic set, not copied from the macro row,
        /// and it keeps the macro row's UniqueInstanceNumber. A row is skipped when no browser
        /// group matches, the macro group has no source parameter, no dynamic parameter has the
        /// same Parameter.Index, or either row is not an OfflineDriveParameterViewModelX80.
        /// </summary>
        protected virtual void AddParametersToBrowserGroup(IDriveParameterGroup macrogrp)
        {
            IDriveParameterGroup brwsergrp = _browsersource.GroupList.FirstOrDefault(g => g.Index == macrogrp.Index);
            if (brwsergrp != null)
            {
                foreach (ParameterViewModel macropar in macrogrp.ParameterList)
                {
                    if (brwsergrp.ParameterList.FirstOrDefault(p => p.Index == macropar.Index) != null)
                    {
                        continue;
                    }

                    // The source value is taken from the macro group, so the added row belongs to
                    // the set the macro selects, not to the browser group's current set.
                    ParameterViewModel browserparam = GetSourceParameter(macrogrp);
                    if (browserparam == null)
                    {
                        continue;
                    }

                    ParameterViewModel dynamicparam = GetDynamicParameterViewModel(browserparam, macropar.Parameter.Index);
                    if (dynamicparam == null)
                    {
                        continue;
                    }

                    OfflineDriveParameterViewModelX80 newParameter = dynamicparam as OfflineDriveParameterViewModelX80;
                    if (newParameter == null)
                    {
                        continue;
                    }

                    OfflineDriveParameterViewModelX80 osaorserparam = macropar as OfflineDriveParameterViewModelX80;
                    if (osaorserparam == null)
                    {
                        continue;
                    }

                    newParameter.UniqueInstanceNumber = osaorserparam.UniqueInstanceNumber;
                    brwsergrp.ParameterList.Add(newParameter);
                }
            }
        }

        /// <summary>
        /// Thin virtual wrapper used by SetInValidRowsforGroup.
        /// </summary>
        protected virtual List<ParameterViewModel> GetAllActiveGroupDynamicParameters(int groupno, double selectedValue)
        {
            return _offlinedriveSource.GetDynamicParameterSet(groupno, selectedValue);
        }

        /// <summary>
        /// Finds the one dynamic parameter with Parameter.Index equal to dynindex in the set that
        /// the source parameter's ValueAsObject selects; returns null when none matches.
        /// </summary>
        protected virtual ParameterViewModel GetDynamicParameterViewModel(ParameterViewModel sourceParameter, int dynindex)
        {
            double selectedValue = 0;
            if (sourceParameter.ValueAsObject is string)
            {
                // A string value such as "3" becomes 3.0, parsed with the current culture; text
                // that is not a number throws a FormatException.
                selectedValue = Convert.ToDouble(sourceParameter.ValueAsObject as string);
            }
            else
            {
                selectedValue = Convert.ToDouble(sourceParameter.ValueAsObject);
            }

            return _offlinedriveSource.GetDynamicParameterSet(sourceParameter.Group, selectedValue)
              .FirstOrDefault(p => p.Parameter.Index == dynindex);
        }

        /// <summary>
        /// Finds the source parameter of a group by the offline definition of the group with the
        /// same Index, so it does not depend on the IsSource flags of the given group's rows. It
        /// returns the row of the given group with the same Parameter.Index, or null when the
        /// offline group or its source is missing.
        /// </summary>
        protected virtual ParameterViewModel GetOnlineSourceParameter(IDriveParameterGroup group)
        {
            IDriveParameterGroup offlinegrp = _offlinedriveSource.GroupList.FirstOrDefault(g => g.Index == group.Index);

            if (offlinegrp == null)
            {
                return null;
            }

            ParameterViewModel pv = offlinegrp.ParameterList.FirstOrDefault(p => p.Parameter.IsSource);
            if (pv != null)
            {
                return group.ParameterList.FirstOrDefault(p => p.Parameter.Index == pv.Parameter.Index);
            }
            return null;
        }

        /// <summary>
        /// Unlike GetDynamicParameterViewModel, this reads Parameter.Value rather than
        /// ValueAsObject, and it converts strings the same way.
        /// </summary>
        protected virtual double GetParameterValue(ParameterViewModel pvm)
        {
            double value = 0;
            if (pvm.Parameter.Value is string)
            {
                value = Convert.ToDouble(pvm.Parameter.Value as string);
            }
            else
            {
                value = Convert.ToDouble(pvm.Parameter.Value);
            }
            return value;
        }

        /// <summary>
        /// Takes the first row flagged IsSource and returns null when the group has none, which
        /// makes the callers skip the group.
        /// </summary>
        protected virtual ParameterViewModel GetSourceParameter(IDriveParameterGroup group)
        {
            return group.ParameterList.FirstOrDefault(p => p.Parameter.IsSource);
        }
    }
}
