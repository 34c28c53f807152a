/*
 * Turns macro and default parameter definitions, read as XML, into two UFF outputs.
 * GenerateParameterMacros reads the macro XML and writes the macro stream. That stream holds a
 * visibility set with the macro ids and disabled firmware entries, then one pair of nested
 * conditional sections per macro. It then reads the default XML and writes the entries of its
 * first macro to the default stream. AddDataToUffElement turns each macro's parameters into
 * protection flags, limit, default and value store sections, and removal lists, split over two
 * caller lists. GenerateParamDataOrRemoveMaxMacro and AddDataToParamStore write scaled values,
 * moving to a fresh section when one is full.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Linq;
using System.Xml.Serialization;

using ParameterMacros;
using UffTool;
using UffTool.Sections;
using UffTool.UffSections;

using System.Collections.Generic;
using System.Globalization;

using FSO.Protections;

namespace Xml2UffTool
{
    public partial class Xml2UffTool
    {
        /// <summary>
        /// Builds one flag section of the given attribute for group and lists the index of every
        /// parameter in it. It then appends the section as a subsection of dataObject, which must
        /// be a UFFBase or the cast throws. An empty parameter sequence adds nothing at all.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddProtectionItemParameterPairAndEnd(object dataObject, byte group, IEnumerable<fso_protectionsProtection_setParameter> parameters, FlagAttribute attribute)
        {
            // Count() walks the sequence once and the foreach below walks it again, so a lazily
            // built sequence is evaluated twice.
            if (parameters.Count() > 0)
            {
                UffParFlag var;

                // The safety flag type is used only when the configuration converts for FSO and
                // the group differs from the group set aside for non-FSO items; every other case
                // gets the plain flag.
                if (ToolConfiguration.Config.ConvertForFSO && group != ToolConfiguration.Config.GroupIdForNonFsoItems)
                {
                    var = new UffSafetyParFlag(attribute, group);
                }
                else
                {
                    var = new UffParFlag(attribute, group);
                }

                foreach (fso_protectionsProtection_setParameter param in parameters)
                {
                    var.AddParam(param.index);
                }

                ((UFFBase)dataObject).AddSubSection(var);
            }
        }

        /// <summary>
        /// Add parameter macros and parameters to UFF files.
        /// </summary>
        /// <param name="macroXml">Macro XML string</param>
        /// <param name="defaultXml">Default XML string</param>
        /// <param name="macroUffStream">UFF macro out stream</param>
        /// <param name="defaultUffStream">UFF default out stream</param>
        /// <param name="uffSelectorGrp">Group id for macro conditional.</param>
        /// <param name="uffSelectorIndex">Index id for macro conditional.</param>
        /// <param name="macroSelectorGrp">Group id for macro.</param>
        /// <param name="macroSelectorIndex">Index id for macro.</param>
        /// <returns>Xml2UffStatus.Success if the operation was executed successfully, otherwise an error status.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddParameterMacros(string macroXml, string defaultXml, Stream macroUffStream, Stream defaultUffStream, byte uffSelectorGrp = 0xE5, byte uffSelectorIndex = 0x01, byte macroSelectorGrp = 0x60, byte macroSelectorIndex = 0x04)
        {
            // Same as the stream overload, but the XML arrives as text and null is passed for the
            // firmware map, so no firmware macros are disabled.
            return GenerateParameterMacros(StreamManipulations.ConvertStringToStream(macroXml),
                                            StreamManipulations.ConvertStringToStream(defaultXml),
                                            macroUffStream, defaultUffStream,
                                            uffSelectorGrp, uffSelectorIndex,
                                            macroSelectorGrp, macroSelectorIndex,
                                            null);
        }

        /// <summary>
        /// Add parameter macros and parameters to UFF files.
        /// </summary>
        /// <param name="macroXmlStream">Macro XML stream</param>
        /// <param name="defaultXmlStream">Default XML stream</param>
        /// <param name="macroUffStream">UFF macro out stream</param>
        /// <param name="defaultUffStream">UFF default out stream</param>
        /// <param name="uffSelectorGrp">Group id for macro conditional.</param>
        /// <param name="uffSelectorIndex">Index id for macro conditional.</param>
        /// <param name="macroSelectorGrp">Group id for macro.</param>
        /// <param name="macroSelectorIndex">Index id for macro.</param>
        /// <param name="disableFwMacros">Firmware macro ids, disabled when their value is true.</param>
        /// <returns>Xml2UffStatus.Success if the operation was executed successfully, otherwise an error status.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddParameterMacros(Stream macroXmlStream, Stream defaultXmlStream, Stream macroUffStream, Stream defaultUffStream, byte uffSelectorGrp = 0xE5, byte uffSelectorIndex = 0x01, byte macroSelectorGrp = 0x60, byte macroSelectorIndex = 0x04, Dictionary<ushort, bool> disableFwMacros = null)
        {
            return GenerateParameterMacros(macroXmlStream, defaultXmlStream, macroUffStream, defaultUffStream, uffSelectorGrp, uffSelectorIndex, macroSelectorGrp, macroSelectorIndex, disableFwMacros);
        }

        /// <summary>
        /// Add parameter macros and parameters to UFF files.
        /// </summary>
        /// <param name="macroXmlStream">Macro XML stream</param>
        /// <param name="defaultXmlStream">Default XML stream</param>
        /// <param name="macroUffStream">UFF macro out stream</param>
        /// <param name="defaultUffStream">UFF default out stream</param>
        /// <param name="uffSelectorGrp">Group id for macro conditional.</param>
        /// <param name="uffSelectorIndex">Index id for macro conditional.</param>
        /// <param name="macroSelectorGrp">Group id for macro.</param>
        /// <param name="macroSelectorIndex">Index id for macro.</param>
        /// <param name="disableFwMacros">Firmware macro ids, disabled when their value is true.</param>
        /// <returns>Xml2UffStatus.Success if the operation was executed successfully, otherwise an error status.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Xml2UffStatus GenerateParameterMacros(Stream macroXmlStream, Stream defaultXmlStream, Stream macroUffStream, Stream defaultUffStream, byte uffSelectorGrp = 0xE5, byte uffSelectorIndex = 0x01, byte macroSelectorGrp = 0x60, byte macroSelectorIndex = 0x04, Dictionary<ushort, bool> disableFwMacros = null)
        {
            // One serializer serves both the macro and the default XML, since both share the
            // macros root type.
            XmlSerializer serializer = new XmlSerializer(typeof(ParameterMacros.macros));
            // Any exception in this block becomes MacroGenerationError. This covers bad XML, id
            // parse failures and stream errors. If the failure happens in the defaults phase, the
            // macro stream has already received its complete output.
            try
            {
                ParameterMacros.macros macros = (ParameterMacros.macros)serializer.Deserialize(macroXmlStream);

                UffContainer container = new UffContainer();

                // A file with no macros is still accepted when a firmware map is given, even an
                // empty one, so the visibility set can be written on its own.
                if (macros.macro == null && disableFwMacros == null)
                {
                    return Xml2UffStatus.NoMacroDefinitions;
                }

                // The visibility set is always the first section of the macro container, ahead of
                // every conditional section.
                UffParVisibilitySet macroVisibilitySet = new UffParVisibilitySet(UffParVisibilitySet.FileLevel.Beta, UffParVisibilitySet.FileApplicationType.Parameter);

                if (macros.macro != null)
                {
                    foreach (string id in macros.macro.Select(m => m.Id))
                    {
                        // UInt16.Parse throws for ids that are not numeric or exceed 65535, ending
                        // the run with MacroGenerationError. The same ids are parsed again below
                        // as uint, so both parses must succeed.
                        macroVisibilitySet.AddMacroId(UInt16.Parse(id));
                    }
                }

                if (disableFwMacros != null)
                {
                    foreach (KeyValuePair<ushort, bool> macro in disableFwMacros)
                    {
                        // Only entries whose value is true are used, shifted down by one: key 5
                        // marks set-1 index 4. Key 0 is skipped, because subtracting one from it
                        // would wrap to 65535.
                        if (macro.Value && macro.Key > 0)
                        {
                            ushort disableId = macro.Key;
                            macroVisibilitySet.AddSet1Index((ushort)(disableId - 1));
                        }
                    }
                }

                // Added before the macro loop, so it precedes all macro conditionals in the
                // serialized output.
                container.AddUffSection(macroVisibilitySet);

                if (macros.macro != null)
                {
                    foreach (macro_type item in macros.macro)
                    {
                        // The outer condition compares the UFF selector with the macro id using
                        // NotEQ. It uses uffSelectorGrp/uffSelectorIndex, 0xE5/0x01 by default.
                        // The constructor takes the index before the group.
                        UffIfSection macroSelectorIfSection = new UffIfSection(uffSelectorIndex, uffSelectorGrp, CompFunc.NotEQ, uint.Parse(item.Id));

                        List<UFFBase> macroSelectorIfSectionChildren = new List<UFFBase>();

                        // The outer section enters the container before its children are built. A
                        // macro without parameters therefore still leaves an empty conditional
                        // section in the output.
                        container.AddUffSection(macroSelectorIfSection);

                        // The inner condition uses the macro selector pair (0x60/0x04 by default)
                        // against the same id. It is attached only when the macro has parameters.
                        UffIfSection macroIfSection = new UffIfSection(macroSelectorIndex, macroSelectorGrp, CompFunc.NotEQ, uint.Parse(item.Id));
                        List<UFFBase> macroIfSectionChildren = new List<UFFBase>();

                        if (item.parameter != null)
                        {
                            // Flags, limit and default sections, and removal lists collect in
                            // macroSelectorIfSectionChildren, while value sections collect in
                            // macroIfSectionChildren. Passing false selects the macro-file form:
                            // section flags carry the extra 16 bit, and removal lists carry their
                            // item values.
                            Xml2UffStatus status = AddDataToUffElement(item, macroSelectorIfSectionChildren, macroIfSectionChildren, false);

                            if (status != Xml2UffStatus.Success)
                            {
                                // Returning here leaves the macro stream unwritten, because
                                // serialization happens only after the loop finishes.
                                return status;
                            }

                            // The inner conditional becomes the outer's first subsection, ahead of
                            // the flag and store children appended just after.
                            if (!macroSelectorIfSection.HasSubSection(macroIfSection))
                            {
                                macroSelectorIfSection.AddSubSection(macroIfSection);
                            }

                            // The outer section is also appended to TSVb8d1KK4, once for each
                            // macro that has parameters.
                            TSVb8d1KK4.Add(macroSelectorIfSection);

                            foreach (UFFBase data in macroSelectorIfSectionChildren)
                            {
                                macroSelectorIfSection.AddSubSection(data);
                            }

                            foreach (UFFBase data in macroIfSectionChildren)
                            {
                                macroIfSection.AddSubSection(data);
                            }
                        }
                    }
                }

                // The macro output is complete at this point; the container variable is then
                // reused for the defaults output.
                container.Serialize(macroUffStream);
                {
                    List<UFFBase> macroIfSectionChildren = new List<UFFBase>();

                    container = new UffContainer();
                    {
                        // The default XML is read only after the macro stream is written.
                        ParameterMacros.macros defaultMacros = (ParameterMacros.macros)serializer.Deserialize(defaultXmlStream);

                        // Only the first macro of the default XML is used; any later ones are
                        // ignored. Its value sections go into a throwaway list, so only flags,
                        // limits, defaults and removal lists reach the defaults file. Without
                        // parameters an empty container is still serialized.
                        if (defaultMacros.macro != null && defaultMacros.macro.Length > 0 && defaultMacros.macro[0].parameter != null)
                        {
                            // A failed status is returned before anything is written to the
                            // defaults file.
                            Xml2UffStatus status = AddDataToUffElement(defaultMacros.macro[0], macroIfSectionChildren, new List<UFFBase>(), true);
                            if (status != Xml2UffStatus.Success)
                            {
                                return status;
                            }
                        }

                        // The sections sit directly in the container, with no conditional wrapping
                        // as in the macro file.
                        foreach (UFFBase data in macroIfSectionChildren)
                        {
                            container.AddUffSection(data);
                        }

                        container.Serialize(defaultUffStream);
                    }
                }
            }
            catch (Exception)
            {
                // The specific cause of the exception is dropped; callers only see this status.
                return Xml2UffStatus.MacroGenerationError;
            }

            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Translates one macro's parameters into UFF sections. Flag, limit, default and removal
        /// sections go into dataObjectsParent, and value sections go into parametersObjectsParent.
        /// obj must be a macro_type or the cast throws. True selects the defaults-file form: no 16
        /// bit in section flags, and removal lists without items. The first failing helper status
        /// is returned at once, leaving both lists partly filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Xml2UffStatus AddDataToUffElement(Object obj, List<UFFBase> dataObjectsParent, List<UFFBase> parametersObjectsParent, bool appendRemoveForParameters = false)
        {
            if (((macro_type)obj).parameter == null)
            {
                return Xml2UffStatus.UFFError;
            }

            // Only parameters with an explicit group take part in the protection flags. Every
            // parameter, grouped or not, still gets store sections further down.
            List<macro_typeParameter> param_grps = ((macro_type)obj).parameter.Where(p => p.groupSpecified).ToList();

            if (param_grps.Count() > 0)
            {
                // One set of eight flag sections is built for each distinct group id among the
                // grouped parameters.
                foreach (byte grpId in param_grps.Select(p => p.Group).Distinct())
                {
                    UffParFlag lock_prot;
                    UffParFlag unlock_prot;
                    UffParFlag hide_from_ui;
                    UffParFlag show_in_ui;
                    UffParFlag lock_in_ui;
                    UffParFlag unlock_from_ui;
                    UffParFlag unlock_with_level;
                    UffParFlag lock_with_level;

                    // Same rule as elsewhere: the safety type applies only when converting for FSO
                    // and the group is not the non-FSO group.
                    if (ToolConfiguration.Config.ConvertForFSO && grpId != ToolConfiguration.Config.GroupIdForNonFsoItems)
                    {
                        lock_prot = new UffSafetyParFlag(FlagAttribute.SPSB, grpId);
                        unlock_prot = new UffSafetyParFlag(FlagAttribute.UPSB, grpId);
                        hide_from_ui = new UffSafetyParFlag(FlagAttribute.HPUB, grpId);
                        show_in_ui = new UffSafetyParFlag(FlagAttribute.SPUB, grpId);
                        lock_in_ui = new UffSafetyParFlag(FlagAttribute.BLUB, grpId);
                        unlock_from_ui = new UffSafetyParFlag(FlagAttribute.BPUB, grpId);
                        unlock_with_level = new UffSafetyParFlag(FlagAttribute.LVPB, grpId);
                        lock_with_level = new UffSafetyParFlag(FlagAttribute.LVLB, grpId);
                    }
                    else
                    {
                        lock_prot = new UffParFlag(FlagAttribute.SPSB, grpId);
                        unlock_prot = new UffParFlag(FlagAttribute.UPSB, grpId);
                        hide_from_ui = new UffParFlag(FlagAttribute.HPUB, grpId);
                        show_in_ui = new UffParFlag(FlagAttribute.SPUB, grpId);
                        lock_in_ui = new UffParFlag(FlagAttribute.BLUB, grpId);
                        unlock_from_ui = new UffParFlag(FlagAttribute.BPUB, grpId);
                        unlock_with_level = new UffParFlag(FlagAttribute.LVPB, grpId);
                        lock_with_level = new UffParFlag(FlagAttribute.LVLB, grpId);
                    }

                    // Each lock-state field feeds a pair of flags. Bad_configuration In/PossibleIn
                    // feeds SPSB/UPSB, User_interface No/Yes feeds HPUB/SPUB, User_access No/Yes
                    // feeds BLUB/BPUB, and password_level Open/Close feeds LVPB/LVLB. A parameter
                    // with no FSO_lock_state, or with a field left null, joins no flag for that
                    // field.
                    foreach (macro_typeParameter param in param_grps.Where(p => p.Group == grpId && p.FSO_lock_state != null && p.FSO_lock_state.Bad_configuration != null && p.FSO_lock_state.Bad_configuration == fso_protections_FSO_lock_stateBad_configuration.In))
                    {
                        lock_prot.AddParam(param.Index);
                    }

                    foreach (macro_typeParameter param in param_grps.Where(p => p.Group == grpId && p.FSO_lock_state != null && p.FSO_lock_state.Bad_configuration != null && p.FSO_lock_state.Bad_configuration == fso_protections_FSO_lock_stateBad_configuration.PossibleIn))
                    {
                        unlock_prot.AddParam(param.Index);
                    }

                    foreach (macro_typeParameter param in param_grps.Where(p => p.Group == grpId && p.FSO_lock_state != null && p.FSO_lock_state.User_interface != null && p.FSO_lock_state.User_interface == fso_protections_FSO_lock_stateUser_interface.No))
                    {
                        hide_from_ui.AddParam(param.Index);
                    }

                    foreach (macro_typeParameter param in param_grps.Where(p => p.Group == grpId && p.FSO_lock_state != null && p.FSO_lock_state.User_interface != null && p.FSO_lock_state.User_interface == fso_protections_FSO_lock_stateUser_interface.Yes))
                    {
                        show_in_ui.AddParam(param.Index);
                    }

                    foreach (macro_typeParameter param in param_grps.Where(p => p.Group == grpId && p.FSO_lock_state != null && p.FSO_lock_state.User_access != null && p.FSO_lock_state.User_access == fso_protections_FSO_lock_stateUser_access.No))
                    {
                        lock_in_ui.AddParam(param.Index);
                    }

                    foreach (macro_typeParameter param in param_grps.Where(p => p.Group == grpId && p.FSO_lock_state != null && p.FSO_lock_state.User_access != null && p.FSO_lock_state.User_access == fso_protections_FSO_lock_stateUser_access.Yes))
                    {
                        unlock_from_ui.AddParam(param.Index);
                    }

                    foreach (macro_typeParameter param in param_grps.Where(p => p.Group == grpId && p.FSO_lock_state != null && p.FSO_lock_state.password_level != null && p.FSO_lock_state.password_level == fso_protections_FSO_lock_statePassword_level.Open))
                    {
                        unlock_with_level.AddParam(param.Index);
                    }

                    foreach (macro_typeParameter param in param_grps.Where(p => p.Group == grpId && p.FSO_lock_state != null && p.FSO_lock_state.password_level != null && p.FSO_lock_state.password_level == fso_protections_FSO_lock_statePassword_level.Close))
                    {
                        lock_with_level.AddParam(param.Index);
                    }

                    // Empty flags are dropped. The rest are appended for each group in the fixed
                    // order SPSB, UPSB, HPUB, SPUB, BLUB, BPUB, LVPB, LVLB.
                    if (lock_prot.ParamIds.Count > 0)
                    {
                        dataObjectsParent.Add(lock_prot);
                    }

                    if (unlock_prot.ParamIds.Count > 0)
                    {
                        dataObjectsParent.Add(unlock_prot);
                    }

                    if (hide_from_ui.ParamIds.Count > 0)
                    {
                        dataObjectsParent.Add(hide_from_ui);
                    }

                    if (show_in_ui.ParamIds.Count > 0)
                    {
                        dataObjectsParent.Add(show_in_ui);
                    }

                    if (lock_in_ui.ParamIds.Count > 0)
                    {
                        dataObjectsParent.Add(lock_in_ui);
                    }

                    if (unlock_from_ui.ParamIds.Count > 0)
                    {
                        dataObjectsParent.Add(unlock_from_ui);
                    }

                    if (unlock_with_level.ParamIds.Count > 0)
                    {
                        dataObjectsParent.Add(unlock_with_level);
                    }

                    if (lock_with_level.ParamIds.Count > 0)
                    {
                        dataObjectsParent.Add(lock_with_level);
                    }
                }
            }

            // Every parameter is handled here, including those without a specified group, which
            // then use whatever Group holds.
            foreach (macro_typeParameter param in ((macro_type)obj).parameter)
            {
                byte rm_flags = 0;

                UffParameterStoreSection default_section;
                UffParameterStoreSection store_section;
                UffParameterMaxSection max_set_section;
                UffParameterMinSection min_set_section;

                // In the macro file bit 16 is ORed into each flag byte, so default sections get
                // 13|16 = 29 and the others 6|16 = 22. In the defaults file they stay 13 and 6.
                if (!appendRemoveForParameters)
                {
                    rm_flags = 16;
                }

                // These sections take the first write. Each helper call below also receives a
                // fresh section built with the same arguments, used once this one reports full.
                default_section = new UffParameterStoreSection((uint)param.Index, param.Group, 0, (byte)(13 | rm_flags));
                store_section = new UffParameterStoreSection((uint)param.Index, param.Group, 0, (byte)(6 | rm_flags));
                max_set_section = new UffParameterMaxSection((uint)param.Index, param.Group, 0, (byte)(6 | rm_flags));
                min_set_section = new UffParameterMinSection((uint)param.Index, param.Group, 0, (byte)(6 | rm_flags));

                ValueDataType dataType;

                // Any type other than FLOAT or INT, including UINT and unlisted values, is stored
                // as unsigned.
                switch (param.ext_value_type)
                {
                    case macro_typeParameterExt_value_type.FLOAT:
                        dataType = ValueDataType.Float;
                        break;
                    case macro_typeParameterExt_value_type.INT:
                        dataType = ValueDataType.Int;
                        break;
                    case macro_typeParameterExt_value_type.UINT:
                    default:
                        dataType = ValueDataType.UInt;
                        break;
                }

                // Limits and defaults go into dataObjectsParent, so in the macro file they sit
                // under the outer conditional beside the flags.
                if (param.maximumSpecified)
                {
                    Xml2UffStatus status = GenerateParamDataOrRemoveMaxMacro(dataObjectsParent, param.Group, param.Index, param.maximum, max_set_section, dataType, param.unit, param.display_format, new UffParameterMaxSection((uint)param.Index, param.Group, 0, (byte)(6 | rm_flags)));
                    if (status != Xml2UffStatus.Success)
                    {
                        return status;
                    }
                }

                // The minimum goes through the same helper, which casts the section it receives to
                // UffParameterStoreSection.
                if (param.minimumSpecified)
                {
                    Xml2UffStatus status = GenerateParamDataOrRemoveMaxMacro(dataObjectsParent, param.Group, param.Index, param.minimum, min_set_section, dataType, param.unit, param.display_format, new UffParameterMinSection((uint)param.Index, param.Group, 0, (byte)(6 | rm_flags)));
                    if (status != Xml2UffStatus.Success)
                    {
                        return status;
                    }
                }

                if (param.defaultSpecified)
                {
                    Xml2UffStatus status = GenerateParamDataOrRemoveMaxMacro(dataObjectsParent, param.Group, param.Index, param.@default, default_section, dataType, param.unit, param.display_format, new UffParameterStoreSection((uint)param.Index, param.Group, 0, (byte)(13 | rm_flags)));
                    if (status != Xml2UffStatus.Success)
                    {
                        return status;
                    }
                }

                // Defaults file: the removal entry names the parameter and its data type but
                // carries an empty item list. GetRemovedItems is called here only for its type
                // output.
                if (appendRemoveForParameters)
                {
                    UffParListRemove removeList1 = new UffParListRemove(false);
                    if (param.removed_items != null && param.removed_items.Length > 0)
                    {
                        GetRemovedItems(param, dataType, out eDataType type);
                        // When AddList reports MaxReached, the entry is retried on a new list.
                        // Only the list that finally accepted it is appended, and only once.
                        while (eUffSecRetVal.MaxReached == removeList1.AddList(eOperation.Remove, false, UffParCreate.GetParIdx(param.Group, param.Index), 0, type, 0, new List<uint>()))
                        {
                            removeList1 = new UffParListRemove(false);
                        }

                        if (!dataObjectsParent.Contains(removeList1))
                        {
                            dataObjectsParent.Add(removeList1);
                        }
                    }
                }
                else
                {
                    // Macro file: the removal entry carries the removed values, converted to raw
                    // 32-bit words for the parameter's type.
                    UffParListRemove removeList1 = new UffParListRemove(true);
                    if (param.removed_items != null && param.removed_items.Length > 0)
                    {
                        List<uint> items = GetRemovedItems(param, dataType, out eDataType type);
                        while (eUffSecRetVal.MaxReached == removeList1.AddList(eOperation.Remove, false, UffParCreate.GetParIdx(param.Group, param.Index), 0, type, 0, items))
                        {
                            removeList1 = new UffParListRemove(true);
                        }

                        if (!dataObjectsParent.Contains(removeList1))
                        {
                            dataObjectsParent.Add(removeList1);
                        }
                    }
                }

                // The value goes to parametersObjectsParent. In the macro file that becomes the
                // inner conditional's children; for the defaults file it is discarded.
                if (param.valueSpecified)
                {
                    Xml2UffStatus status = GenerateParamDataOrRemoveMaxMacro(parametersObjectsParent, param.Group, param.Index, param.value, store_section, dataType, param.unit, param.display_format, new UffParameterStoreSection((uint)param.Index, param.Group, 0, (byte)(6 | rm_flags)));
                    if (status != Xml2UffStatus.Success)
                    {
                        return status;
                    }
                }
            }
            // Success means every parameter produced its sections without a helper error.
            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Converts removed_items into raw 32-bit words for dataType and reports the matching
        /// eDataType. param must be a macro_typeParameter. A float keeps its single-precision bit
        /// pattern, so 1.0 becomes 0x3F800000. An int is reinterpreted, so -1 becomes 4294967295.
        /// An unsigned value goes through Convert.ToUInt32, which throws OverflowException for
        /// negatives; this surfaces as MacroGenerationError.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<uint> GetRemovedItems(object param, ValueDataType dataType, out eDataType type)
        {
            List<uint> values = new List<uint>();

            switch (dataType)
            {
                case ValueDataType.Float:
                    // BitConverter turns the float into bytes and back into a uint, so byte order
                    // cancels out and only the bit pattern is kept.
                    type = eDataType.Real;
                    ((macro_typeParameter)param).removed_items.ToList().ForEach((val) => values.Add(BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(val)), 0)));
                    break;
                case ValueDataType.Int:
                    type = eDataType.Int;
                    ((macro_typeParameter)param).removed_items.ToList().ForEach((val) => values.Add((UInt32)Convert.ToInt32(val)));
                    break;
                case ValueDataType.UInt:
                default:
                    type = eDataType.UInt;
                    ((macro_typeParameter)param).removed_items.ToList().ForEach((val) => values.Add(Convert.ToUInt32(val)));
                    break;
            }

            return values;
        }

        /// <summary>
        /// Writes one value into the section parameter and makes sure that section is listed in
        /// defaultObjectsParent. On MaxReached the variant section takes over: it is appended to
        /// the list and the write is retried there. Any result other than Success or MaxReached
        /// gives UFFError. Both objects must cast to UffParameterStoreSection and UFFBase.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Xml2UffStatus GenerateParamDataOrRemoveMaxMacro(List<UFFBase> defaultObjectsParent, byte grp, byte index, double value, object parameter, ValueDataType dataType, byte unit, byte dispFormat, object variant)
        {
            while (true)
            {
                eUffSecRetVal result = AddDataToParamStore(grp, index, value, dataType, unit, dispFormat, (UffParameterStoreSection)parameter);

                // The section is listed whatever the write result, including the failing case that
                // returns UFFError.
                if (!defaultObjectsParent.Contains((UFFBase)parameter))
                {
                    defaultObjectsParent.Add((UFFBase)parameter);
                }

                switch (result)
                {
                    case eUffSecRetVal.Success:
                        return Xml2UffStatus.Success;
                    case eUffSecRetVal.MaxReached:
                        if (!defaultObjectsParent.Contains((UFFBase)parameter))
                        {
                            defaultObjectsParent.Add((UFFBase)parameter);
                        }
                        // Only one variant exists per call; after the switch, every later retry
                        // writes to it.
                        parameter = variant;
                        defaultObjectsParent.Add((UFFBase)parameter);
                        continue;
                    default:
                        return Xml2UffStatus.UFFError;
                }
            }
        }

        /// <summary>
        /// Adds one value to store at the given group and index. Integer types are multiplied by
        /// 10^dispFormat and truncated toward zero: value 12.345 with dispFormat 2 is stored as
        /// 1234. Floats are stored unscaled as single precision. A dispFormat of 10 or more leaves
        /// the factor at 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static eUffSecRetVal AddDataToParamStore(byte group, byte index, double value, ValueDataType dataType, byte unit, byte dispFormat, UffParameterStoreSection store)
        {
            double setValue = 1;

            if (dispFormat < 10)
            {
                setValue = Math.Pow(10, dispFormat);
            }

            // a7AJutSf88 is static, shared by all calls and set only while still null. It becomes
            // a copy of the current culture's number format, or the nl-NL format when the current
            // culture is en-US or en-GB.
            if (a7AJutSf88 == null)
            {
                a7AJutSf88 = CultureInfo.CurrentCulture.NumberFormat;

                // The clone keeps the cached format separate from the culture's own instance.
                a7AJutSf88 = (NumberFormatInfo)a7AJutSf88.Clone();

                if (CultureInfo.CurrentCulture.Name == "en-US" || CultureInfo.CurrentCulture.Name == "en-GB")
                {
                    a7AJutSf88 = CultureInfo.CreateSpecificCulture("nl-NL").NumberFormat;
                }
            }

            switch (dataType)
            {
                case ValueDataType.Float:
                    return store.AddData(index, group, dataType, 0, (float)value, unit, dispFormat);

                case ValueDataType.Int:
                    // The scaled value is cast to int, dropping any fraction left after scaling.
                    return store.AddData(index, group, dataType, 0, (int)(value * setValue), unit, dispFormat);

                case ValueDataType.UInt:
                default:
                    return store.AddData(index, group, dataType, 0, (uint)(value * setValue), unit, dispFormat);
            }
        }
    }
}
