/*
 * Reads drive parameter values, units and value and bit texts from offline language files into the
 * parameter view models of the drive, or of a given user parameter set. A first pass over
 * _hwOptionsX80SignalIndexes does two things: it turns current parameter values into
 * ConditionalParameter entries, and, for a Fourth-kind rule, it collects the Link keys and group
 * numbers of matching _indexedGroups entries. SetFilesToLocalXML then prepares the language files
 * in a temporary folder. GarrotroWrapper parses them with those conditions and returns a handle,
 * and a second pass looks up each parameter of each group through that handle. On success the
 * handle is released and the temporary folder removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Ionic.Zip;
using log4net;
using GarrotroCommWrapper;
using Core.Modules.OfflineModules.Common;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public partial class OfflineDriveX80 : IOpcDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        /// <summary>
        /// Works in two modes. With no rule, every integer or real rule whose group is in
        /// _parameterGroups adds one ConditionalParameter. With a rule, only that rule is
        /// handled and the loop stops at the first rule of its type. Returns false if filling the
        /// values or removing the temp folder throws, but exceptions from the rule scan or language
        /// parsing propagate.
        /// </summary>
        private bool ReadParameterFromLanguageFile(IUserParameterSet userSet = null, DynamicSourceParameter rule = null)
        {
            // Set only inside the try block at the end, so it reflects the value-filling and
            // cleanup stage, not the rule scan.
            bool bRes;

            // Conditions handed to ReadAndParseOfflineLanguageFiles. In rule mode their order is
            // pre-dependencies, then the rule itself, then post-dependencies.
            List<ConditionalParameter> conditionalParameters = new List<ConditionalParameter>();
            // Link keys of matching Fourth-kind entries, one per key, passed on to
            // SetFilesToLocalXML.
            List<string> ignoreddsParamsList = new List<string>();
            // Group numbers whose parameters get their enumeration lists rebuilt in the second
            // pass. It is only filled in the Fourth-kind branch, so it stays empty when rule is
            // null.
            List<int> conditionalGroups = new List<int>();
            // Shared by all branches and overwritten on each match, so it only carries the value
            // of the parameter just looked up.
            uint valueOfGroup = 0;
            bool isConditional = false;

            // Each entry carries a kind and a group/index address. Only the kinds tested below are
            // used.
            foreach (DynamicSourceParameter op in _hwOptionsX80SignalIndexes)
            {
                if (rule == null)
                {
                    // Without a rule, only First, Second and Third kinds are turned into
                    // conditions. Other kinds are skipped.
                    if (op.Type != SourceParameterKind.First &&
                        op.Type != SourceParameterKind.Second &&
                        op.Type != SourceParameterKind.Third) continue;

                    // Reset per entry so a match for an earlier entry cannot add a condition for
                    // this one.
                    isConditional = false;
                    // _parameterGroups acts as a filter: an entry only counts if its group is
                    // among these view models. The value itself comes from the user set or the
                    // drive source.
                    foreach (OfflineDriveParameterGroupViewModelX80 groupIndex in _parameterGroups)
                    {
                        if (groupIndex.Group != op.Address.Group) continue;

                        IDriveParameterGroup lpkParamGrp;
                        // A supplied user set takes precedence over driveParameterSource for the
                        // value lookup. The same choice is made at every lookup in this method.
                        if (userSet != null)
                        {
                            List<IDriveParameterGroup> groupList = userSet.GetAllGroups();
                            lpkParamGrp = groupList.FirstOrDefault(x => x.Index == op.Address.Group);
                        }
                        else
                        {
                            lpkParamGrp = driveParameterSource.GroupList.FirstOrDefault(x => x.Index == op.Address.Group);
                        }

                        // A group or parameter that cannot be found leaves isConditional false, so
                        // no condition is added for this entry.
                        if (lpkParamGrp == null) continue;

                        ParameterViewModel lpkLpParam =
                            lpkParamGrp.ParameterList.FirstOrDefault(x => x.Parameter.Index == op.Address.Index);

                        if (lpkLpParam == null) continue;

                        // The value goes through double before uint, so "3.0" gives 3 and 2.5
                        // rounds to even, giving 2. A negative value keeps its 32-bit pattern. A
                        // non-numeric value throws here, outside the try block.
                        valueOfGroup = unchecked((uint)Convert.ToInt64(Convert.ToDouble(lpkLpParam.Parameter.Value)));
                        isConditional = true;
                        break;
                    }

                    // Example: an entry at group 2, index 7 whose parameter holds "3" adds
                    // ConditionalParameter(2, 7, 3).
                    if (isConditional)
                        conditionalParameters.Add(new ConditionalParameter(op.Address.Group,
                            op.Address.Index, valueOfGroup));
                }
                else
                {
                    // With a rule, every lookup below uses rule.Address, and op only decides,
                    // through its kind, how often this block is tried.
                    if (rule.Type == SourceParameterKind.First ||
                        rule.Type == SourceParameterKind.Second ||
                        rule.Type == SourceParameterKind.Third)
                    {
                        if (op.Type != rule.Type) continue; //if it is not the same type that we are looking for then dont proceed.

                        isConditional = false;
                        foreach (OfflineDriveParameterGroupViewModelX80 groupIndex in _parameterGroups)
                        {
                            // Matched against the rule's group, not the entry's group.
                            if (groupIndex.Group != rule.Address.Group) continue;

                            IDriveParameterGroup lpkParamGrp;
                            if (userSet != null)
                            {
                                List<IDriveParameterGroup> groupList = userSet.GetAllGroups();
                                lpkParamGrp = groupList.FirstOrDefault(x => x.Index == rule.Address.Group);
                            }
                            else
                            {
                                lpkParamGrp = driveParameterSource.GroupList.FirstOrDefault(x => x.Index == rule.Address.Group);
                            }

                            if (lpkParamGrp == null) continue;

                            ParameterViewModel lpkLpParam =
                                lpkParamGrp.ParameterList.FirstOrDefault(x => x.Parameter.Index == rule.Address.Index);

                            if (lpkLpParam == null) continue;

                            // Same double-then-uint conversion as above. A non-numeric value
                            // throws out of the method.
                            valueOfGroup = unchecked((uint)Convert.ToInt64(Convert.ToDouble(lpkLpParam.Parameter.Value)));
                            isConditional = true;
                            break;
                        }

                        // When the rule's parameter is not found, the next entry of the same kind
                        // repeats the same lookup. If none succeeds, nothing is added for the
                        // rule.
                        if (!isConditional) continue;

                        List<ConditionalParameter> cparams1 = null;
                        List<ConditionalParameter> cparams2 = null;

                        // A First-kind dependency holds a ';'-separated list of group/index pairs,
                        // which GetConditionalParameters turns into conditions with their current
                        // values.
                        if (rule.PreDependency.Type == DependencyKind.First)
                        {
                            List<GrpIndex> l1 = OfflineDriveX80Helper.ParseParamList(rule.PreDependency.Text, ';');
                            cparams1 = GetConditionalParameters(l1, userSet);
                        }

                        if (rule.PostDependency.Type == DependencyKind.First)
                        {
                            List<GrpIndex> l2 = OfflineDriveX80Helper.ParseParamList(rule.PostDependency.Text, ';');
                            cparams2 = GetConditionalParameters(l2, userSet);
                        }

                        if (cparams1 != null)
                        {
                            foreach (ConditionalParameter c in cparams1)
                                conditionalParameters.Add(c);
                        }

                        // The rule's own condition sits between its pre- and post-dependencies in
                        // the list.
                        conditionalParameters.Add(new ConditionalParameter(rule.Address.Group, rule.Address.Index,
                            valueOfGroup));

                        if (cparams2 != null)
                        {
                            foreach (ConditionalParameter c in cparams2)
                                conditionalParameters.Add(c);
                        }

                        // Ends the whole scan after the first successful rule, so later entries
                        // are never examined.
                        break;
                    }

                    // The Fourth kind selects optional entries from _indexedGroups by parameter
                    // value rather than building conditions.
                    if (rule.Type == SourceParameterKind.Fourth && op.Type == rule.Type)
                    {
                        foreach (LanguageFileEntry optMod in _indexedGroups)
                        {
                            // Entries without a category or with a group below 1 are never
                            // selected.
                            if (string.IsNullOrEmpty(optMod.Category)) continue;
                            if (optMod.ModuleParameter.Group < 1) continue;

                            // By default the entry must point at the rule's own address.
                            int ruleGroup = rule.Address.Group;
                            int ruleIndex = rule.Address.Index;

                            if (rule.PreDependency.Type == DependencyKind.First)
                            {
                                string inheritedParam = rule?.PreDependency.Text;
                                if (!string.IsNullOrEmpty(inheritedParam))
                                {
                                    GrpIndex inherited = ParseGroupIndex(inheritedParam);
                                    // A pre-dependency that parses to a positive group and index
                                    // replaces the target. For example, a parsed 5/3 makes only
                                    // entries addressed at group 5, index 3 qualify.
                                    if (inherited.Group > 0 && inherited.Index > 0)
                                    {
                                        ruleGroup = inherited.Group;
                                        ruleIndex = inherited.Index;
                                    }
                                }
                            }

                            if (optMod.ModuleParameter.Group != ruleGroup) continue;
                            if (optMod.ModuleParameter.Index != ruleIndex) continue;

                            // The value the module parameter must hold for the entry to apply. A
                            // value Convert.ToUInt32 cannot convert throws out of the method.
                            uint expectedValue = Convert.ToUInt32(optMod.ModuleValue);

                            IDriveParameterGroup pkgroup;
                            if (userSet != null)
                            {
                                pkgroup = userSet.GetAllGroups().FirstOrDefault(x => x.Index == optMod.ModuleParameter.Group);
                            }
                            else
                            {
                                pkgroup = driveParameterSource.GroupList.FirstOrDefault(x => x.Index == optMod.ModuleParameter.Group);
                            }

                            if (pkgroup == null) continue;

                            int parIndex = optMod.ModuleParameter.Index;
                            ParameterViewModel pklpParameter = pkgroup.ParameterList.FirstOrDefault(x => x.Parameter.Index == parIndex);

                            if (pklpParameter == null) continue;

                            // Same double-then-uint conversion as in the other branches, so a
                            // stored "4.0" equals an expected value of 4.
                            valueOfGroup = unchecked((uint)Convert.ToInt64(Convert.ToDouble(pklpParameter.Parameter.Value)));
                            if (valueOfGroup != expectedValue) continue;

                            // A variant address with a non-zero group or index adds a second test:
                            // that parameter's text must pass checkValidValueParam against the
                            // entry's VariantRange.
                            if (optMod.VariantParameter.Group > 0 || optMod.VariantParameter.Index > 0)
                            {
                                IDriveParameterGroup valgroup;
                                if (userSet != null)
                                {
                                    valgroup = userSet.GetAllGroups().FirstOrDefault(x => x.Index == optMod.VariantParameter.Group);
                                }
                                else
                                {
                                    valgroup = driveParameterSource.GroupList.FirstOrDefault(x => x.Index == optMod.VariantParameter.Group);
                                }

                                if (valgroup == null) continue;

                                ParameterViewModel valParam = valgroup.ParameterList.FirstOrDefault(
                                    x => x.Parameter.Index == optMod.VariantParameter.Index);

                                if (valParam == null) continue;

                                string strCondParamValue = valParam.Parameter.Value.ToString();

                                if (!checkValidValueParam(strCondParamValue, optMod.VariantRange)) continue;
                            }

                            // Each optional key is recorded once. The list is passed to SetFilesToLocalXML as
                            // ignoreddsParamsList, and its group marks parameters that get their
                            // enumerations rebuilt below.
                            if (ignoreddsParamsList.Contains(optMod.Link)) continue;

                            // Because the list is checked first, an entry seen again when another
                            // Fourth-kind entry repeats this loop adds nothing new.
                            ignoreddsParamsList.Add(optMod.Link);

                            if (optMod.ModuleParameter.Group <= 0) continue;

                            conditionalGroups.Add(optMod.ModuleParameter.Group);
                        }
                    }
                }
            }

            // The temporary folder is named by the current UTC tick count (100-nanosecond units)
            // under the extract location.
            DateTime lTimestamp = DateTime.UtcNow;
            long ticks = lTimestamp.Ticks;
            string TempPath = Path.Combine(OfflineModulesPaths.ExtractLocation, ticks + "");

            GarrotroWrapper phlWrapper = new GarrotroWrapper();

            List<string> langFilePaths;

            //load the offline set of languages
            SetFilesToLocalXML(ref phlWrapper, TempPath, ignoreddsParamsList, out langFilePaths);
            // The returned handle identifies the parsed definition and is passed to every lookup
            // below and finally to DeleteHndDefinition.
            int ihIdentification = phlWrapper.ReadAndParseOfflineLanguageFiles(langFilePaths, conditionalParameters);

            try
            {
                // Same source choice as in the scan, so values are written back into the set they
                // were read from.
                List<IDriveParameterGroup> groupList;
                if (userSet != null)
                {
                    groupList = userSet.GetAllGroups();
                }
                else
                {
                    groupList = driveParameterSource.GroupList.ToList();
                }

                // now read the necessary parameter values....    
                foreach (IDriveParameterGroup drvParmGroup in groupList)
                {
                    // The drive group index is also the field id used for language lookups.
                    uint igFieldId = Convert.ToUInt32(drvParmGroup.Index);


                    // Each parameter goes through the optional enumeration rebuild first and then
                    // the normal value, unit and text updates.
                    foreach (ParameterViewModel pk in drvParmGroup.ParameterList)
                    {
                        // Param ID
                        uint lLSLParameterId = Convert.ToUInt32(pk.Parameter.Index);

                        #region ENUM PARAMMETERS NEW CODE 18.04.2014.
                        //First, we need to take care of parameters that are ENUMERATIVE////////////
                        if (conditionalGroups.Contains((int)igFieldId))
                        {
                            // Only reached when conditionalGroups has entries, which only happens
                            // in rule mode, so rule is not null here.
                            if (rule.Type == SourceParameterKind.Fourth)
                            {
                                // Only the X80 offline view model can be retyped. Other view
                                // models in these groups still get the normal updates below.
                                if (pk is OfflineDriveParameterViewModelX80 offlineDriveParam)
                                {
                                    //If a former valuelist exists, clear it.
                                    if (offlineDriveParam.Parameter.ValueNames != null)
                                        offlineDriveParam.Parameter.ValueNames.Clear();

                                    List<uint> lkValueEnumList = new List<uint>();

                                    // Fills the list with the enumeration values the parsed files
                                    // define for this group and parameter.
                                    phlWrapper.GetParameterEnumValues(ihIdentification, igFieldId, lLSLParameterId, ref lkValueEnumList);

                                    //If the number of values received is greater than zero, create enumerated parameter list 
                                    if (lkValueEnumList.Count > 0)
                                    {
                                        // With no values returned, the old list stays cleared and
                                        // the parameter keeps its type.
                                        offlineDriveParam.setType(DriveParameterType.TextList);

                                        List<ValueListItem> parVals = new List<ValueListItem>();

                                        foreach (uint value in lkValueEnumList)
                                        {
                                            ValueListItem vl = new ValueListItem
                                            {
                                                Value = value
                                            };

                                            // Each enumeration value is named from the language
                                            // files. An empty name here can still be filled, or
                                            // the item dropped, by the text pass below.
                                            vl.Name = (string)phlWrapper.GetParameterValueText(ihIdentification, igFieldId, lLSLParameterId, vl.Value);

                                            parVals.Add(vl);
                                        }

                                        //Add the enum value list
                                        offlineDriveParam.Parameter.ValueNames = parVals;

                                        //At the end, set it again, because in between there are too many elements matching only in Id field and the SMC confuses
                                        offlineDriveParam.setParameterList(parVals);
                                    }
                                }
                            }
                        }
                        #endregion

                        #region Normal 
                        //For the rest, we read the ModuleValue
                        string value2 = phlWrapper.GetParameterValueString(ihIdentification, igFieldId, lLSLParameterId);

                        // An empty or null result keeps the parameter's existing value instead of
                        // clearing it.
                        if (!string.IsNullOrEmpty(value2))
                        {
                            pk.Parameter.Value = value2;
                        }

                        // The unit is overwritten unconditionally, even with an empty result from
                        // the wrapper.
                        string unit = phlWrapper.GetParameterUnit(ihIdentification, Convert.ToUInt32(pk.Parameter.UnitId));
                        pk.Parameter.Unit = unit;

                        //Handle the ENUM as if it was 'still' INT
                        if (pk.Parameter.ValueNames != null)
                        {
                            // This also covers lists rebuilt above, whose names are fetched a
                            // second time with the same call.
                            foreach (ValueListItem item in pk.Parameter.ValueNames)
                            {
                                string description = (string)phlWrapper.GetParameterValueText(ihIdentification, igFieldId,
                                    lLSLParameterId,
                                    item.Value);

                                // An empty description keeps the item's current name rather than
                                // blanking it.
                                if (string.IsNullOrEmpty(description)) continue;

                                item.Name = description;
                            }

                            try
                            {
                                // Drops values that got no name from either source. For example,
                                // an item for value 4 with no stored name and no text is removed.
                                // Any exception here is swallowed.
                                pk.Parameter.ValueNames.RemoveAll(x => string.IsNullOrEmpty(x.Name));
                            }
                            catch
                            {
                            }
                        }
                        // Bit texts are only refreshed for parameters that already have bit names.
                        if (pk.Parameter.BitNames != null)
                        {
                            try
                            {
                                if (pk.Parameter.BitNames.Count() > 0)
                                {
                                    // Bits 0 to 31 of the 32-bit value are each looked up once.
                                    // Empty texts keep the existing name.
                                    for (int i = 0; i < 32; i++)
                                    {
                                        string text = "";
                                        text = (string)phlWrapper.GetParameterBitText(ihIdentification, igFieldId, lLSLParameterId,
                                            (uint)i);

                                        if (string.IsNullOrEmpty(text)) continue;
                                        pk.Parameter.BitNames[i] = text;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }

                        #endregion
                    }
                }

                // Only reached when every parameter was processed. An exception earlier in the try
                // jumps to the catch, and this release and the folder removal do not run.
                phlWrapper.DeleteHndDefinition(ihIdentification);

                DirectoryInfo directory = new DirectoryInfo(TempPath);
                if (directory.Exists)
                {
                    // Only top-level files are deleted. DirectoryInfo.Delete without the recursive
                    // flag throws if anything else remains, and that exception makes the method
                    // return false.
                    foreach (FileInfo file in directory.GetFiles()) file.Delete();

                    directory.Delete();
                }

                // True only when all value filling and cleanup finished without an exception.
                bRes = true;
            }
            catch (Exception)
            {
                // Exceptions from the second pass and cleanup become a false result instead of
                // propagating.
                bRes = false;
            }

            return bRes;
        }
    }
}
