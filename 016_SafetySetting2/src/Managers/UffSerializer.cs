/*
 * Reads and writes parameter files as UffContainer sections, and fills or reads an
 * ISafetySettingsViewModel. The export paths first order parameters by SafetyOrder. They then turn
 * each value into 16-bit words for a running LANSARA and add store sections, starting a new
 * section when AddData reports SectionFull. The import paths deserialize a file and walk its
 * create sections in fixed passes: definitions first, then value lists, then enumerated names,
 * because the list step looks up parameters that the definition pass created. ImportValuesFromUff
 * returns values and version data instead of changing a view model, and every local file is opened
 * through the injected IFileSystem.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using System.Collections;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using UffTool;
using UffTool.Elements;
using UffTool.Sections;
using UffTool.UffSections;
using Core.Lib.Interface;
using Logger = Core.Lib.BaseClass.Logger;

#endregion

namespace SafetySetting2.Managers
{
    /// <summary>
    /// Keeps no per-call state in fields: every method builds its own UffContainer and its own
    /// streams, and the two injected services are its only fields.
    /// </summary>
    public class UffSerializer
    {
        #region Private fields

        /// <summary>
        /// Opens every local file this class reads or writes, including the hash file that
        /// ExportToUff writes beside a value file.
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// Used only by CreateSafetyView; the other methods log through the static Logger.Instance
        /// instead.
        /// </summary>
        private readonly ICustomLogger logger;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores both services without null checks. A null fileSystem fails only when a method
        /// opens a file, and a null logger fails only when CreateSafetyView reports an error.
        /// </summary>
        public UffSerializer(ICustomLogger logger, IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem;
            this.logger = logger;
        }

        #endregion

        #region Public and internal methods

        /// <summary>
        /// Snapshot of a version section, returned by ImportValuesFromUff. It copies the date,
        /// version and user name into its own properties and keeps no reference to the section.
        /// </summary>
        public class UffFileData
        {
            public UffFileData(UffSafetyParamVersion data)
            {
                SafetyFileDateTime = data.DateAndTime;
                SafetyFileVersion = data.Version;
                User = data.UserName;
                // Strips trailing NUL characters one at a time, so "AB" followed by two NULs
                // becomes "AB", and a name made only of NULs becomes empty. NULs followed by other
                // characters stay in place. A null UserName throws when Length is first read.
                while (User.Length > 0)
                {
                    if (User[User.Length - 1] == (char)0)
                    {
                        User = User.Substring(0, User.Length - 1);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            public DateTime SafetyFileDateTime { get; set; }

            public int SafetyFileVersion { get; set; }

            public string User { get; set; }
        }

        /// <summary>
        /// Adds no members to UffNonUffDataInfo. CreateSafetyView adds an instance of it as the
        /// info section that precedes the HTML payload section.
        /// </summary>
        internal class ForkUffNonUffDataInfo : UffNonUffDataInfo
        {
        }

        /// <summary>
        /// Writes a file that holds a version section and flag sections. Each flag section lists
        /// the indexes of Common-target visible parameters, in SafetyOrder order. A null view model
        /// returns before the file is opened, so nothing is created. Otherwise FileMode.Create
        /// replaces any file already at filepath.
        /// </summary>
        public void CreateLockFile(string filepath, ISafetySettingsViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            UffContainer UffC = new UffContainer();
            Stream FileStream = fileSystem.File.Open(filepath, FileMode.Create);

            // Version
            UffSafetyParamVersion version = new UffSafetyParamVersion(0, viewModel.SafetyFileDateTime, viewModel.SafetyFileVersion, viewModel.User);
            // Added before any flag section, so it comes first in the container that Serialize
            // writes.
            UffC.AddUffSection(version);

            // Builds the list in SafetyOrder order rather than VisibleParameters order. A position
            // that matches no visible parameter adds nothing. Every visible parameter that matches
            // a position is added, so a group and index repeated in either list is repeated in the
            // output.
            List<SafetyParameter> orderedParams = new List<SafetyParameter>();
            foreach (SafetyFunctionGrpIndex position in viewModel.SafetyOrder)
            {
                foreach (SafetyParameter param in viewModel.VisibleParameters)
                {
                    if (position.Group == param.Group && position.Index == param.Index)
                    {
                        orderedParams.Add(param);
                    }
                }
            }

            // Flags, one section per group
            UffParFlag flags = null;
            // Starts at -1 so that the first Common parameter opens a section, unless its Group is
            // itself -1.
            int lastGroup = -1;
            foreach (SafetyParameter param in orderedParams)
            {
                // Only Common-target parameters go into flag sections. An FSO parameter is skipped
                // without closing the section that is open.
                if (param.Target != SafetyParameterTarget.Common)
                {
                    continue;
                }

                // A new section opens whenever the group differs from the previous Common
                // parameter's group, not once per distinct group. SafetyOrder groups 3, 3, 4, 3
                // produce sections for 3, then 4, then 3 again.
                if (param.Group != lastGroup)
                {
                    lastGroup = param.Group;
                    if (flags != null)
                    {
                        UffC.AddUffSection(flags);
                    }

                    // In an unchecked context the byte casts keep only the low 8 bits, so group
                    // 300 is written as 44. The index cast below behaves the same way.
                    flags = new UffParFlag(FlagAttribute.param_set_wp_firmware, (byte)param.Group);
                }

                // flags is null here only while the leading Common parameters have Group -1, which
                // equals the starting lastGroup. Those parameters are left out of the file.
                if (flags != null)
                {
                    flags.AddParam((byte)param.Index);
                }
            }

            // Adds the last open section, because the loop adds a section only when the next group
            // starts. With no Common parameters the file holds only the version section.
            if (flags != null)
            {
                UffC.AddUffSection(flags);
            }

            // Serialize
            UffC.Serialize(FileStream);
            FileStream.Close();
        }

        /// <summary>
        /// Renders the visible parameters to an HTML view and wraps the bytes as the payload of a
        /// UffEndAndNonUffData section. It then writes the serialized container to the server file
        /// SafetyConstants.SafetySettingFileName for the view model's channel and node. It returns
        /// false for a null view model or server, or when rendering, serializing or writing throws.
        /// Such errors are logged and not rethrown.
        /// </summary>
        public bool CreateSafetyView(ISafetySettingsViewModel viewModel)
        {
            if (viewModel != null)
            {
                var success = true;

                // Checked before any stream is created, so a view model without a server returns
                // false without logging.
                if (viewModel.Server == null)
                {
                    return false;
                }

                // Both streams are created as MemoryStream, and the casts to MemoryStream further
                // down depend on that.
                Stream HTMLStream = new MemoryStream();
                Stream OSPStream1 = new MemoryStream();
                try
                {
                    UffContainer UffC = new UffContainer();

                    // Section
                    ForkUffNonUffDataInfo NonUffDataInfo = new ForkUffNonUffDataInfo();
                    // Marks the payload as uncompressed, matching the UncompressedPayload list
                    // filled below.
                    NonUffDataInfo.NonUffDataCompressed = false;
                    UffEndAndNonUffData NonUffData = new UffEndAndNonUffData(false);

                    // HTML View
                    Utils.CreateSafetyViewFile(viewModel?.VisibleParameters.ToList(), (MemoryStream)HTMLStream);

                    // Seeks to the start before reading, so the copy covers the whole rendered
                    // stream wherever rendering left its position.
                    byte[] NonUffBinData = new byte[HTMLStream.Length];
                    HTMLStream.Seek(0, SeekOrigin.Begin);
                    HTMLStream.Read(NonUffBinData, 0, NonUffBinData.Length);

                    // The payload is filled before the sections are added and serialized, so
                    // Serialize writes the complete HTML bytes.
                    NonUffData.UncompressedPayload.AddRange(NonUffBinData);

                    // Sections
                    UffC.AddUffSection(NonUffDataInfo);
                    // The info section is added ahead of the data section that carries the HTML.
                    UffC.AddUffSection(NonUffData);

                    // Serialize
                    UffC.Serialize(OSPStream1);

                    if (OSPStream1 != null)
                    {
                        try
                        {
                            // Sends the whole serialized container as one byte array. A failure
                            // here is caught by the inner catch, logged with its own message, and
                            // sets success to false without reaching the outer catch.
                            viewModel.Server.WriteFile(
                                viewModel.Channel,
                                viewModel.Node,
                                0,
                                "",
                                SafetyConstants.SafetySettingFileName,
                                ((MemoryStream)OSPStream1).ToArray());
                        }
                        catch (Exception ex)
                        {
                            logger.Error("Failed to update safety settings on the server file system. Reason: " + ex.Message);
                            success = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures in rendering, section building or serialization. When one
                    // of these throws, the server write is never attempted.
                    logger.Error("Failed to generate safety setting view file. Reason:" + ex.Message);
                    success = false;
                }
                finally
                {
                    // Runs on every path once the streams exist, including after either catch.
                    HTMLStream.Dispose();
                    OSPStream1?.Close();
                }

                return success;
            }

            return false;
        }

        /// <summary>
        /// Writes the value file. The first pass computes a LANSARA over every visible, non-group
        /// parameter of both targets, except the one at index 254. The second pass writes the
        /// Common values and stores that LANSARA as the value of any index-254 parameter. When the
        /// target is Cache, a third pass writes the FSO values, and a hash file is written next to
        /// the value file. With the Drive target, no hash file is written.
        /// </summary>
        public void ExportToUff(string filepath, UffSafetyParamVersion paramVersion, SafetyFuncSource safetyFileTarget, List<SafetyFunctionGrpIndex> safetyOrder, List<SafetyParameter> parameters)
        {
            // The LANSARA starts at 0xFFFF and is carried through every UpdateLansara call, in the order
            // of safetyOrderedParams. Reordering the parameters changes the checksum.
            ushort u16LANSARA = 0xFFFF;

            UffContainer UffC = new UffContainer();
            // Opened with FileMode.Create and the default read-write access. The hash step near
            // the end seeks back and deserializes this same stream, which needs read access.
            Stream fileStream = fileSystem.File.Open(filepath, FileMode.Create);

            int cnt = 0;

            // Section
            UffC.AddUffSection((UFFBase)paramVersion);

            // Section 4
            UffParameterStoreSection paramsStoreSection = new UffParameterStoreSection((uint)0, (uint)0);

            // Only visible parameters are kept, and their order follows safetyOrder. A hidden
            // parameter is neither written nor included in the LANSARA.
            List<SafetyParameter> safetyOrderedParams = new List<SafetyParameter>();
            // For each position every parameter is tested, so the cost is positions times
            // parameters. A group and index that appears twice among the visible parameters is
            // added twice and counted twice in the LANSARA.
            foreach (SafetyFunctionGrpIndex position in safetyOrder)
            {
                foreach (SafetyParameter param in parameters)
                {
                    if (!param.IsHidden)
                    {
                        if (position.Group == param.Group && position.Index == param.Index)
                        {
                            safetyOrderedParams.Add(param);
                        }
                    }
                }
            }

            // LANSARA pass. It must run to completion before the write passes, because the index-254
            // parameter receives the finished LANSARA as its value.
            foreach (SafetyParameter param in safetyOrderedParams)
            {
                // Group rows carry no value and are left out of the LANSARA and of every write
                // pass.
                if (!param.IsGroup)
                {
                    byte u8Group = (byte)param.Group;
                    byte u8Param = (byte)param.Index;
                    int s32Value = 0;
                    byte dispType = param.UnitRaw;
                    byte dispFormat = param.DisplayFormatRaw;

                    // Index 254 holds the checksum itself, so it is kept out of its own LANSARA.
                    if (u8Param != 254)
                    {
                        // couldParse becomes true whenever no exception is thrown, whether or not
                        // TryParse succeeds, and a failed parse leaves parseValue at 0. It stays
                        // false only when reading the value throws, for example on a null Value,
                        // and the parameter then adds nothing to the LANSARA.
                        double parseValue = 0;
                        var couldParse = false;
                        // With ValueAsObject null, the number comes from Value, or from RawValue
                        // for enumerated parameters. An enumerated parameter with an empty Value
                        // is skipped.
                        if (param.ValueAsObject == null)
                        {
                            try
                            {
                                if (param.ValueType == SafetyParameterType.Enumerated)
                                {
                                    if (!string.IsNullOrEmpty(param.Value))
                                    {
                                        // Enumerated parameters parse RawValue, not Value; Value
                                        // is only tested for emptiness. Parsing uses the en-US
                                        // culture whatever the machine culture is.
                                        double.TryParse(param.RawValue.ToString(), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out parseValue);
                                        couldParse = true;
                                    }
                                }
                                else
                                {
                                    double.TryParse(param.Value.ToString(), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out parseValue);
                                    couldParse = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Error(GetType(), "Couldn't convert param.Value to double: " + ex.Message);
                            }
                        }
                        else
                        {
                            try
                            {
                                // ValueAsObject takes precedence over Value whenever it is set.
                                double.TryParse(param.ValueAsObject.ToString(), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out parseValue);
                                couldParse = true;
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Error(GetType(), "Couldn't convert param.ValueAsObject to double: " + ex.Message);
                            }
                        }

                        // Each type branch below is tested on its own. A parameter whose ValueType
                        // matches none of them still counts as parsed but adds nothing to the
                        // LANSARA.
                        if (couldParse)
                        {
                            cnt++;
                            if (param.ValueType == SafetyParameterType.Int32)
                            {
                                // Convert.ToInt32 reads ValueAsObject, not parseValue, so a null
                                // ValueAsObject gives 0 and a numeric string is converted
                                // directly. Scaling by 10 to the power DisplayFormatRaw turns 12
                                // with format 2 into 1200.
                                s32Value = Convert.ToInt32(param.ValueAsObject);
                                s32Value *= (int)Math.Pow(10, dispFormat);
                                // The scaled value is boxed as an int, so UpdateLansara takes its
                                // int branch and feeds both 16-bit halves.
                                UpdateLansara(s32Value, ref u16LANSARA);
                            }

                            if (param.ValueType == SafetyParameterType.Int16)
                            {
                                // Keeps only the low 16 bits as a signed short: 40000 has bytes 40
                                // 9C 00 00 and reads back as -25536, while -5 stays -5. Scaling
                                // comes after the cut, so 300 with format 3 gives 300000.
                                int s16Value = Convert.ToInt32(param.ValueAsObject);
                                var s16_bytes = new byte[8];
                                s16_bytes = BitConverter.GetBytes(s16Value);
                                int s32_temp = BitConverter.ToInt16(s16_bytes, 0);
                                s32_temp *= (int)Math.Pow(10, dispFormat);
                                s32Value = s32_temp;
                                UpdateLansara(s32Value, ref u16LANSARA);
                            }

                            if (param.ValueType == SafetyParameterType.Enumerated)
                            {
                                // Enumerated parameters use parseValue rather than ValueAsObject.
                                // Convert.ToInt32 on a double rounds to the nearest even number,
                                // so 2.5 becomes 2, and then the low 16 bits are kept as in the
                                // Int16 branch.
                                int s16Value = Convert.ToInt32(parseValue);
                                var s16_bytes = new byte[8];
                                s16_bytes = BitConverter.GetBytes(s16Value);
                                int s32_temp = BitConverter.ToInt16(s16_bytes, 0);
                                s32_temp *= (int)Math.Pow(10, dispFormat);
                                s32Value = s32_temp;
                                UpdateLansara(s32Value, ref u16LANSARA);
                            }

                            if (param.ValueType == SafetyParameterType.PackedBoolean)
                            {
                                // Packed booleans keep the low 16 bits, sign-extended, and are
                                // never scaled by DisplayFormatRaw, so 0xFFFF feeds -1 into the
                                // LANSARA.
                                int s16Value = Convert.ToInt32(param.ValueAsObject);
                                var s16_bytes = new byte[8];
                                s16_bytes = BitConverter.GetBytes(s16Value);
                                var s32_temp = BitConverter.ToInt16(s16_bytes, 0);
                                s32Value = s32_temp;
                                UpdateLansara(s32Value, ref u16LANSARA);
                            }

                            if (param.ValueType == SafetyParameterType.UInt16)
                            {
                                // Convert.ToUInt32 throws on a negative number or on a string with
                                // a fraction, and no catch in this pass handles that throw.
                                uint u16Value = Convert.ToUInt32(param.ValueAsObject);
                                var u16_bytes = new byte[8];
                                u16_bytes = BitConverter.GetBytes(u16Value);
                                // The low 16 bits are kept unsigned, so 70000 becomes 4464.
                                // u32_temp stays a uint, so UpdateLansara takes its uint branch
                                // instead of feeding two zero words.
                                uint u32_temp = BitConverter.ToUInt16(u16_bytes, 0);
                                u32_temp *= (uint)Math.Pow(10, dispFormat);
                                UpdateLansara(u32_temp, ref u16LANSARA);
                            }

                            if (param.ValueType == SafetyParameterType.UInt32)
                            {
                                uint u32Value = Convert.ToUInt32(param.ValueAsObject);
                                // In an unchecked context the uint multiply wraps on overflow
                                // instead of throwing.
                                u32Value *= (uint)Math.Pow(10, dispFormat);
                                UpdateLansara(u32Value, ref u16LANSARA);
                            }

                            if (param.ValueType == SafetyParameterType.Real32)
                            {
                                // Real32 parses Value again with NumberStyles.Float and ignores
                                // the earlier parse. Text that does not parse becomes NaN, and the
                                // bits of that NaN then feed the LANSARA.
                                if (!double.TryParse(param.Value, NumberStyles.Float, CultureInfo.GetCultureInfo("en-US"), out parseValue))
                                {
                                    parseValue = Double.NaN;
                                }

                                // The value is narrowed to float before hashing, so the LANSARA
                                // sees the four single-precision bytes: 1.0 feeds 0x0000 and then
                                // 0x3F80.
                                var fValue = (float)parseValue;
                                UpdateLansara(fValue, ref u16LANSARA);
                            }
                        }
                    }
                }
            }

            // Write pass for the Common store section. FSO parameters are skipped here, but they
            // were part of the LANSARA above.
            foreach (SafetyParameter param in safetyOrderedParams)
            {
                // Takes every non-group parameter whose target is anything other than FSO, and
                // writes it to the UffParameterStoreSection chain.
                if (!param.IsGroup && param.Target != SafetyParameterTarget.FSO)
                {
                    byte u8Group = (byte)param.Group;
                    byte u8Param = (byte)param.Index;
                    int s32Value = 0;
                    ValueDataType eDataType = ValueDataType.U16;
                    byte dispType = param.UnitRaw;
                    byte dispFormat = param.DisplayFormatRaw;
                    double parseValue = 0;

                    // Before the write pass, the checksum parameter receives the LANSARA computed
                    // above. It is stored as a decimal string, so the UInt16 path below converts
                    // it back to a number. This also changes the caller's parameter object.
                    if (u8Param == 254)
                    {
                        param.Value = u16LANSARA.ToString();
                        // These assignments run before the value is read, so the index-254 entry
                        // always takes the ValueAsObject path. Its string then goes through
                        // whichever type branch its ValueType selects.
                        param.ValueAsObject = u16LANSARA.ToString();
                    }

                    // Values are read by the same rules as in the LANSARA pass, so a parameter
                    // skipped there is skipped here too. The exception is index 254, which now
                    // always has a value.
                    var couldParse = false;
                    if (param.ValueAsObject == null)
                    {
                        try
                        {
                            if (param.ValueType == SafetyParameterType.Enumerated)
                            {
                                if (!string.IsNullOrEmpty(param.Value))
                                {
                                    double.TryParse(param.RawValue.ToString(), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out parseValue);
                                    couldParse = true;
                                }
                            }
                            else
                            {
                                double.TryParse(param.Value.ToString(), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out parseValue);
                                couldParse = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error(GetType(), "Couldn't convert param.Value to double: " + ex.Message);
                        }
                    }
                    else
                    {
                        try
                        {
                            double.TryParse(param.ValueAsObject.ToString(), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out parseValue);
                            couldParse = true;
                        }
                        catch (Exception ex)
                        {
                            Logger.Instance.Error(GetType(), "Couldn't convert param.ValueAsObject to double: " + ex.Message);
                        }
                    }

                    if (couldParse)
                    {
                        cnt++;
                        if (param.ValueType == SafetyParameterType.Int32)
                        {
                            s32Value = Convert.ToInt32(param.ValueAsObject);
                            s32Value *= (int)Math.Pow(10, dispFormat);
                            // E_EXT_I32 marks a full signed 32-bit value. ImportValuesFromUff
                            // reads this tag back through ToSigned32BitInt.
                            eDataType = ValueDataType.E_EXT_I32;

                            // AddData returns SectionFull when the entry does not fit. The full
                            // section is then added to the container, a new section is started,
                            // and the same entry is tried once more. If even the empty section
                            // reports full, the export throws "Overflow". Every branch in both
                            // write passes follows this pattern.
                            if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                            {
                                UffC.AddUffSection(paramsStoreSection);
                                paramsStoreSection = new UffParameterStoreSection((uint)0, (uint)0);

                                if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                {
                                    throw new Exception("Overflow");
                                }
                            }
                        }

                        if (param.ValueType == SafetyParameterType.Int16)
                        {
                            int s16Value = Convert.ToInt32(param.ValueAsObject);
                            var s16_bytes = new byte[8];
                            s16_bytes = BitConverter.GetBytes(s16Value);
                            int s32_temp = BitConverter.ToInt16(s16_bytes, 0);
                            s32_temp *= (int)Math.Pow(10, dispFormat);
                            s32Value = s32_temp;
                            // Tagged Int16 but passed as the scaled 32-bit int, which can exceed
                            // the 16-bit range after scaling.
                            eDataType = ValueDataType.Int16;

                            if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                            {
                                UffC.AddUffSection(paramsStoreSection);
                                paramsStoreSection = new UffParameterStoreSection((uint)0, (uint)0);

                                if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                {
                                    throw new Exception("Overflow");
                                }
                            }
                        }

                        if (param.ValueType == SafetyParameterType.Enumerated)
                        {
                            // Written with the Int16 tag like a signed 16-bit value. The number
                            // written is the list value taken from RawValue or ValueAsObject.
                            int s16Value = Convert.ToInt32(parseValue);
                            var s16_bytes = new byte[8];
                            s16_bytes = BitConverter.GetBytes(s16Value);
                            int s32_temp = BitConverter.ToInt16(s16_bytes, 0);
                            s32_temp *= (int)Math.Pow(10, dispFormat);
                            s32Value = s32_temp;
                            eDataType = ValueDataType.Int16;

                            if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                            {
                                UffC.AddUffSection(paramsStoreSection);
                                paramsStoreSection = new UffParameterStoreSection((uint)0, (uint)0);

                                if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                {
                                    throw new Exception("Overflow");
                                }
                            }
                        }

                        if (param.ValueType == SafetyParameterType.PackedBoolean)
                        {
                            int s16Value = Convert.ToInt32(param.ValueAsObject);
                            var s16_bytes = new byte[8];
                            s16_bytes = BitConverter.GetBytes(s16Value);
                            var s32_temp = BitConverter.ToInt16(s16_bytes, 0);
                            s32Value = s32_temp;
                            eDataType = ValueDataType.Int16;

                            // This first AddData passes UnitRaw and DisplayFormatRaw straight from
                            // the parameter. Those are the same values the retry passes as
                            // dispType and dispFormat.
                            if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, param.UnitRaw, param.DisplayFormatRaw))
                            {
                                UffC.AddUffSection(paramsStoreSection);
                                paramsStoreSection = new UffParameterStoreSection((uint)0, (uint)0);

                                if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                {
                                    throw new Exception("Overflow");
                                }
                            }
                        }

                        if (param.ValueType == SafetyParameterType.UInt16)
                        {
                            uint u16Value = Convert.ToUInt32(param.ValueAsObject);
                            var u16_bytes = new byte[8];
                            u16_bytes = BitConverter.GetBytes(u16Value);
                            uint u32_temp = BitConverter.ToUInt16(u16_bytes, 0);
                            u32_temp *= (uint)Math.Pow(10, dispFormat);
                            u16Value = u32_temp;
                            // The 16-bit unsigned value and the 32-bit unsigned value below are
                            // both tagged Int16 in the file. Readers depend on this tag, so
                            // changing it changes how the value is read back.
                            eDataType = ValueDataType.Int16;

                            // u16Value holds the scaled, truncated value as a uint, so AddData
                            // receives a uint here, while the Int32, Int16 and enumerated branches
                            // pass an int.
                            if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, u16Value, dispType, dispFormat))
                            {
                                UffC.AddUffSection(paramsStoreSection);
                                paramsStoreSection = new UffParameterStoreSection((uint)0, (uint)0);

                                if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, u16Value, dispType, dispFormat))
                                {
                                    throw new Exception("Overflow");
                                }
                            }
                        }

                        if (param.ValueType == SafetyParameterType.UInt32)
                        {
                            uint u32Value = Convert.ToUInt32(param.ValueAsObject);
                            eDataType = ValueDataType.Int16;
                            u32Value *= (uint)Math.Pow(10, dispFormat);
                            if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, u32Value, dispType, dispFormat))
                            {
                                UffC.AddUffSection(paramsStoreSection);
                                paramsStoreSection = new UffParameterStoreSection((uint)0, (uint)0);

                                if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, u32Value, dispType, dispFormat))
                                {
                                    throw new Exception("Overflow");
                                }
                            }
                        }

                        if (param.ValueType == SafetyParameterType.Real32)
                        {
                            // Uses the same NaN fallback as the LANSARA pass, so the stored float
                            // and the hashed float come from the same text.
                            if (!double.TryParse(param.Value, NumberStyles.Float, CultureInfo.GetCultureInfo("en-US"), out parseValue))
                            {
                                parseValue = Double.NaN;
                            }

                            // E_EXT_FLOAT makes ImportValuesFromUff rebuild the value from the raw
                            // bits with BitConverter.ToSingle.
                            eDataType = ValueDataType.E_EXT_FLOAT;

                            float fValue = (float)parseValue;
                            if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, fValue, dispType, dispFormat))
                            {
                                UffC.AddUffSection(paramsStoreSection);
                                paramsStoreSection = new UffParameterStoreSection((uint)0, (uint)0);

                                if (eUffSecRetVal.SectionFull == paramsStoreSection.AddData(u8Param, u8Group, eDataType, 0, fValue, dispType, dispFormat))
                                {
                                    throw new Exception("Overflow");
                                }
                            }
                        }
                    }
                }
            }

            // Added without a check, so the container holds a UffParameterStoreSection even when
            // no Common value was written.
            UffC.AddUffSection(paramsStoreSection);

            // Params FSO
            if (safetyFileTarget == SafetyFuncSource.FSO)
            {
                // Only the FSO target builds this separate UffSafetyParamStoreSection chain. Any
                // other target except Drive skips it but still writes the hash file below.
                UffSafetyParamStoreSection paramsFSOStoreSection = new UffSafetyParamStoreSection((uint)0, (uint)0);

                foreach (var param in safetyOrderedParams)
                {
                    // Uses the Common pass's filter in reverse: every non-group parameter whose
                    // target is not Common.
                    if (!param.IsGroup && param.Target != SafetyParameterTarget.Common)
                    {
                        byte u8Group = (byte)param.Group;
                        byte u8Param = (byte)param.Index;
                        int s32Value = 0;
                        ValueDataType eDataType = ValueDataType.U16;
                        byte dispType = param.UnitRaw;
                        byte dispFormat = param.DisplayFormatRaw;
                        double parseValue = 0;

                        // The FSO index-254 parameter receives the same LANSARA as the Common one,
                        // a value computed over parameters of both targets.
                        if (u8Param == 254)
                        {
                            param.Value = u16LANSARA.ToString();
                            param.ValueAsObject = u16LANSARA.ToString();
                        }

                        var couldParse = false;
                        if (param.ValueAsObject == null)
                        {
                            try
                            {
                                if (param.ValueType == SafetyParameterType.Enumerated)
                                {
                                    if (!string.IsNullOrEmpty(param.Value))
                                    {
                                        double.TryParse(param.RawValue.ToString(), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out parseValue);
                                        couldParse = true;
                                    }
                                }
                                else
                                {
                                    double.TryParse(param.Value.ToString(), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out parseValue);
                                    couldParse = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Error(GetType(), "Couldn't convert param.Value to double: " + ex.Message);
                            }
                        }
                        else
                        {
                            try
                            {
                                double.TryParse(param.ValueAsObject.ToString(), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out parseValue);
                                couldParse = true;
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Error(GetType(), "Couldn't convert param.ValueAsObject to double: " + ex.Message);
                            }
                        }

                        if (couldParse)
                        {
                            cnt++;
                            // The branches match the Common pass one for one. Only the section
                            // type differs, and it fills and splits on SectionFull in the same
                            // way.
                            if (param.ValueType == SafetyParameterType.Int32)
                            {
                                s32Value = Convert.ToInt32(param.ValueAsObject);
                                s32Value *= (int)Math.Pow(10, dispFormat);
                                eDataType = ValueDataType.E_EXT_I32;

                                if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                {
                                    UffC.AddUffSection(paramsFSOStoreSection);
                                    paramsFSOStoreSection = new UffSafetyParamStoreSection((uint)0, (uint)0);

                                    if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                    {
                                        throw new Exception("Overflow");
                                    }
                                }
                            }

                            if (param.ValueType == SafetyParameterType.Int16)
                            {
                                int s16Value = Convert.ToInt32(param.ValueAsObject);
                                var s16_bytes = new byte[8];
                                s16_bytes = BitConverter.GetBytes(s16Value);
                                int s32_temp = BitConverter.ToInt16(s16_bytes, 0);
                                s32_temp *= (int)Math.Pow(10, dispFormat);
                                s32Value = s32_temp;
                                eDataType = ValueDataType.Int16;

                                if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                {
                                    UffC.AddUffSection(paramsFSOStoreSection);
                                    paramsFSOStoreSection = new UffSafetyParamStoreSection((uint)0, (uint)0);

                                    if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                    {
                                        throw new Exception("Overflow");
                                    }
                                }
                            }

                            if (param.ValueType == SafetyParameterType.Enumerated)
                            {
                                int s16Value = Convert.ToInt32(parseValue);
                                var s16_bytes = new byte[8];
                                s16_bytes = BitConverter.GetBytes(s16Value);
                                int s32_temp = BitConverter.ToInt16(s16_bytes, 0);
                                s32_temp *= (int)Math.Pow(10, dispFormat);
                                s32Value = s32_temp;
                                eDataType = ValueDataType.Int16;

                                if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                {
                                    UffC.AddUffSection(paramsFSOStoreSection);
                                    paramsFSOStoreSection = new UffSafetyParamStoreSection((uint)0, (uint)0);

                                    if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                    {
                                        throw new Exception("Overflow");
                                    }
                                }
                            }

                            if (param.ValueType == SafetyParameterType.PackedBoolean)
                            {
                                int s16Value = Convert.ToInt32(param.ValueAsObject);
                                var s16_bytes = new byte[8];
                                s16_bytes = BitConverter.GetBytes(s16Value);
                                var s32_temp = BitConverter.ToInt16(s16_bytes, 0);
                                s32Value = s32_temp;
                                eDataType = ValueDataType.Int16;

                                if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, param.UnitRaw, param.DisplayFormatRaw))
                                {
                                    UffC.AddUffSection(paramsFSOStoreSection);
                                    paramsFSOStoreSection = new UffSafetyParamStoreSection((uint)0, (uint)0);

                                    if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, s32Value, dispType, dispFormat))
                                    {
                                        throw new Exception("Overflow");
                                    }
                                }
                            }

                            if (param.ValueType == SafetyParameterType.UInt16)
                            {
                                uint u16Value = Convert.ToUInt32(param.ValueAsObject);
                                var u16_bytes = new byte[8];
                                u16_bytes = BitConverter.GetBytes(u16Value);
                                uint u32_temp = BitConverter.ToUInt16(u16_bytes, 0);
                                u32_temp *= (uint)Math.Pow(10, dispFormat);
                                u16Value = u32_temp;
                                eDataType = ValueDataType.Int16;

                                if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, u16Value, dispType, dispFormat))
                                {
                                    UffC.AddUffSection(paramsFSOStoreSection);
                                    paramsFSOStoreSection = new UffSafetyParamStoreSection((uint)0, (uint)0);

                                    if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, u16Value, dispType, dispFormat))
                                    {
                                        throw new Exception("Overflow");
                                    }
                                }
                            }

                            if (param.ValueType == SafetyParameterType.UInt32)
                            {
                                uint u32Value = Convert.ToUInt32(param.ValueAsObject);
                                eDataType = ValueDataType.Int16;
                                u32Value *= (uint)Math.Pow(10, dispFormat);
                                if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, u32Value, dispType, dispFormat))
                                {
                                    UffC.AddUffSection(paramsFSOStoreSection);
                                    paramsFSOStoreSection = new UffSafetyParamStoreSection((uint)0, (uint)0);

                                    if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, u32Value, dispType, dispFormat))
                                    {
                                        throw new Exception("Overflow");
                                    }
                                }
                            }

                            if (param.ValueType == SafetyParameterType.Real32)
                            {
                                if (!double.TryParse(param.Value, NumberStyles.Float, CultureInfo.GetCultureInfo("en-US"), out parseValue))
                                {
                                    parseValue = Double.NaN;
                                }

                                eDataType = ValueDataType.E_EXT_FLOAT;

                                float fValue = (float)parseValue;
                                if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, fValue, dispType, dispFormat))
                                {
                                    UffC.AddUffSection(paramsFSOStoreSection);
                                    paramsFSOStoreSection = new UffSafetyParamStoreSection((uint)0, (uint)0);

                                    if (eUffSecRetVal.SectionFull == paramsFSOStoreSection.AddData(u8Param, u8Group, eDataType, 0, fValue, dispType, dispFormat))
                                    {
                                        throw new Exception("Overflow");
                                    }
                                }
                            }
                        }
                    }
                }

                // Added even when empty, as with the Common section.
                UffC.AddUffSection(paramsFSOStoreSection);
            }
            // Serialize runs before the Drive check, so a Drive export still produces the full
            // value file. It is then closed without a hash file.
            UffC.Serialize(fileStream);
            if (safetyFileTarget == SafetyFuncSource.Drive)
            {
                fileStream.Close();
                return;
            }
            // The hash array holds room for 10 entries, but only lansaraIdx entries are used and
            // written. Here that is two: the value LANSARA and the LANSARA of the first section.
            int crcs = 10;

            // lansaraIdx counts the used hash entries and is the next free slot. Entry 0 is the
            // value LANSARA from the first pass.
            uint lansaraIdx = 0;
            // Kept apart from u16LANSARA. This value starts again at 0xFFFF and combines the hash
            // entries into the file LANSARA.
            ushort lansara = 0xFFFF;
            uint[] hashArr = new uint[crcs];
            hashArr[lansaraIdx] = u16LANSARA;
            lansaraIdx++;

            // Rewinds the stream that was just written so DeSerialize reads the container back.
            // The section LANSARA therefore comes from the read-back data, not from the sections
            // in memory.
            fileStream.Seek(0, SeekOrigin.Begin);
            List<UFFBase> deserializedData = UffC.DeSerialize(fileStream, false);

            // Runs once and takes only the Lansara of the first section that DeSerialize returns.
            // A larger bound would take more sections, up to the nine slots of hashArr left after
            // entry 0.
            for (int index = 0; index < 1; index += 1)
            {
                hashArr[lansaraIdx] = deserializedData.ElementAt(index).Lansara;
                lansaraIdx++;
            }

            // Closed before the hash file is opened and after the read-back finishes.
            fileStream.Close();

            // The file LANSARA is computed over the used entries in order, each fed to UpdateLansara as a
            // uint, with a starting value of 0xFFFF.
            for (int cntLansara = 0; cntLansara < lansaraIdx; cntLansara++)
            {
                // Each entry is boxed as a uint, so UpdateLansara splits it into two words. With
                // two entries, four words go in.
                UpdateLansara(hashArr[cntLansara], ref lansara);
            }

            // Places the hash file in the folder of filepath by cutting at the last backslash:
            // dir\values.uff gives dir\ followed by SafetyConstants.LedaHash. A path without a
            // backslash makes Substring throw after the value file has already been written.
            string hashFileName = filepath.Substring(0, filepath.LastIndexOf('\\')) + "\\" + SafetyConstants.LedaHash;
            // Layout: the combined LANSARA as a 4-byte uint, then each used hash entry as a 4-byte
            // uint. With two entries the file is 12 bytes, all little-endian as BinaryWriter
            // writes them.
            using (BinaryWriter writer = new BinaryWriter(fileSystem.File.Open(hashFileName, FileMode.Create)))
            {
                // Widened to uint, so the first field is 4 bytes wide like the entries that follow
                // it.
                uint fileLansara = lansara;
                writer.Write(fileLansara);
                for (int cntLansara = 0; cntLansara < lansaraIdx; cntLansara++)
                {
                    writer.Write(hashArr[cntLansara]);
                }
            }

        }

        /// <summary>
        /// Rebuilds parameter definitions, value lists and SafetyOrder from a definition file.
        /// Parameters with the same group and index are updated in place, and parameters that are
        /// not in the file stay in viewModel.Parameters. A null path or view model returns without
        /// any change.
        /// </summary>
        public void ImportDefinitionsFromUff(string uffFilepath, ISafetySettingsViewModel viewModel)
        {
            if (uffFilepath == null || viewModel == null)
            {
                return;
            }

            // Any exception that escapes the passes, such as a file that cannot be opened or a
            // DeSerialize failure, is replaced by a plain Exception whose message leaves out the
            // cause.
            try
            {
                UffContainer UffC = new UffContainer();

                List<UFFBase> dsData;
                // The stream is disposed right after DeSerialize, so all passes below work only on
                // the returned section list.
                using (Stream stream = fileSystem.File.OpenRead(uffFilepath))
                {
                    dsData = UffC.DeSerialize(stream, false);
                }

                // Cleared only after the file has been read, so a file that cannot be opened or
                // deserialized leaves the old order in place.
                viewModel.SafetyOrder.Clear();

                // Pass one reads Common definitions from UffParCreate sections in file order. That
                // order also becomes the start of SafetyOrder.
                foreach (UFFBase uff in dsData)
                {
                    // GetType equality matches only the exact class; a subclass of UffParCreate is
                    // not read here.
                    if (uff.GetType() == typeof(UffParCreate))
                    {
                        UffParCreate paramSection = uff as UffParCreate;
                        if (paramSection != null)
                        {
                            try
                            {
                                // A failing header is caught by the inner catch, so one bad entry
                                // skips only itself. The outer catch covers failures while
                                // enumerating Params.
                                foreach (ElemHeader header in paramSection.Params)
                                {
                                    try
                                    {
                                        eElementType elementType = header.ElementType;
                                        SafetyParameterType genType;
                                        if (elementType == eElementType.GenInt)
                                        {
                                            GenInt genInt = header as GenInt;
                                            if (genInt != null)
                                            {
                                                // fromUffInternalType throws for an internal type it
                                                // does not map, and the catch below then skips this
                                                // header. A GenInt that maps to a type other than
                                                // Int32 or UInt32 is skipped silently and gets no
                                                // SafetyOrder entry.
                                                genType = fromUffInternalType(genInt.InternalType);
                                                if (genType == SafetyParameterType.Int32)
                                                {
                                                    // Signed values pass through ConvertToInt, while the
                                                    // UInt32 branch passes Max, Min and Default
                                                    // unconverted. decimals is 0 for every integer type.
                                                    AddOrUpdateParameter(viewModel, genInt.Max.ConvertToInt(), genInt.Min.ConvertToInt(), genInt.Default.ConvertToInt(), genType, (byte)genInt.Unit, (byte)genInt.DisplayFormat, 0, genInt.Group, genInt.ParamIndex, genInt.Flags, SafetyParameterTarget.Common);
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = genInt.Group, Index = genInt.ParamIndex });
                                                }
                                                else if (genType == SafetyParameterType.UInt32)
                                                {
                                                    AddOrUpdateParameter(viewModel, genInt.Max, genInt.Min, genInt.Default, genType, (byte)genInt.Unit, (byte)genInt.DisplayFormat, 0, genInt.Group, genInt.ParamIndex, genInt.Flags, SafetyParameterTarget.Common);
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = genInt.Group, Index = genInt.ParamIndex });
                                                }
                                            }
                                        }
                                        else if (elementType == eElementType.Par16Bit)
                                        {
                                            Par16Bit par16Bit = header as Par16Bit;
                                            if (par16Bit != null)
                                            {
                                                genType = fromUffInternalType(par16Bit.InternalType);
                                                if (genType == SafetyParameterType.Int16)
                                                {
                                                    AddOrUpdateParameter(viewModel, par16Bit.Max.ConvertToInt(), par16Bit.Min.ConvertToInt(), par16Bit.Default.ConvertToInt(), genType, (byte)par16Bit.Unit, (byte)par16Bit.DisplayFormat, 0, par16Bit.Group, par16Bit.ParamIndex, par16Bit.Flags, SafetyParameterTarget.Common);
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = par16Bit.Group, Index = par16Bit.ParamIndex });
                                                }
                                                else if (genType == SafetyParameterType.UInt16)
                                                {
                                                    AddOrUpdateParameter(viewModel, par16Bit.Max, par16Bit.Min, par16Bit.Default, genType, (byte)par16Bit.Unit, (byte)par16Bit.DisplayFormat, 0, par16Bit.Group, par16Bit.ParamIndex, par16Bit.Flags, SafetyParameterTarget.Common);
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = par16Bit.Group, Index = par16Bit.ParamIndex });
                                                }
                                            }
                                        }
                                        else if (elementType == eElementType.FloatingPoint)
                                        {
                                            FloatingPoint floatingPoint = header as FloatingPoint;
                                            if (floatingPoint != null)
                                            {
                                                genType = fromUffInternalType(floatingPoint.InternalType);
                                                // DisplayFormat is passed both as the display byte
                                                // and as decimals. genType comes from InternalType,
                                                // and AddOrUpdateParameter formats the values as
                                                // floats only when it maps to Real32.
                                                AddOrUpdateParameter(viewModel, floatingPoint.Max.ConvertToSingle(), floatingPoint.Min.ConvertToSingle(), floatingPoint.Default.ConvertToSingle(), genType, (byte)floatingPoint.Unit, (byte)floatingPoint.DisplayFormat, floatingPoint.DisplayFormat, floatingPoint.Group, floatingPoint.ParamIndex, floatingPoint.Flags, SafetyParameterTarget.Common);
                                                AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = floatingPoint.Group, Index = floatingPoint.ParamIndex });
                                            }
                                        }
                                        else if (elementType == eElementType.PackedBool)
                                        {
                                            PackedBool packedBool = header as PackedBool;
                                            if (packedBool != null)
                                            {
                                                genType = SafetyParameterType.PackedBoolean;
                                                // Packed booleans get the full uint range with a
                                                // minimum of 0. DispTypeUnit is split into unit and
                                                // display format, low byte then high byte, so 0x0302
                                                // gives unit 2 and format 3.
                                                AddOrUpdateParameter(viewModel, uint.MaxValue, 0, packedBool.Default, genType, (byte)(packedBool.DispTypeUnit & 255), (byte)(packedBool.DispTypeUnit >> 8), 0, packedBool.Group, packedBool.ParamIndex, packedBool.Flags, SafetyParameterTarget.Common);
                                                AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = packedBool.Group, Index = packedBool.ParamIndex });
                                            }
                                        }
                                        else
                                        {
                                            // Caught by the catch just below, so an unknown
                                            // element type skips only this header.
                                            throw new Exception("Unknown parameter type:" + header.ElementType.ToString());
                                        }
                                    }
                                    catch
                                    {
                                        // ignored
                                    }
                                }
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                }

                // Pass two runs after all Common definitions exist, because AddListItems attaches
                // values only to parameters already in viewModel.Parameters with the Common
                // target.
                foreach (UFFBase uff in dsData)
                {
                    if (uff.GetType() == typeof(UffParCreate))
                    {
                        UffParCreate paramSection = uff as UffParCreate;
                        if (paramSection != null)
                        {
                            try
                            {
                                // Unlike pass one, this pass has no per-header catch. The first
                                // failing list ends the rest of that section's lists, while later
                                // UffParCreate sections are still read.
                                foreach (ElemHeader header in paramSection.Lists)
                                {
                                    eElementType elementType = header.ElementType;

                                    if (elementType == eElementType.List16)
                                    {
                                        List16 list16 = header as List16;
                                        if (list16 != null)
                                        {
                                            // ParIdx holds packed group and index ids, and every
                                            // listed parameter receives the same set of values.
                                            AddListItems(viewModel, list16.ParIdx, list16.Values.ConvertToIntArray());
                                        }
                                    }
                                    else if (elementType == eElementType.List32)
                                    {
                                        List32 list32 = header as List32;
                                        if (list32 != null)
                                        {
                                            AddListItems(viewModel, list32.ParIdx, list32.Values.ConvertToIntArray());
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception("Unknown parameter type:" + header.ElementType.ToString());
                                    }
                                }
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                }

                // Pass three repeats pass one for UffSafetyParCreate sections with the FSO target.
                // A group and index already made Common in pass one is found again by
                // AddOrUpdateParameter and switched to FSO, and its SafetyOrder entry keeps its
                // earlier position.
                foreach (UFFBase uff in dsData)
                {
                    if (uff.GetType() == typeof(UffSafetyParCreate))
                    {
                        var safetyParamSection = uff as UffSafetyParCreate;
                        if (safetyParamSection != null)
                        {
                            try
                            {
                                foreach (ElemHeader header in safetyParamSection.Params)
                                {
                                    try
                                    {
                                        eElementType elementType = header.ElementType;
                                        SafetyParameterType genType;
                                        if (elementType == eElementType.GenInt)
                                        {
                                            GenInt genInt = header as GenInt;
                                            if (genInt != null)
                                            {
                                                genType = fromUffInternalType(genInt.InternalType);
                                                if (genType == SafetyParameterType.Int32)
                                                {
                                                    AddOrUpdateParameter(viewModel, genInt.Max.ConvertToInt(), genInt.Min.ConvertToInt(), genInt.Default.ConvertToInt(), genType, (byte)genInt.Unit, (byte)genInt.DisplayFormat, 0, genInt.Group, genInt.ParamIndex, genInt.Flags, SafetyParameterTarget.FSO);
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = genInt.Group, Index = genInt.ParamIndex });
                                                }
                                                else if (genType == SafetyParameterType.UInt32)
                                                {
                                                    AddOrUpdateParameter(viewModel, genInt.Max, genInt.Min, genInt.Default, genType, (byte)genInt.Unit, (byte)genInt.DisplayFormat, 0, genInt.Group, genInt.ParamIndex, genInt.Flags, SafetyParameterTarget.FSO);
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = genInt.Group, Index = genInt.ParamIndex });
                                                }
                                            }
                                        }
                                        else if (elementType == eElementType.Par16Bit)
                                        {
                                            Par16Bit par16Bit = header as Par16Bit;
                                            if (par16Bit != null)
                                            {
                                                genType = fromUffInternalType(par16Bit.InternalType);
                                                if (genType == SafetyParameterType.Int16)
                                                {
                                                    AddOrUpdateParameter(viewModel, par16Bit.Max.ConvertToInt(), par16Bit.Min.ConvertToInt(), par16Bit.Default.ConvertToInt(), genType, (byte)par16Bit.Unit, (byte)par16Bit.DisplayFormat, 0, par16Bit.Group, par16Bit.ParamIndex, par16Bit.Flags, SafetyParameterTarget.FSO);
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = par16Bit.Group, Index = par16Bit.ParamIndex });
                                                }
                                                else if (genType == SafetyParameterType.UInt16)
                                                {
                                                    AddOrUpdateParameter(viewModel, par16Bit.Max, par16Bit.Min, par16Bit.Default, genType, (byte)par16Bit.Unit, (byte)par16Bit.DisplayFormat, 0, par16Bit.Group, par16Bit.ParamIndex, par16Bit.Flags, SafetyParameterTarget.FSO);
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = par16Bit.Group, Index = par16Bit.ParamIndex });
                                                }
                                            }
                                        }
                                        else if (elementType == eElementType.FloatingPoint)
                                        {
                                            FloatingPoint floatingPoint = header as FloatingPoint;
                                            if (floatingPoint != null)
                                            {
                                                genType = fromUffInternalType(floatingPoint.InternalType);
                                                AddOrUpdateParameter(viewModel, floatingPoint.Max.ConvertToSingle(), floatingPoint.Min.ConvertToSingle(), floatingPoint.Default.ConvertToSingle(), genType, (byte)floatingPoint.Unit, (byte)floatingPoint.DisplayFormat, floatingPoint.DisplayFormat, floatingPoint.Group, floatingPoint.ParamIndex, floatingPoint.Flags, SafetyParameterTarget.FSO);
                                                AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = floatingPoint.Group, Index = floatingPoint.ParamIndex });
                                            }
                                        }
                                        else if (elementType == eElementType.PackedBool)
                                        {
                                            PackedBool packedBool = header as PackedBool;
                                            if (packedBool != null)
                                            {
                                                genType = SafetyParameterType.PackedBoolean;
                                                AddOrUpdateParameter(viewModel, uint.MaxValue, 0, packedBool.Default, genType, (byte)(packedBool.DispTypeUnit & 255), (byte)(packedBool.DispTypeUnit >> 8), 0, packedBool.Group, packedBool.ParamIndex, packedBool.Flags, SafetyParameterTarget.FSO);
                                                AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = packedBool.Group, Index = packedBool.ParamIndex });
                                            }
                                        }
                                        else
                                        {
                                            throw new Exception("Unknown parameter type:" + header.ElementType.ToString());
                                        }
                                    }
                                    catch
                                    {
                                        // ignored
                                    }
                                }
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                }

                // Pass four attaches FSO lists. It has to follow pass three, so that the FSO
                // parameters exist and carry the target that AddSafetyListItems checks.
                foreach (UFFBase uff in dsData)
                {
                    if (uff.GetType() == typeof(UffSafetyParCreate))
                    {
                        var safetyParamSection = uff as UffSafetyParCreate;
                        if (safetyParamSection != null)
                        {
                            try
                            {
                                // As in pass two, one failing list ends the remaining lists of
                                // this section.
                                foreach (ElemHeader header in safetyParamSection.Lists)
                                {
                                    eElementType elementType = header.ElementType;

                                    if (elementType == eElementType.List16)
                                    {
                                        List16 list16 = header as List16;
                                        if (list16 != null)
                                        {
                                            AddSafetyListItems(viewModel, list16.ParIdx, list16.Values.ConvertToIntArray());
                                        }
                                    }
                                    else if (elementType == eElementType.List32)
                                    {
                                        List32 list32 = header as List32;
                                        if (list32 != null)
                                        {
                                            AddSafetyListItems(viewModel, list32.ParIdx, list32.Values.ConvertToIntArray());
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception("Unknown parameter type:" + header.ElementType.ToString());
                                    }
                                }
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Exception when loading .uff file!");
            }

            // Runs after the try block, so it is reached only when loading succeeded. At this
            // point Min, Max and Default of enumerated parameters hold numbers, and these are
            // replaced by the matching list item names.
            foreach (var param in viewModel.Parameters)
            {
                // This covers every enumerated parameter in Parameters, including ones this file
                // did not touch. A Min, Max or Default that no longer parses as an int, such as a
                // name already put there, fails Convert.ToInt32 and stays as it is.
                if (param.ValueType == SafetyParameterType.Enumerated)
                {
                    int idx;
                    // Each of the three conversions has its own catch, so a failure on Min still
                    // lets Max and Default convert.
                    try
                    {
                        idx = Convert.ToInt32(param.Min);
                        param.Min = viewModel.ParameterPropertiesReader.GetListItemName(param.Target, param.Group, param.Index, idx);
                    }
                    catch
                    {
                        // ignored
                    }

                    try
                    {
                        idx = Convert.ToInt32(param.Max);
                        param.Max = viewModel.ParameterPropertiesReader.GetListItemName(param.Target, param.Group, param.Index, idx);
                    }
                    catch
                    {
                        // ignored
                    }

                    try
                    {
                        idx = Convert.ToInt32(param.Default);
                        param.Default = viewModel.ParameterPropertiesReader.GetListItemName(param.Target, param.Group, param.Index, idx);
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Reads stored values from a value file without touching any view model. It returns the
        /// version data, which is null when the file has no version section, and a SafetyParameter
        /// for each store entry. Any failure, including a file that cannot be opened, becomes a
        /// plain Exception without the cause.
        /// </summary>
        public Tuple<UffFileData, List<SafetyParameter>> ImportValuesFromUff(string uffFilepath)
        {
            UffFileData lockFile = null;
            List<SafetyParameter> valueList = new List<SafetyParameter>();

            try
            {
                UffContainer UffC = new UffContainer();

                using (Stream stream = fileSystem.File.OpenRead(uffFilepath))
                {
                    List<UFFBase> dsData = UffC.DeSerialize(stream, false);

                    foreach (UFFBase uff in dsData)
                    {
                        if (uff.GetType() == typeof(UffParameterStoreSection))
                        {
                            UffParameterStoreSection paramStoreSection = uff as UffParameterStoreSection;
                            if (paramStoreSection != null)
                            {
                                foreach (ParameterStoreData paramdata in paramStoreSection.ParameterData)
                                {
                                    // An entry whose group and index are already in valueList
                                    // reuses that object, which is then added a second time below.
                                    // The list can therefore hold the same object twice, and the
                                    // later entry's value wins.
                                    SafetyParameter s = valueList.FirstOrDefault(p => p.Index == paramdata.DataHeader.ParameterIndex && p.Group == paramdata.DataHeader.ParameterGroup);
                                    if (s == null)
                                    {
                                        s = new SafetyParameter
                                        {
                                            Index = paramdata.DataHeader.ParameterIndex,
                                            Group = paramdata.DataHeader.ParameterGroup
                                        };
                                    }

                                    // Entries from UffParameterStoreSection are marked Common, and
                                    // those from UffSafetyParamStoreSection below are marked FSO.
                                    // A group and index found in both ends with the target of the
                                    // section read last.
                                    s.Target = SafetyParameterTarget.Common;
                                    switch (paramdata.DataHeader.DataType)
                                    {
                                        case ValueDataType.E_EXT_I32:
                                            // E_EXT_I32 reinterprets the stored uint as signed, so
                                            // 0xFFFFFFFF gives -1.
                                            s.ValueAsObject = ToSigned32BitInt(paramdata.Data);
                                            s.Value = ToSigned32BitInt(paramdata.Data).ToString();
                                            break;
                                        case ValueDataType.E_EXT_FLOAT:
                                            // The uint holds the float's bit pattern: 0x3F800000
                                            // gives 1.0. The text form is built by ConvertToString
                                            // with the entry's DisplayFormat.
                                            byte[] Float32Bytes = BitConverter.GetBytes(paramdata.Data);
                                            var singleVal = BitConverter.ToSingle(Float32Bytes, 0);
                                            s.ValueAsObject = singleVal;
                                            s.Value = Core.Lib.Extensions.StringExtensions.ConvertToString(singleVal, (int)paramdata.DisplayFormat);
                                            break;
                                        default:
                                            // Any other tag, including Int16, keeps the raw
                                            // unsigned word. A negative 16-bit value therefore
                                            // shows as its 32-bit unsigned form.
                                            s.ValueAsObject = paramdata.Data;
                                            s.Value = paramdata.Data.ToString();
                                            break;
                                    }

                                    // RawValue keeps the stored uint under every tag.
                                    // ExportToUff's enumerated path parses RawValue when
                                    // ValueAsObject is null.
                                    s.RawValue = paramdata.Data;
                                    valueList.Add(s);
                                }
                            }
                        }
                        else if (uff.GetType() == typeof(UffSafetyParamStoreSection))
                        {
                            UffSafetyParamStoreSection paramStoreSection = uff as UffSafetyParamStoreSection;
                            if (paramStoreSection != null)
                            {
                                foreach (ParameterStoreData paramdata in paramStoreSection.ParameterData)
                                {
                                    // Same lookup and duplicate handling as for the Common store
                                    // section above.
                                    SafetyParameter s = valueList.FirstOrDefault(p => p.Index == paramdata.DataHeader.ParameterIndex && p.Group == paramdata.DataHeader.ParameterGroup);
                                    if (s == null)
                                    {
                                        s = new SafetyParameter
                                        {
                                            Index = paramdata.DataHeader.ParameterIndex,
                                            Group = paramdata.DataHeader.ParameterGroup
                                        };
                                    }

                                    s.Target = SafetyParameterTarget.FSO;
                                    switch (paramdata.DataHeader.DataType)
                                    {
                                        case ValueDataType.E_EXT_I32:
                                            s.ValueAsObject = ToSigned32BitInt(paramdata.Data);
                                            s.Value = ToSigned32BitInt(paramdata.Data).ToString();
                                            break;
                                        case ValueDataType.E_EXT_FLOAT:
                                            byte[] Float32Bytes = BitConverter.GetBytes(paramdata.Data);
                                            var singleVal = BitConverter.ToSingle(Float32Bytes, 0);
                                            s.ValueAsObject = singleVal;
                                            s.Value = Core.Lib.Extensions.StringExtensions.ConvertToString(singleVal, (int)paramdata.DisplayFormat);
                                            break;
                                        default:
                                            s.ValueAsObject = paramdata.Data;
                                            s.Value = paramdata.Data.ToString();
                                            break;
                                    }

                                    s.RawValue = paramdata.Data;
                                    valueList.Add(s);
                                }
                            }
                        }
                        else if (uff is UffSafetyParamVersion)
                        {
                            // Uses is, so subclasses match here, unlike the exact-type checks
                            // above. When the file has several version sections, the last one
                            // wins.
                            lockFile = new UffFileData(uff as UffSafetyParamVersion);
                        }
                    }
                }

                return new Tuple<UffFileData, List<SafetyParameter>>(lockFile, valueList);
            }
            catch (Exception ex)
            {
                throw new Exception("Exception when loading .uff file!");
            }
        }

        /// <summary>
        /// Rebuilds only SafetyOrder from a file's definition sections and leaves parameters and
        /// values alone. Common definitions come first in file order, then FSO ones, and a repeated
        /// group and index keeps its first position.
        /// </summary>
        public void UpdateSafetyParametersOrder(string uffFilepath, ISafetySettingsViewModel viewModel)
        {
            if (uffFilepath == null || viewModel == null)
            {
                return;
            }

            try
            {
                UffContainer UffC = new UffContainer();

                using (Stream stream = fileSystem.File.OpenRead(uffFilepath))
                {
                    // SafetyOrder is cleared after DeSerialize returns, so a file that cannot be
                    // read leaves the old order unchanged.
                    List<UFFBase> dsData = UffC.DeSerialize(stream, false);

                    // Read safety order
                    viewModel.SafetyOrder.Clear();

                    foreach (UFFBase uff in dsData)
                    {
                        if (uff.GetType() == typeof(UffParCreate))
                        {
                            UffParCreate paramSection = uff as UffParCreate;
                            if (paramSection != null)
                            {
                                try
                                {
                                    foreach (ElemHeader header in paramSection.Params)
                                    {
                                        try
                                        {
                                            eElementType elementType = header.ElementType;
                                            SafetyParameterType genType;
                                            if (elementType == eElementType.GenInt)
                                            {
                                                GenInt genInt = header as GenInt;
                                                if (genInt != null)
                                                {
                                                    genType = fromUffInternalType(genInt.InternalType);
                                                    // Accepts the same GenInt types as
                                                    // ImportDefinitionsFromUff. Floating-point and
                                                    // packed entries are taken without mapping
                                                    // InternalType, so a floating-point entry with an
                                                    // unmapped type still gets a position here, although
                                                    // the definition import skips it.
                                                    if (genType == SafetyParameterType.Int32 || genType == SafetyParameterType.UInt32)
                                                    {
                                                        AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = genInt.Group, Index = genInt.ParamIndex });
                                                    }
                                                }
                                            }
                                            else if (elementType == eElementType.Par16Bit)
                                            {
                                                Par16Bit par16Bit = header as Par16Bit;
                                                if (par16Bit != null)
                                                {
                                                    genType = fromUffInternalType(par16Bit.InternalType);
                                                    if (genType == SafetyParameterType.Int16 || genType == SafetyParameterType.UInt16)
                                                    {
                                                        AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = par16Bit.Group, Index = par16Bit.ParamIndex });
                                                    }
                                                }
                                            }
                                            else if (elementType == eElementType.FloatingPoint)
                                            {
                                                FloatingPoint floatingPoint = header as FloatingPoint;
                                                if (floatingPoint != null)
                                                {
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = floatingPoint.Group, Index = floatingPoint.ParamIndex });
                                                }
                                            }
                                            else if (elementType == eElementType.PackedBool)
                                            {
                                                PackedBool packedBool = header as PackedBool;
                                                if (packedBool != null)
                                                {
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = packedBool.Group, Index = packedBool.ParamIndex });
                                                }
                                            }
                                            else
                                            {
                                                // Caught just below, so an unknown element type
                                                // skips only this header.
                                                throw new Exception("Unknown parameter type:" + header.ElementType.ToString());
                                            }
                                        }
                                        catch
                                        {
                                            // ignored
                                        }
                                    }
                                }
                                catch
                                {
                                    // ignored
                                }
                            }
                        }
                    }

                    // Second pass: FSO definitions, appended after all Common positions.
                    foreach (UFFBase uff in dsData)
                    {
                        if (uff.GetType() == typeof(UffSafetyParCreate))
                        {
                            UffSafetyParCreate safetyParamSection = uff as UffSafetyParCreate;
                            if (safetyParamSection != null)
                            {
                                try
                                {
                                    foreach (ElemHeader header in safetyParamSection.Params)
                                    {
                                        try
                                        {
                                            eElementType elementType = header.ElementType;
                                            SafetyParameterType genType;
                                            if (elementType == eElementType.GenInt)
                                            {
                                                GenInt genInt = header as GenInt;
                                                if (genInt != null)
                                                {
                                                    genType = fromUffInternalType(genInt.InternalType);
                                                    if (genType == SafetyParameterType.Int32 || genType == SafetyParameterType.UInt32)
                                                    {
                                                        AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = genInt.Group, Index = genInt.ParamIndex });
                                                    }
                                                }
                                            }
                                            else if (elementType == eElementType.Par16Bit)
                                            {
                                                Par16Bit par16Bit = header as Par16Bit;
                                                if (par16Bit != null)
                                                {
                                                    genType = fromUffInternalType(par16Bit.InternalType);
                                                    if (genType == SafetyParameterType.Int16 || genType == SafetyParameterType.UInt16)
                                                    {
                                                        AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = par16Bit.Group, Index = par16Bit.ParamIndex });
                                                    }
                                                }
                                            }
                                            else if (elementType == eElementType.FloatingPoint)
                                            {
                                                FloatingPoint floatingPoint = header as FloatingPoint;
                                                if (floatingPoint != null)
                                                {
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = floatingPoint.Group, Index = floatingPoint.ParamIndex });
                                                }
                                            }
                                            else if (elementType == eElementType.PackedBool)
                                            {
                                                PackedBool packedBool = header as PackedBool;
                                                if (packedBool != null)
                                                {
                                                    AddToSafetyOrder(viewModel, new SafetyFunctionGrpIndex { Group = packedBool.Group, Index = packedBool.ParamIndex });
                                                }
                                            }
                                            else
                                            {
                                                throw new Exception("Unknown parameter type:" + header.ElementType.ToString());
                                            }
                                        }
                                        catch
                                        {
                                            // ignored
                                        }
                                    }
                                }
                                catch
                                {
                                    // ignored
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure that reaches here, such as a file that cannot be opened, becomes a
                // plain Exception whose message leaves out the cause.
                throw new Exception("Exception when loading .uff file!");
            }
        }

        /// <summary>
        /// Finds a drive parameter by group and index in DriveParameterSource. It returns null at
        /// the first level that is absent: no view model, no source or group list, no group with
        /// that Index, or no parameter list. The first match wins when indexes repeat.
        /// AddOrUpdateParameter uses it to take units for Common parameters.
        /// </summary>
        protected internal static ParameterViewModel FindDriveParameter(ISafetySettingsViewModel viewModel, int group, int index)
        {
            if (viewModel == null)
            {
                return null;
            }

            if (viewModel.DriveParameterSource == null || viewModel.DriveParameterSource.GroupList == null)
            {
                return null;
            }

            var groupData = viewModel.DriveParameterSource.GroupList.FirstOrDefault(g => g.Index == group);
            if (groupData == null)
            {
                return null;
            }

            var parameterDatas = groupData.ParameterList;
            if (parameterDatas == null)
            {
                return null;
            }

            return groupData.ParameterList.FirstOrDefault(param => param.Index == index);
        }

        #endregion

        #region Private and protected methods

        /// <summary>
        /// Appends a position unless one with the same group and index already exists. The scan is
        /// linear, and of two equal positions the first one is kept.
        /// </summary>
        private void AddToSafetyOrder(ISafetySettingsViewModel viewModel, SafetyFunctionGrpIndex position)
        {
            var found = false;
            foreach (var entry in viewModel.SafetyOrder)
            {
                if (entry.Group == position.Group && entry.Index == position.Index)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                viewModel.SafetyOrder.Add(position);
            }
        }

        /// <summary>
        /// Feeds a 4-byte value into the LANSARA as two little-endian 16-bit words, low word first. For
        /// example, the int 1200 gives bytes B0 04 00 00, which feeds 0x04B0 and then 0x0000. Types
        /// other than int, uint and float feed two zero words.
        /// </summary>
        private void UpdateLansara(object value, ref ushort lansara)
        {
            // A null value throws at GetType, before any word is fed in.
            object obj = value;
            byte[] lansaraIn = new byte[4];

            // The checks compare exact runtime types, so a boxed short, ushort or long matches
            // none of them. Callers therefore widen values to int or uint before calling.
            if (obj.GetType() == typeof(int))
            {
                lansaraIn = BitConverter.GetBytes((int)value);
            }
            else if (obj.GetType() == typeof(uint))
            {
                lansaraIn = BitConverter.GetBytes((uint)value);
            }
            else if (obj.GetType() == typeof(float))
            {
                lansaraIn = BitConverter.GetBytes((float)value);
            }

            // Rebuilds the two words from the bytes, so bytes B0 04 give 0x04B0. Each word is
            // folded into the running value in turn, so swapping the two calls below can change
            // the LANSARA.
            ushort code1 = (ushort)((lansaraIn[0]) + (lansaraIn[1] * 256));
            ushort code2 = (ushort)((lansaraIn[2]) + (lansaraIn[3] * 256));
            lansara = Utils.UFF_LANSARA(code1, lansara);
            lansara = Utils.UFF_LANSARA(code2, lansara);
        }

        /// <summary>
        /// Reinterprets the four bytes of a uint as an int with no range check: 0x80000000 gives
        /// int.MinValue and 0xFFFFFFFE gives -2.
        /// </summary>
        private int ToSigned32BitInt(uint value) => BitConverter.ToInt32(BitConverter.GetBytes(value), 0);

        /// <summary>
        /// Maps the five numeric internal types one to one, and anything else throws. Every caller
        /// wraps this call in a per-header catch, so an unmapped type skips only that definition.
        /// </summary>
        private SafetyParameterType fromUffInternalType(eInternalType type)
        {
            switch (type)
            {
                case eInternalType.int16:
                    return SafetyParameterType.Int16;
                case eInternalType.int32:
                    return SafetyParameterType.Int32;
                case eInternalType.uint16:
                    return SafetyParameterType.UInt16;
                case eInternalType.uint32:
                    return SafetyParameterType.UInt32;
                case eInternalType.real32:
                    return SafetyParameterType.Real32;
                default:
                    throw new Exception("Unknown parameter type:" + type.ToString());
            }
        }

        /// <summary>
        /// Attaches list values to each Common parameter named in parameterIds. Each id packs the
        /// group in its high byte and the index in its low byte, so 0x0305 is group 3, index 5. An
        /// id that names an unknown parameter or an FSO one is skipped.
        /// </summary>
        private void AddListItems(ISafetySettingsViewModel viewModel, ushort[] parameterIds, int[] values)
        {
            foreach (ushort id in parameterIds)
            {
                var groupId = (id & 0xFF00) >> 8;
                var paramId = id & 0x00FF;

                SafetyParameter param = null;
                foreach (var p1 in viewModel.Parameters)
                {
                    if (p1.Group != groupId || p1.Index != paramId)
                    {
                        continue;
                    }

                    param = p1;
                    break;
                }

                if (param == null || param.Target != SafetyParameterTarget.Common)
                {
                    continue;
                }

                // Values are appended without clearing ValueNameList, so a parameter named in two
                // lists, or imported twice, holds repeated items.
                foreach (int val in values)
                {
                    var newItem = new ParameterItem
                    {
                        Value = val,
                        Name = viewModel.ParameterPropertiesReader.GetListItemName(SafetyParameterTarget.Common, param.Group, param.Index, val)
                    };

                    param.ValueNameList.Add(newItem);
                }

                // Set even when values is empty, so an empty list still makes the parameter
                // Enumerated.
                param.ValueType = SafetyParameterType.Enumerated;
            }
        }

        /// <summary>
        /// Works like AddListItems but accepts only FSO-target parameters and looks up item names
        /// with the FSO target.
        /// </summary>
        private void AddSafetyListItems(ISafetySettingsViewModel viewModel, ushort[] parameterIds, int[] values)
        {
            foreach (ushort id in parameterIds)
            {
                var groupId = (id & 0xFF00) >> 8;
                var paramId = id & 0x00FF;

                SafetyParameter param = null;
                foreach (var p1 in viewModel.Parameters)
                {
                    if (p1.Group != groupId || p1.Index != paramId)
                    {
                        continue;
                    }

                    param = p1;
                    break;
                }

                if (param == null || param.Target != SafetyParameterTarget.FSO)
                {
                    continue;
                }

                foreach (int val in values)
                {
                    var newItem = new ParameterItem
                    {
                        Value = val,
                        Name = viewModel.ParameterPropertiesReader.GetListItemName(SafetyParameterTarget.FSO, param.Group, param.Index, val)
                    };

                    param.ValueNameList.Add(newItem);
                }

                param.ValueType = SafetyParameterType.Enumerated;
            }
        }

        /// <summary>
        /// Finds a parameter by group and index, whatever its target, or creates one. It then
        /// overwrites unit, target, name, flags, type, and the Min, Max and Default text. Only a
        /// new parameter gets RawValue from defaultValue. An existing one keeps its raw value,
        /// which then supplies Value for Real32 and the signed types.
        /// </summary>
        private void AddOrUpdateParameter(ISafetySettingsViewModel viewModel, object max, object min, object defaultValue, SafetyParameterType eType, byte u8Unit, byte u8Display, int decimals, int u8Group, int u8Param, BitArray u16AccessFlags, SafetyParameterTarget target = SafetyParameterTarget.Common)
        {
            SafetyParameter item = viewModel.Parameters.FirstOrDefault(p => p.Index == u8Param && p.Group == u8Group);
            if (item == null)
            {
                item = new SafetyParameter { Group = u8Group, Index = u8Param };

                // RawValue takes the default's bit pattern according to its runtime type: float
                // 1.0 gives 0x3F800000, short -1 is sign-extended to 0xFFFFFFFF, and ushort 0xFFFF
                // gives 0x0000FFFF. Other types go through Convert.ToUInt32; a throw there is
                // caught and leaves 0. A null defaultValue throws at GetType, outside this try.
                Type type = defaultValue.GetType();
                uint rawValue = 0;
                try
                {
                    if (type == typeof(float))
                    {
                        rawValue = BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(defaultValue)), 0);
                    }
                    else if (type == typeof(short))
                    {
                        rawValue = BitConverter.ToUInt32(BitConverter.GetBytes((int)Convert.ToInt16(defaultValue)), 0);
                    }
                    else if (type == typeof(ushort))
                    {
                        rawValue = BitConverter.ToUInt32(BitConverter.GetBytes((uint)Convert.ToUInt16(defaultValue)), 0);
                    }
                    else if (type == typeof(int))
                    {
                        rawValue = BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToInt32(defaultValue)), 0);
                    }
                    else
                    {
                        rawValue = BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToUInt32(defaultValue)), 0);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Debug(GetType(), ex.Message);
                    rawValue = 0;
                }

                item.RawValue = rawValue;
                viewModel.Parameters.Add(item);
            }

            if (target == SafetyParameterTarget.FSO)
            {
                // FSO units come only from the properties reader, looked up by the raw unit code.
                item.Unit = viewModel.ParameterPropertiesReader.GetUnitName(SafetyParameterTarget.FSO, u8Unit);
            }
            else
            {
                // try drive definitions first
                var driveParam = FindDriveParameter(viewModel, u8Group, u8Param);
                var unitName = driveParam?.Unit;
                if (unitName == null)
                {
                    // Used when no drive parameter matches or when its Unit is null; the name is
                    // then looked up by the raw unit code.
                    unitName = viewModel.ParameterPropertiesReader.GetUnitName(SafetyParameterTarget.FSO, u8Unit);
                }

                item.Unit = unitName;
            }

            // Read after the creation step, so for a new parameter this is the default's bit
            // pattern, and for an existing one its earlier RawValue.
            uint raw = item.RawValue;
            item.Target = target;
            // Looked up after Target is set, so a parameter switched from Common to FSO gets its
            // name under the FSO target.
            item.Name = viewModel.ParameterPropertiesReader.GetName(item.Target, u8Group, u8Param);

            try
            {
                // Reads bits 29, 28, 27 and 26 of the access flags. A BitArray shorter than 30
                // bits throws on this first read, which is logged at debug level, and IsReadOnly
                // and IsHidden then keep their previous values.
                if (u16AccessFlags[29])
                {
                    item.ValueType = SafetyParameterType.Enumerated;
                }

                item.IsReadOnly = u16AccessFlags[28] || u16AccessFlags[27];
                // IsHidden decides whether ExportToUff writes this parameter and includes it in
                // the LANSARA.
                item.IsHidden = u16AccessFlags[26];
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(GetType(), ex.Message);
            }

            item.ValueType = eType;
            // Decimals is stored as text. ExportToUff scales values by DisplayFormatRaw, which is
            // set below, and does not use this property.
            item.Decimals = decimals.ToString();
            // UnitRaw and DisplayFormatRaw are the raw codes that ExportToUff writes back with
            // each value.
            item.UnitRaw = u8Unit;
            item.DisplayFormatRaw = u8Display;

            // Real32 needs max, min and defaultValue boxed as floats, which is how the
            // floating-point import passes them. Any other boxed type makes the unboxing casts
            // throw.
            if (eType == SafetyParameterType.Real32)
            {
                item.Max = Core.Lib.Extensions.StringExtensions.ConvertToString((float)max, decimals);
                item.Min = Core.Lib.Extensions.StringExtensions.ConvertToString((float)min, decimals);
                item.Default = Core.Lib.Extensions.StringExtensions.ConvertToString((float)defaultValue, decimals);

                // Value is built from the raw bits, so a new parameter shows its default: raw
                // 0x3F800000 gives 1.0. That number is passed through ConvertToString and then
                // AddDecimals with decimals.
                float floatValue = BitConverter.ToSingle(BitConverter.GetBytes(raw), 0);
                item.ValueAsObject = floatValue;
                item.Value = Core.Lib.Extensions.StringExtensions.ConvertToString(floatValue, decimals);
                item.Value = Core.Lib.Extensions.StringExtensions.AddDecimals(item.Value, decimals);
            }
            else if (eType == SafetyParameterType.Int32 || eType == SafetyParameterType.Int16)
            {
                item.Max = max.ToString();
                item.Min = min.ToString();
                item.Default = defaultValue.ToString();
                // Signed types show the raw value reinterpreted as an int, so a sign-extended
                // default of -1 shows as -1 rather than 4294967295.
                item.ValueAsObject = ToSigned32BitInt(raw);
                item.Value = ToSigned32BitInt(raw).ToString();
            }
            else
            {
                // Unsigned, packed and other types set only the range and default text. Value and
                // ValueAsObject are not assigned on this path.
                item.Max = max.ToString();
                item.Min = min.ToString();
                item.Default = defaultValue.ToString();
            }
        }

        #endregion
    }
}
