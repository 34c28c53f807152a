/*
 * Tags browser parameters with the value that selects their dynamic parameter set. For a group,
 * GetOnlineSourceParameter gives a source parameter, GetParameterValue reads its value, and the
 * offline drive source's GetDynamicParameterSet returns the parameters valid for that group and
 * value. Each browser parameter found in that set gets the value as its UniqueInstanceNumber. The
 * group-number overload delegates to the group overload, and the override builds the group's
 * active dynamic list with the same set lookup.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    class OnlineBrowserMacroDynamicParametersHandler : BrowserMacroDynamicParametersHandler
    {
        public OnlineBrowserMacroDynamicParametersHandler(IDriveParameterSource browsersource, OfflineDriveParameterSourceX80 parameterSource) : base(browsersource, parameterSource)
        {

        }

        public virtual bool SetIndexForDynamicParameters()
        {
            // Groups without a source parameter are skipped. The first group whose dynamic set is
            // null ends the loop with false, and groups handled before it keep their new tags.
            foreach (var item in _browsersource.GroupList)
            {
                List<ParameterViewModel> paramList = new List<ParameterViewModel>();
                var source = GetOnlineSourceParameter(item);
                if (source != null)
                {
                    var Selvalue = 0d;
                    Selvalue = GetParameterValue(source);
                    var dynaparameters = _offlinedriveSource.GetDynamicParameterSet(source.Group, Selvalue);
                    if (dynaparameters == null)
                        return false;

                    foreach (var param in item.ParameterList)
                    {
                        // Matches on the view models' own Index, unlike the group overload, which
                        // compares Parameter.Index.
                        var validParam = dynaparameters.FirstOrDefault(p => p.Index == param.Index);

                        if (validParam != null)
                        {
                            // For example, a selector value of 2 stamps 2 on every parameter in
                            // the set for value 2. Other parameters keep their earlier number.
                            param.UniqueInstanceNumber = Selvalue;
                        }
                    }
                }
            }
            return true;
        }

        public virtual bool SetIndexForDynamicParameters(int groupno)
        {
            // Returns false when no group has that Index, so nothing is tagged.
            var brwsergrp = _browsersource.GroupList.FirstOrDefault(browsergroup => browsergroup.Index == groupno);
            if (brwsergrp == null)
                return false;

            return SetIndexForDynamicParameters(brwsergrp);
        }

        public virtual bool SetIndexForDynamicParameters(IDriveParameterGroup brwsergrp)
        {
            // An absent or empty macro list stops the method with false before any parameter is
            // touched.
            List<OfflineUserParameterSet> macroList = _offlinedriveSource.GetMacroList();
            if (macroList == null)
                return false;
            if (macroList.Count <= 0)
                return false;
            List<ParameterViewModel> paramList = new List<ParameterViewModel>();
            var source = GetOnlineSourceParameter(brwsergrp);
            if (source == null)
                return false;
            double Selvalue = 0;
            Selvalue = GetParameterValue(source);
            List<ParameterViewModel> dynaparameters = _offlinedriveSource.GetDynamicParameterSet(source.Group, Selvalue);
            if (dynaparameters == null)
                return false;
            foreach (var param in brwsergrp.ParameterList)
            {
                // Parameters are matched by the Index of their underlying Parameter.
                var validParam = dynaparameters.FirstOrDefault(p => p.Parameter.Index == param.Parameter.Index);
                if (validParam != null)
                {
                    param.UniqueInstanceNumber = Selvalue;
                }
            }
            return true;
        }

        protected override List<ParameterViewModel> GetAllActiveGroupDynamicParameters(int groupno, double selectedValue)
        {
            var dynaparameters = _offlinedriveSource.GetDynamicParameterSet(groupno, selectedValue);
            var group = this._browsersource.GroupList.FirstOrDefault(g => g.Index == groupno);
            if (group == null) return null;

            // Deferred query, run again by Count and by each ToList below. It keeps the group's
            // parameters whose Parameter.Index is in the dynamic set.
            var groupParameters = group.ParameterList.Where(pv => dynaparameters.FirstOrDefault(p => p.Parameter.Index == pv.Parameter.Index) != null);

            #region SUPER DUPER FAT IF Containing LOGIC TO SKIP PARAMETERS
            if (groupParameters != null && groupParameters.Count() > 0)
            {
                IDriveParameterSource identifierSource = null;

                // A filtered browser source is checked against its unfiltered OriginalDataSource.
                // Otherwise the browser source itself is used.
                var filterableSource = this._browsersource as FilterableParameterSource;
                if (filterableSource != null)
                {
                    identifierSource = filterableSource.OriginalDataSource;
                }

                if (identifierSource == null)
                {
                    identifierSource = this._browsersource;
                }

                if (identifierSource != null && identifierSource.GroupList != null)
                {
                    //get old group
                    var g = identifierSource.GroupList.FirstOrDefault(o => o.Index == groupno);
                    if (g != null && g.ParameterList != null && g.ParameterList.Count > 0)
                    {
                        // When the matching group there has parameters, only dynamic parameters
                        // that this list contains are returned.
                        return groupParameters.Where(par => g.ParameterList.Contains(par)).ToList();
                    }
                }
            }
            #endregion
            // Reached when there is no comparison group or it has no parameters. Returns the
            // dynamic match, which may be empty.
            return groupParameters.ToList();
        }
    }
}
