/*
 * Turns the collected default, minimum and maximum parameter values into UFF parameter sections
 * and appends them to TSVb8d1KK4. SortParameters can first emit one store, min or max section for
 * each attribute and value pair held in three dictionaries. For each inverter type in N6wb9xbw2u,
 * it then appends a conditional block and fills it with attribute, remove-selection and value
 * instructions. Inside these blocks, a value is added only when the matching dictionary does not
 * already hold it, so the dictionaries' contents at call time decide each block's contents.
 * AddInstructionToParameter does the typed registration through GetValueDataType, and AddSections
 * appends prebuilt sections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UffTool.UffSections;
using DriveTextTool;
using ToolConf;
using ToolLib;

namespace Xml2UffTool
{
    public partial class Xml2UffTool
    {
        /// <summary>
        /// Appends every parameter section to TSVb8d1KK4. The global store, min and max sections
        /// come first, only when OptimizationEnabled is set. The per-inverter-type blocks follow,
        /// only when N6wb9xbw2u is not null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SortParameters()
        {
            // These locals are reused across all loops, but each iteration assigns a new instance
            // before adding it, so no section object is added twice.
            UffParameterStoreSection uffParameterStoreSection;
            UffParameterMinSection uffParameterMinSection;
            UffParameterMaxSection uffParameterMaxSection;

            // With OptimizationEnabled false, no global sections are emitted, yet the dictionaries
            // are still consulted by the per-type duplicate checks below.
            if (OptimizationEnabled)
            {
                LogMsg("Finalising Parameter blocks....", LogLevel.Info);

                LogMsg("DefaultAttributeValues.Count = " + DefaultAttributeValues.Count, LogLevel.Info);
                LogMsg("MinAttributeValues.Count = " + MinAttributeValues.Count, LogLevel.Info);
                LogMsg("MaxAttributeValues.Count = " + MaxAttributeValues.Count, LogLevel.Info);

                // generate the final uff code
                foreach (AttributeHandle defAttr in DefaultAttributeValues.Keys)
                {
                    // One section is produced per distinct value under an attribute; for example,
                    // two values stored for group 3, index 7 yield two store sections for that
                    // same parameter.
                    foreach (ValueHandle defVal in DefaultAttributeValues[defAttr].Keys)
                    {
                        // GroupCard comes first and Index second, both cast to uint; in an
                        // unchecked context a negative int would wrap to a large unsigned number.
                        uffParameterStoreSection = new UffParameterStoreSection((uint)defAttr.GroupCard, (uint)defAttr.Index, 0, 0);

                        // The message prints Index before GroupCard, the reverse of the
                        // constructor's argument order.
                        LogMsg("Added Par Store to header block for Group " + defAttr.Index + ":" + defAttr.GroupCard, LogLevel.Verbose);
                        LogMsg("Parameter is " + defVal.Vt + ":" + defVal.MappedValue, LogLevel.Verbose);

                        // The value is registered before the section is appended, so a string or
                        // unknown value type throws here and the section never reaches TSVb8d1KK4.
                        AddInstructionToParameter(defAttr, defVal, uffParameterStoreSection);
                        TSVb8d1KK4.Add(uffParameterStoreSection);
                    }
                }

                // This mirrors the default pass, so the output order is all store sections, then
                // all min sections, then all max sections, each in the dictionaries' enumeration
                // order.
                foreach (AttributeHandle minAttr in MinAttributeValues.Keys)
                {
                    foreach (ValueHandle minVal in MinAttributeValues[minAttr].Keys)
                    {
                        uffParameterMinSection = new UffParameterMinSection((uint)minAttr.GroupCard, (uint)minAttr.Index, 0, 0);

                        LogMsg("Added Min Par Store to header block for Group " + minAttr.Index + ":" + minAttr.GroupCard, LogLevel.Verbose);
                        LogMsg("Parameter is " + minVal.Vt + ":" + minVal.MappedValue, LogLevel.Verbose);

                        AddInstructionToParameter(minAttr, minVal, uffParameterMinSection);
                        TSVb8d1KK4.Add(uffParameterMinSection);
                    }
                }

                foreach (var maxAttr in MaxAttributeValues.Keys)
                {
                    foreach (var maxVal in MaxAttributeValues[maxAttr].Keys)
                    {
                        uffParameterMaxSection = new UffParameterMaxSection((uint)maxAttr.GroupCard, (uint)maxAttr.Index, 0, 0);

                        LogMsg("Added Max Par Store to header block for Group " + maxAttr.Index + ":" + maxAttr.GroupCard, LogLevel.Verbose);
                        LogMsg("Parameter is " + maxVal.Vt + ":" + maxVal.MappedValue, LogLevel.Verbose);

                        AddInstructionToParameter(maxAttr, maxVal, uffParameterMaxSection);
                        TSVb8d1KK4.Add(uffParameterMaxSection);
                    }
                }
            }

            // The unbraced foreach below is the whole body of this if, so a null N6wb9xbw2u skips
            // every per-inverter-type block.
            if (N6wb9xbw2u != null)
                foreach (var inverterType in N6wb9xbw2u.inverter_type)
                {

                    // The block tests the CAN device value under its mask for equality with the
                    // inverter type's selectmask, which is cast to short for the comparison
                    // argument.
                    UffIfSection parBlock = new UffIfSection(N6wb9xbw2u.candevice.value,
                                                             N6wb9xbw2u.candevice.mask,
                                                             CompFunc.Equal, //Comp function 1 = EQUAL
                                                             (short)inverterType.selectmask);

                    // The block is appended to TSVb8d1KK4 before any instructions are added to it.
                    TSVb8d1KK4.Add(parBlock);

                    UffSetParameterAttribute uffSetParameterAttribute = null;

                    foreach (var inverterTypeGroup in inverterType.inverter_type_group)
                    {
                        uffSetParameterAttribute = null;

                        if (inverterTypeGroup.set_group)
                        {
                            uffSetParameterAttribute = new UffSetParameterAttribute(
                                SetParAttributeType.SetGroup,
                                (int)inverterTypeGroup.id,
                                1
                            );
                            // The group id goes both to the constructor and to AddGroup.
                            uffSetParameterAttribute.AddGroup(inverterTypeGroup.id);
                        }

                        // uffSetParameterAttribute is reset for each group, so only a group with
                        // set_group adds a SetGroup attribute here. Without set_group it stays
                        // null and nothing is added.
                        if (uffSetParameterAttribute != null)
                            parBlock.AddInstruction(uffSetParameterAttribute);

                        // For each parameter, instructions are added in a fixed order:
                        // status-string attribute, name-replacement attribute, remove-selection,
                        // then store, min and max. Each is added only when its condition holds.
                        foreach (var inverterTypeGroupParameter in inverterTypeGroup.inverter_type_group_parameter)
                        {
                            AttributeHandle currentAttr;
                            ValueHandle currentValue;

                            // This reassigns uffSetParameterAttribute; it is reset at the start of
                            // the next group, so it is not re-added there.
                            if (inverterTypeGroupParameter.status_string)
                            {
                                uffSetParameterAttribute = new UffSetParameterAttribute(
                                    SetParAttributeType.SetStatusString,
                                    (int)inverterTypeGroup.id,
                                    1
                                );
                                // Unlike the SetGroup attribute, which names a group, this one
                                // names a single parameter by its index.
                                uffSetParameterAttribute.AddParameter(inverterTypeGroupParameter.index);
                                parBlock.AddInstruction(uffSetParameterAttribute);
                            }

                            // Reassigning here has the same effect as above: the name-replacement
                            // attribute is not carried into a later group.
                            if (inverterTypeGroupParameter.name_replacement_table)
                            {
                                uffSetParameterAttribute = new UffSetParameterAttribute(
                                    SetParAttributeType.SetStatusNameReplacement,
                                    (int)inverterTypeGroup.id,
                                    1
                                );
                                uffSetParameterAttribute.AddParameter(inverterTypeGroupParameter.index);
                                parBlock.AddInstruction(uffSetParameterAttribute);
                            }

                            // A null or empty remove_sel adds nothing. Note that this constructor
                            // takes the parameter index first and the group id second, unlike the
                            // store sections, which take group first.
                            if (inverterTypeGroupParameter.remove_sel != null && inverterTypeGroupParameter.remove_sel.Length > 0)
                            {
                                UffParameterRemoveSel uffParameterRemoveSel = new UffParameterRemoveSel((uint)inverterTypeGroupParameter.index, (uint)inverterTypeGroup.id);
                                parBlock.AddInstruction(uffParameterRemoveSel);
                            }

                            // The handle is rebuilt from the group id, the parameter index and the
                            // attribute type, so lookups find an entry only through the equality
                            // AttributeHandle and ValueHandle define.
                            currentAttr = new AttributeHandle((int)inverterTypeGroup.id, inverterTypeGroupParameter.index, AttributeType.DefaultValue);
                            currentValue = new ValueHandle(inverterTypeGroupParameter.value.value, inverterTypeGroupParameter.value.vt,
                                                           inverterTypeGroupParameter.value.mapping, inverterTypeGroupParameter.value.mapped_vt);

                            // The || short-circuits, so the inner lookup runs only when the
                            // attribute key exists. For example, if the dictionary holds value 5
                            // for this attribute, a parameter value of 5 is skipped, while a value
                            // of 6 adds a store section to this block.
                            if (!DefaultAttributeValues.ContainsKey(currentAttr) || !DefaultAttributeValues[currentAttr].ContainsKey(currentValue))
                            {
                                // The two-argument constructor leaves out group and index, which
                                // reach the section through RegisterValue in
                                // AddInstructionToParameter.
                                uffParameterStoreSection = new UffParameterStoreSection(0, 0);

                                AddInstructionToParameter(currentAttr, currentValue, uffParameterStoreSection);
                                parBlock.AddInstruction(uffParameterStoreSection);
                            }

                            // value, min and max are all dereferenced without null checks, so each
                            // parameter entry needs all three present.
                            currentAttr = new AttributeHandle((int)inverterTypeGroup.id, inverterTypeGroupParameter.index, AttributeType.MinValue);
                            currentValue = new ValueHandle(inverterTypeGroupParameter.min.value, inverterTypeGroupParameter.min.vt,
                                                           inverterTypeGroupParameter.min.mapping, inverterTypeGroupParameter.min.mapped_vt);

                            if (!MinAttributeValues.ContainsKey(currentAttr) || !MinAttributeValues[currentAttr].ContainsKey(currentValue))
                            {
                                uffParameterMinSection = new UffParameterMinSection(0, 0);

                                AddInstructionToParameter(currentAttr, currentValue, uffParameterMinSection);
                                parBlock.AddInstruction(uffParameterMinSection);
                            }

                            currentAttr = new AttributeHandle((int)inverterTypeGroup.id, inverterTypeGroupParameter.index, AttributeType.MaxValue);
                            currentValue = new ValueHandle(inverterTypeGroupParameter.max.value, inverterTypeGroupParameter.max.vt,
                                                           inverterTypeGroupParameter.max.mapping, inverterTypeGroupParameter.max.mapped_vt);

                            // A value already held in MaxAttributeValues is skipped here, exactly
                            // as in the default and min checks above.
                            if (!MaxAttributeValues.ContainsKey(currentAttr) || !MaxAttributeValues[currentAttr].ContainsKey(currentValue))
                            {
                                uffParameterMaxSection = new UffParameterMaxSection(0, 0);

                                AddInstructionToParameter(currentAttr, currentValue, uffParameterMaxSection);
                                parBlock.AddInstruction(uffParameterMaxSection);
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Appends the given sections in list order after whatever is already in TSVb8d1KK4; an
        /// empty list adds nothing, and a null list throws when enumerated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddSections(List<UFFBase> sections)
        {
            foreach (var section in sections)
                TSVb8d1KK4.Add(section);
        }

        /// <summary>
        /// The arguments are typed as object and cast inside, so passing anything other than
        /// AttributeHandle, ValueHandle and a UffParameterSection throws InvalidCastException. The
        /// case chosen by Vt fixes the C# type of the value handed to RegisterValue: int, uint or
        /// float.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AddInstructionToParameter(object par, object val, object section)
        {
            switch (((ValueHandle)val).Vt)
            {
                // Signed and IQ types pass MappedValue as int. For example, ext_int16 is
                // registered with GetValueDataType's ExternalInt32 and an int value.
                case value_type.int32:
                case value_type.int16:
                case value_type.IQ16:
                case value_type.IQ24:
                case value_type.ext_int32:
                case value_type.ext_int16:
                    ((UffParameterSection)section).RegisterValue((uint)((AttributeHandle)par).GroupCard,
                                                                 (uint)((AttributeHandle)par).Index,
                                                                 GetValueDataType(((ValueHandle)val).Vt),
                                                                 0,
                                                                 (int)((ValueHandle)val).MappedValue,
                                                                 0,
                                                                 (UffParameterSection.ExternalDataType)((ValueHandle)val).MappedValueType);
                    break;
                // Unsigned types pass MappedValue as uint, with ExternalUint32 for the ext
                // variants and Int16 or Int32 otherwise.
                case value_type.uint32:
                case value_type.uint16:
                case value_type.ext_uint32:
                case value_type.ext_uint16:
                    ((UffParameterSection)section).RegisterValue((uint)((AttributeHandle)par).GroupCard,
                                                                 (uint)((AttributeHandle)par).Index,
                                                                 GetValueDataType(((ValueHandle)val).Vt),
                                                                 0,
                                                                 (uint)((ValueHandle)val).MappedValue,
                                                                 0,
                                                                 (UffParameterSection.ExternalDataType)((ValueHandle)val).MappedValueType);
                    break;
                // Both real cases pass MappedValue as float, but the data type differs: real32
                // maps to Int32 and ext_real32 to ExternalFloat32.
                case value_type.real32:
                case value_type.ext_real32:
                    // **************** external values default to internal type - this IS a hack **************
                    ((UffParameterSection)section).RegisterValue((uint)((AttributeHandle)par).GroupCard,
                                                                 (uint)((AttributeHandle)par).Index,
                                                                 GetValueDataType(((ValueHandle)val).Vt),
                                                                 0,
                                                                 (float)((ValueHandle)val).MappedValue,
                                                                 0,
                                                                 (UffParameterSection.ExternalDataType)((ValueHandle)val).MappedValueType);
                    break;
                // A string is rejected here with Xml2UffException before GetValueDataType is
                // reached, and any other value falls to the default case.
                case value_type.@string:
                    throw new Xml2UffException("@string is not an allowable Parameter Data Type.");
                default:
                    throw new Xml2UffException("Unknown Parameter Data Type - " + ((ValueHandle)val).Vt);
            }
        }

        #region static utils

        /// <summary>
        /// Maps a value type to its stored data type by width and origin. Internal 16-bit types
        /// give Int16. Internal 32-bit, real32 and IQ types give Int32. External signed types give
        /// ExternalInt32, external unsigned types give ExternalUint32, and ext_real32 gives
        /// ExternalFloat32. For example, ext_uint16 becomes ExternalUint32. Anything else throws
        /// InvalidDataException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ValueDataType GetValueDataType(value_type vt)
        {
            switch (vt)
            {
                case value_type.uint16:
                case value_type.int16:
                    return ValueDataType.Int16;
                case value_type.uint32:
                case value_type.int32:
                case value_type.real32:
                case value_type.IQ16:
                case value_type.IQ24:
                    return ValueDataType.Int32;
                case value_type.ext_int32:
                case value_type.ext_int16:
                    return ValueDataType.ExternalInt32;
                case value_type.ext_uint32:
                case value_type.ext_uint16:
                    return ValueDataType.ExternalUint32;
                case value_type.ext_real32:
                    return ValueDataType.ExternalFloat32;
                default:
                    throw new InvalidDataException("Unknown Parameter Data Type - " + vt);
            }
        }

        /// <summary>
        /// Works on Ratings.value_type rather than value_type and always returns an external data
        /// type. The 16-bit and IQ types are widened to the 32-bit form, so Ratings uint16 gives
        /// ExternalUint32 and IQ24 gives ExternalInt32; unlisted types throw InvalidDataException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ValueDataType GetValueDataTypeAsExternal(Ratings.value_type vt)
        {
            switch (vt)
            {
                case Ratings.value_type.int32:
                case Ratings.value_type.int16:
                case Ratings.value_type.IQ16:
                case Ratings.value_type.IQ24:
                    return ValueDataType.ExternalInt32;
                case Ratings.value_type.uint32:
                case Ratings.value_type.uint16:
                    return ValueDataType.ExternalUint32;
                case Ratings.value_type.real32:
                    return ValueDataType.ExternalFloat32;
                default:
                    throw new InvalidDataException("Unknown Parameter Data Type - " + vt);
            }
        }


        #endregion
    }
}
