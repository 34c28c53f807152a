/*
 * Builds FileParameterSource objects from drive parameter files and merges backup values into
 * existing parameter sources. Plain files and zip containers both go through ParameterFileReader
 * for groups and parameters. Each group goes into a dictionary keyed by group index, and each
 * parameter is wrapped in a drive-type-specific view model and added to its group. The drive type
 * then picks the source class. For zip containers, and in UpdateParameterValuesFromBackup, binary
 * backup items are decoded through UffContainer, and UpdateParameterValueFromBackup converts each
 * stored value into a parameter's RawValue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Core.Backup;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Services;
using Core.Utils;
using Unity;
using UffTool.UffSections;
using Compressor = Core.Lib.Files.Zip.Compressor;
using ZipStream = Core.Lib.Files.Zip.ZipStream;

namespace Core.Common
{
    public static class ParameterReader
    {
        /// <summary>
        /// Returns Path.GetExtension of the path after every invalid file-name and path character
        /// has been removed, or an empty string for null, empty or failing input. Because the
        /// file-name set includes the directory separators and ':', those are stripped too.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetFileExtension(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return string.Empty;
            }
            try
            {
                // The two escaped character sets fill one character class, and '+' makes each run
                // of such characters a single match that is replaced by nothing.
                const string InvalidPathCharsRegex = @"[{0}]+";
                var invalidChars = Path.GetInvalidFileNameChars();
                var invalidPathChars = Path.GetInvalidPathChars();
                var invalidCharsRegex = string.Format(InvalidPathCharsRegex,
                    Regex.Escape(new string(invalidChars) + new string(invalidPathChars)));
                // Example: "dat<a>.parameters" becomes "data.parameters", giving ".parameters".
                var result = Path.GetExtension(new Regex(invalidCharsRegex).Replace(filePath, string.Empty));
                return result;
            }
            catch (Exception ex)
            {
                // Any exception is only logged, and the caller sees an empty extension.
                Logger.Instance.Error($"ParameterReader.GetFileExtension({filePath}): " + ex.Message);
                return string.Empty;
            }
        }
        /// <summary>
        ///  This method allows to load a drive parameter file by filename and return a fully initialized FileParameterModel
        ///  </summary>
        ///  <param name="filename"></param>
        ///  <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FileParameterSource ReadDriveParameters(string filename)
        {
            // Keyed by group index. Add throws on a duplicate index, and a parameter whose group
            // was not listed makes the lookup below throw.
            var parameterListDynamic = new Dictionary<int, IDriveParameterGroup>();

            ParameterFileContent fileContent = ParameterFileReader.ReadParametersFromFile(filename);
            foreach (var parameterGroup in fileContent.GroupList)
            {
                var group = new DriveParameterGroup((int)parameterGroup.Index, parameterGroup.Name);
                parameterListDynamic.Add(parameterGroup.Index, group);
            }

            foreach (var p in fileContent.ParameterList)
            {
                var groupIndex = p.Group;
                // The cast requires each stored group to be a DriveParameterGroup, which holds
                // because the loop above only inserts that type.
                var group = (DriveParameterGroup)parameterListDynamic[groupIndex];
                // The view model class follows the file's drive type; for an unmapped drive type
                // the factory returns null.
                var newParameterViewModel = FileParameterViewModelFactory(fileContent.DriveType, p);
                group.Add(newParameterViewModel);
            }

            // Gives null when the drive type is neither ACS800 nor ACSX80.
            return AssertFileParameterModel(fileContent.DriveType,
                                            parameterListDynamic.Values.ToList(),
                                            fileContent.DriveProperties);
        }

        /// <summary>
        /// This method allows to read the drive parameters in a zip container.
        /// This container is used to store also persistent backups.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FileParameterSource ReadDriveParametersZip(string filename)
        {
            List<ZipStream> reader;

            {
                // The missing-file check returns null before anything is decompressed or handed to
                // ParameterFileContainer.
                Compressor parameterCompressor = new Compressor(InstanceContainer.Localization);
                if (!File.Exists(filename))
                {
                    return null;
                }
                reader = parameterCompressor.Decompress(filename);
                // The list copy is new, but it holds the same ZipStream objects, so the container
                // and this method share the same streams and their positions.
                ParameterFileContainer.Instance.AddOrReplace(filename, new List<ZipStream>(reader));
            }

            // Aggregate the content so that we have a similar file representation as if
            // it was read from flash or backup

            var parameterListDynamic = new Dictionary<int, IDriveParameterGroup>();
            // Matches only an entry whose name is exactly ".parameters"; without one the method
            // returns null.
            var streamPars = reader.FirstOrDefault(p => p.FileName == ".parameters");
            if (streamPars == null)
            {
                return null;
            }

            ParameterFileContent fileContent = ParameterFileReader.ReadParametersFromStream(streamPars.Stream);
            foreach (var parameterGroup in fileContent.GroupList)
            {
                var group = new DriveParameterGroup((int)parameterGroup.Index, parameterGroup.Name);
                parameterListDynamic.Add(parameterGroup.Index, group);
            }

            foreach (var p in fileContent.ParameterList)
            {
                var group = p.Group;

                // Outside the Panel program every file parameter is locked. In Panel only source
                // parameters are locked, and the others keep whatever IsLocked value they had.
                if (GlobalInfo.Info.Program != ProgramType.Panel)
                {
                    p.IsLocked = true;
                }
                // add special handling for panel environment
                else if (p.IsSource)
                {
                    p.IsLocked = true;
                }

                var parameterGroup = (DriveParameterGroup)parameterListDynamic[group];
                var newViewModel = FileParameterViewModelFactory(fileContent.DriveType, p);
                parameterGroup.Add(newViewModel);
            }


            // Runs after the view models are built and writes RawValue on the same DriveParameter
            // objects from fileContent.ParameterList, using the binary items stored in the
            // archive.
            UpdateRawValuesInDrivePar(fileContent.ParameterList, reader);

            return AssertFileParameterModel(fileContent.DriveType,
                                            parameterListDynamic.Values.ToList(),
                                            fileContent.DriveProperties);
        }

        /// <summary>
        /// Merges a parameter backup into the given drive parameter source
        /// </summary>
        /// <param name="parSrc">The parameter source to be updated via the parameter file</param>
        /// <param name="streamBackup">The stream containing the parameter file as the basis for the update</param>
        /// <returns>true if the backup was merged, otherwise false</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool UpdateParameterValuesFromBackup(IDriveParameterSource parSrc, MemoryStream streamBackup)
        {
            // A null stream returns false without logging.
            if (streamBackup == null) return false;

            var retVal = false;

            try
            {
                // A failure to resolve the reader, like any later exception, is caught below and
                // turns the result into false.
                var reader = InstanceContainer.UnityContainer.Resolve<IBackupFileItemsReader>();
                var deserializer = new UffContainer();
                List<UFFBase> sections = new List<UFFBase>();

                // Make sure we start from the beginning of the stream
                streamBackup.Seek(0, SeekOrigin.Begin);

                foreach (BackupFileItem i in reader.ReadFromBinaryStream(streamBackup))
                {
                    // Only backup items with GroupId 1 or 8 are decoded; all others are skipped.
                    if (i.GroupId != 1 && i.GroupId != 8) continue;

                    try
                    {
                        // A deserialize failure skips just this item, not the whole backup.
                        sections = deserializer.DeSerialize(new MemoryStream(i.Content), false);
                    }
                    catch
                    {
                        continue;
                    }

                    foreach (UFFBase s in sections)
                    {
                        // Application-info and non-UFF sections are skipped, and so is any section
                        // that is not a parameter store section.
                        if (s.SectionType == eUFFSectionType.UFFSEC_APPL_INFO ||
                            s.SectionType == eUFFSectionType.UFFSEC_NONUFFDATA_INFO) continue;

                        var pstore = s as UffParameterStoreSection;
                        if (pstore == null)
                        {
                            continue;
                        }

                        foreach (ParameterStoreData t in pstore.ParameterData)
                        {
                            var paramIndex = t.DataHeader.ParameterIndex;
                            var paramGroup = t.DataHeader.ParameterGroup;

                            // Every group of the source whose Index equals the stored group is
                            // searched, not just the first one.
                            foreach (var pd in parSrc.GroupList)
                            {
                                if (pd.Index != paramGroup) continue;

                                foreach (var parSrcPar in pd.ParameterList)
                                {
                                    // For an instanced parameter the expected index packs the
                                    // instance into the upper 16 bits. Example: instance 3 with
                                    // stored index 5 gives (3 << 16) + 5 = 196613.
                                    int? uniqueIndex = null;
                                    if (parSrcPar.UniqueInstanceNumber.HasValue)
                                    {
                                        // If UniqueInstanceNumber does not parse as UInt32,
                                        // ConvertToUInt32 returns null and this cast throws, so
                                        // the whole merge ends with false.
                                        uniqueIndex = (int)DriveUserConverter.ConvertToUInt32(parSrcPar.UniqueInstanceNumber);
                                        uniqueIndex = (uniqueIndex << 16) + paramIndex;
                                    }

                                    var found = false;
                                    // When the packed index does not match, the plain stored index
                                    // is still tried.
                                    if (uniqueIndex.HasValue && parSrcPar.Index == uniqueIndex)
                                    {
                                        found = true;
                                    }
                                    else if (parSrcPar.Index == paramIndex)
                                    {
                                        found = true;
                                    }

                                    // There is no break, so every matching parameter in the group
                                    // receives the stored value.
                                    if (!found) continue;

                                    UpdateParameterValueFromBackup((DriveParameter)parSrcPar.Parameter, t);

                                    // Source parameters also get their displayed value refreshed
                                    // from the converted Parameter.Value: list parameters as an
                                    // object, others as text.
                                    if (parSrcPar.Parameter.IsSource)
                                    {
                                        if (parSrcPar.Parameter.IsList)
                                        {
                                            parSrcPar.ValueAsObject = parSrcPar.Parameter.Value;
                                        }
                                        else
                                        {
                                            parSrcPar.Value = parSrcPar.Parameter.Value.ToString();
                                        }
                                    }

                                    parSrcPar.IsDummy = false;
                                }
                            }
                        }
                    }
                }

                // True once all items have been processed, even when no stored value matched any
                // parameter.
                retVal = true;
            }
            catch (Exception e)
            {
                Logger.Instance.Error("ParameterReader.UpdateParameterValuesFromBackup: " + e.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Maps the drive type to a source class, ACS800 to FileParameterSourceACSM1 and ACSX80 to
        /// FileParameterSourceACSX80, and gives null for any other type. A driveProperties object
        /// of another type makes the cast throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static FileParameterSource AssertFileParameterModel(ParameterFileContent.DriveTypeEnum driveType, List<IDriveParameterGroup> parameterList, object driveProperties)
        {
            switch (driveType)
            {
                case ParameterFileContent.DriveTypeEnum.ACS800:
                    return new FileParameterSourceACSM1(parameterList, (DriveProperties)driveProperties);
                case ParameterFileContent.DriveTypeEnum.ACSX80:
                    return new FileParameterSourceACSX80(parameterList,
                                                                    (DriveProperties)driveProperties);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Picks the view model class by drive type and casts the parameter to IDriveParameter. Any
        /// other drive type yields null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ParameterViewModel FileParameterViewModelFactory(ParameterFileContent.DriveTypeEnum driveType, object driveParameter)
        {
            switch (driveType)
            {
                case ParameterFileContent.DriveTypeEnum.ACS800:
                    return new ParameterViewModelACS800((IDriveParameter)driveParameter);
                case ParameterFileContent.DriveTypeEnum.ACSX80:
                    return new FileParameterViewModelACSX80((IDriveParameter)driveParameter);
                default:
                    return null;
            }
        }


        /// <summary>
        /// Writes backup values into the matching parameters in drivePar. It decodes the archive's
        /// parameter entry the same way UpdateParameterValuesFromBackup decodes a backup stream.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void UpdateRawValuesInDrivePar(List<DriveParameter> drivePar, List<ZipStream> reader)
        {
            UffContainer deserializer = new UffContainer();
            List<UFFBase> sections = new List<UFFBase>();

            var reader1 = InstanceContainer.UnityContainer.Resolve<IBackupFileItemsReader>();
            // Matches by extension, so an entry named ".parameters" or any name ending in that
            // extension qualifies, and the first one in list order is used.
            var streamPars = reader.FirstOrDefault(stream => GetFileExtension(stream?.FileName) == ".parameters");
            if (streamPars == null)
            {
                return;
            }

            // The stream may already have been read, for example by ReadParametersFromStream when
            // it is the same entry, so it is rewound before parsing.
            streamPars.Stream.Position = 0;

            foreach (BackupFileItem i in reader1.ReadFromBinaryStream(streamPars.Stream))
            {
                // The same GroupId 1 and 8 filter applies as for backup merging.
                if (i.GroupId != 1 && i.GroupId != 8) continue;

                try
                {
                    sections = deserializer.DeSerialize(new MemoryStream(i.Content), false);
                }
                catch
                {
                    continue;
                }

                foreach (UFFBase s in sections)
                {
                    if (s.SectionType == eUFFSectionType.UFFSEC_APPL_INFO || s.SectionType == eUFFSectionType.UFFSEC_NONUFFDATA_INFO) continue;
                    var pstore = s as UffParameterStoreSection;
                    if (pstore == null)
                    {
                        continue;
                    }

                    foreach (var t in pstore.ParameterData)
                    {
                        var paramIndex = t.DataHeader.ParameterIndex;
                        var paramGroup = t.DataHeader.ParameterGroup;

                        foreach (var pd in drivePar)
                        {
                            // A stored value must match both index and group. The break means only
                            // the first matching parameter in drivePar is updated.
                            if (paramIndex != pd.Index || paramGroup != pd.Group) continue;

                            UpdateParameterValueFromBackup(pd, t);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the raw value in the backup DataArea of the parameter
        /// </summary>
        /// <param name="driveParameter">The driveParameter</param>
        /// <param name="backupData">The backup data area of the parameter</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void UpdateParameterValueFromBackup(DriveParameter driveParameter, ParameterStoreData backupData)
        {
            // Type codes 101 through 131 inclusive, and parameter pointers below, take the stored
            // data unconverted.
            if (driveParameter.TypeAsInt >= 101 && driveParameter.TypeAsInt <= 131)
            {
                driveParameter.RawValue = backupData.Data;
                return;
            }
            if (driveParameter.Type == DriveParameterType.ParameterPointer)
            {
                driveParameter.RawValue = backupData.Data;
                return;
            }
            if (driveParameter.NativeDataType == ParameterNativeDataType.Float)
            {
                float fVal;
                // Group 200 floats reinterpret the first four bytes of the stored data's byte form
                // as an IEEE single instead of scaling it.
                if (driveParameter.Group == 200)
                {
                    fVal = BitConverter.ToSingle(BitConverter.GetBytes(backupData.Data), 0);
                }
                else
                {
                    // Other floats are scaled decimals read as a signed int. Example: stored 1234
                    // with DisplayDecimals 2 gives 1234 / 10^2 = 12.34.
                    fVal = (float)((int)backupData.Data / Math.Pow(10, driveParameter.DisplayDecimals));
                }
                driveParameter.RawValue = fVal;
                return;
            }
            // All remaining native types go through the generic ConvertValue extension.
            driveParameter.RawValue = Core.Lib.Extensions.ExtensionMethods.ConvertValue(backupData.Data, driveParameter.NativeDataType);
        }



    }
}
