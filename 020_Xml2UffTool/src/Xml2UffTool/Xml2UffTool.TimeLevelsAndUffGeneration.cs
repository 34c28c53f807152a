using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UffTool;
using System.Runtime.CompilerServices;
using System.Linq;
using UffTool.UffSections;
using DriveTextTool;
using Xml2UffTool.AppTimeLevels;
using Xml2UffTool.FATimeLevels;

namespace Xml2UffTool
{
    /// <summary>
    /// This tool contains means to generate UFF file out of metadata sections stored in XML files.
    /// </summary>
    public partial class Xml2UffTool
    {
        #region Add... methods

        /// <summary>
        /// Adds data contained in FATimeLevels xml file to intermediate decoder description data.
        /// </summary>
        /// <param name="srcStream">Stream to read function access time level data from.</param>
        /// <returns>Function result.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddFaTimeLevels(Stream srcStream)
        {
            try
            {
                // DTD processing is prohibited and no resolver is set, so external entities in the
                // input XML are never fetched.
                FATimelevels atl = new XmlSerializer(typeof(FATimelevels)).Deserialize(XmlReader.Create(srcStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as FATimelevels;
                if (atl != null)
                {
                    // The function access time levels go inside an interface section whose last
                    // value is 1. Fault data items use 2, so the two kinds of data stay in
                    // separate interface sections.
                    UffIfSection ifSection = new UffIfSection(1, 0xe5, CompFunc.Equal, 1u);

                    UffFATimeLevels utl = new UffFATimeLevels();
                    foreach (FATimelevelsFunction_set func in atl.Function_set)
                    {
                        // Once a section reports it is full, the entry that did not fit is carried
                        // over by building the new section from that same entry, so none is lost.
                        if (utl.AddTLInfo(func.DataDictID, func.AccessLevel, func.OnlineChangeable) == eUffSecRetVal.SectionFull)
                        {
                            // if it is full - push it into brand new section and proceed
                            ifSection.AddSubSection(utl);
                            // The overflow entry keeps its OnlineChangeable value here, just like
                            // every other entry in this method.
                            utl = new UffFATimeLevels(func.DataDictID, func.AccessLevel, func.OnlineChangeable);
                        }
                    }
                    // The last section is always added, even when the XML has no functions, so the
                    // interface section then holds one empty time-level subsection.
                    ifSection.AddSubSection(utl);

                    TSVb8d1KK4.Add(ifSection);
                }
                else
                {
                    return Xml2UffStatus.XmlDeserializationFailed;
                }
            }
            catch (ArgumentOutOfRangeException )
            {
                return Xml2UffStatus.InputValueOutOfRange;
            }
            catch (FileNotFoundException )
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (DirectoryNotFoundException )
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (Exception ex)
            {
                // Anything that is not one of the handled exceptions is logged and then reported
                // as a deserialization failure. Other kinds of fault therefore share that status.
                Logger.Instance.LogMessage(TraceMessageType.Error, TraceLevel.Error, "Internal error - " + ex.Message);
                return Xml2UffStatus.XmlDeserializationFailed;
            }

            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Adds application parameter time levels information from given UFFdata.xml file.
        /// </summary>
        /// <param name="sourceXmlPath">Source UFFdata.xml path string.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddApplicationTimeLevels(string sourceXmlPath)
        {
            // The file stream opened here is not closed by this method, so the file stays open
            // until the stream is collected.
            return AddApplicationTimeLevels(new FileStream(sourceXmlPath, FileMode.Open, FileAccess.Read));
        }
        
        /// <summary>
        /// Adds application parameter time levels information from given UFFdata.xml stream.
        /// </summary>
        /// <param name="srcStream">Source UFFdata.xml read stream.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddApplicationTimeLevels(Stream srcStream)
        {
            try
            {
                AppTimelevels appTls = new XmlSerializer(typeof(AppTimelevels)).Deserialize(XmlReader.Create(srcStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as AppTimelevels;

                if (appTls != null)
                {
                    UffApplTimeLevels uatl = new UffApplTimeLevels();
                    foreach (AppTimelevelsFunction_set func in appTls.Function_set)
                    {
                        // Every entry, including the one that starts a new section after an
                        // overflow, passes func.OnlineChangeable as the third value.
                        if (uatl.AddTLInfo(func.DataDictID, func.AccessLevel, func.OnlineChangeable) == eUffSecRetVal.SectionFull)
                        {
                            // Application time level sections are added straight to the section
                            // list with no interface wrapper, unlike function access and fault
                            // data items.
                            TSVb8d1KK4.Add(uatl);
                            uatl = new UffApplTimeLevels(func.DataDictID, func.AccessLevel, func.OnlineChangeable);
                        }
                    }

                    TSVb8d1KK4.Add(uatl);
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
            catch (Exception ex)
            {
                Logger.Instance.LogMessage(TraceMessageType.Error, TraceLevel.Error, "Internal error - " + ex.Message);
                return Xml2UffStatus.XmlDeserializationFailed;
            }

            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Adds fault data information contained in FaultData xml file to intermediate decoder description data.
        /// </summary>
        /// <param name="sourceXmlPath">File path to read data item information from.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddFaultDataItems(string sourceXmlPath)
        {
            return AddFaultDataItems(new FileStream(sourceXmlPath, FileMode.Open, FileAccess.Read));
        }

        /// <summary>
        /// Adds fault data information contained in FaultData xml file to intermediate decoder description data.
        /// </summary>
        /// <param name="srcStream">Stream to read function access time level data from.</param>
        /// <returns>Function result.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus AddFaultDataItems(Stream srcStream)
        {
            try
            {
                FaultDataItems fdItems = new XmlSerializer(typeof(FaultDataItems)).Deserialize(XmlReader.Create(srcStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as FaultDataItems;
                if (fdItems != null)
                {
                    UffIfSection ifSection = new UffIfSection(0x01, 0xe5, CompFunc.Equal, 2u);

                    UffFDataItems fdataItems = new UffFDataItems();
                    foreach (FaultDataItemsItem item in fdItems.Item)
                    {
                        // When the section is full, the rejected item is added again to a fresh
                        // section so that it appears exactly once.
                        if (fdataItems.AddFdataInfo(item.RegParams, item.Index, item.BitSize, item.Offset) == eUffSecRetVal.SectionFull)
                        {
                            // if it is full - push it into brand new section and proceed
                            ifSection.AddSubSection(fdataItems);
                            fdataItems = new UffFDataItems();
                            fdataItems.AddFdataInfo(item.RegParams, item.Index, item.BitSize, item.Offset);
                        }
                    }
                    ifSection.AddSubSection(fdataItems);

                    TSVb8d1KK4.Add(ifSection);
                }
                else
                {
                    return Xml2UffStatus.XmlDeserializationFailed;
                }
            }
            catch (ArgumentOutOfRangeException )
            {
                return Xml2UffStatus.InputValueOutOfRange;
            }
            catch (FileNotFoundException )
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (DirectoryNotFoundException )
            {
                return Xml2UffStatus.FileOpenFailed;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogMessage(TraceMessageType.Error, TraceLevel.Error, "Internal error - " + ex.Message);
                return Xml2UffStatus.XmlDeserializationFailed;
            }

            return Xml2UffStatus.Success;
        }


        #endregion

        #region Generate... methods

        /// <summary>
        /// Generates FSO parameter value UFF file.
        /// </summary>
        /// <param name="targetFile">Target FSO parameter value Uff file path.</param>
        /// <returns>Function return value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus GenerateFSOParamValueUffFile(string targetFile)
        {
            // A null list and an empty list both give the same status, and no file is created in
            // either case.
            if (QZQbHu0Js2 == null || QZQbHu0Js2.Count == 0)
            {
                return Xml2UffStatus.FSOParameterValueListEmpty;
            }

            var container = new UffContainer();
            foreach (var paramVal in QZQbHu0Js2)
            {
                container.AddSubSection(paramVal);
            }

            try
            {
                // Every failure during creation or writing, including a bad path, maps to the one
                // write-failed status.
                using (var targetStream = File.Create(targetFile))
                {
                    container.WriteConsolidatedUffFile(targetStream);
                }
            }
            catch
            {
                return Xml2UffStatus.FSOParameterValueFileWriteFailed;
            }

            return Xml2UffStatus.Success;
        }

        /// <summary>
        /// Generates UFF and language data files to local working directory filled wit data earlier added to this class.
        /// </summary>
        /// <param name="targetFile">UFF file to write.</param>
        /// <returns>Function execution result.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus GenerateUffFile(string targetFile)
        {
            return GenerateUffFile(targetFile, null, null);
        }
        
        /// <summary>
        /// Generates UFF and language data files to local working directory filled wit data earlier added to this class.
        /// </summary>
        /// <param name="targetFile">UFF file to write.</param>
        /// <param name="menuFileDir">Directory to write menu file to or if addAll is set to true, then a file name for menu file.</param>
        /// <returns>Function execution result.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus GenerateUffFile(string targetFile, string menuFileDir)
        {
            return GenerateUffFile(targetFile, menuFileDir, null);
        }

        /// <summary>
        /// Generates UFF and language data files to local working directory filled wit data earlier added to this class.
        /// </summary>
        /// <param name="targetFile">UFF file to write.</param>
        /// <param name="menuFileDir">Directory to write menu file to or if addAll is set to true, then a file name for menu file.</param>
        /// <param name="langDir">To overwrite the directory that the Lang file is generated to.</param>
        /// <returns>Function execution result.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Xml2UffStatus GenerateUffFile(string targetFile, string menuFileDir, string langDir)
        {
            try
            {
                #region setting the path of menu and lang file

                // The interface data file is only written when an application is being created. It
                // always goes into the chosen directory under the fixed name InterfaceData.lib.
                if (_creatingApplication)
                {
                    string menuDir;

                    if (string.IsNullOrEmpty(menuFileDir))
                    {
                        // If no menu directory is given, the interface data file is written next
                        // to the target UFF file.
                        menuDir = Path.GetDirectoryName(targetFile);
                    }
                    else
                    {
                        menuDir = menuFileDir;
                    }

                    // check if directory exists
                    if (!string.IsNullOrEmpty(menuDir) && !Directory.Exists(menuDir))
                    {
                        try
                        {
                            Directory.CreateDirectory(menuDir);
                        }
                        catch (Exception)
                        {
                            return Xml2UffStatus.CannotAccessTargetFile;
                        }
                    }

                    if (jnObNXKLjc != null)
                    {
                        File.WriteAllBytes(Path.Combine(menuDir, "InterfaceData.lib"), jnObNXKLjc.ToArray());
                    }
                    // The menu path is recorded even when there is no interface data to write, so
                    // it can name a file that was never produced.
                    this._menuFilePath = Path.Combine(menuDir, "InterfaceData.lib");

                }
                #endregion

                FileStream targetStream = new FileStream(targetFile, FileMode.Create, FileAccess.Write);

                #region ComponentTest

                // This stream is always null here, so the version stream passed below is always
                // null and the close that follows never runs.
                FileStream uffStream = null;

                #endregion ComponentTest

                // The language directory argument is passed on, so the overload below writes
                // the language file there, or to the working directory when it is null.
                var ret = GenerateUffFile(targetStream, uffStream, langDir);
                StreamUtility.CloseStream(targetStream);

                // If a versatile .UFF file has been created it is closed
                if (uffStream != null)
                {
                   StreamUtility.CloseStream(uffStream);
                 }

                // Localizer.Finish runs only after the UFF write has returned, whatever status it
                // gave. If an exception is thrown it is skipped and the result is
                // UffGenerationFailed.
                this.Localizer.Finish();
                return ret;
            }
            catch (Exception)
            {
                return Xml2UffStatus.UffGenerationFailed;
            }
        }

        /// <summary>
        /// Generates UFF and language data files to local working directory filled wit data earlier added to this class.
        /// </summary>
        /// <param name="targetStream">Stream to write UFF data to.</param>
        /// <param name="appVersionUffStream">Stream to write, by default no data is written to this stream. Optional.</param>
        /// <param name="langDir">Directory to write the language file to. Optional.</param>
        /// <returns>Function execution result.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Xml2UffStatus GenerateUffFile(Stream targetStream, Stream appVersionUffStream = null, string langDir = null)
        {
            // This runs on every call, and a non-empty collection is then wrapped and inserted
            // again, so calling this overload twice on one instance can add the combined section
            // twice.
            GDTbJkhd98();

            // add all data into new interface function iterator section
            if (Rh3b28xbvj.Count > 0)
            {
                var newIfAllSect = new UffIfSection(1, 0xe5, CompFunc.Equal, 1);
                newIfAllSect.AddSubSectionRange(Rh3b28xbvj);

                // Inserting at index 0 puts the combined section before every section added by the
                // Add methods, and that order is the order written to the file.
                TSVb8d1KK4.Insert(0, newIfAllSect);
            }

            try
            {
                // The LANSARA is taken after the combined interface section has been inserted at index
                // 0, so it covers that section too. If the insert moved below this call, the
                // checksum would no longer match the written file.
                uint lansara = GetApplicationUffLANSARA();
                
                if (SyrbRneVdW != null)
                {
                    // Index 1 of the version data receives the same LANSARA that goes into the
                    // application version sections below, so both places carry one value.
                    SyrbRneVdW[1] = lansara;
                    SyrbRneVdW.Status = eVersionDataStatus.New;
                }

                UffContainer uffs = new UffContainer();
                foreach (UFFBase uff in TSVb8d1KK4)
                {
                    uffs.AddSubSection(uff);
                }

                // A version section is written for each application name that is present. Standard
                // comes before the inhouse one, and both carry the same LANSARA.
                if (!string.IsNullOrEmpty(_stdApplName) || !string.IsNullOrEmpty(_inhouseApplName))
                {
                    if (!string.IsNullOrEmpty(_stdApplName))
                    {
                        var uffVersionStdSect = GetVersionDataSectionForAppl(_stdApplVersion, _stdApplName, lansara, eVersionId.Standard);
                        uffs.AddSubSection(uffVersionStdSect);
                    }

                    if (!string.IsNullOrEmpty(_inhouseApplName))
                    {
                        var uffVersionInhouseSect = GetVersionDataSectionForAppl(_inHouseApplVersion, _inhouseApplName, lansara, eVersionId.Id_2_3_Appli);
                        uffs.AddSubSection(uffVersionInhouseSect);
                    }                        
                }
                
                uffs.WriteConsolidatedUffFile(targetStream);

                string dir;
                if (langDir != null)
                {
                    #region version added for CSM

                    // Trailing backslashes are trimmed so that the subdirectory path does not end
                    // up with a doubled separator.
                    dir = langDir.TrimEnd(new char[] { '\\' }) + "\\DriveData";
                    Directory.CreateDirectory(dir);

                    #endregion
                }
                else
                {
                    #region only one version as generated in old tool

                    dir = GenericFileWriter.Instance.GetWorkingDir();

                    #endregion
                }
                #region writing data to file

                Localizer.WriteLanguageData(dir + "\\" + "ApplTexts.txt", "ApplTexts");
                this._languageFilePath = dir + "\\" + "ApplTexts.txt";
                
                #endregion
            }
            catch (LangDataException)
            {
                // LangDataException is caught before the general Exception so that language
                // failures keep their own status.
                return Xml2UffStatus.LangGenerationFailed;
            }
            catch (Exception)
            {
                return Xml2UffStatus.UffGenerationFailed;
            }

            return Xml2UffStatus.Success;
        }

        #endregion

        #region UFF version & LANSARA & etc related functions

        /// <summary>
        /// Calculates LANSARA32 over given text--length is omitted from calculation.
        /// </summary>
        /// <param name="text">Text to calculate the LANSARA over.</param>
        /// <returns>LANSARA over the text.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetLANSARA32For(string text)
        {
            Lansara32 lansara = new Lansara32();
            // The LANSARA is taken over the UTF-8 bytes only. No length prefix or terminator is
            // included, so "A" and "A\0" give different results.
            byte[] textBytes = Encoding.UTF8.GetBytes(text);

            return lansara.ComputeChecksum(textBytes);
        }

        /// <summary>
        /// Creates version data section for file <paramref name="applVersion"/> including name and LANSARA over items.
        /// </summary>
        /// <param name="applVersion"> Version of application to add into uff file version vartion uff interface data.</param>
        /// <param name="name"> Name of application to include into uff file.</param>
        /// <param name="lansaraValue"> Lansara value of application version.</param>
        /// <param name="verId">Id for File Version</param>
        /// <returns>Version data section of the application.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UffVersionInterfaceData GetVersionDataSectionForAppl(uint applVersion, string name, uint lansaraValue, eVersionId verId)
        {
            if (name != null)
            {
                // The terminating zero is part of the name before it is encoded. The same
                // terminated string is passed as the raw name bytes below, so both forms carry the
                // terminator.
                name += "\0";
            }
            // A null name throws here because Encoding.GetBytes rejects null. Callers in this
            // class only pass names they have checked are not empty.
            var applVrdata = new List<byte>(Encoding.UTF8.GetBytes(name));

            // The encoded name is zero-padded to a multiple of four bytes so that it splits into
            // whole 32-bit words. For example, "Ab" plus a terminator is 3 bytes, padded to 4,
            // giving one word.
            while (applVrdata.Count % 4 != 0)
            {
                applVrdata.Add(0);
            }

            var data = new List<uint>();
            for (int i = 0; i < applVrdata.Count; i += 4)
            {
                // BitConverter follows the machine's byte order, which is little-endian on .NET
                // Framework desktop targets, so the first character lands in the low byte of each
                // word.
                data.Add(BitConverter.ToUInt32(applVrdata.ToArray(), i));
            }

            var uffVersionSect = new UffVersionInterfaceData(Encoding.UTF8.GetBytes(name), applVersion, lansaraValue, verId, data.ToArray());
            return uffVersionSect;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetApplicationUffLANSARA()
        {
            return CalculateLansara();
        }

        /// <summary>
        /// Fills fields <see cref="XiGbUN46IA"/> and <see cref="AyZbZPYs2E"/> with given CoDeSys GUIDs. If either parameter value is null default to empty values.
        /// </summary>
        /// <param name="codeGUID">First CoDeSys GUID of application.</param>
        /// <param name="dataGUID">Second seconnd CoDeSys GUID of application.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCoDeSysGUIDs(string codeGUID, string dataGUID)
        {
            // Both null and empty inputs are stored as string.Empty, so the LANSARA always has a
            // string to encode.
            XiGbUN46IA = string.IsNullOrEmpty(codeGUID) ? string.Empty : codeGUID;
            AyZbZPYs2E = string.IsNullOrEmpty(dataGUID) ? string.Empty : dataGUID;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Calculates uff file LANSARA over uff items, additional LANSARA data and CoDeSys GUIDs.
        /// </summary>
        /// <returns>Uff LANSARA.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint CalculateLansara()
        {
            var container = new UffContainer();
            foreach (UFFBase ub in TSVb8d1KK4)
            {
                // Interface sections combined with BoolExp.Or are left out of the LANSARA, so adding
                // or changing such a section does not change the application checksum.
                if ((ub as UffIfSection) != null && ((ub as UffIfSection).BoolExp == BoolExp.Or))
                {
                    continue;
                }

                container.AddSubSection(ub);
            }

            var tempStream = new MemoryStream();
            container.WriteConsolidatedUffFile(tempStream);
            // Extra LANSARA bytes are appended after the consolidated sections, so the checksum
            // changes when they change even though they are never written to the UFF file.
            tempStream.Write(hu4bGPf37l.ToArray(), 0, hu4bGPf37l.Count);

            // Both GUIDs are hashed back to back with no separator, so moving characters from the
            // code GUID into the data GUID gives the same LANSARA. AddCoDeSysGUIDs must run before
            // this, or the fields hold whatever they held before.
            var data = new List<byte>(Encoding.UTF8.GetBytes(XiGbUN46IA));
            data.AddRange(Encoding.UTF8.GetBytes(AyZbZPYs2E));
            tempStream.Write(data.ToArray(), 0, data.Count);

            var lansara = new Lansara32();

            var value = lansara.ComputeChecksum(tempStream.ToArray());

            return value;
        }

        #endregion

    }
}
