/*
 * Static helpers for a safety-parameter editor. They pick a free numbered file name in a folder,
 * resolve the working folder from the registry, and turn a list of safety parameters into fixed
 * 16-byte records in a stream and back again. Smaller helpers pick wizard font styles, translate
 * wizard tokens marked with "@@", and fold 16-bit words into a running table-driven checksum.
 * CreateSafetyViewFile and ParseSafetyViewFile share one record layout: byte 0 is a kind code,
 * byte 1 the group, byte 2 the index, and byte 15 the unit. The methods share no state apart from
 * the static checksum tables.
 */
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Utils;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.Managers
{
    public class Utils
    {
        /// <summary>
        /// Produce a new deisred file name by appending at the rear of the file name an instance number.
        /// This is used to create a number of composing files out of a template file.
        /// </summary>
        /// <param name="folder"> folder where to search the file to be appended.</param>
        /// <param name="filename">  file to be appended.</param>
        /// <param name="extension"> file extension.</param>
        /// <param name="baseInstanceNumer"> first instance number to be used.</param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNumberedFile(string folder, string filename, string extension, uint baseInstanceNumer)
        {
            string newfile = "";
            uint instanceNumber;
            // Set when either the unnumbered file or a numbered sibling is seen; it decides
            // whether the result carries an "_n" suffix.
            bool gotAFreeNumber = false;

            instanceNumber = baseInstanceNumer;
            try
            {
                DirectoryInfo dirFolder = new DirectoryInfo(folder);

                FileInfo[] files = dirFolder.GetFiles();
                int matchedFiles = 0;
                int lastDashIdx = 0;

                foreach (FileInfo f in files)
                {
                    // Position of the first occurrence of the extension text in the name; a file
                    // is only considered when this is 1 or more.
                    matchedFiles = f.Name.IndexOf(extension);
                    if (matchedFiles >= 1)
                    {
                        // The exact unnumbered name only switches on numbering, keeping the base
                        // number; for example, a folder holding just Safety.xml with base 1 yields
                        // Safety_1.xml.
                        if (!gotAFreeNumber && f.Name == (filename + "." + extension))
                        {
                            gotAFreeNumber = true;
                        }
                        else if (f.Name.Contains(filename))
                        {
                            lastDashIdx = f.Name.LastIndexOf('_');
                            if (lastDashIdx > 0 && lastDashIdx < matchedFiles)
                            {
                                // The length assumes one dot between the number and the extension.
                                // For Safety_3.xml with extension xml, IndexOf gives 9 and the
                                // last underscore is at 6, so Substring(7, 9-1-6-1 = 1) returns
                                // "3".
                                string instanceWithExtension = f.Name.Substring(lastDashIdx + 1,
                                    matchedFiles - 1 - lastDashIdx - 1);
                                uint fileInstanceNumber = 0;
                                try
                                {
                                    // Text that is not a number leaves fileInstanceNumber at 0, so
                                    // with base 0 it still counts as a match and moves the number
                                    // to 1.
                                    fileInstanceNumber = System.Convert.ToUInt32(instanceWithExtension);
                                }
                                catch
                                {
                                }
                                // The number only ever rises to the highest seen plus one, so file
                                // order does not matter: Safety.xml and Safety_3.xml with base 1
                                // give Safety_4.xml.
                                if (fileInstanceNumber >= instanceNumber)
                                {
                                    gotAFreeNumber = true;
                                    instanceNumber = fileInstanceNumber + 1;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure while listing the folder is logged and shown to the user, and the
                // empty string tells the caller no name was produced.
                Logger.Instance.Warn("Safety.RM.File.Error");
                MessageBox.Show("Safety.RM.File.Error",
               "AppTitle", MessageBoxButton.OK);
                return string.Empty;
            }

            if (gotAFreeNumber)
            {
                newfile = folder + @"\" + filename + @"_" + instanceNumber.ToString() + @"." + extension;
            }
            else
            {
                // When neither the plain name nor a numbered sibling exists, the plain name is
                // returned with no instance number.
                newfile = folder + @"\" + filename + @"." + extension;
            }
            return newfile;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSSWorkingFolder()
        {
            string folder = "";
            string defaultFolder = "";
            // A registry value, when present, overrides the default location under the composer
            // documents folder.
            folder = Core.Lib.Utils.RegistryUtils.ReadFromRegister(RegistryUtils.AnalogScriptingPath);
            defaultFolder = Path.Combine(Core.Lib.Utils.ApplicationFoldersProvider.Instance.ComposerDocuments, RegistryUtils.FirmwareSpsCompose);
            if (string.IsNullOrEmpty(folder))
            {
                return defaultFolder;
            }
            // Both branches end in the same FirmwareSpsCompose subfolder, whichever base folder is
            // used.
            return folder + @"\" + RegistryUtils.FirmwareSpsCompose;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CreateSafetyViewFile(List<Models.SafetyParameter> Parameters, MemoryStream ms)
        {
            // A null stream writes nothing; records are appended at the stream's current position.
            if (ms == null)
            {
                return;
            }

            int offset = 0;
            foreach (Models.SafetyParameter iter in Parameters)
            {
                // Hidden parameters are skipped entirely, so the record count equals the number of
                // visible parameters.
                if (iter.IsHidden is false)
                {
                    try
                    {
                        // Unused bytes stay as ASCII spaces, which is what lets the reader trim
                        // float text.
                        byte[] entry = new byte[16] { 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20 };

                        //preliminary out target: note this is encoded in the view
                        if (iter.Target == Models.SafetyParameterTarget.FSO)
                        {
                            // The kind code in byte 0 is 0 to 2 for Common and 3 to 5 for FSO:
                            // category, then integer, then float. ParseSafetyViewFile maps the
                            // same codes back.
                            if (iter.IsGroup)
                            {
                                //Safety Category
                                entry[0] = 0x3;
                            }
                            else if (iter.ValueType == Models.SafetyParameterType.Real32)
                            {
                                //Safety Float Parameter
                                entry[0] = 0x5;
                            }
                            else
                            {
                                //Safety Integer Parameter
                                entry[0] = 0x4;
                            }
                        }
                        else
                        {
                            if (iter.IsGroup)
                            {
                                //Common Category
                                entry[0] = 0x0;
                            }
                            else if (iter.ValueType == Models.SafetyParameterType.Real32)
                            {
                                //Common Float Parameter
                                entry[0] = 0x02;
                            }
                            else
                            {
                                //Common Integer Parameter
                                entry[0] = 0x01;
                            }
                        }
                        // Convert.ToByte throws on a group or index above 255; the catch below
                        // then stops the export, leaving earlier records in the stream.
                        entry[1] = System.Convert.ToByte(iter.Group);
                        entry[2] = System.Convert.ToByte(iter.Index);

                        // Every type other than Real32 is written as an integer, but the reader
                        // gives these rows ValueType Enumerated.
                        if (iter.ValueType != Models.SafetyParameterType.Real32)
                        {//Integer

                            byte[] binary = new byte[8];
                            // The unboxing cast only succeeds when ValueAsObject holds a boxed
                            // int; a null value is written as 0.
                            int d = (iter.ValueAsObject != null) ? ((int)iter.ValueAsObject) : (0);
                            byte[] bytes = System.BitConverter.GetBytes(d);

                            if (iter.Target == Models.SafetyParameterTarget.FSO)
                            {
                                // This 8-byte block fills record bytes 3 to 10: a target flag, a
                                // zero byte, the group and index again, then the value in bytes 7
                                // to 10.
                                binary[0] = 0x81;
                            }
                            else
                            {
                                binary[0] = 0x01;
                            }
                            binary[1] = 0x0; //reserved
                            binary[2] = entry[1];
                            binary[3] = entry[2];
                            //swap bytes to match endianness
                            binary[4] = bytes[3];
                            binary[5] = bytes[2];
                            binary[6] = bytes[1];
                            binary[7] = bytes[0];

                            for (int bindx = 0; bindx < binary.Length; bindx++)
                            {
                                entry[3 + bindx] = binary[bindx];
                            }
                        }
                        else
                        {
                            // Floats are stored as invariant-culture text, so a decimal point is
                            // always '.', whatever the user's locale.
                            string temp = System.Convert.ToString(iter.Value, NumberFormatInfo.InvariantInfo);
                            byte[] data = ASCIIEncoding.ASCII.GetBytes(temp);
                            // Text of up to 12 characters fits bytes 3 to 14. A 13th character
                            // lands in byte 15 and is overwritten by the unit, and a longer text
                            // throws here and ends the export.
                            for (int i = 0; i < data.Length; i++)
                            {
                                entry[3 + i] = data[i];
                            }
                        }
                        entry[15] = iter.UnitRaw;

                        ms.Write(entry, 0, entry.Length);
                        offset += entry.Length;
                    }
                    catch (System.Exception err)
                    {
                        // One bad parameter stops the whole export; records already written remain
                        // in the stream.
                        Core.Lib.BaseClass.Logger.Instance.Warn("Safety.RM.SafetyView.Creation.Error" + err.Message);
                        return;
                    }
                }
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ParseSafetyViewFile(List<Models.SafetyParameter> Parameters, byte[] data)
        {
            bool ret = true;

            if (Parameters == null)
            {
                return false;
            }

            if (data == null)
            {
                return false;
            }

            Models.SafetyParameter p;
            // Integer division drops a trailing partial record; for example, 40 bytes give 2 rows,
            // and the last 8 bytes are ignored.
            long numRows = data.Length / 16;
            int offset = 0;

            try
            {
                for (int i = 0; i < numRows; i++)
                {
                    byte[] row = new byte[16];

                    for (int j = 0; j < row.Length; j++)
                    {
                        // offset runs across the whole buffer, so row i always starts at byte 16 *
                        // i.
                        row[j] = data[offset++];
                    }

                    p = new Models.SafetyParameter();

                    // An unknown kind code matches no case, so the new parameter keeps its default
                    // Target, IsGroup and ValueType.
                    switch (row[0])
                    {
                        case 0x0:
                            p.Target = Models.SafetyParameterTarget.Common;
                            p.IsGroup = true;
                            break;
                        case 0x01:
                            p.Target = Models.SafetyParameterTarget.Common;
                            p.IsGroup = false;
                            p.ValueType = Models.SafetyParameterType.Enumerated;
                            break;
                        case 0x02:
                            p.Target = Models.SafetyParameterTarget.Common;
                            p.IsGroup = false;
                            p.ValueType = Models.SafetyParameterType.Real32;
                            break;
                        case 0x03:
                            p.Target = Models.SafetyParameterTarget.FSO;
                            p.IsGroup = true;
                            break;
                        case 0x04:
                            p.Target = Models.SafetyParameterTarget.FSO;
                            p.IsGroup = false;
                            p.ValueType = Models.SafetyParameterType.Enumerated;
                            break;
                        case 0x05:
                            p.Target = Models.SafetyParameterTarget.FSO;
                            p.IsGroup = false;
                            p.ValueType = Models.SafetyParameterType.Real32;
                            break;
                    }
                    p.Group = row[1];
                    p.Index = row[2];

                    // Category rows carry no value or unit, so only group and index are set for
                    // them.
                    if (p.IsGroup is false)
                    {
                        if (p.ValueType != Models.SafetyParameterType.Real32)
                        {
                            // Reads bytes 7 to 10, where the writer put the value most significant
                            // byte first.
                            int val = System.BitConverter.ToInt32(row, 7);

                            //the safetyview contains the bits encoded in big endian.
                            byte[] valueBE = System.BitConverter.GetBytes(val);
                            // Reversing the host-order bytes turns the stored big-endian value
                            // back into the original int, the inverse of the swap done when
                            // writing.
                            val = System.BitConverter.ToInt32(new byte[] { valueBE[3], valueBE[2], valueBE[1], valueBE[0] }, 0);
                            p.ValueAsObject = val;
                        }
                        else
                        {
                            // Takes the whole text field, bytes 3 to 14; Trim removes the space
                            // padding left by the writer.
                            string val = System.Text.Encoding.ASCII.GetString(row, 3, 12);
                            val = val.Trim();
                            // Parsed with the invariant culture to match how the writer formatted
                            // it; text that does not parse throws and ends the loop.
                            p.ValueAsObject = System.Convert.ToDouble(val, NumberFormatInfo.InvariantInfo);
                            // Both the parsed double and the trimmed text are kept on the
                            // parameter.
                            p.Value = val;
                        }
                        p.UnitRaw = row[0xf];
                    }
                    // Rows are appended to the caller's list, which is not cleared first, and rows
                    // added before a failure stay in it.
                    Parameters.Add(p);
                }
            }
            catch (System.Exception excep)
            {
                Core.Lib.BaseClass.Logger.Instance.Warn("Safety.RM.Safety.Parse.Error" + excep.Message);
                // A failure is logged and turned into false instead of being rethrown.
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Wizard related method to set the font properties of the shown text ctrls.
        /// </summary>
        /// <param name="ctrl"> the ctrl to change.</param>
        /// <param name="level"> nesting level to be highlighted. Non highlight for 0 valued floors.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFontStyle(Control ctrl, uint level)
        {
            // A null control is ignored.
            if (ctrl != null)
            {
                // Only levels 1 and 2 are bold, at sizes 14 and 12; level 3 and every other value,
                // 0 included, give 12 point normal text.
                switch (level)
                {
                    case 0x1:
                        ctrl.FontSize = 14;
                        ctrl.FontWeight = System.Windows.FontWeights.Bold;
                        break;
                    case 0x2:
                        ctrl.FontSize = 12;
                        ctrl.FontWeight = System.Windows.FontWeights.Bold;
                        break;
                    case 0x3:
                        ctrl.FontSize = 12;
                        ctrl.FontWeight = System.Windows.FontWeights.Normal;
                        break;
                    default:
                        ctrl.FontSize = 12;
                        ctrl.FontWeight = System.Windows.FontWeights.Normal;
                        break;
                }
            }
        }

        /// <summary>
        /// Computes the 16 bit UFF LANSARA according to the safety view format modified bit flip model.
        /// </summary>
        /// <param name="u16In">  curernt byte to be included in teh computed checksum.</param>
        /// <param name="u16LANSARA">  intermediate computed value for the checksum.</param>
        /// <returns> u16LANSARA value for the computed checksum.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ushort UFF_LANSARA(ushort u16In, ushort u16LANSARA)
        {
            byte nib;

            // The low byte is folded in first, then the high byte, each as low nibble then high
            // nibble, so one call runs four table steps.
            byte value8 = (byte)(u16In & 0xff);
            // Each step XORs a nibble with the low four bits of the running value, looks that up
            // in the 16-entry table, and XORs the result with the running value shifted right by
            // four.
            nib = (byte)((value8 ^ u16LANSARA) & 0x0F);
            u16LANSARA = (ushort)(u16LansaraTable[nib] ^ (u16LANSARA >> 4));
            nib = (byte)(((value8 >> 4) ^ u16LANSARA) & 0x0f);
            u16LANSARA = (ushort)(u16LansaraTable[nib] ^ (u16LANSARA >> 4));

            // Dividing by 256 takes the high byte. From a start of 0, input 0x0001 gives 0x1189
            // after the low byte and 0x19D8 after the high byte.
            value8 = (byte)(u16In / 256);
            nib = (byte)((value8 ^ u16LANSARA) & 0x0F);
            u16LANSARA = (ushort)(u16LansaraTable[nib] ^ (u16LANSARA >> 4));
            nib = (byte)(((value8 >> 4) ^ u16LANSARA) & 0x0f);
            u16LANSARA = (ushort)(u16LansaraTable[nib] ^ (u16LANSARA >> 4));

            // Callers chain words by passing this result back in as u16LANSARA for the next one.
            return u16LANSARA;
        }

        /// <summary>
        /// Translates a token formatted as a wizard item element
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string WizardTranslationItem(string txtItem)
        {
            string ret;
            // Null or empty input returns an empty string without a lookup.
            if (!string.IsNullOrEmpty(txtItem))
            {
                // Only tokens starting with "@@" are looked up; any other text is shown as it is.
                if (!txtItem.StartsWith("@@"))
                {
                    ret = txtItem;
                }
                else
                {
                    // The key keeps the "@@" marker, so "@@Next" is looked up as
                    // "Wizard.Translation.@@Next".
                    ret = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Wizard.Translation." + txtItem);
                    if (string.IsNullOrEmpty(ret))
                    {
                        // An empty lookup result is replaced with a visible placeholder so the
                        // control never shows blank text.
                        ret = "Missing translation";
                    }
                }
            }
            else
            {
                ret = string.Empty;
            }
            return ret;
        }

        #region LANSARA32Computation
        private const int index = 2;
        private const int unit = 0x0f; //nibble
        /// <summary>
        /// Exactly 16 entries, one for each nibble value 0 to 15 that UFF_LANSARA can produce as an
        /// index.
        /// </summary>
        internal static ushort[] u16LansaraTable = new ushort[16] {
              0x0000, 0x1081, 0x2102, 0x3183, 0x4204, 0x5285, 0x6306, 0x7387,
              0x8408, 0x9489, 0xa50a, 0xb58b, 0xc60c, 0xd68d, 0xe70e, 0xf78f
            };
        /// <summary>
        /// The checksum method shown reads only u16LansaraTable.
        /// </summary>
        internal static uint[] u32Lansara32Table = new uint[16] {
              0x00000000, 0x114467, 0x228cce, 0x335da9, 0x4419dc, 0x555dbb, 0x669512, 0x7751f5,
              0x883339, 0x9977c3, 0xaabe24, 0xbb8334, 0xcc2ae5, 0xdd6e88, 0xeea462, 0xffe691
             };
        #endregion

    }
}
