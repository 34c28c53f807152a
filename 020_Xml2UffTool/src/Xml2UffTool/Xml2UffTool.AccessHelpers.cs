/*
 * Thin static wrappers that forward to other code. The getters read fields from objects
 * deserialized from XML: versions, modified parameters, protections, variable mappings, events,
 * time levels, fault data items and application info. The Add wrappers pass those values into UFF
 * section builders, which report a status code instead of throwing. Other wrappers reach the tool
 * configuration, the localization provider, the parameter macro generator, two checksum routines,
 * and the framework's file, stream, regex and encoding calls. A section is added to a container,
 * which is then serialized to a stream and flushed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using UffTool;
using Xml2CppConverter;
using DriveTextTool;
using UffTool.UffSections;
using ToolConfig;


namespace Xml2UffTool
{
    public partial class Xml2UffTool
    {
        /// <summary>
        /// Only Message is returned, so inner exceptions and the stack trace are dropped from
        /// whatever the caller reports.
        /// </summary>
        internal static string GetExceptionMessage(Exception exception)
        {
            return exception.Message;
        }

        /// <summary>
        /// Writes to standard output, so the text goes wherever the process output is redirected.
        /// </summary>
        internal static void WriteConsoleLine(string text)
        {
            Console.WriteLine(text);
        }

        internal static DateTime GetVersionModified(SafetyParameterVersion version)
        {
            return version.modified;
        }

        /// <summary>
        /// Changes the passed object in place, so every holder of that version reference sees the
        /// new timestamp.
        /// </summary>
        internal static void SetVersionModified(SafetyParameterVersion version, DateTime value)
        {
            version.modified = value;
        }

        /// <summary>
        /// The four version bytes A to D are read separately, and the caller puts them together in
        /// whatever order it needs.
        /// </summary>
        internal static byte GetVersionA(SafetyParameterVersion version)
        {
            return version.version_a;
        }

        internal static byte GetVersionB(SafetyParameterVersion version)
        {
            return version.version_b;
        }

        internal static byte GetVersionC(SafetyParameterVersion version)
        {
            return version.version_c;
        }

        internal static byte GetVersionD(SafetyParameterVersion version)
        {
            return version.version_d;
        }

        internal static int GetTemplateVersion(SafetyParameterVersion version)
        {
            return version.template_version;
        }

        /// <summary>
        /// The field is exposed as object, so callers must cast it to the type the XML schema gives
        /// it.
        /// </summary>
        internal static object GetVersionUser(SafetyParameterVersion version)
        {
            return version.user;
        }

        /// <summary>
        /// Reads from the reader's current position to the end and returns an empty string when
        /// nothing is left.
        /// </summary>
        internal static string ReadAllText(TextReader reader)
        {
            return reader.ReadToEnd();
        }

        /// <summary>
        /// The pattern is a .NET regular expression and every match is replaced; an invalid pattern
        /// throws ArgumentException.
        /// </summary>
        internal static string RegexReplace(string input, string pattern, string replacement)
        {
            return Regex.Replace(input, pattern, replacement);
        }

        /// <summary>
        /// Returns object, so the caller must cast to the expected root type; malformed XML raises
        /// InvalidOperationException from the serializer.
        /// </summary>
        internal static object DeserializeXml(XmlSerializer serializer, TextReader reader)
        {
            return serializer.Deserialize(reader);
        }

        /// <summary>
        /// Like the other object-typed getters here, the caller has to cast the result to the
        /// collection type the generated class declares.
        /// </summary>
        internal static object GetParamValues(modified_params modifiedParams)
        {
            return modifiedParams.param_value;
        }

        internal static modified_paramsParam_valueType GetParamValueType(modified_paramsParam_value paramValue)
        {
            return paramValue.type;
        }

        /// <summary>
        /// Item is typed as object, so callers test it against the pointer types read by the
        /// getters below before using group, index or bit.
        /// </summary>
        internal static object GetParamValueItem(modified_paramsParam_value paramValue)
        {
            return paramValue.Item;
        }

        internal static byte GetValuePointerGroup(modified_paramsParam_valueValue_pointer pointer)
        {
            return pointer.group;
        }

        internal static byte GetValuePointerIndex(modified_paramsParam_valueValue_pointer pointer)
        {
            return pointer.index;
        }

        internal static byte GetBitPointerBit(modified_paramsParam_valueBit_pointer pointer)
        {
            return pointer.bit;
        }

        internal static byte GetBitPointerGroup(modified_paramsParam_valueBit_pointer pointer)
        {
            return pointer.group;
        }

        internal static byte GetBitPointerIndex(modified_paramsParam_valueBit_pointer pointer)
        {
            return pointer.index;
        }

        internal static byte GetParamValueGroup(modified_paramsParam_value paramValue)
        {
            return paramValue.group;
        }

        internal static byte GetParamValueParameter(modified_paramsParam_value paramValue)
        {
            return paramValue.parameter;
        }

        internal static byte GetParamValueUnit(modified_paramsParam_value paramValue)
        {
            return paramValue.unit;
        }

        internal static modified_paramsParam_valueDisplay_format GetParamValueDisplayFormat(modified_paramsParam_value paramValue)
        {
            return paramValue.display_format;
        }

        internal static object GetProtections(modified_params modifiedParams)
        {
            return modifiedParams.protections;
        }

        /// <summary>
        /// ToArray copies the whole buffer whatever the current Position is, so the caller need not
        /// rewind first.
        /// </summary>
        internal static byte[] GetStreamBytes(MemoryStream stream)
        {
            return stream.ToArray();
        }

        /// <summary>
        /// Forwards an index to the visibility set's first index collection; any checks happen
        /// inside UffParVisibilitySet.
        /// </summary>
        internal static void AddSet1Index(UffParVisibilitySet visibilitySet, ushort index)
        {
            visibilitySet.AddSet1Index(index);
        }

        /// <summary>
        /// The definition word, level and index are passed through unchanged; their meaning and
        /// ranges are set by UffParVisibilitySet.
        /// </summary>
        internal static void AddVisibilitySetDefinition(UffParVisibilitySet visibilitySet, uint definition, byte level, ushort index)
        {
            visibilitySet.AddVisibilitySetDefinition(definition, level, index);
        }

        /// <summary>
        /// The section is handed to the container, whose Serialize call later writes every section
        /// it holds.
        /// </summary>
        internal static void AddUffSection(UffContainer container, UFFBase section)
        {
            container.AddUffSection(section);
        }

        internal static object GetProtectedParameters(modified_paramsProtections protections)
        {
            return protections.parameter;
        }

        /// <summary>
        /// Reads the global configuration object on each call, so a change to the configuration is
        /// seen at once.
        /// </summary>
        internal static bool IsConvertForFso()
        {
            return ToolConfiguration.Config.ConvertForFSO;
        }

        /// <summary>
        /// Also read from the global configuration each time; the byte is passed through without
        /// any range check here.
        /// </summary>
        internal static byte GetGroupIdForNonFsoItems()
        {
            return ToolConfiguration.Config.GroupIdForNonFsoItems;
        }

        internal static byte GetProtectedParameterNumber(modified_paramsProtectionsParameter parameter)
        {
            return parameter.parameter;
        }

        /// <summary>
        /// Failure comes back as an eUffSecRetVal value rather than an exception, so the caller
        /// must check the result.
        /// </summary>
        internal static eUffSecRetVal AddFlagParam(UffParFlag flagSection, byte parameter)
        {
            return flagSection.AddParam(parameter);
        }

        internal static object GetProtectedGroups(modified_paramsProtections protections)
        {
            return protections.group;
        }

        internal static byte GetProtectedGroupIndex(modified_paramsProtectionsGroup group)
        {
            return group.index;
        }

        /// <summary>
        /// Like AddFlagParam, this returns a status the caller must inspect; a rejected group does
        /// not throw.
        /// </summary>
        internal static eUffSecRetVal AddFlagGroup(UffParFlag flagSection, byte group)
        {
            return flagSection.AddGroup(group);
        }

        /// <summary>
        /// Writes the container to the given stream; FlushStream is called afterwards so buffered
        /// bytes reach the underlying file or memory.
        /// </summary>
        internal static void SerializeContainer(UffContainer container, Stream stream)
        {
            container.Serialize(stream);
        }

        /// <summary>
        /// Without this flush, data buffered by a FileStream may not be on disk when the file is
        /// copied or read back.
        /// </summary>
        internal static void FlushStream(Stream stream)
        {
            stream.Flush();
        }

        /// <summary>
        /// Items is returned untyped; callers cast it and read each element with the mapping
        /// getters below.
        /// </summary>
        internal static object GetMappingItems(ParameterToVariableMapping mapping)
        {
            return mapping.Items;
        }

        internal static byte GetMappingGroup(ParameterToVariableMappingItem item)
        {
            return item.group;
        }

        internal static byte GetMappingParameter(ParameterToVariableMappingItem item)
        {
            return item.parameter;
        }

        internal static byte GetMappingVariableSize(ParameterToVariableMappingItem item)
        {
            return item.variable_size;
        }

        internal static byte GetMappingAreaIndex(ParameterToVariableMappingItem item)
        {
            return item.area_index;
        }

        internal static int GetMappingVariableOffset(ParameterToVariableMappingItem item)
        {
            return item.variable_offset;
        }

        internal static ushort GetMappingTaskId(ParameterToVariableMappingItem item)
        {
            return item.task_id;
        }

        /// <summary>
        /// Returns the XML enum type, not the MapDirection that AddParToVarMapping takes, so
        /// callers translate between the two.
        /// </summary>
        internal static ParameterToVariableMappingMappingItemMapping_direction GetMappingDirection(ParameterToVariableMappingItem item)
        {
            return item.mapping_direction;
        }

        /// <summary>
        /// As with direction, the XML mapping type has to be turned into MapType before it is
        /// passed to AddParToVarMapping.
        /// </summary>
        internal static ParameterToVariableMappingMappingItemMapping_type GetMappingType(ParameterToVariableMappingItem item)
        {
            return item.mapping_type;
        }

        internal static byte GetMappingBitNumber(ParameterToVariableMappingItem item)
        {
            return item.bit_number;
        }

        /// <summary>
        /// The mapping getters return bytes that widen to these ushort and int parameters without
        /// loss; for example, group 7 from the XML arrives as ushort 7. The status result must be
        /// checked.
        /// </summary>
        internal static eUffSecRetVal AddParToVarMapping(UffParToApplVarMapping mappingSection, ushort group, ushort parameter, ushort variableSize, ushort areaIndex, int variableOffset, ushort taskId, MapDirection direction, MapType mapType, int bitNumber)
        {
            return mappingSection.AddMapping(group, parameter, variableSize, areaIndex, variableOffset, taskId, direction, mapType, bitNumber);
        }

        /// <summary>
        /// The 16-bit variant works on an array of 32-bit words, while ComputeLansara32Checksum at
        /// the end works on raw bytes.
        /// </summary>
        internal static uint ComputeLansara16Checksum(Lansara16 lansara, uint[] data)
        {
            return lansara.ComputeUInt32Checksum(data);
        }

        internal static application_infoApp_type GetAppType(application_info info)
        {
            return info.app_type;
        }

        internal static uint GetDeviceId(application_info info)
        {
            return info.device_id;
        }

        internal static uint GetDeviceVersion(application_info info)
        {
            return info.device_version;
        }

        internal static object GetLibraries(application_lib_version libVersion)
        {
            return libVersion.libraries;
        }

        /// <summary>
        /// The library name string is passed unchanged, and any rejection comes back as a status
        /// value.
        /// </summary>
        internal static eUffSecRetVal AddLib(UffApplLibData libSection, string library)
        {
            return libSection.AddLib(library);
        }

        /// <summary>
        /// Only the number of sections in the list is returned; the list is not changed.
        /// </summary>
        internal static int GetSectionCount(List<UFFBase> sections)
        {
            return sections.Count;
        }

        /// <summary>
        /// Exposes the class's static DefaultPath value to callers that use these wrappers.
        /// </summary>
        internal static string GetDefaultPath()
        {
            return DefaultPath;
        }

        /// <summary>
        /// Sets the file name that the generator uses when it writes protection data later.
        /// </summary>
        internal static void SetProtectionsUffFileName(ParameterMacroGenerator.ParameterMacroGenerator generator, string fileName)
        {
            generator.ProtectionsUffFileName = fileName;
        }

        internal static byte GetConditionIndex(ParCreateCondition condition)
        {
            return condition.Index;
        }

        internal static byte GetConditionGroup(ParCreateCondition condition)
        {
            return condition.Group;
        }

        internal static CompFunc GetConditionComparisonFunction(ParCreateCondition condition)
        {
            return condition.ComparisonFunction;
        }

        internal static uint GetConditionCompareValue(ParCreateCondition condition)
        {
            return condition.CompareValue;
        }

        /// <summary>
        /// The level argument chooses which visibility file level the generator writes to the
        /// stream.
        /// </summary>
        internal static void WriteParamProtectionsFileContent(ParameterMacroGenerator.ParameterMacroGenerator generator, Stream stream, UffParVisibilitySet.FileLevel level)
        {
            generator.WriteParamProtectionsFileContent(stream, level);
        }

        /// <summary>
        /// With overwrite false, File.Copy throws IOException when the destination already exists.
        /// </summary>
        internal static void CopyFile(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        /// <summary>
        /// File.OpenWrite creates a missing file but does not truncate an existing one: writing 10
        /// bytes over a 50-byte file leaves its last 40 bytes in place.
        /// </summary>
        internal static FileStream OpenFileForWrite(string path)
        {
            return File.OpenWrite(path);
        }

        /// <summary>
        /// This is a stored field from the XML, not a count of the event list, so the two can
        /// differ.
        /// </summary>
        internal static ushort GetTotalEventCount(AppEvents.events events)
        {
            return events.totalEventCount;
        }

        internal static object GetEvents(AppEvents.events events)
        {
            // The @ prefix is needed because event is a C# keyword; the list comes back as object
            // for the caller to cast.
            return events.@event;
        }

        internal static AppEvents.eventsEventEvent_type GetEventType(AppEvents.eventsEvent appEvent)
        {
            return appEvent.event_type;
        }

        internal static ushort GetEventBasicCode(AppEvents.eventsEvent appEvent)
        {
            return appEvent.basic_code;
        }

        internal static object GetEventName(AppEvents.eventsEvent appEvent)
        {
            return appEvent.event_name;
        }

        /// <summary>
        /// Text for the given basic code is registered with the provider, and
        /// WriteLocalizationToFile later writes everything collected.
        /// </summary>
        internal static void LocalizeEventText(ParameterMacroGenerator.LocalizationProvider provider, ushort code, text_type[] texts)
        {
            provider.LocalizeEventText(code, texts);
        }

        internal static object GetEventHelpTexts(AppEvents.eventsEvent appEvent)
        {
            return appEvent.help_texts;
        }

        internal static void LocalizeEventHelpText(ParameterMacroGenerator.LocalizationProvider provider, ushort code, text_type[] texts)
        {
            provider.LocalizeEventHelpText(code, texts);
        }

        /// <summary>
        /// Fault, warning and help texts go through separate provider methods, so each kind of text
        /// is kept in its own category.
        /// </summary>
        internal static void LocalizeFaultText(ParameterMacroGenerator.LocalizationProvider provider, ushort code, text_type[] texts)
        {
            provider.LocalizeFaultText(code, texts);
        }

        internal static void LocalizeFaultHelpText(ParameterMacroGenerator.LocalizationProvider provider, ushort code, text_type[] texts)
        {
            provider.LocalizeFaultHelpText(code, texts);
        }

        internal static void LocalizeWarningText(ParameterMacroGenerator.LocalizationProvider provider, ushort code, text_type[] texts)
        {
            provider.LocalizeWarningText(code, texts);
        }

        internal static void LocalizeWarningHelpText(ParameterMacroGenerator.LocalizationProvider provider, ushort code, text_type[] texts)
        {
            provider.LocalizeWarningHelpText(code, texts);
        }

        internal static bool IsEventPermanent(AppEvents.eventsEvent appEvent)
        {
            return appEvent.permanent;
        }

        internal static ushort GetEventFieldbusCode(AppEvents.eventsEvent appEvent)
        {
            return appEvent.fieldbus_code;
        }

        /// <summary>
        /// The status return has to be checked, because a rejected event does not raise an
        /// exception.
        /// </summary>
        internal static eUffSecRetVal AddEvent(UffApplEvntCreate eventSection, EventType eventType, bool permanent, ushort basicCode, ushort fieldbusCode)
        {
            return eventSection.AddEvent(eventType, permanent, basicCode, fieldbusCode);
        }

        /// <summary>
        /// FA and application time levels are separate generated types with the same fields, which
        /// is why each has its own set of getters.
        /// </summary>
        internal static object GetFaFunctionSets(FATimeLevels.FATimelevels timeLevels)
        {
            return timeLevels.function_set;
        }

        internal static uint GetFaFunctionSetId(FATimeLevels.FATimelevelsFunction_set functionSet)
        {
            return functionSet.id;
        }

        internal static uint GetFaFunctionSetInterval(FATimeLevels.FATimelevelsFunction_set functionSet)
        {
            return functionSet.interval;
        }

        internal static uint GetFaFunctionSetOpeningId(FATimeLevels.FATimelevelsFunction_set functionSet)
        {
            return functionSet.opening_id;
        }

        /// <summary>
        /// The id, interval and opening id are added in that argument order; the section returns a
        /// status instead of throwing.
        /// </summary>
        internal static eUffSecRetVal AddFaTimeLevel(UffFATimeLevels timeLevelSection, uint id, uint interval, uint openingId)
        {
            return timeLevelSection.Add(id, interval, openingId);
        }

        internal static object GetAppFunctionSets(AppTimeLevels.AppTimelevels timeLevels)
        {
            return timeLevels.function_set;
        }

        internal static uint GetAppFunctionSetId(AppTimeLevels.AppTimelevelsFunction_set functionSet)
        {
            return functionSet.id;
        }

        internal static uint GetAppFunctionSetInterval(AppTimeLevels.AppTimelevelsFunction_set functionSet)
        {
            return functionSet.interval;
        }

        internal static uint GetAppFunctionSetOpeningId(AppTimeLevels.AppTimelevelsFunction_set functionSet)
        {
            return functionSet.opening_id;
        }

        internal static object GetFaultDataItems(FaultDataItems faultDataItems)
        {
            return faultDataItems.item;
        }

        internal static ushort GetFaultDataItemId(FaultDataItemsItem item)
        {
            return item.id;
        }

        internal static ushort GetFaultDataItemGroup(FaultDataItemsItem item)
        {
            return item.group;
        }

        internal static ushort GetFaultDataItemParameter(FaultDataItemsItem item)
        {
            return item.parameter;
        }

        internal static bool IsLogDisplayInfoAlways(FaultDataItemsItem item)
        {
            return item.logDisplayInfoAlways;
        }

        /// <summary>
        /// Group and parameter are ushort here, unlike the byte values used in the mapping and
        /// parameter sections.
        /// </summary>
        internal static eUffSecRetVal AddFaultDataItem(UffFDataItems dataItemSection, ushort id, ushort group, ushort parameter, bool logDisplayInfoAlways)
        {
            return dataItemSection.Add(id, group, parameter, logDisplayInfoAlways);
        }

        /// <summary>
        /// Path.GetDirectoryName returns null for a root path such as a bare drive, so callers
        /// should check before using the result.
        /// </summary>
        internal static string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Directory.Exists never throws: it returns false for invalid paths or when access is
        /// denied, as well as when the folder is missing.
        /// </summary>
        internal static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Creates any missing parent folders too, and does nothing when the folder already exists.
        /// </summary>
        internal static DirectoryInfo CreateDirectory(string path)
        {
            return Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Creates the file or replaces its whole content, unlike OpenFileForWrite, which leaves
        /// the existing length in place.
        /// </summary>
        internal static void WriteAllBytes(string path, byte[] bytes)
        {
            File.WriteAllBytes(path, bytes);
        }

        internal static FileStream OpenFile(string path, FileMode mode, FileAccess access)
        {
            return File.Open(path, mode, access);
        }

        /// <summary>
        /// Opens a source XML file for reading; null when the file or its folder is missing.
        /// </summary>
        internal static Stream OpenSourceXml(string sourceXmlPath)
        {
            // Only a missing file or folder becomes null; errors such as access denied or a locked
            // file still propagate. A returned stream must be disposed by the caller.
            try
            {
                return File.OpenRead(sourceXmlPath);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Resets the provider using the given path; texts registered before this call are handled
        /// by the provider itself.
        /// </summary>
        internal static void ResetLocalization(ParameterMacroGenerator.LocalizationProvider provider, string path)
        {
            provider.Reset(path);
        }

        internal static object GetVersionData(UffVersionInterfaceData versionSection)
        {
            return versionSection.VersionData;
        }

        /// <summary>
        /// Sets the status for the second version data entry of the section.
        /// </summary>
        internal static void SetVerData2Status(UffVersionInterfaceData versionSection, eVersionDataStatus status)
        {
            versionSection.VerData2Status = status;
        }

        /// <summary>
        /// Forwards to GetVersionDataSectionForAppl and passes the Lansara value and version id
        /// through unchanged.
        /// </summary>
        internal static object GetVersionDataSection(uint applVersion, string name, uint lansaraValue, eVersionId verId)
        {
            return GetVersionDataSectionForAppl(applVersion, name, lansaraValue, verId);
        }

        /// <summary>
        /// TrimEnd removes every trailing character found in the set, in any order: "ab  \0"
        /// trimmed with space and '\0' becomes "ab".
        /// </summary>
        internal static string TrimEndChars(string text, char[] trimChars)
        {
            return text.TrimEnd(trimChars);
        }

        /// <summary>
        /// Writes all texts the provider has collected since it was last reset to the given folder
        /// and file name.
        /// </summary>
        internal static void WriteLocalizationToFile(ParameterMacroGenerator.LocalizationProvider provider, string path, string fileName)
        {
            provider.WriteToFile(path, fileName);
        }

        internal static Encoding GetUnicodeEncoding()
        {
            // Encoding.Unicode is UTF-16 little-endian, and GetBytes adds no byte order mark.
            return Encoding.Unicode;
        }

        internal static byte[] GetEncodedBytes(Encoding encoding, string text)
        {
            // With UTF-16, "AB" encodes to 4 bytes: 41 00 42 00.
            return encoding.GetBytes(text);
        }

        internal static uint ComputeLansara32Checksum(Lansara32 lansara, byte[] data)
        {
            // The 32-bit checksum works on a byte array, for example the UTF-16 bytes from
            // GetEncodedBytes.
            return lansara.ComputeChecksum(data);
        }
    }
}
