/*
 * Builds a UFF macro file from the drive's user macro parameter sets, and writes the macros' names
 * into a language table. CreateMacro_Cust numbers each macro after the last fixed macro index. It
 * writes a visibility section listing those numbers, then, for each macro, a pair of nested
 * if-sections holding store sections with its edited parameters, and serializes the container into
 * a memory stream. Each parameter value passes through ConvertToUFF, which turns it into a 32-bit
 * UFF value and a value type. CreateMacro_Cust also returns a map from each macro's own index to
 * its assigned number, which is the shape of map UpdateMacroNames reads to add short and long name
 * entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Core.Lib.BaseClass;
using UffTool;
using UffTool.UffSections;
using Core.Utils;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    class MacroUFF
    {
        internal const byte MACRO_ACTIVE_INDEX = 0x05; //UFF-if index for checking the macro active group state
        internal const byte MACRO_IF_GROUP = 0x60; //Point to the Macro Group
        internal const byte MACRO_IF_INDEX = 0x04; //Point to the Macro Index
        internal const byte UFF_IF_GROUP = 0xE5; //Point to the UFF Index
        internal const byte UFF_IF_INDEX = 0x01; //Index in the UFF Group
        /// <summary>
        /// Source of the macro list and the fixed macro indexes; when it is null, UpdateMacroNames
        /// returns false and CreateMacro_Cust returns null.
        /// </summary>
        private OfflineDriveParameterSourceX80 parameterSource;

        public MacroUFF(OfflineDriveParameterSourceX80 src)
        {
            this.parameterSource = src;
        }

        /// <summary>
        /// Pairs a macro's own MacroIndex with the number it was given in the generated file
        /// (LangIndex); CreateMacro_Cust creates the pairs and UpdateMacroNames looks them up by
        /// MacroIndex.
        /// </summary>
        internal class macroIndexMap
        {
            public uint LangIndex;
            public int MacroIndex;
            public macroIndexMap()
            {

            }

        }

        /// <summary>
        /// Returns false when the source, the map or the language table is null, and true
        /// otherwise, including when the source has no macro list; enu is changed only through its
        /// methods and is never reassigned.
        /// </summary>
        public bool UpdateMacroNames(List<macroIndexMap> usedMacroIndexs, ref Core.Utils.DriveLangTools.LangENU_PAN enu)
        {
            bool retval = true;
            if (parameterSource == null)
            {
                return false;
            }
            if (usedMacroIndexs == null)
            {
                return false;
            }
            if (enu == null)
            {
                return false;
            }
            List<OfflineUserParameterSet> macros = parameterSource.GetMacroList();
            if (macros == null)
            {
                return true;
            }
            //First collect which persisted macros are not supposed to be renamed. (Perhaps due to reshift of the hex file or sth)
            foreach (macroIndexMap ll in usedMacroIndexs)
            {
                // For every pair of a map entry and a macro whose indexes differ, that macro's
                // short-name key is removed. A macro is kept only if it matches every entry, so
                // with a single entry only that entry's macro keeps its key.
                foreach (OfflineUserParameterSet set in macros)
                {
                    if (ll.MacroIndex != set.MacroIndex)
                    {
                        // The shift is done on a 32-bit int, so only the low 8 bits of MacroIndex
                        // reach bits 24-31; e.g. MacroIndex 3 gives 0x03000000 and key
                        // 0x0460000103000000.
                        ulong iDx = 0x0460000100000000UL + (uint)(set.MacroIndex << 24);
                        enu.RemoveLangItem(iDx);
                    }
                }

            }
            //First update the macro-names:
            foreach (OfflineUserParameterSet set in macros)
            {
                macroIndexMap indexMap = null;
                // Linear search for the first map entry with this macro's index; a macro without
                // an entry gets no name entries.
                foreach (macroIndexMap ll in usedMacroIndexs)
                {
                    if (set.MacroIndex == ll.MacroIndex)
                    {
                        indexMap = ll;
                        break;
                    }
                }
                if (indexMap != null)
                {
                    //SHORT Name:
                    ulong iDx = 0x0460000100000000UL + (indexMap.LangIndex << 24);
                    enu.AddLangItem(iDx, set.Name);

                    //LONG name =
                    iDx = 0x0560000100000000UL + (indexMap.LangIndex << 24);
                    enu.AddLangItem(iDx, set.Name);
                }
            }
            return retval;
        }

        /// <summary>
        /// Creates a UFF Macro file based on the current User parameter set. 
        /// </summary>
        /// <param name="activeMacroIndexs">Filled with the used macro indexes.</param>
        /// <returns></returns>
        internal MemoryStream CreateMacro_Cust(out List<macroIndexMap> activeMacroIndexs)
        {
            // Created before any check, so the caller gets an empty list when the source is null,
            // and keeps the entries already added when a later error makes the method return null.
            activeMacroIndexs = new List<macroIndexMap>();
            if (parameterSource == null)
            {
                return null;
            }
            // A null macro list still produces a file, holding only the visibility section.
            List<OfflineUserParameterSet> macros = parameterSource.GetMacroList();
            byte[] headIf = new byte[2] { UFF_IF_GROUP, UFF_IF_INDEX };
            byte[] headMacroActiveIf = new byte[2] { MACRO_IF_GROUP, MACRO_IF_INDEX };
            UffContainer container = new UffContainer();

            MemoryStream retval = new MemoryStream();
            try
            {
                UffIfSection ifSection = null;
                UffIfSection MacroCheckIf = null;
                UffParameterStoreSection newSection = null;
                // Visibility section marking an end-user macro file; it gets one macro id per
                // macro and is added to the container before any if-section.
                UffParVisibilitySet pLs = new UffParVisibilitySet(UffParVisibilitySet.FileLevel.EndUserFile, UffParVisibilitySet.FileApplicationType.MacroFile); //EnableLevel
                byte group = 0;
                byte index = 0;
                UInt32 value = 0;
                byte size = 0;
                uint baseMacroIndex = 0;
                //First find the highest index of the fixed-macros:
                //Could also differentiate between the editor and the monitor-tool:
                List<int> fixedIndexs = parameterSource.GetFixedMacroIndexes();
                // The last element of the list is taken as the base, so the list's order decides
                // it. With fixed indexes [1, 2, 7] and three macros, the macros get 8, 9 and 10;
                // with no fixed macros they get 1, 2 and 3.
                if (fixedIndexs.Count == 0)
                {
                    baseMacroIndex = 0;
                }
                else
                {
                    baseMacroIndex = (uint)fixedIndexs[fixedIndexs.Count - 1];
                }

                //Include the starting indexes:
                List<uint> indexs = new List<uint>();
                uint curIndex = 0;
                if (macros != null)
                {
                    for (uint k = 0; k < macros.Count; k++)
                    {
                        curIndex = baseMacroIndex + k + 1;
                        indexs.Add(curIndex);
                        // The ushort cast keeps only the low 16 bits of the number.
                        pLs.AddMacroId((ushort)curIndex);
                    }
                }
                container.AddUffSection(pLs);
                bool hasError = false;
                int j = 0;
                if (macros != null)
                {
                    foreach (OfflineUserParameterSet macro in macros)
                    {
                        // indexs was filled in the same order as macros, so j pairs each macro
                        // with the number assigned to it above.
                        curIndex = indexs[j];
                        j++;
                        // The constructor takes the index before the group, hence element 1 then
                        // element 0. The outer section tests the UFF group entry against the
                        // macro's number, and the nested one tests the macro group entry against
                        // the same number.
                        ifSection = new UffIfSection(headIf[1], headIf[0], CompFunc.EQUAL, curIndex);
                        container.AddUffSection(ifSection);
                        MacroCheckIf = new UffIfSection(headMacroActiveIf[1], headMacroActiveIf[0], CompFunc.EQUAL, curIndex);
                        ifSection.AddSubSection(MacroCheckIf);
                        
                        //Update the map:
                        activeMacroIndexs.Add(new macroIndexMap { MacroIndex = macro.MacroIndex, LangIndex = curIndex });
                        //A = macro.MacroIndex
                        //B = curIndex
                        //For each edited parameter, add an entry into the uff:
                        List<ParameterViewModel> parmList = macro.GetParameters();
                        List<ParameterViewModel> editedParmList = new List<ParameterViewModel>();
                        bool cont;
                        // A parameter is written when it differs from its default, or when it is
                        // an X80 view model flagged AlwaysCopy; all others are skipped.
                        foreach (ParameterViewModel par in parmList)
                        {
                            //Modified parameters:
                            cont = !par.IsAtDefault;
                            if (par is OfflineDriveParameterViewModelX80)
                            {
                                if (((OfflineDriveParameterViewModelX80)par).AlwaysCopy)
                                {
                                    cont = true;
                                }
                            }
                            if (!cont)
                            {
                                continue;
                            }
                            editedParmList.Add(par);

                        }
                        // Sorting by Index, ascending, writes the entries into the store sections
                        // in parameter index order.
                        editedParmList.Sort(delegate (ParameterViewModel page1, ParameterViewModel page2) { return page1.Index.CompareTo(page2.Index); });
                        newSection = new UffParameterStoreSection(0, 0);
                        int group256 = 0;
                        foreach (ParameterViewModel par in editedParmList)
                        {
                            // A parameter that is not a DriveParameter, or whose value cannot be
                            // converted, stops this macro and, through hasError, the whole file.
                            DriveParameter parm = par.Parameter as DriveParameter;
                            if (parm == null)
                            {
                                hasError = true;
                                break;
                            }
                            uint? val32;
                            ValueDataType uffValueDatatype;
                            val32 = ConvertToUFF(parm, out uffValueDatatype);
                            if (!val32.HasValue)
                            {
                                hasError = true;
                                break;
                            }
                            try
                            {
                                group = (byte)parm.Group;
                                // The upper part of Index is taken off and only the low byte of
                                // the rest is written; e.g. Index 0x10005 gives group256 1 and
                                // index 5, and Index 0x0203 gives index 0x03.
                                group256 = parm.Index >> 16;
                                if (group256 > 0)
                                {
                                    index = (byte)(parm.Index - (group256 << 16));
                                }
                                else
                                {
                                    index = (byte)parm.Index;
                                }
                                // UnitId goes into the size byte, with only its low byte kept;
                                // e.g. 0x1A3 becomes 0xA3.
                                if (parm.UnitId > 255)
                                {
                                    size = (byte)(parm.UnitId & 0xFF);
                                }
                                else
                                {
                                    size = (byte)parm.UnitId;
                                }
                                // The display format is cast to byte here, and again when it is
                                // passed to AddData.
                                value = (byte)ACSX80DisplayFormat.GetACSX80DisplayFormat(parm); //Might even be able to ignore this...

                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error(UiT4jqutQ7c1Incx00.VUO6KNutQ7cd8UH4sgT("\a}qs.MPw\x0F$j\x1D'nW\u0007rTu)r\x1D#}-\u0018 <\x13,lY") + e.Message);
                                hasError = true;
                                break;
                            }
                            //Now add the parameter:

                            var retEnum = newSection.AddData(index, group, uffValueDatatype, 0, val32.Value, size, (byte)value);
                            // When the section is full, it is attached to the nested if-section
                            // and the parameter that did not fit becomes the first entry of a
                            // fresh section, so one macro can span several store sections.
                            if (retEnum == eUffSecRetVal.SectionFull)
                            {
                                //add current data and create a new uff-section:
                                MacroCheckIf.AddSubSection(newSection);
                                newSection = new UffParameterStoreSection(0, 0);
                                newSection.AddData(index, group, uffValueDatatype, 0, val32.Value, size, (byte)value);
                            }
                        }
                        // Leaves the macro loop; the open section of a failed macro is never
                        // attached.
                        if (hasError)
                        {
                            break;
                        }
                        // Attached even when no parameter was edited, so each completed macro's
                        // nested if-section holds at least one store section.
                        MacroCheckIf.AddSubSection(newSection);
                    }
                    // On an error the stream is closed and null is returned in place of a partial
                    // file.
                    if (hasError)
                    {
                        Logger.Instance.Error(UiT4jqutQ7c1Incx00.VUO6KNutQ7cd8UH4sgT("\x12*mY[cio.=h\r&!k>("));
                        if (retval != null)
                        {
                            retval.Close();
                        }
                        return null;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the source, the section classes or the sort end here, with the
                // same result: the stream is closed and null is returned.
                Logger.Instance.Error(UiT4jqutQ7c1Incx00.VUO6KNutQ7cd8UH4sgT("e)\u00010|\u000e\x05-$l\u0002\a4'l4[>#\bI)r0\x00 #") + e.Message);
                if (retval != null)
                {
                    retval.Close();
                }
                retval = null;
                return null;
            }

            // The outer catch returns null, so Serialize only receives an open stream here.
            container.Serialize(retval);
            return retval;
        }

        /// <summary>
        /// Converts an User Parameter to an UInt32 (UFF) value
        /// </summary>
        /// <param name="parameter">The parameter to convert</param>
        /// <param name="uffValueDatatype">The UFF datatype</param>
        protected static uint? ConvertToUFF(Core.Lib.Interface.IDriveParameter parameter, out ValueDataType uffValueDatatype)
        {
            // Returns null with type Undefined for an unhandled data type, or when an unsigned
            // value without decimals fails to convert; each handled code otherwise yields
            // E_EXT_I32 or E_EXT_U32.
            uint? value = null;
            uffValueDatatype = ValueDataType.Undefined;
            byte[] uints;

            int edsDataType = 0;
            // A positive EDSDataType takes precedence; otherwise the native type's numeric value
            // is used, and with neither, code 0 falls to the default case.
            if (parameter.EDSDataType > 0)
            {
                edsDataType = parameter.EDSDataType;
            }
            else if (parameter.NativeDataType != Core.Lib.Interface.ParameterNativeDataType.None)
            {
                edsDataType = (int)parameter.NativeDataType;
            }

            switch (edsDataType)
            {
                // INTEGER_8
                // INTEGER_16
                case 1:
                // The signed codes use RawValue; Convert.ToInt64 rounds to the nearest integer and
                // the low four bytes are kept on a little-endian host, so -5 becomes 0xFFFFFFFB.
                case 4:
                    //Use the rawValue (No display decimals)
                    if (parameter.DisplayDecimals > 0)
                    {
                        //Hack, since we might get 10.00 for EMUI_scale:
                        uints = BitConverter.GetBytes( Convert.ToInt64( Convert.ToDouble(parameter.RawValue)));
                        value = BitConverter.ToUInt32(uints, 0);
                    }
                    else
                    {
                        uints = BitConverter.GetBytes(Convert.ToInt64(parameter.RawValue));
                        value = BitConverter.ToUInt32(uints, 0);
                    }
                    uffValueDatatype = ValueDataType.E_EXT_I32;
                    break;
                //UINT_32
                case 16:                    
                    //Offline drive, uses values directly
                    double factor4 = Convert.ToDouble(parameter.Value) * Math.Pow(10, parameter.DisplayDecimals);

                    value = Core.Lib.Utils.DriveUserConverter.ConvertToUInt32(factor4);
                    uffValueDatatype = ValueDataType.E_EXT_I32;
                    break;
                //UNSIGNED_8
                //UNSIGNED_16
                case 2:
                case 8:
                    
                    if (parameter.DisplayDecimals > 0)
                    {
                        // Scaled the same way, e.g. 2.5 with 1 decimal gives 25; Convert.ToUInt32
                        // rounds to the nearest integer, with ties going to even.
                        double factor = Convert.ToDouble(parameter.Value)*Math.Pow(10, parameter.DisplayDecimals);
                        try
                        {
                            //To avoid Convert.ToUint32(System.OverflowException)
                            //e.g. -2...
                            uints = BitConverter.GetBytes(Convert.ToUInt32(factor));
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(UiT4jqutQ7c1Incx00.VUO6KNutQ7cd8UH4sgT("#\xFF*hYI%n:\v.2)n@Y2k\a\n#\x1E\x01aq9\x12% {u@") + e.Message);
                            // A negative or too large factor makes ToUInt32 throw; ToInt64 (negative)
                            // or ToUInt64 is then tried and its low 4 bytes used.
                            uints = factor < 0 ? BitConverter.GetBytes(Convert.ToInt64(factor)) : BitConverter.GetBytes(Convert.ToUInt64(factor));
                        }
                        // Low four bytes of whichever conversion succeeded; -2 through the Int64
                        // fallback gives 0xFFFFFFFE.
                        value = BitConverter.ToUInt32(uints,0);
                    }
                    else
                    {
                        // Without decimals a failed conversion is only logged, and value stays
                        // null, so CreateMacro_Cust treats the parameter as an error.
                        try
                        {
                            uints = BitConverter.GetBytes(Convert.ToUInt32(parameter.Value));
                            value = BitConverter.ToUInt32(uints, 0);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(UiT4jqutQ7c1Incx00.VUO6KNutQ7cd8UH4sgT("#\xFF*hYI%n:\v.2)n@Y2k\a\n#\x1E\x01aq9\x12% {u@") + e.Message);
                        }
                    }
                    uffValueDatatype = ValueDataType.E_EXT_U32;

                    break;
                // Any other data type is logged and returns null, which makes CreateMacro_Cust
                // abandon the whole file.
                default:
                    Logger.Instance.Error(UiT4jqutQ7c1Incx00.VUO6KNutQ7cd8UH4sgT("z<x%`O\x00Ks7=p!a\x00\a1n&"));
                    value = null;
                    uffValueDatatype = ValueDataType.Undefined;
                    break;
            }           
            return value;
        }
    }
}
