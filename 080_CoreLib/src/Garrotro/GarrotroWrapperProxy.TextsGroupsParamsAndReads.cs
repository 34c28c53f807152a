/*
 * Forwards drive communication calls from callers of IGarrotroWrapperProxy to the garrotroWrapper
 * field and hands back its results. The calls cover several areas: text and unit name lookups,
 * user authentication, group and parameter browsing, reading and writing, offline language file
 * parsing, data logger reads, and file, device and notification reads. The only state these
 * methods touch is the garrotroWrapper field. None of them enforces an order of calls, so any
 * required sequence, such as initialising communication before per-drive calls, is up to the
 * wrapper. Results come back in three ways: the return value, ref parameters the wrapper writes,
 * and the contents of reference-type arguments it fills. ReadFaultsAndWarnings is the only member
 * that changes the type of an argument before forwarding it.
 */
using System;
using System.Collections.Generic;

using GarrotroCommWrapper;

namespace Core.Lib.Garrotro
{
    internal partial class GarrotroWrapperProxy: IGarrotroWrapperProxy, IDisposable
    {
#pragma warning disable CS1591 // XML comment is missing
        /// <summary>
        /// Every method here carries NoInlining, so the JIT keeps each forward as its own call
        /// frame rather than folding it into the caller. Keep the attribute on any method added to
        /// this class so they all behave alike. Each member passes its arguments to garrotroWrapper
        /// unchanged and returns that result as is. No status code is checked and no exception is
        /// caught, so callers get the wrapper's result codes and failures directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetTextItem(int iChannel, int iDrive, ulong id)
        {
            // The target is named by a channel and drive pair, and the id travels as a 64-bit
            // value. The overload below replaces the pair with a single mapid and forwards the
            // same ulong id.
            return garrotroWrapper.GetTextItem(iChannel, iDrive, id);
        }
        /// <summary>
        /// C# overload resolution picks this form by argument count. Two arguments select the mapid
        /// version and three select the channel and drive version, and each calls the wrapper
        /// overload with the same shape.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetTextItem(int mapid, ulong id)
        {
            return garrotroWrapper.GetTextItem(mapid, id);
        }
        /// <summary>
        /// GetTextItem32 takes the id as uint, so a caller holding a 64-bit id must narrow it
        /// first. For example, an unchecked cast of 0x1_0000_0001 gives 1, and only that truncated
        /// value reaches the wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetTextItem32(int iChannel, int iDrive, uint id)
        {
            return garrotroWrapper.GetTextItem32(iChannel, iDrive, id);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetTextItem32(int mapid, uint id)
        {
            return garrotroWrapper.GetTextItem32(mapid, id);
        }
        /// <summary>
        /// GetTextItem64 has the same parameter types as GetTextItem, both as a (mapid, ulong) form
        /// and as a (channel, drive, ulong) form. They differ only in which wrapper method they
        /// call, so callers choose between them by name, not by argument type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetTextItem64(int mapid, ulong id)
        {
            return garrotroWrapper.GetTextItem64(mapid, id);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetTextItem64(int iChannel, int iDrive, ulong id)
        {
            return garrotroWrapper.GetTextItem64(iChannel, iDrive, id);
        }
        /// <summary>
        /// driveTime is passed without ref. If DRIVE_TIME_STRUCT is a class, any fields the wrapper
        /// sets are visible to the caller afterwards. If it is a struct, the wrapper gets a copy
        /// and the caller's value stays as it was.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetTime(int iChannel, int iDrive, DRIVE_TIME_STRUCT driveTime)
        {
            return garrotroWrapper.GetTime(iChannel, iDrive, driveTime);
        }
        /// <summary>
        /// Nothing is cached here, so every call reaches the wrapper again and can return a
        /// different value each time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetTimeout(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetTimeout(iChannel, iDrive);
        }
        /// <summary>
        /// GetUnitName follows the GetTextItem pattern: one overload takes a channel and drive
        /// pair, the other a mapid, and both forward the uint unit unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetUnitName(int iChannel, int iDrive, uint unit)
        {
            return garrotroWrapper.GetUnitName(iChannel, iDrive, unit);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetUnitName(int mapid, uint unit)
        {
            return garrotroWrapper.GetUnitName(mapid, unit);
        }
        /// <summary>
        /// Each user authentication getter returns the wrapper's int and writes a ushort through
        /// ref. Because the parameter is ref and not out, the caller must assign the variable
        /// before the call, and afterwards it holds whatever the wrapper left in it. The channel
        /// and node are named driveChannel and driveNode here but go in the same first two
        /// positions as iChannel and iDrive elsewhere.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetUserAuthenticationFeatureEnabled(int driveChannel, int driveNode, ref ushort featureEnabled)
        {
            return garrotroWrapper.GetUserAuthenticationFeatureEnabled(driveChannel, driveNode, ref featureEnabled);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetUserAuthenticationFeatureVersion(int driveChannel, int driveNode, ref ushort featureVersion)
        {
            return garrotroWrapper.GetUserAuthenticationFeatureVersion(driveChannel, driveNode, ref featureVersion);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetUserAuthenticationLogOnDataEncryptionMethod(int driveChannel, int driveNode, ref ushort encryptionMethod)
        {
            return garrotroWrapper.GetUserAuthenticationLogOnDataEncryptionMethod(driveChannel, driveNode, ref encryptionMethod);
        }
        /// <summary>
        /// The operation error code comes back through the ref ushort, apart from the int return
        /// value. A caller that checks only the return value never sees it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetUserAuthenticationOperationErrorCode(int driveChannel, int driveNode, ref ushort operationErrorCode)
        {
            return garrotroWrapper.GetUserAuthenticationOperationErrorCode(driveChannel, driveNode, ref operationErrorCode);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetUserAuthenticationSharedSecretEncryptionMethod(int driveChannel, int driveNode, ref ushort encryptionMethod)
        {
            return garrotroWrapper.GetUserAuthenticationSharedSecretEncryptionMethod(driveChannel, driveNode, ref encryptionMethod);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetUserAuthenticationState(int driveChannel, int driveNode, ref ushort userAuthenticationState)
        {
            return garrotroWrapper.GetUserAuthenticationState(driveChannel, driveNode, ref userAuthenticationState);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetUserAuthenticationUserAccessLevel(int driveChannel, int driveNode, ref ushort userAccessLevel)
        {
            return garrotroWrapper.GetUserAuthenticationUserAccessLevel(driveChannel, driveNode, ref userAccessLevel);
        }
        /// <summary>
        /// Each Group member forwards channel, drive and a group argument in that order.
        /// Group_Exists calls the group argument iGroupIndex while the others call it iGroup, but
        /// no member converts between the two names. Every value goes to the wrapper exactly as
        /// given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Group_BrowseParameters(int iChannel, int iDrive, int iGroup)
        {
            return garrotroWrapper.Group_BrowseParameters(iChannel, iDrive, iGroup);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Group_DestroyParamList(int iChannel, int iDrive, int iGroup)
        {
            return garrotroWrapper.Group_DestroyParamList(iChannel, iDrive, iGroup);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Group_Exists(int iChannel, int iDrive, int iGroupIndex)
        {
            return garrotroWrapper.Group_Exists(iChannel, iDrive, iGroupIndex);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Group_GetIndex(int iChannel, int iDrive, int iGroup)
        {
            return garrotroWrapper.Group_GetIndex(iChannel, iDrive, iGroup);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Group_GetName(int iChannel, int iDrive, int iGroup)
        {
            return garrotroWrapper.Group_GetName(iChannel, iDrive, iGroup);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Group_GetNumberOfParams(int iChannel, int iDrive, int iGroup)
        {
            return garrotroWrapper.Group_GetNumberOfParams(iChannel, iDrive, iGroup);
        }
        /// <summary>
        /// Group_GetStatusWord returns the wrapper's ushort directly. The caller gets the raw word,
        /// and no bits are decoded or tested in this class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ushort Group_GetStatusWord(int iChannel, int iDrive, int iGroup)
        {
            return garrotroWrapper.Group_GetStatusWord(iChannel, iDrive, iGroup);
        }
        /// <summary>
        /// interfaceMask is a byte, so only eight bits can be passed. A caller holding a wider mask
        /// has to narrow it before the call, and an unchecked cast of 0x1FF gives 0xFF.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Group_ReadParameterInterfaces(int iChannel, int iDrive, int iGroup, byte interfaceMask)
        {
            return garrotroWrapper.Group_ReadParameterInterfaces(iChannel, iDrive, iGroup, interfaceMask);
        }
        /// <summary>
        /// InitCommunication takes only a channel and sets nothing in this class. Whether the
        /// per-drive members below need it called first depends entirely on the wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int InitCommunication(int iChannel)
        {
            return garrotroWrapper.InitCommunication(iChannel);
        }
        /// <summary>
        /// userName and password go to the wrapper as plain strings. This method stores neither of
        /// them and records nothing about the login result, so any logged-in state lives on the
        /// wrapper side. LogOut likewise takes only channel and drive.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int LogIn(int iChannel, int iDrive, string userName, string password)
        {
            return garrotroWrapper.LogIn(iChannel, iDrive, userName, password);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int LogOut(int iChannel, int iDrive)
        {
            return garrotroWrapper.LogOut(iChannel, iDrive);
        }
        /// <summary>
        /// The Param members take channel, drive, group and parameter in that order. Param_Exists
        /// names its first two indices iGroupIndex and iParamIndex, and like the Group members it
        /// forwards them without conversion.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_Exists(int iChannel, int iDrive, int iGroupIndex, int iParamIndex)
        {
            return garrotroWrapper.Param_Exists(iChannel, iDrive, iGroupIndex, iParamIndex);
        }
        /// <summary>
        /// bitPointerValue is forwarded as a uint and the name string comes back directly. The
        /// value is not compared here against the parameter's data type or range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Param_GetBitPointerValueName(int iChannel, int iDrive, int iGroup, int iParam, uint bitPointerValue)
        {
            return garrotroWrapper.Param_GetBitPointerValueName(iChannel, iDrive, iGroup, iParam, bitPointerValue);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ushort Param_GetDatainfo(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetDatainfo(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint Param_GetDataType(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetDataType(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint Param_GetDefaultValue(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetDefaultValue(iChannel, iDrive, iGroup, iParam);
        }
        /// <summary>
        /// The position i is not checked here against Param_GetLengthOfDiscreteList. Any int,
        /// including a negative one, reaches the wrapper as given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint Param_GetDiscreteListItem(int iChannel, int iDrive, int iGroup, int iParam, int i)
        {
            return garrotroWrapper.Param_GetDiscreteListItem(iChannel, iDrive, iGroup, iParam, i);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte Param_GetDisplayFormat(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetDisplayFormat(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_GetEDSDataType(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetEDSDataType(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_GetIndex(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetIndex(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_GetLengthOfDiscreteList(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetLengthOfDiscreteList(iChannel, iDrive, iGroup, iParam);
        }
        /// <summary>
        /// Minimum, maximum, default and current value all come back as uint. This class never
        /// reads Param_GetDataType or Param_GetEDSDataType, so any reinterpretation by data type is
        /// left to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint Param_GetMaximum(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetMaximum(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint Param_GetMinimum(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetMinimum(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Param_GetName(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetName(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_GetNumberOfValueNames(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetNumberOfValueNames(iChannel, iDrive, iGroup, iParam);
        }
        /// <summary>
        /// The reading and writing status getters return the wrapper's uint unchanged, separate
        /// from the bool results of Param_ValueReadingFailed and Param_ValueWritingFailed further
        /// down.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint Param_GetReadingStatus(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetReadingStatus(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ushort Param_GetStatusWord(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetStatusWord(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte Param_GetUnitID(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetUnitID(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Param_GetUnitName(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetUnitName(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint Param_GetValue(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetValue(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Param_GetValueName(int iChannel, int iDrive, int iGroup, int iParam, uint itemValue)
        {
            return garrotroWrapper.Param_GetValueName(iChannel, iDrive, iGroup, iParam, itemValue);
        }
        /// <summary>
        /// This is the only void member: results come back only through the elements of pValue and
        /// pValueName. Both arrays are passed without ref, so the wrapper can fill them but cannot
        /// replace them, and to receive names the caller must pass arrays it has allocated. size is
        /// forwarded without being compared to either array's length.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Param_GetValueNames(int iChannel, int iDrive, int iGroup, int iParam, int size, uint[] pValue, string[] pValueName)
        {
            garrotroWrapper.Param_GetValueNames(iChannel, iDrive, iGroup, iParam, size, pValue, pValueName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint Param_GetWritingStatus(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_GetWritingStatus(iChannel, iDrive, iGroup, iParam);
        }
        /// <summary>
        /// The three Failed members return the wrapper's bool as is. No read is started or retried
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Param_InterfaceReadingFailed(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_InterfaceReadingFailed(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_ReadDiscreteList(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_ReadDiscreteList(iChannel, iDrive, iGroup, iParam);
        }
        /// <summary>
        /// As with Group_ReadParameterInterfaces, the mask is a single byte forwarded unchanged,
        /// here for one parameter instead of a whole group.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_ReadInterfaces(int iChannel, int iDrive, int iGroup, int iParam, byte mask)
        {
            return garrotroWrapper.Param_ReadInterfaces(iChannel, iDrive, iGroup, iParam, mask);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_ReadValue(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_ReadValue(iChannel, iDrive, iGroup, iParam);
        }
        /// <summary>
        /// This overload adds u16Datatype. Four arguments select the overload above and five select
        /// this one, and each forwards to the wrapper overload with the same argument count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_ReadValue(int iChannel, int iDrive, int iGroup, int iParam, ushort u16Datatype)
        {
            return garrotroWrapper.Param_ReadValue(iChannel, iDrive, iGroup, iParam, u16Datatype);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_RestoreParamDefault(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_RestoreParamDefault(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Param_ValueReadingFailed(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_ValueReadingFailed(iChannel, iDrive, iGroup, iParam);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Param_ValueWritingFailed(int iChannel, int iDrive, int iGroup, int iParam)
        {
            return garrotroWrapper.Param_ValueWritingFailed(iChannel, iDrive, iGroup, iParam);
        }
        /// <summary>
        /// The value is always a uint, whatever the parameter's data type. For example, a caller
        /// writing int -1 must cast it unchecked, which gives 4294967295, and that bit pattern is
        /// what the wrapper receives.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Param_WriteValue(int iChannel, int iDrive, int iGroup, int iParam, uint value)
        {
            return garrotroWrapper.Param_WriteValue(iChannel, iDrive, iGroup, iParam, value);
        }
        /// <summary>
        /// The language file contents come in as byte arrays already in memory. parameterList is a
        /// List, a reference type, so any items the wrapper adds or changes in it are visible to
        /// the caller once the call returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ParseOfflineLanguageFiles(List<byte[]> byteArrays, List<ConditionalParameter> parameterList)
        {
            return garrotroWrapper.ParseOfflineLanguageFiles(byteArrays, parameterList);
        }
        /// <summary>
        /// partitionType and partitionName are forwarded without any check here, so whether the
        /// partition exists is known only to the wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int PartitionDelete(int iChannel, int iDrive, byte partitionType, string partitionName)
        {
            return garrotroWrapper.PartitionDelete(iChannel, iDrive, partitionType, partitionName);
        }
        /// <summary>
        /// All five outputs come back through ref, so each caller variable must be assigned before
        /// the call. After a successful call, reference, min, max, scale and unit hold what the
        /// wrapper wrote.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadActiveReference(int iChannel, int iDrive, ref uint reference, ref uint min, ref uint max, ref ushort scale, ref ushort unit)
        {
            return garrotroWrapper.ReadActiveReference(iChannel, iDrive, ref reference, ref min, ref max, ref scale, ref unit);
        }
        /// <summary>
        /// ReadAndClearNotificationMessage and ReadNotificationMessage have identical signatures.
        /// They differ only in which wrapper method they call, and both return the notification
        /// through the ref uint.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadAndClearNotificationMessage(int iChannel, int iDrive, ref uint notification)
        {
            return garrotroWrapper.ReadAndClearNotificationMessage(iChannel, iDrive, ref notification);
        }
        /// <summary>
        /// This variant takes file names instead of bytes, so any file access happens inside the
        /// wrapper. parameterList works as in ParseOfflineLanguageFiles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadAndParseOfflineLanguageFiles(List<string> fileNames, List<ConditionalParameter> parameterList)
        {
            return garrotroWrapper.ReadAndParseOfflineLanguageFiles(fileNames, parameterList);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint ReadAuxStatusWord(int iChannel, int iDrive, uint type)
        {
            return garrotroWrapper.ReadAuxStatusWord(iChannel, iDrive, type);
        }
        /// <summary>
        /// numberOfCommands is forwarded as any int. No range or sign check is made here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadCommand(int iChannel, int iDrive, int numberOfCommands)
        {
            return garrotroWrapper.ReadCommand(iChannel, iDrive, numberOfCommands);
        }
        /// <summary>
        /// The data logger members pass arrays by ref, so the wrapper may either fill the given
        /// array or assign a new one. With ref, the caller's variable ends up pointing at whichever
        /// array the wrapper left.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerActiveFunctionInfo(int iChannel, int iDrive, ushort activeFunctionID, ref uint status, ref ushort[] allowedFunctions, ref uint[] timeLevel)
        {
            return garrotroWrapper.ReadDataLoggerActiveFunctionInfo(iChannel, iDrive, activeFunctionID, ref status, ref allowedFunctions, ref timeLevel);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerActiveFunctionStatus(int iChannel, int iDrive, ushort activeFunctionID, ref uint status)
        {
            return garrotroWrapper.ReadDataLoggerActiveFunctionStatus(iChannel, iDrive, activeFunctionID, ref status);
        }
        /// <summary>
        /// Six values come back through ref here, including the signalTable array. They can be set
        /// even when the int result shows a failure, so callers should check the result before
        /// trusting them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerConfiguration(int iChannel, int iDrive, ushort loggerID, ref ushort mode, ref uint interval, ref ushort multiplier, ref uint postTriggerCount, ref DLOG_SIGNAL[] signalTable, ref uint numberOfSampleSets)
        {
            return garrotroWrapper.ReadDataLoggerConfiguration(iChannel, iDrive, loggerID, ref mode, ref interval, ref multiplier, ref postTriggerCount, ref signalTable, ref numberOfSampleSets);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerProperties(int iChannel, int iDrive, ushort loggerID, ref uint bufferSize, ref ushort numberOfSignals, ref uint[] timeLevel)
        {
            return garrotroWrapper.ReadDataLoggerProperties(iChannel, iDrive, loggerID, ref bufferSize, ref numberOfSignals, ref timeLevel);
        }
        /// <summary>
        /// samplesToRead and maxSamples are forwarded side by side without being compared.
        /// sizeOfSampleset, sequenceNumber and the samplesetData buffer come back through ref, and
        /// bHighPiriority is passed as given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerSamples(int iChannel, int iDrive, ushort loggerID, bool bHighPiriority, ushort type, uint samplesToRead, ref uint sizeOfSampleset, ref uint sequenceNumber, ref byte[] samplesetData, uint maxSamples)
        {
            return garrotroWrapper.ReadDataLoggerSamples(iChannel, iDrive, loggerID, bHighPiriority, type, samplesToRead, ref sizeOfSampleset, ref sequenceNumber, ref samplesetData, maxSamples);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerStatus(int iChannel, int iDrive, ushort loggerID, ref uint status)
        {
            return garrotroWrapper.ReadDataLoggerStatus(iChannel, iDrive, loggerID, ref status);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerSysInfo(int iChannel, int iDrive, ref ushort[] loggerTypeTable, ref ushort[] triggerAssociationTable)
        {
            return garrotroWrapper.ReadDataLoggerSysInfo(iChannel, iDrive, ref loggerTypeTable, ref triggerAssociationTable);
        }
        /// <summary>
        /// Only newestSequenceNumber is ref. The four DLOG_TIME arguments are passed by value, so
        /// the caller sees times written into them only if DLOG_TIME is a reference type; if it is
        /// a struct, they stay unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerTimeStamps(int iChannel, int iDrive, ushort loggerID, ref uint newestSequenceNumber, DLOG_TIME samplesetTime, DLOG_TIME startTime, DLOG_TIME triggerTime, DLOG_TIME stopTime)
        {
            return garrotroWrapper.ReadDataLoggerTimeStamps(iChannel, iDrive, loggerID, ref newestSequenceNumber, samplesetTime, startTime, triggerTime, stopTime);
        }
        /// <summary>
        /// The trigger configuration returns three arrays by ref: signal, loggerId and
        /// activeFunctionId. Any of them may be replaced by the wrapper, as with the other data
        /// logger reads.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerTriggerConfiguration(int iChannel, int iDrive, ushort triggerID, ref uint timeLevel, ref ushort multiplier, ref uint mode, ref DLOG_TRIGGER_SIGNAL[] signal, ref ushort[] loggerId, ref ushort[] activeFunctionId)
        {
            return garrotroWrapper.ReadDataLoggerTriggerConfiguration(iChannel, iDrive, triggerID, ref timeLevel, ref multiplier, ref mode, ref signal, ref loggerId, ref activeFunctionId);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDataLoggerTriggerInfo(int iChannel, int iDrive, ushort triggerID, ref uint triggerModes, ref ushort numberOfLoggers, ref ushort numberOfFunctions, ref ushort numberOfSignals, ref uint[] timeLevel)
        {
            return garrotroWrapper.ReadDataLoggerTriggerInfo(iChannel, iDrive, triggerID, ref triggerModes, ref numberOfLoggers, ref numberOfFunctions, ref numberOfSignals, ref timeLevel);
        }
        /// <summary>
        /// pInfoEnumNumber is passed without ref, and numberOfIds is forwarded without being
        /// compared to its length. The wrapper can read or fill its elements but cannot swap it for
        /// another array.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDeviceInfo(int iChannel, int iDrive, int numberOfIds, ushort[] pInfoEnumNumber)
        {
            return garrotroWrapper.ReadDeviceInfo(iChannel, iDrive, numberOfIds, pInfoEnumNumber);
        }
        /// <summary>
        /// deviceStatus is passed without ref. As with GetTime, results written into it reach the
        /// caller only if DeviceStatus is a reference type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadDeviceStatus(int iChannel, int iDrive, DeviceStatus deviceStatus)
        {
            return garrotroWrapper.ReadDeviceStatus(iChannel, iDrive, deviceStatus);
        }
        /// <summary>
        /// The enum is cast to int before forwarding. A FaultDataType member whose underlying value
        /// is 3 arrives as 3, and a value not declared in the enum is passed just the same, because
        /// the cast does no range check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadFaultsAndWarnings(int iChannel, int iDrive, FaultDataType type)
        {
            return garrotroWrapper.ReadFaultsAndWarnings(iChannel, iDrive, (int) type);
        }
        /// <summary>
        /// This overload returns the file contents through the ref dataBuffer, which the wrapper
        /// may replace with a new array. The overload below writes them to sDestFileName instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadFile(int iChannel, int iDrive, string sDrive, string sFileName, ref byte[] dataBuffer)
        {
            return garrotroWrapper.ReadFile(iChannel, iDrive, sDrive, sFileName, ref dataBuffer);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadFile(int iChannel, int iDrive, string sDrive, string sSourceFileName, string sDestFileName)
        {
            return garrotroWrapper.ReadFile(iChannel, iDrive, sDrive, sSourceFileName, sDestFileName);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadNotificationMessage(int iChannel, int iDrive, ref uint notification)
        {
            return garrotroWrapper.ReadNotificationMessage(iChannel, iDrive, ref notification);
        }
        /// <summary>
        /// pGroupIndex and pValue are passed without ref, alongside a separate size. The wrapper
        /// can fill pValue's elements, and size is not compared with either array's length.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int ReadParamValues(int iChannel, int iDrive, int size, ushort[] pGroupIndex, uint[] pValue)
        {
            return garrotroWrapper.ReadParamValues(iChannel, iDrive, size, pGroupIndex, pValue);
        }
#pragma warning restore CS1591
    }
}
