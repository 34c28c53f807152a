/*
 * Reads an X80 drive's offline container, a zip archive, and applies what it holds to this drive
 * object. ReadContainerDescriptors parses TOC.xml and FixedMacros.xml from the archive named by
 * _driveOfflineData.FileRef. It fills UserMacroLimit, FixedMacroIndexes, the language-file list
 * _indexedGroups and the parameter index sets. ReadParameterTable follows the TOC's
 * parameter-table link to deserialize the parameter table of a given archive. UpdateLanguageTexts
 * uses the GarrotroWrapper to write translated names, descriptions, value names and bit names into
 * the dynamic parameters of _parameterGroups. GetConditionalParameters reads current parameter
 * values as unsigned condition values.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OfflineModules.OfflineDriveContainer;
using Core.Modules.OfflineModules.ParVeldadexXMLclasses;
using Core.Modules.OfflineModules.Common;
using Ionic.Zip;
using GarrotroCommWrapper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public partial class OfflineDriveX80 : IOpcDrive, IBaseDrive, IRadiusAuthenticatedDrive, IAuthenticatedDrive
    {
        /// <summary>
        /// collect conditional parameters with their current values for the given group indexes
        /// </summary>
        private List<GarrotroCommWrapper.ConditionalParameter> GetConditionalParameters(List<GrpIndex> indexes, IUserParameterSet parameterSet = null)
        {
            // Entries follow the order of indexes. A group or parameter that cannot be found is
            // skipped without notice, so the output can be shorter than the input.
            List<GarrotroCommWrapper.ConditionalParameter> output = new List<GarrotroCommWrapper.ConditionalParameter>();
            uint g = 0;
            IDriveParameterGroup selGroup = null;
            foreach (var par in indexes)
            {
                // A supplied user parameter set takes priority. Without one, the groups come from
                // the drive's own offline parameter source.
                if (parameterSet != null)
                {
                    // UserParameterSet group
                    selGroup = parameterSet.GetAllGroups().FirstOrDefault(ipgItem => ipgItem.Index == par.Group);
                }
                else
                {
                    // Offline drive parameter set
                    selGroup = driveParameterSource.GroupList.FirstOrDefault(grp => grp.Index == par.Group);
                }

                if (selGroup != null)
                {
                    ParameterViewModel pv = selGroup.ParameterList.FirstOrDefault(x => x.Index == par.Index);
                    if (pv != null)
                    {
                        // Whatever type the value has, it is converted to a uint, because each
                        // ConditionalParameter carries its value in that form.
                        g = Core.Lib.Utils.DriveUserConverter.ConvertToUInt32(pv.ValueAsObject);
                        output.Add(new GarrotroCommWrapper.ConditionalParameter(par.Group, par.Index, g));
                    }
                }
            }
            return output;
        }
        /// <summary>
        /// update local drive values from language files parsing result
        /// </summary>
        private bool UpdateLanguageTexts()
        {
            bool result;
            // This list is edited in place by the loop below and then handed to the language
            // parser. That way, values changed by group instances affect which language texts are
            // chosen.
            List<GarrotroCommWrapper.ConditionalParameter> langGrp = LoadQuickPasswordList();
            long b = DateTime.Now.Ticks;
            // The tick count makes the extraction folder name different on each call. The trailing
            // backslash lets SetFilesToLocalXML append file names to it directly.
            string a = string.Concat("x80_", b);
            string text = string.Concat(OfflineModulesPaths.ExtractLocation, "\\", a, "\\");
            GarrotroWrapper garrotroWrapper = new GarrotroWrapper();
            List<string> paths = new List<string>();
            List<string> paths_out;
            // This call sits outside the try block, so any exception it throws reaches the caller
            // instead of producing a false result. paths_out is the list of files that the
            // language parser reads.
            SetFilesToLocalXML(ref garrotroWrapper, text, paths, out paths_out);
            try
            {
                uint num = 0u;
                uint num2 = 0u;
                // Only hardware option signal indexes whose group matches the current parameter
                // group lead to any language work.
                foreach (OfflineDriveParameterGroupViewModelX80 groupEntry in this._parameterGroups)
                {
                    foreach (DynamicSourceParameter parameterRef in this._hwOptionsX80SignalIndexes)
                    {
                        if (parameterRef.Address.Group == groupEntry.Group)
                        {
                            // For the condition entry at the same group and index, the value
                            // becomes the group's UniqueInstance when one is set. Otherwise the
                            // value read earlier is kept.
                            foreach (GarrotroCommWrapper.ConditionalParameter current in langGrp)
                            {
                                if (current.Group == parameterRef.Address.Group)
                                {
                                    if (current.Index == parameterRef.Address.Index)
                                    {
                                        if (groupEntry.UniqueInstance.HasValue)
                                        {
                                            current.Value = Convert.ToUInt32(groupEntry.UniqueInstance);
                                        }
                                    }
                                }
                            }
                            // The returned handle identifies the parsed language data for the
                            // translate calls below. The same handle is released by
                            // CloseLanguageFiles once this group's parameters are done.
                            int num3 = garrotroWrapper.ReadAndParseOfflineLanguageFiles(paths_out, langGrp);
                            foreach (OfflineDriveParameterViewModelX80 current2 in groupEntry.DynamicParameters)
                            {
                                num = Convert.ToUInt32(current2.Group);
                                num2 = Convert.ToUInt32(current2.Index);
                                // A name is looked up by the parameter's group and index. A
                                // description is looked up by its separate DescriptionId.
                                current2.Parameter.Name = garrotroWrapper.LanguageTranslate(num3, num, num2);
                                current2.DescriptionToolTip = garrotroWrapper.ParameterDescription(num3, Convert.ToUInt32(current2.DescriptionId));
                                if (current2.Parameter.ValueNames != null)
                                {
                                    foreach (ValueListItem current3 in current2.Parameter.ValueNames)
                                    {
                                        current3.Name = garrotroWrapper.ListValueTranslate(num3, num, num2, Convert.ToInt32(current3.Value));
                                    }
                                    // Value-list entries that got no translation are removed, so
                                    // only translated choices remain. For example, values 0, 1 and
                                    // 2 with no text for 2 leave two entries.
                                    current2.Parameter.ValueNames.RemoveAll((ValueListItem item) => item.Name == string.Empty);
                                }
                                else if (current2.Parameter.BitNames != null && current2.Parameter.BitNames.Count > 0)
                                {
                                    string text2 = string.Empty;
                                    List<string> list = new List<string>();
                                    // There are always 32 slots, one for each bit. An untranslated
                                    // bit gets an empty placeholder, so a name's position still
                                    // equals its bit number. BitNames is rebuilt only when
                                    // ValueNames is null and BitNames already has entries.
                                    for (int i = 0; i < 32; i++)
                                    {
                                        text2 = garrotroWrapper.BitListTranslate(num3, num, num2, Convert.ToUInt32(i));
                                        if (!string.IsNullOrEmpty(text2))
                                        {
                                            list.Add(text2);
                                        }
                                        else
                                        {
                                            list.Add(string.Empty);
                                        }
                                    }
                                    current2.Parameter.BitNames = list;
                                }
                            }
                            garrotroWrapper.CloseLanguageFiles(num3);
                        }
                    }
                }
                // Cleanup runs only on the success path, because any earlier exception jumps
                // straight to the catch. It deletes only files at the top level of the folder. A
                // subfolder would make directoryInfo.Delete throw, and the method would then
                // return false.
                DirectoryInfo directoryInfo = new DirectoryInfo(text);
                if (directoryInfo.Exists)
                {
                    FileInfo[] files = directoryInfo.GetFiles();
                    foreach (FileInfo fileInfo in files)
                    {
                        fileInfo.Delete();
                    }
                    directoryInfo.Delete();
                }
                result = true;
            }
            catch (Exception)
            {
                // Any exception in the translation loop or the cleanup is swallowed here, and the
                // caller sees only false.
                result = false;
            }
            return result;
        }
        /// <summary>
        /// extract the parameter table referenced by the TOC from container and deserialize it
        /// </summary>
        private OfflineDriveParams_x80 ReadParameterTable(string containerPath)
        {
            OfflineDriveParams_x80 result = null;
            // A missing path gives null without opening anything.
            if (string.IsNullOrEmpty(containerPath))
            {
                result = null;
            }
            else
            {
                // Opening the archive is not wrapped in a try, so an unreadable or missing file
                // throws to the caller.
                using (ZipFile zipFile = ZipFile.Read(containerPath))
                {
                    string text = string.Empty;
                    ZipEntry zipEntry = null;
                    foreach (ZipEntry current in zipFile.Entries)
                    {
                        // The name must match exactly, including case, and the first matching
                        // entry is used.
                        if (current.FileName.Equals("TOC.xml"))
                        {
                            zipEntry = current;
                            break;
                        }
                    }
                    if (zipEntry != null)
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            try
                            {
                                zipEntry.Extract(memoryStream);
                                memoryStream.Seek(0L, SeekOrigin.Begin);
                                XmlSerializer xmlSerializer = new XmlSerializer(typeof(OfflineDriveDescriptor));
                                XmlReader xmlReader = XmlReader.Create(memoryStream);
                                OfflineDriveDescriptor offlineDriveDescriptor = xmlSerializer.Deserialize(xmlReader) as OfflineDriveDescriptor;
                                if (offlineDriveDescriptor != null)
                                {
                                    // The TOC only names the parameter table. Its link is the
                                    // archive entry name searched for below.
                                    text = offlineDriveDescriptor.TOC.ParTable.link;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A TOC that cannot be parsed is only logged. The method still
                                // goes on to the table lookup, using whatever link was read before
                                // the failure.
                                Logger.Instance.Error(string.Concat("X80 drive Text Exception: \n", ex.Message));
                            }
                        }
                        zipEntry = null;
                        using (IEnumerator<ZipEntry> enumerator = zipFile.Entries.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                ZipEntry current2 = enumerator.Current;
                                // The match is exact and case-sensitive against the link taken
                                // from the TOC. If nothing matches, result stays null.
                                if (current2.FileName.Equals(text))
                                {
                                    zipEntry = current2;
                                    break;
                                }
                            }
                        }
                        if (zipEntry != null)
                        {
                            try
                            {
                                using (MemoryStream memoryStream2 = new MemoryStream())
                                {
                                    zipEntry.Extract(memoryStream2);
                                    memoryStream2.Seek(0L, SeekOrigin.Begin);
                                    XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(OfflineDriveParams_x80));
                                    XmlReader xmlReader2 = XmlReader.Create(memoryStream2);
                                    // The as cast leaves result null when the XML deserializes to
                                    // a different type.
                                    result = (xmlSerializer2.Deserialize(xmlReader2) as OfflineDriveParams_x80);
                                }
                            }
                            catch (Exception ex2)
                            {
                                Logger.Instance.Error(string.Concat("X80 drive Xml Exception(2): \n", ex2.Message));
                            }
                        }
                        // This return is reached whenever TOC.xml exists, whether or not the table
                        // was found or parsed.
                        return result;
                    }
                }
                // This line is reached only when the archive has no TOC.xml entry.
                result = null;
            }
            return result;
        }
        /// <summary>
        /// open container and extract TOC and fixed macros
        /// </summary>
        private bool ReadContainerDescriptors()
        {
            bool result = false;
            // Without a container file reference, nothing is read and the method reports failure.
            if (string.IsNullOrEmpty(this._driveOfflineData.FileRef))
            {
                result = false;
            }
            else
            {
                using (ZipFile zipFile = ZipFile.Read(this._driveOfflineData.FileRef))
                {
                    ZipEntry zipEntry = null;
                    ZipEntry zipEntry2 = null;
                    // The scan has no break, so every entry is checked. If a name occurs twice,
                    // the later entry wins.
                    foreach (ZipEntry current in zipFile.Entries)
                    {
                        if (current.FileName.Equals("FixedMacros.xml"))
                        {
                            zipEntry2 = current;
                        }
                        else if (current.FileName.Equals("TOC.xml"))
                        {
                            zipEntry = current;
                        }
                    }
                    // This stream serves TOC.xml only. It is disposed in the finally block below,
                    // and a new stream is created for FixedMacros.xml.
                    MemoryStream memoryStream = new MemoryStream();
                    if (zipEntry != null)
                    {
                        try
                        {
                            zipEntry.Extract(memoryStream);
                            memoryStream.Seek(0L, SeekOrigin.Begin);
                            XmlSerializer xmlSerializer = new XmlSerializer(typeof(OfflineDriveDescriptor));
                            XmlReader xmlReader = XmlReader.Create(memoryStream);
                            OfflineDriveDescriptor offlineDriveDescriptor = xmlSerializer.Deserialize(xmlReader) as OfflineDriveDescriptor;
                            uint userMacroLimit;
                            // If UserMacroLimit is not a valid unsigned number, the property keeps
                            // its previous value.
                            if (uint.TryParse(offlineDriveDescriptor.DriveProperties.UserMacroLimit, out userMacroLimit))
                            {
                                this.UserMacroLimit = userMacroLimit;
                            }
                            // The string is a comma-separated list of indexes. For example,
                            // "3,10,x" adds 3 and 10 and logs one parsing error for "x".
                            string[] array = offlineDriveDescriptor.DriveProperties.FixedMacroIndexes.Split(new char[] { ',' });
                            if (array.Length != 0)
                            {
                                string[] array2 = array;
                                for (int i = 0; i < array2.Length; i++)
                                {
                                    int index;
                                    if (int.TryParse(array2[i], out index))
                                    {
                                        this.FixedMacroIndexes.Add(index);
                                    }
                                    else
                                    {
                                        Logger.Instance.Error("X80 fixed macro index parsing exception.");
                                    }
                                }
                            }
                            // New indexes are added to whatever the list already holds. The whole
                            // list is then sorted in ascending order.
                            FixedMacroIndexes.Sort((int x, int y) => x.CompareTo(y));
                            ParseStringEntries(offlineDriveDescriptor.TOC.LanguageParsingPrio);
                            // This fills _indexedGroups. Any failure inside it, such as a missing
                            // language array, is caught by the handler below.
                            ReadLanguageFileEntries(ref offlineDriveDescriptor.TOC);
                            result = true;
                        }
                        catch (Exception ex)
                        {
                            // This false can be overwritten. If FixedMacros.xml is present and
                            // parses, the block below sets result to true.
                            result = false;
                            Logger.Instance.Error(string.Concat("X80 drive Text Exception: \n", ex.Message));
                        }
                        finally
                        {
                            if (memoryStream != null)
                            {
                                memoryStream.Dispose();
                            }
                        }
                    }
                    // When both entries exist, the method's result reflects only the
                    // FixedMacros.xml step. When neither exists, result stays false.
                    if (zipEntry2 != null)
                    {
                        try
                        {
                            memoryStream = new MemoryStream();
                            zipEntry2.Extract(memoryStream);
                            memoryStream.Seek(0L, SeekOrigin.Begin);
                            XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(DynamicParameterContainer));
                            XmlReader xmlReader2 = XmlReader.Create(memoryStream);
                            DynamicParameterContainer dynamicParameterContainer = xmlSerializer2.Deserialize(xmlReader2) as DynamicParameterContainer;
                            // The source parameters must be loaded first. The three index lists
                            // after it are parsed from the same container.
                            this.LoadSourceParameters(ref dynamicParameterContainer);
                            // These three calls parse, in order, the parameters that are always
                            // locked, those blocked from macros, and those always shown.
                            this.ParseGroupIndices(dynamicParameterContainer.AlwaysLockedParameters);
                            this.ParseBlockGroupIndices(dynamicParameterContainer.BlockedFromMacro);
                            this.ParseSecondaryGroupIndices(dynamicParameterContainer.AlwaysShownParameters);
                            result = true;
                        }
                        catch (Exception ex2)
                        {
                            result = false;
                            Logger.Instance.Error(string.Concat("X80 drive Xml Exception(2): \n", ex2.Message));
                        }
                        finally
                        {
                            if (memoryStream != null)
                            {
                                memoryStream.Dispose();
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// collect language file entries from TOC
        /// </summary>
        private void ReadLanguageFileEntries(ref OfflineDriveDesc_TOC toc)
        {
            string text = string.Empty;
            // A null LanguagesSystem or Items array throws here. ReadContainerDescriptors catches
            // this and reports failure.
            for (int i = 0; i < toc.LanguagesSystem.Length; i++)
            {
                LanguageFiles languageFiles = toc.LanguagesSystem[i];
                // A language group with no category is filed under "Drive".
                if (string.IsNullOrEmpty(languageFiles.category))
                {
                    text = "Drive";
                }
                else
                {
                    text = languageFiles.category;
                }
                for (int j = 0; j < languageFiles.Items.Length; j++)
                {
                    LanguageFile languageFile = languageFiles.Items[j];
                    // LanguageFileEntry is a value type. Each entry starts from its default and is
                    // filled field by field before being added.
                    LanguageFileEntry item = default(LanguageFileEntry);
                    // The numeric address comes from the file name inside the link. The raw link
                    // is kept beside it.
                    item.LinkAddress = this.ParseLinkAddress(languageFile.link);
                    item.Link = languageFile.link;
                    item.LinkType = this.ParseBlockMode(languageFile.linktype);
                    item.ModuleParameter = this.ParseGroupIndex(languageFile.modulePar);
                    item.VariantParameter = this.ParseGroupIndex(languageFile.variantPar);
                    item.Category = text;
                    item.VariantRange = languageFile.variantRange;
                    item.ModuleValue = languageFile.moduleValue;
                    // Entries are appended, so calling this again adds duplicates instead of
                    // replacing the list.
                    _indexedGroups.Add(item);
                }
            }
        }
        /// <summary>
        /// get a TOC line as a link address
        /// </summary>
        private int ParseLinkAddress(string link)
        {
            int result = 0;
            if (!string.IsNullOrEmpty(link))
            {
                // The hexadecimal number sits between the last backslash and the first underscore
                // after it. For example, "lang\1A_en.xml" has its backslash at 4 and its
                // underscore at 7. Substring(5, 2) gives "1A", which parses to 26.
                int lastIndex = link.LastIndexOf('\\');
                // A link with no backslash, or with one only at position 0, gives 0.
                if (lastIndex > 0)
                {
                    int num = link.IndexOf('_', lastIndex);
                    // IndexOf starts at the backslash itself, so any underscore found lies beyond
                    // it. If no underscore follows, the method returns 0.
                    if (num > lastIndex)
                    {
                        // An underscore right after the backslash gives an empty substring. That
                        // empty text, like any other non-hexadecimal text, fails to parse and
                        // gives 0.
                        if (!int.TryParse(link.Substring(lastIndex + 1, num - lastIndex - 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
                        {
                            result = 0;
                        }
                    }
                }
            }
            return result;
        }
    }
}
