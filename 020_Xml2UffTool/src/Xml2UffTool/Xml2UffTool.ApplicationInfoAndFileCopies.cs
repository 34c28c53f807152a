using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using FaTimeLevels;
using ParameterMacroGenerator;
using ToolConfig.ApplicationInfo;
using UffTool;
using UffTool.UffSections;
using ToolConfig.ApplicationLibVersion;
using EquipmentTypes;
using AppEvents = ToolConfig.ApplicationEvents;
using System.Linq;
using System.Collections.Generic;
using UffTool.Managers;

namespace Xml2UffTool
{
    /// <summary>
    /// Xml to Uff Tool.
    /// </summary>
    public partial class Xml2UffTool
    {
        /// <summary>
        /// Adds the specified XML data with applicator to the Uff sections.
        /// </summary>
        /// <param name="sourceXmlPath">XML to generate Uff sections from.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddApplicationInfo(Stream srcStream)
        {
            try
            {
                //Read XML file
                var deserializer = new XmlSerializer(typeof(application_info));
                // DTDs are ignored and no resolver is set, so the reader fetches no external DTDs
                // or entities while parsing.
                var applInfo = deserializer.Deserialize(XmlReader.Create(srcStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) as application_info;
                // A null result is reported as XmlDeserializationFailed, and nothing is added to
                // the section list.
                if (applInfo != null)
                {
                    //Generate Uff sections
                    var uffIfSection = new UffIfSection(1, 229, CompFunc.GreaterEqual, 1);
                    var uffAppInfo = new UffAppInfo(applInfo.name, applInfo.version, applInfo.majorVersion);
                    uffIfSection.Add(uffAppInfo);
                    // This if-section uses the same condition values as the library version and
                    // event sections.
                    TSVb8d1KK4.Add(uffIfSection);
                }
                else
                {
                    return Xml2UffStatus.XmlDeserializationFailed;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // The specific handlers must stay ahead of the general Exception handler. C#
                // rejects a catch clause that an earlier, broader clause already covers.
                return Xml2UffStatus.InputValueOutOfRange;
            }
            catch (FileNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (DirectoryNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (Exception e)
            {
                // Every other exception, including parse errors from the serializer, is logged and
                // reported as a deserialization failure.
                LogMsg("Xml2UffTool :: AddApplicationInfo: Unknown error "+e.Message);
                return Xml2UffStatus.XmlDeserializationFailed;
            }
            return Xml2UffStatus.Success;
        }
        /// <summary>
        /// Adds the specified XML data with Application library version.
        /// </summary>
        /// <param name="sourceXmlPath">XML to generate Uff sections from.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddApplicationLibraryVersionInfo(string sourceXmlPath)
        {
           return AddApplicationLibraryVersionInfo(Utils.OpenStream(sourceXmlPath));
        }
        /// <summary>
        /// Adds the specified XML data with Application library version.
        /// </summary>
        /// <param name="sourceXmlPath">XML to generate Uff sections from.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddApplicationLibraryVersionInfo(Stream srcStream)
        {
            try
            {
              //Read XML file
              var deserializer = new XmlSerializer(typeof(application_lib_version));
              var appllibVersion = deserializer.Deserialize(XmlReader.Create(srcStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) as application_lib_version;
              //Generate Uff sections
              var uffIfSection = new UffIfSection(1, 229, CompFunc.GreaterEqual, 1);
                var uffApptLibData = new UffApplLibData();
                if (appllibVersion != null)
                {
                    foreach (var item in appllibVersion.ApplLibrary)
                    {
                        // Every library item gets a version-interface check in Rh3b28xbvj, whether
                        // or not it also fits into the current data section.
                        var uffVerInterfaceCheck = new UffVersionInterfaceCheck(item);
                        Rh3b28xbvj.Add(uffVerInterfaceCheck);
                        // When the current section is full, it is closed into the if-section and a
                        // fresh one is started. The item that did not fit is then added to the
                        // fresh section, so no item is lost.
                        if (uffApptLibData.AddInterface(item) == eUffSecRetVal.Max_data_capacity_reached)
                        {
                            uffIfSection.Add(uffApptLibData);
                            uffApptLibData = new UffApplLibData();
                            //To avoid empty UFF section due to main API call. Additional call is made to API after while loop
                            uffApptLibData.AddInterface(item);
                        }
                    }

                    // The last data section is always added, even when the library list produced
                    // no items.
                    uffIfSection.Add(uffApptLibData);
                    TSVb8d1KK4.Add(uffIfSection);
                }
                else
                {
                    return Xml2UffStatus.XmlDeserializationFailed;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return Xml2UffStatus.InputValueOutOfRange;
            }
            catch (FileNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (DirectoryNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (Exception e)
            {
                LogMsg("Xml2UffTool :: AddApplicationLibraryVersionInfo: Unknown error"+e.Message);
                return Xml2UffStatus.XmlDeserializationFailed;
            }
            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Adds the specified XML data with Application Parameters and Groups to the Uff sections.
        /// </summary>
        /// <param name="sourceXmlPath">XML to generate Uff sections from.</param>
        /// <param name="langDir">Folder Path to save the language folder.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddApplicationParamsAndGroups(Stream srcStream, string langDir = null)
        {
            #pragma warning disable 618
            LogMsg("Application Parameters creation might not work as intended because of depricated Application Prefix tag "+
                    "using potentially faulty code ");
            //This code is causing the current state of Application Prefix.
            //Be aware that it is potentially not working correctly
            ParameterCreationCondition = new ParCreateCondition(229, 1, CompFunc.GreaterEqual, 2);
            // The condition must be set before the shared routine runs, because that routine reads
            // it to decide whether to wrap the sections.
            return CommonAddParamsAndGroups(srcStream, langDir);
            #pragma warning restore 618
        }

        /// <summary>
        /// Adds the FSO protection sections to Uff file. Previously generated ProtectionStore file is loaded.
        /// </summary>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddFSOProtectionSections()
        {
            // With no list, or fewer than two sections, there is nothing to place the protections
            // between, so this returns Success without inserting anything.
            if (TSVb8d1KK4 == null || TSVb8d1KK4.Count < 2)
                return Xml2UffStatus.Success;

            //TSVb8d1KK4 should only contain the current application specific sections.
            //Find index of the first section of variable parameter configuration
            UFFBase parManager = TSVb8d1KK4.Find(x => ((x is UffParameter) || x is UffStructType));
            // A list with two or more sections but no parameter or struct section has no place to
            // insert into, so it is reported as NotValidFSOUffStructure.
            if (parManager == null)
                return Xml2UffStatus.NotValidFSOUffStructure;

            //Add before the variable parameter configuration
            if (KcnbM914lM != null)
                TSVb8d1KK4.InsertRange(TSVb8d1KK4.IndexOf(parManager), KcnbM914lM);

            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Adds the parameters and groups of the specified XML data to the Uff sections
        /// using the current parameter creation condition.
        /// </summary>
        /// <param name="srcStream">XML to generate Uff sections from.</param>
        /// <param name="langDir">Folder path to save the language folder.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        private Xml2UffStatus CommonAddParamsAndGroups(Stream srcStream, string langDir = null)
        {
            try
            {
                // A new buffer is made on every call, so only the macros from the latest parameter
                // call are kept. CopyParMacroFileTo writes whatever this buffer holds.
                jnObNXKLjc = new MemoryStream();
                var languageDir = string.IsNullOrEmpty(langDir) ? "Languages" : langDir;
                var generator = new ParameterMacroGenerator.ParameterMacroGenerator(srcStream, Path.GetTempPath(), "Parameters",
                    languageDir, "ParameterTexts", ParameterMacroGenerator.GenerationType.Uff, 2);
                generator.Localization = Localizer;
                generator.MacroFileName = "ParameterMacros";
                var sections = generator.GenerateUffSections();
                // QZQbHu0Js2 is created on first use and never cleared here, so the parameter
                // stores from every call are added up.
                if (QZQbHu0Js2 == null)
                {
                    QZQbHu0Js2 = new List<UFFBase>();
                }
                QZQbHu0Js2.AddRange(generator.FSOParamStoreList);
                QZQbHu0Js2.AddRange(generator.FSOSafetyParamStoreList);
                // This is replaced on every call, so AddFSOProtectionSections inserts only the
                // protection sections from the latest parameter call. QZQbHu0Js2 above keeps
                // growing across calls instead.
                KcnbM914lM = new List<UFFBase>();
                KcnbM914lM.AddRange(generator.GetParProtectionSections());
                if (sections != null)
                {
                    // The caller sets ParameterCreationCondition before this point. The
                    // application path sets a condition, and all generated sections are wrapped in
                    // one if-section. The dynamic path clears it, and the sections are appended
                    // one by one without a wrapper.
                    if (ParameterCreationCondition != null)
                    {
                        var uffIfSection = new UffIfSection(ParameterCreationCondition.Type, ParameterCreationCondition.Id,
                            ParameterCreationCondition.Function, ParameterCreationCondition.Value);
                        sections.ForEach(x => uffIfSection.Add(x));
                        TSVb8d1KK4.Add(uffIfSection);
                    }
                    else
                    {
                        sections.ForEach(x => TSVb8d1KK4.Add(x));
                    }
                    // Macros are generated only when sections were produced. A null result returns
                    // XmlDeserializationFailed before this, and the buffer stays empty.
                    generator.GenerateParMacros(jnObNXKLjc, UffParVisibilitySet.FileLevel.Application);
                }
                else
                {
                    return Xml2UffStatus.XmlDeserializationFailed;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return Xml2UffStatus.InputValueOutOfRange;
            }
            catch (FileNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (DirectoryNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (Exception e)
            {
                LogMsg("Xml2UffTool :: CommonAddParamsAndGroups() - Error " + e.Message, LogLevel.Error);
                return Xml2UffStatus.XmlDeserializationFailed;
            }
            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Copies language file to a given target folder
        /// </summary>
        /// <param name="targetPath">Path to target folder</param>
        /// <returns>Status of copy procedure</returns>
        public Xml2UffStatus CopyLanguageFileTo(string targetPath)
        {
            // Copying is tried only when a language file path is set and the file exists.
            // Otherwise the language file counts as not generated.
            if (_languageFilePath == null || !File.Exists(_languageFilePath))
                return Xml2UffStatus.LanguageFileWasNotGenerated;

            try
            {
                IOUtils.CopyFile(_languageFilePath, targetPath, true);
                return Xml2UffStatus.Success;
            }
            catch
            {
                return Xml2UffStatus.LanguageFileCopyFailed;
            }
        }
        /// <summary>
        /// Copies MacroFile to a given target folder
        /// </summary>
        /// <param name="targetPath">Path to target</param>
        /// <returns>Status of copy procedure</returns>
        public Xml2UffStatus CopyParMacroFileTo(string targetPath)
        {
            var macroContainer = new UffContainer();

            try
            {
                var cstream = OpenWriteStream(targetPath);
                // MemoryStream.WriteTo writes the whole buffer no matter where its position is. If
                // no parameters were added, jnObNXKLjc is null, and the exception is reported as
                // MacroFileCopyFailed.
                jnObNXKLjc.WriteTo(cstream);
                Utils.Close(cstream);
            }
            catch
            {
                return Xml2UffStatus.MacroFileCopyFailed;
            }

            return Xml2UffStatus.Success;
        }
        /// <summary>
        /// Copies Par Default file to a given target folder
        /// </summary>
        /// <param name="targetPath">Path to target</param>
        /// <returns>Status of copy procedure</returns>
        public Xml2UffStatus CopyParDefaultFileTo(string targetPath)
        {
            Stream cstream = null;

            try
            {
                var defaultContainer = new UffContainer();
                cstream = OpenWriteStream(targetPath);
                // Firmware defaults, when any are present, replace the generated sections entirely
                // as the content of the default file.
                if (FwParDefaults != null && FwParDefaults.Count > 0)
                {
                    FwParDefaults.ForEach(x => x.Create(defaultContainer, cstream));
                }
                else
                {
                    foreach (var uffBase in TSVb8d1KK4)
                    {
                        uffBase.Create(defaultContainer, cstream);
                    }
                }
                Utils.Close(cstream);
            }
            catch
            {
                LogMsg("Xml2UffTool :: CopyParDefaultFileTo() - Defaults creation gone wrong");
                return Xml2UffStatus.ParDefaultFileCopyFailed;
            }

            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Copies Menu file to a given target folder
        /// </summary>
        /// <param name="targetPath">Path to target</param>
        /// <returns>Status of copy procedure</returns>
        public Xml2UffStatus CopyMenuFileTo(string targetPath)
        {
            // Without a prebuilt menu file, the menu is generated from all current sections. Any
            // failure while writing it is reported as MenuFileWasNotGenerated, not as a copy
            // failure.
            if (string.IsNullOrEmpty(_menuFilePath))
            {
                try
                {
                    var macroContainer = new UffContainer();
                    var cstream = OpenWriteStream(targetPath);
                    foreach (var uffBase in TSVb8d1KK4)
                    {
                        uffBase.Create(macroContainer, cstream);
                    }
                    Utils.Close(cstream);
                }
                catch
                {
                    return Xml2UffStatus.MenuFileWasNotGenerated;
                }

                return Xml2UffStatus.Success;
            }

            // A path that is set but points to a missing file is also reported as not generated.
            if (!File.Exists(_menuFilePath))
                return Xml2UffStatus.MenuFileWasNotGenerated;

            try
            {
                // The target is overwritten if it already exists.
                IOUtils.CopyFile(_menuFilePath, targetPath, true);
            }
            catch(Exception)
            {
                return Xml2UffStatus.MenuFileCopyFailed;
            }
            return Xml2UffStatus.Success;
        }
        /// <summary>
        /// Adds the specified XML data with dynamic parameters and groups to the Uff sections.
        /// </summary>
        /// <param name="sourceXmlPath">XML to generate Uff sections from.</param>
        /// <param name="langDir">Folder Path to save the language folder.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddDynamicParamsAndGroups(string sourceXmlPath, string langDir = null)
        {
            // The cast throws InvalidCastException if the opened stream is not a FileStream. That
            // happens outside any handler here, so it reaches the caller. The using block closes
            // the file after parsing.
            using (var sourceStream = (FileStream)Utils.OpenStream(sourceXmlPath))
            {
                return AddDynamicParamsAndGroups(sourceStream, langDir);
            }
        }

        /// <summary>
        /// Adds the specified XML data with dynamic parameters and groups to the Uff sections.
        /// </summary>
        /// <param name="srcDocument">XMLdocument to generate Uff sections from.</param>
        /// <param name="langDir">Folder path to save the language folder.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddDynamicParamsAndGroups(Stream srcStream, string langDir = null)
        {
            // The condition is cleared so that one left over from an earlier application call does
            // not wrap the dynamic sections.
            ParameterCreationCondition = null; //Undefined condition
            return CommonAddParamsAndGroups(srcStream, langDir);
        }

        /// <summary>
        /// Adds the specified XML data with Application Parameters and Groups to the Uff sections.
        /// </summary>
        /// <param name="sourceXmlPath">XML to generate Uff sections from.</param>
        /// <param name="langDir">Folder Path to save the language folder.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddApplicationParamsAndGroups(string sourceXmlPath, string langDir = null)
        {
            using (var sourceStream = (FileStream)Utils.OpenStream(sourceXmlPath))
            {
                return AddApplicationParamsAndGroups(sourceStream, langDir);
            }
        }

        /// <summary>
        /// Adds the specified protection data to the PSO.
        /// </summary>
        /// <param name="fsoProtectionFile">The fso protection file.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddFSOProtections(string fsoProtectionFile)
        {
            try
            {
                // Any exception while compiling the protections is mapped to
                // FSOProtectionsGenerationFailed.
                return CompileFSOProtections(fsoProtectionFile);
            }
            catch 
            {
                return Xml2UffStatus.FSOProtectionsGenerationFailed;
            }
        }

        /// <summary>
        /// Adds the specified XML data with Application events to the Uff sections.
        /// </summary>
        /// <param name="sourceXmlPath">XML to generate Uff sections from.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddApplicationEvents(string sourceXmlPath)
        {
            return AddApplicationEvents(Utils.OpenStream(sourceXmlPath));
        }

        /// <summary>
        /// Adds the specified stream with Application events to the Uff sections.
        /// </summary>
        /// <param name="stream">XML to generate Uff sections from.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddApplicationEvents(Stream srcStream)
        {
            // This is set before parsing, so it holds even when the XML later fails to load.
            EventLangFileName = "ApplicationEventsFile";
            try
            {
                //Read XML file
                var deserializer = new XmlSerializer(typeof(AppEvents.events));
                var applEvents = deserializer.Deserialize(XmlReader.Create(srcStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) as AppEvents.events;
                if (applEvents != null)
                {
                    //Generate Uff sections
                    var uffIfSection = new UffIfSection(1, 229, CompFunc.GreaterEqual, 1);
                    var uffApplEventCreate = new UffApplEvntCreate(applEvents.group);

                    foreach (var item in applEvents.Items)
                    {

                        // All three known types register their text and message the same way. Any
                        // other type registers no texts but is still added to the event section
                        // below.
                        switch (item.Item)
                        {
                            case (AppEvents.eventsEventEvent_type.@event):
                                // A null text or message array throws inside Select. That
                                // exception is caught by the general handler and returned as
                                // XmlDeserializationFailed.
                                Localizer.AddText(item.textid, ((AppEvents.text_type[])item.text).Select(x => new text_type(x.lang, x.Value)).ToArray());
                                Localizer.AddMessage(item.textid, ((AppEvents.text_type[])item.message).Select(x => new text_type(x.lang, x.Value)).ToArray());
                                break;
                            case (AppEvents.eventsEventEvent_type.fault):
                                Localizer.AddText(item.textid, ((AppEvents.text_type[])item.text).Select(x => new text_type(x.lang, x.Value)).ToArray());
                                Localizer.AddMessage(item.textid, ((AppEvents.text_type[])item.message).Select(x => new text_type(x.lang, x.Value)).ToArray());
                                break;
                            case (AppEvents.eventsEventEvent_type.warning):
                                Localizer.AddText(item.textid, ((AppEvents.text_type[])item.text).Select(x => new text_type(x.lang, x.Value)).ToArray());
                                Localizer.AddMessage(item.textid, ((AppEvents.text_type[])item.message).Select(x => new text_type(x.lang, x.Value)).ToArray());
                                break;
                        }


                        // The numeric enum value of the item type is stored. Items of any type are
                        // added here, including those that registered no texts above.
                        if (uffApplEventCreate.Add((int)item.Item, item.eventgroup_bit, item.textid, item.levelid) == eUffSecRetVal.Max_data_capacity_reached)
                        {
                            uffIfSection.Add(uffApplEventCreate);
                            uffApplEventCreate = new UffApplEvntCreate(applEvents.group);
                            // A failure on a freshly created section means a single item does not
                            // fit even an empty section. This is reported as
                            // ApplicationEventCreation and nothing is added to TSVb8d1KK4.
                            if (uffApplEventCreate.Add((int)item.Item, item.eventgroup_bit, item.textid, item.levelid) != eUffSecRetVal.Success)
                            {
                                // Something wrong, adding an element to uff failed after recreating the element
                                return Xml2UffStatus.ApplicationEventCreation;
                            }
                        }
                    }

                    uffIfSection.Add(uffApplEventCreate);
                    TSVb8d1KK4.Add(uffIfSection);
                }
                else
                {
                    return Xml2UffStatus.XmlDeserializationFailed;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return Xml2UffStatus.InputValueOutOfRange;
            }
            catch (FileNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (DirectoryNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (Exception e)
            {
                LogMsg("Xml2UffTool :: AddApplicationEvents() - Error "+e.Message);
                return Xml2UffStatus.XmlDeserializationFailed;
            }
            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Adds the specified XML data with fatime levels to the Uff sections.
        /// </summary>
        /// <param name="sourceXmlPath">The source XML path.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddFaTimeLevels(string sourceXmlPath)
        {
            return AddFaTimeLevels(Utils.OpenStream(sourceXmlPath));
        }

        /// <summary>
        /// Adds the specified XML data with fatime levels to the Uff sections.
        /// </summary>
        /// <param name="sourceStream">The source XML document.</param>
        /// <returns>Status of adding XML file to the generated Uff files.</returns>
        public Xml2UffStatus AddFaTimeLevels(Stream srcStream)
        {
            try
            {
                //Read XML file
                var deserializer = new XmlSerializer(typeof(FATIMElevels));
                var levels = deserializer.Deserialize(XmlReader.Create(srcStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null })) as FATIMElevels;
                if (levels != null)
                {
                    //Generate Uff sections
                    var fatimeLevels = new UffFatimeLevels();
                    // Fault-time level sections go straight into TSVb8d1KK4 without an if-section,
                    // unlike application info, library versions and events.
                    foreach (var levelItem in levels.Level)
                    {
                        if (fatimeLevels.AddItem(levelItem.name, levelItem.delay, levelItem.lifetimer) ==
                            eUffSecRetVal.Max_data_capacity_reached)
                        {
                            TSVb8d1KK4.Add(fatimeLevels);
                            fatimeLevels = new UffFatimeLevels();

                            // A failure on a freshly created section means one level does not fit
                            // an empty section. The sections added before this point stay in
                            // TSVb8d1KK4.
                            if (fatimeLevels.AddItem(levelItem.name, levelItem.delay, levelItem.lifetimer) !=
                                eUffSecRetVal.Success)
                            {
                                // Something wrong, adding an element to uff failed after recreating the element
                                return Xml2UffStatus.FATimelevelCreation;
                            }
                        }
                    }
                    // The last section is always added, even when there are no levels.
                    TSVb8d1KK4.Add(fatimeLevels);
                }
                else
                {
                    return Xml2UffStatus.XmlDeserializationFailed;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return Xml2UffStatus.InputValueOutOfRange;
            }
            catch (FileNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (DirectoryNotFoundException)
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (Exception e)
            {
                LogMsg("Xml2UffTool :: AddFaTimeLevels() - Error "+e.Message);
                return Xml2UffStatus.XmlDeserializationFailed;
            }
            return Xml2UffStatus.Success;
        }
    }
}
