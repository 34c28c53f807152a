/*
 * Builds a list of culture names for the languages supported by the first drive, and supplies a
 * block of static helpers that each make a single forwarded call. GetServerLanguageList takes a
 * channel and node from drives[0] and asks vjnyWttHDh to read the supported languages. It then
 * fetches each language number, turns it into a CultureInfo name, and appends that name both to a
 * local list and to the shared InstanceContainer.DriveLanguages. Each helper takes its receiver as
 * object and casts it to a wrapper, logger, data item, address, updater or bit-field type before
 * one call or property access. A receiver of the wrong type therefore fails with
 * InvalidCastException. Several helpers reproduce single steps of GetServerLanguageList: the
 * language read, count and lookup, the culture conversion, and adding to DriveLanguages.
 */
using System;
using System.Collections;
using GarrotroCommWrapper;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper;
using System.Globalization;
using Core.Utils;
using Core.Lib.BaseClass;
using log4net;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public partial class GarrotroServer: ServerBase, IGarrotroServer
    {
        #region Methods

        #region Public Methods

        /// <summary>
        /// Returns null in two cases: there are no drives, or any language number fails to map to a
        /// culture. Otherwise it returns the names in the order of the index lookups, and the array
        /// is empty when the count is zero or less. Only the first drive is ever queried.
        /// </summary>
        public string[] GetServerLanguageList()
        {
            List<string> languageList = new List<string>();

            IList<IOpcDrive> drives = GetDrives();

            if (drives.Count == 0)
                return null;

            // The same channel and node pair goes to every wrapper call below, so the read, the
            // count and each index lookup all address this one drive.
            int channel = awXWgycXP9W5ZsO5fQU(drives[0]);
            int driveNode = MHGLKlcsUZDkP5XQF4y(drives[0]);

            // Issued once, before the count and the per-index lookups, for the same channel and
            // node.
            vjnyWttHDh.ReadSupportedLanguages(channel, driveNode);

            // The count call sits in the loop condition, so it runs again on every pass. Indices
            // run from 0 to count minus 1.
            for (int i = 0; i < vjnyWttHDh.GetNumberOfSupportedLanguages(channel, driveNode); i++)
            {
                // Request language
                uint result = vjnyWttHDh.GetSupportedLanguage(channel, driveNode, i);

                // The uint is cast to int and used as a culture identifier; for example, 1033
                // yields the name "en-US". A value above int.MaxValue becomes negative, and
                // GetCultureInfo rejects it with ArgumentOutOfRangeException. An unknown
                // identifier raises CultureNotFoundException. Both derive from ArgumentException,
                // so either case reaches the catch below.
                try
                {
                    // Compile string from result
                    CultureInfo info = CultureInfo.GetCultureInfo((int)result);
                    String languageCode = info.Name;
                    // The name is added to the shared DriveLanguages before the local list. If a
                    // later index fails, the method returns null, but names already added here
                    // stay in the shared collection.
                    InstanceContainer.DriveLanguages.Add(languageCode);
                    languageList.Add(languageCode);
                }
                catch (System.ArgumentException)
                {
                    // Result is not a valid culture i.e. no language found
                    return null;
                }
            }

            // Copies the list into a new array. If the loop never ran, the array has length zero
            // rather than being null.
            return languageList.ToArray();            
        }

        #endregion

        #endregion

        #region Mono

        internal static void KmRiQcePwxfZPqOqouT()
        {
            eoP53YVgQa1lbB0Xy6.eGujxxQN0KjsXHehk2.ntf6iVSzokUnb();
        }

        /// <summary>
        /// Returns the Logger singleton typed as object. The Error, Info and Warn helpers below
        /// cast their first argument to ICustomLogger.
        /// </summary>
        internal static object R4IHFWensQYG1wdPw8K()
        {
            return Core.Lib.BaseClass.Logger.Instance;
        }

        /// <summary>
        /// This and KfBTt6e0823LLLV9bg7 return constants and read no state or input.
        /// </summary>
        internal static bool Yf2mN5e7CFd0behhxqx()
        {
            return true;
        }

        internal static bool KfBTt6e0823LLLV9bg7()
        {
            return false;
        }

        /// <summary>
        /// Receiver must be a GarrotroWrapper. The two int arguments are passed on in order, matching
        /// the channel and node pair used by the wrapper calls in GetServerLanguageList.
        /// </summary>
        internal static int wgwZYreTxEwOYpeMxjg(object c, int d, int e)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).ReadStatusAndReference(d, e);
        }

        internal static uint EjGaAXeBrsyeCa1rK4g(object c, int d, int e, int f)
        {
            // Passes the three ints on in order and returns the uint unchanged. As with the other
            // wrapper helpers, a null receiver throws NullReferenceException and any other type
            // throws InvalidCastException.
            return ((GarrotroCommWrapper.GarrotroWrapper)c).GetCmdRefStatus(d, e, f);
        }

        /// <summary>
        /// Sets the whole raw Word of a BitField. iSGgVEebarW33f25PdC reads it back.
        /// </summary>
        internal static void nJ6CtjeIb6ArVMNEjj8(object c, uint d)
        {
            ((GarrotroCommWrapper.BitField)c).Word = d;
        }

        /// <summary>
        /// Each CommandBitField setter from here on assigns one named flag, or StopMode, on the
        /// object passed in and returns nothing.
        /// </summary>
        internal static void gComgGeXG0SX10Ll5T8(object c, bool d)
        {
            ((GarrotroCommWrapper.CommandBitField)c).BIT_RequestControl = d;
        }

        internal static void MZS8uiesHCBpbJCG09F(object c, bool d)
        {
            ((GarrotroCommWrapper.CommandBitField)c).BIT_RequestReference = d;
        }

        internal static void SE8BqLe9SKdVEWEMN3t(object c, int d)
        {
            ((GarrotroCommWrapper.CommandBitField)c).StopMode = d;
        }

        /// <summary>
        /// Each StatusBitField reader returns a single flag as-is. This one returns BIT_Started,
        /// and the same pattern serves ControlGranted, Inhibit and ReferenceGranted further down.
        /// </summary>
        internal static bool yZgJO3eRxTI0baAnZRO(object c)
        {
            return ((GarrotroCommWrapper.StatusBitField)c).BIT_Started;
        }

        internal static void XJluCueWDj4jDyUNpL2(object c, bool d)
        {
            ((GarrotroCommWrapper.CommandBitField)c).BIT_Start = d;
        }

        internal static void AoUskcemCK2Fxp6sIUw(object c, bool d)
        {
            ((GarrotroCommWrapper.CommandBitField)c).BIT_Charging = d;
        }

        internal static uint iSGgVEebarW33f25PdC(object c)
        {
            return ((GarrotroCommWrapper.BitField)c).Word;
        }

        internal static uint k6ARGteZSbqBDIlllH2(object c, int d, int e, uint f)
        {
            // WriteCommand returns uint while WriteReference below returns int. Each result is
            // passed back unchanged.
            return ((GarrotroCommWrapper.GarrotroWrapper)c).WriteCommand(d, e, f);
        }

        internal static int apHByPeOvpkfERc2ItV(object c, int d, int e, uint f)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).WriteReference(d, e, f);
        }

        internal static object E3JDEveAgCJvZpPqqRe(object c)
        {
            // Concatenates the string form of each element, with null elements treated as empty.
            // For example, {"Drive ", 3, " failed"} gives "Drive 3 failed". A null array throws
            // ArgumentNullException, and an argument that is not an object[] throws
            // InvalidCastException.
            return string.Concat((object[])c);
        }

        /// <summary>
        /// The message is cast to string, so a non-string message throws InvalidCastException,
        /// while null is passed through as a null message. The Info and Warn helpers follow the
        /// same rule.
        /// </summary>
        internal static void lBSZwjede3fpCQFhgZ2(object c, object d)
        {
            ((Core.Lib.Interface.ICustomLogger)c).Error((string)d);
        }

        internal static int WXGEnCeSgDqo8iJuxhD(object c, int d, int e, int f)
        {
            // ReadCommand returns an int and GetCommand below returns a uint. Both take the same
            // three ints in the same order.
            return ((GarrotroCommWrapper.GarrotroWrapper)c).ReadCommand(d, e, f);
        }

        internal static uint qQJrd6eqDNSlJ3dOh0P(object c, int d, int e, int f)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).GetCommand(d, e, f);
        }

        internal static void tnPLfYe3vq6rqj7OSO2(object c, bool d)
        {
            ((GarrotroCommWrapper.CommandBitField)c).BIT_RunEnable = d;
        }

        internal static bool JAknxWeMEm12SpSiABo(object c)
        {
            return ((GarrotroCommWrapper.StatusBitField)c).BIT_ControlGranted;
        }

        internal static bool jU91M3eioH3Qbodakjn(object c)
        {
            return ((GarrotroCommWrapper.StatusBitField)c).BIT_Inhibit;
        }

        internal static void senoVxe4M3YyKtVcxNg(int c)
        {
            // Blocks the calling thread for c milliseconds. A value of 0 only yields the thread,
            // -1 waits indefinitely, and any other negative value throws
            // ArgumentOutOfRangeException.
            System.Threading.Thread.Sleep(c);
        }

        internal static void vcGeGSeJ3Gy9DL1E5U3(object c, object d)
        {
            ((Core.Lib.Interface.ICustomLogger)c).Info((string)d);
        }

        internal static bool vUpHKceeauTY9lYWPN1(object c)
        {
            return ((GarrotroCommWrapper.StatusBitField)c).BIT_ReferenceGranted;
        }

        internal static void Y2h0RDewAigq71utgTi(object c, bool d)
        {
            ((GarrotroCommWrapper.CommandBitField)c).BIT_Reset = d;
        }

        /// <summary>
        /// Reader counterpart of Y2h0RDewAigq71utgTi for the reset flag, taken from a
        /// CommandBitField rather than a StatusBitField.
        /// </summary>
        internal static bool kB6tAXeu9jNUhA9tvXd(object c)
        {
            return ((GarrotroCommWrapper.CommandBitField)c).BIT_Reset;
        }

        internal static object QS4I4Oec2bwYO9Ol9jx(object c)
        {
            // Returns the drive address as object. The two helpers that follow cast such a value
            // to OpcAddress to read Channel and Node.
            return ((Core.Lib.Interface.IOpcDrive)c).GetDriveAddress();
        }

        internal static int qI0FwReH2lOah4frQC7(object c)
        {
            return ((Core.Modules.OpcServer.Wrapper.OpcAddress)c).Channel;
        }

        internal static int GJHdNPejVPLlhA06cwS(object c)
        {
            return ((Core.Modules.OpcServer.Wrapper.OpcAddress)c).Node;
        }

        internal static object PxZP26e8srZO902Hng3(object c)
        {
            // Returns the data item's OpcAddress as object. The helpers through
            // EGeIMqeoLIr6orMViis cast it to OpcParameterAddress for Channel, Node, GroupIndex and
            // ParameterIndex.
            return ((Core.Lib.Interface.IDataItem)c).OpcAddress;
        }

        internal static int YIa5Ume6AHBvdImnS13(object c)
        {
            return ((Core.Modules.OpcServer.Wrapper.OpcParameterAddress)c).Channel;
        }

        internal static int B1ih7neNZe52UtVZ5Cx(object c)
        {
            return ((Core.Modules.OpcServer.Wrapper.OpcParameterAddress)c).Node;
        }

        internal static int sl7ZHbeFvmiX4yaEEB7(object c)
        {
            return ((Core.Modules.OpcServer.Wrapper.OpcParameterAddress)c).GroupIndex;
        }

        internal static int sXJxn1eaXLllisl3BwC(object c, int d, int e, int f)
        {
            // Group_Exists and the four-int Param_ helpers below pass their int arguments through
            // in the order given. Each wrapper result is returned unchanged.
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Group_Exists(d, e, f);
        }

        internal static int EGeIMqeoLIr6orMViis(object c)
        {
            return ((Core.Modules.OpcServer.Wrapper.OpcParameterAddress)c).ParameterIndex;
        }

        internal static int tSlrCVek5mvPcglRyH6(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_Exists(d, e, f, g);
        }

        internal static int N9Zg8Fexi69ovytBiQ7(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_RestoreParamDefault(d, e, f, g);
        }

        internal static bool u7a4xReK6IrkaqHVDVB(object c)
        {
            // The argument is cast to string, so a null argument reaches IsParameterAddress as
            // null.
            return Core.Modules.OpcServer.Wrapper.OpcParameterAddress.IsParameterAddress((string)c);
        }

        internal static int OVMm9Ye2g7QG0iuSq8U(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_ReadValue(d, e, f, g);
        }

        internal static void wnrLG9elqp0Yna1LMg6(object c, object d)
        {
            ((Core.Lib.Interface.ICustomLogger)c).Warn((string)d);
        }

        internal static int qXNljAeQ3nkMdGpw996(object c, int d, int e, int f, int g, byte i)
        {
            // Same four ints as the other Param_ helpers, plus a trailing byte passed as the fifth
            // argument.
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_ReadInterfaces(d, e, f, g, i);
        }

        internal static uint AppZsaeDxNyAd6fGLCN(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetValue(d, e, f, g);
        }

        internal static byte rUgdBLeGd6CtLoOyqjM(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetDisplayFormat(d, e, f, g);
        }

        internal static void LlmaRlevk6vnUiTwaQr(object c, int d)
        {
            ((Core.Lib.Interface.IDataItem)c).DisplayFormat = d;
        }

        internal static int FvfaiAeU7wUQxNGoAb6(object c)
        {
            return ((Core.Lib.Interface.IDataItem)c).DisplayFormat;
        }

        internal static object kacQO8eLKYBN5S9mFj5(uint c, Core.Lib.Interface.ParameterNativeDataType d)
        {
            // Forwards the raw uint and the target data type unchanged to ConvertValue and returns
            // its result as object.
            return Core.Lib.Utils.ExtensionMethods.ConvertValue(c, d);
        }

        internal static void hjoYO9ep4gfeo8F90n8(object c, object d)
        {
            ((Core.Lib.Interface.IDataItem)c).DirectValue = d;
        }

        internal static Core.Lib.Interface.ParameterNativeDataType lWk12JeVUPwG9MfYcjD(object c)
        {
            // Returns the item's DataType. This is the kind of value kacQO8eLKYBN5S9mFj5 takes as
            // its second argument.
            return ((Core.Lib.Interface.IDataItem)c).DataType;
        }

        internal static uint rVmEkreCiy068DBBlIm(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetMinimum(d, e, f, g);
        }

        /// <summary>
        /// The ValueMin, ValueMax, DefaultValue and DirectValue setters take object, so any boxed
        /// value is stored without a cast. Unit, in contrast, requires a string.
        /// </summary>
        internal static void tNduave5ASsMI2VQZAj(object c, object d)
        {
            ((Core.Lib.Interface.IDataItem)c).ValueMin = d;
        }

        internal static uint rMtZj5ezlDQ7hfYEK3K(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetMaximum(d, e, f, g);
        }

        internal static void pkoTYMwgMxMZjMK3eA9(object c, object d)
        {
            ((Core.Lib.Interface.IDataItem)c).ValueMax = d;
        }

        internal static object k4uaFBwfeNmOoa2xwE7(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetUnitName(d, e, f, g);
        }

        internal static void jg1gO6wyQ9W2i3Mo8XV(object c, object d)
        {
            ((Core.Lib.Interface.IDataItem)c).Unit = (string)d;
        }

        internal static byte KnSLPIw11kxuAXAtnc7(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetUnitID(d, e, f, g);
        }

        internal static void Gb5UIxwrkrJ8xYjcOPY(object c, int d)
        {
            ((Core.Lib.Interface.IDataItem)c).UnitID = d;
        }

        internal static uint dNbifmwENAbDqr98Wke(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetDefaultValue(d, e, f, g);
        }

        internal static void tdxvePwYAb3FPjwnVxW(object c, object d)
        {
            ((Core.Lib.Interface.IDataItem)c).DefaultValue = d;
        }

        internal static ushort VFpKsXwhGmrcPJl54Rs(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetStatusWord(d, e, f, g);
        }

        /// <summary>
        /// The IsAtDefaultValue flag and DataItemUpdated below act on the same IDataItem cast as
        /// the other item setters.
        /// </summary>
        internal static void CdOPZlwts0RLbXLseZp(object c, bool d)
        {
            ((Core.Lib.Interface.IDataItem)c).IsAtDefaultValue = d;
        }

        internal static void MZQitxw7cc3vElivcMi(object c)
        {
            ((Core.Lib.Interface.IDataItem)c).DataItemUpdated();
        }

        internal static int lixh2Qw0jwhdRIMp8tA(object c, int d, int e, int f, int g)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetNumberOfValueNames(d, e, f, g);
        }

        /// <summary>
        /// The two arrays are cast before the call, so passing anything other than a uint[] and a
        /// string[] throws InvalidCastException before the wrapper runs.
        /// </summary>
        internal static void La6evhwP9t5x0ItZvTS(object c, int d, int e, int f, int g, int i, object l, object m)
        {
            ((GarrotroCommWrapper.GarrotroWrapper)c).Param_GetValueNames(d, e, f, g, i, (uint[])l, (string[])m);
        }

        /// <summary>
        /// The ValueListItem setters cast the name to string and take the value as a uint.
        /// </summary>
        internal static void kJqYkNwnTFiXlFybBBu(object c, object d)
        {
            ((Core.Lib.BaseClass.ValueListItem)c).Name = (string)d;
        }

        internal static void G5cjjuwT39kW77iACsE(object c, uint d)
        {
            ((Core.Lib.BaseClass.ValueListItem)c).Value = d;
        }

        internal static int Re27TrwB0C0im3FN8bh(object c, int d, int e)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).Drive_BrowseGroups(d, e);
        }

        /// <summary>
        /// The ItemValueUpdater helpers cast the item to IDataItem for Add and Remove. They pass
        /// channel and driveNode straight through for stopping and resuming, and set PausePolling
        /// directly.
        /// </summary>
        internal static void pFmvkVwIdVo5B1G4Ynj(object c, object d)
        {
            ((Core.Modules.OpcServer.Wrapper.ItemValueUpdater)c).Add((Core.Lib.Interface.IDataItem)d);
        }

        internal static void U25ZECwXks8iSN4MmWd(object c, object d)
        {
            ((Core.Modules.OpcServer.Wrapper.ItemValueUpdater)c).Remove((Core.Lib.Interface.IDataItem)d);
        }

        internal static void Bqi1mgws6ZEwyjxU6tk(object c, int channel, int driveNode)
        {
            ((Core.Modules.OpcServer.Wrapper.ItemValueUpdater)c).StopPollingItems(channel, driveNode);
        }

        internal static void xouElAw94PLoTDt4ixg(object c, int channel, int driveNode)
        {
            ((Core.Modules.OpcServer.Wrapper.ItemValueUpdater)c).ResumePollingItems(channel, driveNode);
        }

        internal static void M9v34HwR6g2ToWhlFxr(object c, bool value)
        {
            ((Core.Modules.OpcServer.Wrapper.ItemValueUpdater)c).PausePolling = value;
        }

        internal static int fY9lEGwWZupR4bAQdmn(object c, int d, int e)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).ReadSupportedLanguages(d, e);
        }

        internal static uint NubUoawmtCJ0NoDuNTM(object c, int d, int e, int f)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).GetSupportedLanguage(d, e, f);
        }

        internal static object LBqW8HwbmD6OsMBulJB(int c)
        {
            // Performs the same culture lookup as GetServerLanguageList and returns the result as
            // object. An invalid identifier throws here, because there is no catch.
            return System.Globalization.CultureInfo.GetCultureInfo(c);
        }

        internal static object Rofx18wZT7w2g46aYJw(object c)
        {
            // Returns the culture name, such as "en-US" for identifier 1033, typed as object.
            return ((System.Globalization.CultureInfo)c).Name;
        }

        internal static object InIT3dwOQR82TXbZ9MQ()
        {
            // The shared collection that GetServerLanguageList appends to.
            return Core.Utils.InstanceContainer.DriveLanguages;
        }

        internal static void AUPZuVwAhkHyxy7mJva(object c, object d)
        {
            ((Core.Utils.DriveLanguages)c).Add((string)d);
        }

        internal static object apbsJswdh8o30SuD2Te(object c)
        {
            // Returns DefaultLanguage as object. It can be compared with a culture name through
            // H8ZT4OwSJHM1U6tqut2.
            return ((Core.Utils.DriveLanguages)c).DefaultLanguage;
        }

        internal static bool H8ZT4OwSJHM1U6tqut2(object c, object d)
        {
            // Uses ordinal string equality after casting both arguments, so two nulls compare
            // equal. A non-string argument throws InvalidCastException.
            return (string)c == (string)d;
        }

        internal static int roAOMUwqpbbH7JWR5pS(object c, int d, int e)
        {
            // Same count call that GetServerLanguageList makes in its loop condition.
            return ((GarrotroCommWrapper.GarrotroWrapper)c).GetNumberOfSupportedLanguages(d, e);
        }

        internal static int PLAeUkw3v86Lgo1MmZ8(object c, int d, int e, uint f)
        {
            // Passes the uint as the third argument and returns the wrapper's int result
            // unchanged.
            return ((GarrotroCommWrapper.GarrotroWrapper)c).UploadAndParseLanguageFiles(d, e, f);
        }

        internal static int jAyLQuwMvofGurqfZUQ(object c, int d, int e, int f, object g)
        {
            // The buffer is cast to ushort[] before the call. GetNumberOfDeviceInfoStructures
            // below takes only the channel and node pair.
            return ((GarrotroCommWrapper.GarrotroWrapper)c).ReadDeviceInfo(d, e, f, (ushort[])g);
        }

        internal static uint kgFrE3wimXKc7bduCbJ(object c, int d, int e)
        {
            return ((GarrotroCommWrapper.GarrotroWrapper)c).GetNumberOfDeviceInfoStructures(d, e);
        }

        internal static int xmywFhw4dQfvAs1T8Wl(object c, int d, int e, int f, object g)
        {
            // The DeviceInfo object is passed as the fourth argument. The readers that follow
            // return its fields unchanged.
            return ((GarrotroCommWrapper.GarrotroWrapper)c).GetDeviceInfo(d, e, f, (GarrotroCommWrapper.DeviceInfo)g);
        }

        internal static bool Cj7VErwJE5ZVGwnP2hN(object c)
        {
            return ((GarrotroCommWrapper.DeviceInfo)c).InformationAvailable;
        }

        internal static ushort NJMPeEweaNXeRFVYraZ(object c)
        {
            return ((GarrotroCommWrapper.DeviceInfo)c).InfoEnumNumber;
        }

        internal static ushort i2lIyNwwmSwcvAdGIcT(object c)
        {
            return ((GarrotroCommWrapper.DeviceInfo)c).InterfaceVersion;
        }

        internal static byte nC16MYwuYO3oqOYbjMO(object c)
        {
            return ((GarrotroCommWrapper.DeviceInfo)c).Type;
        }

        internal static uint Dk57CMwcEX1a2ukrb7A(object c)
        {
            // Returns the DeviceInfo data through its own GetDataAsUInt32 method, as a uint.
            return ((GarrotroCommWrapper.DeviceInfo)c).GetDataAsUInt32();
        }

        #endregion
    }
}
