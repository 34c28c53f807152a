/*
 * Each static method takes the library wrapper typed as object, casts it to GarrotroWrapper, and
 * forwards its arguments in the same order to the library method of matching name. Object-typed
 * arguments are converted to strings, arrays or library types at the call itself. Results come
 * back as object or as a plain numeric or bool type, so callers never name a library type. No
 * method here holds state, catches an exception or depends on another being called first. A failed
 * cast or a null wrapper throws straight back to the caller.
 */
using System;
using System.Runtime.CompilerServices;
using GarrotroCommWrapper;

namespace Core.Lib.Garrotro
{
    internal partial class GarrotroWrapperProxy : IGarrotroWrapperProxy, IDisposable
    {
        /// <summary>
        /// Every method in this part carries NoInlining so that the reference to GarrotroWrapper
        /// stays inside its own small method body. The JIT then loads the library's types only when
        /// one of these methods is first compiled, not when a caller that merely holds the wrapper
        /// as object is compiled. Removing the attribute lets the call be inlined into the caller
        /// and moves that load into the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetParameterValueName(object wrapper, int first, uint second, uint third, uint fourth)
        {
            // Casting wrapper throws InvalidCastException when any other type is passed. A null
            // wrapper passes the cast and then throws NullReferenceException at the call. The
            // library's result is widened to object, so the caller's own signature needs no
            // library type.
            return ((GarrotroWrapper)wrapper).GetParameterValueName(first, second, third, fourth);
        }

        /// <summary>
        /// This name has two overloads, and C# picks one by the number and types of the trailing
        /// values. A call such as InvokeGetRestoreActivityDetailName(w, 1, 2u, 3u) binds here. A
        /// call with four trailing values binds to the next method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetRestoreActivityDetailName(object wrapper, int first, uint second, uint third)
        {
            // The values go through unchanged. A caller holding an int for a uint parameter must
            // convert it, and in an unchecked context -1 arrives as 4294967295.
            return ((GarrotroWrapper)wrapper).GetRestoreActivityDetailName(first, second, third);
        }

        /// <summary>
        /// Here the second value is int rather than uint. Both overloads compile only because the
        /// library has a matching same-named method for each parameter list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetRestoreActivityDetailName(object wrapper, int first, int second, uint third, uint fourth)
        {
            return ((GarrotroWrapper)wrapper).GetRestoreActivityDetailName(first, second, third, fourth);
        }

        /// <summary>
        /// This is the five-value form of the outcome-name lookup. The order of the two overloads
        /// in the source has no effect on which one a call binds to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetRestoreActivityOutcomeName(object wrapper, int first, int second, uint third, uint fourth, uint fifth)
        {
            return ((GarrotroWrapper)wrapper).GetRestoreActivityOutcomeName(first, second, third, fourth, fifth);
        }

        /// <summary>
        /// This four-value form differs from the one above in both count and the type of its second
        /// value, so int-versus-uint mistakes usually surface as a compile error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetRestoreActivityOutcomeName(object wrapper, int first, uint second, uint third, uint fourth)
        {
            return ((GarrotroWrapper)wrapper).GetRestoreActivityOutcomeName(first, second, third, fourth);
        }

        /// <summary>
        /// Arguments are forwarded by position only. Swapping two values of the same type, such as
        /// third and fourth here, still compiles and silently sends them to the wrong library
        /// parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetShortFaultName(object wrapper, int first, int second, uint third, uint fourth)
        {
            return ((GarrotroWrapper)wrapper).GetShortFaultName(first, second, third, fourth);
        }

        /// <summary>
        /// The three-value overload forwards to the library's three-argument GetShortFaultName.
        /// Which overload is used depends only on the caller's argument list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetShortFaultName(object wrapper, int first, uint second, uint third)
        {
            return ((GarrotroWrapper)wrapper).GetShortFaultName(first, second, third);
        }

        /// <summary>
        /// GetSupportedLanguage returns uint, which is passed back as is. A primitive return type
        /// already keeps library types out of the caller, so no widening to object is needed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeGetSupportedLanguage(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).GetSupportedLanguage(first, second, third);
        }

        /// <summary>
        /// GetTextFile has two overloads, split by count. InvokeGetTextFile(w, 1, 2, 3u) binds
        /// here, and InvokeGetTextFile(w, 1, 2u) binds below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetTextFile(object wrapper, int first, int second, uint third)
        {
            return ((GarrotroWrapper)wrapper).GetTextFile(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetTextFile(object wrapper, int first, uint second)
        {
            return ((GarrotroWrapper)wrapper).GetTextFile(first, second);
        }

        /// <summary>
        /// The last value is ulong. A non-negative int constant converts implicitly, but an int
        /// variable needs an explicit cast, because C# has no implicit int-to-ulong conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetTextItem(object wrapper, int first, int second, ulong third)
        {
            return ((GarrotroWrapper)wrapper).GetTextItem(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetTextItem(object wrapper, int first, ulong second)
        {
            return ((GarrotroWrapper)wrapper).GetTextItem(first, second);
        }

        /// <summary>
        /// The 32 and 64 text-item calls have distinct names rather than being overloads, so the
        /// caller chooses the width of the key explicitly: uint here, ulong in the 64 forms.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetTextItem32(object wrapper, int first, int second, uint third)
        {
            return ((GarrotroWrapper)wrapper).GetTextItem32(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetTextItem32(object wrapper, int first, uint second)
        {
            return ((GarrotroWrapper)wrapper).GetTextItem32(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetTextItem64(object wrapper, int first, ulong second)
        {
            return ((GarrotroWrapper)wrapper).GetTextItem64(first, second);
        }

        /// <summary>
        /// This three-value 64-bit form follows its two-value sibling. Binding still depends only
        /// on the argument list, as with the other overload pairs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetTextItem64(object wrapper, int first, int second, ulong third)
        {
            return ((GarrotroWrapper)wrapper).GetTextItem64(first, second, third);
        }

        /// <summary>
        /// The third value is cast to DRIVE_TIME_STRUCT and throws InvalidCastException if the
        /// object holds another type. If that type is a value type, the cast unboxes a copy, so no
        /// change the library makes to its parameter reaches the caller's boxed object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeGetTime(object wrapper, int first, int second, object third)
        {
            return ((GarrotroWrapper)wrapper).GetTime(first, second, (DRIVE_TIME_STRUCT)third);
        }

        /// <summary>
        /// The timeout getter takes two ints and returns the library's int unchanged. Its setter
        /// further down takes the new value as uint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeGetTimeout(object wrapper, int first, int second)
        {
            return ((GarrotroWrapper)wrapper).GetTimeout(first, second);
        }

        /// <summary>
        /// The unit-name lookup uses the same count-based overload split as GetTextFile: three
        /// trailing values bind here, two bind to the next method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetUnitName(object wrapper, int first, int second, uint third)
        {
            return ((GarrotroWrapper)wrapper).GetUnitName(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGetUnitName(object wrapper, int first, uint second)
        {
            return ((GarrotroWrapper)wrapper).GetUnitName(first, second);
        }

        /// <summary>
        /// The Group_ calls all take three ints after the wrapper and pass them in the same order.
        /// A change to one group signature on the library side breaks only the matching method
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeGroupBrowseParameters(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).Group_BrowseParameters(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeGroupDestroyParamList(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).Group_DestroyParamList(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeGroupExists(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).Group_Exists(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeGroupGetIndex(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).Group_GetIndex(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeGroupGetName(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).Group_GetName(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeGroupGetNumberOfParams(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).Group_GetNumberOfParams(first, second, third);
        }

        /// <summary>
        /// The status word comes back as ushort, the library's own return type, with no widening.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ushort InvokeGroupGetStatusWord(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).Group_GetStatusWord(first, second, third);
        }

        /// <summary>
        /// The fourth value is a byte, so an int argument needs an explicit cast unless it is a
        /// constant from 0 to 255.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeGroupReadParameterInterfaces(object wrapper, int first, int second, int third, byte fourth)
        {
            return ((GarrotroWrapper)wrapper).Group_ReadParameterInterfaces(first, second, third, fourth);
        }

        /// <summary>
        /// InitCommunication is the only forwarder here that passes exactly one value after the
        /// wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeInitCommunication(object wrapper, int first)
        {
            return ((GarrotroWrapper)wrapper).InitCommunication(first);
        }

        /// <summary>
        /// Arguments are evaluated left to right, so the wrapper cast happens before the two string
        /// casts. A wrong wrapper type is reported even when third or fourth is also wrong. A null
        /// string passes the cast and reaches the library as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeLogIn(object wrapper, int first, int second, object third, object fourth)
        {
            return ((GarrotroWrapper)wrapper).LogIn(first, second, (string)third, (string)fourth);
        }

        /// <summary>
        /// LogOut takes the same two leading ints as LogIn and returns the library's int result
        /// untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeLogOut(object wrapper, int first, int second)
        {
            return ((GarrotroWrapper)wrapper).LogOut(first, second);
        }

        /// <summary>
        /// The Param_ calls take four ints after the wrapper and forward them in order, so each
        /// must be given in the library's positional order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamExists(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_Exists(first, second, third, fourth);
        }

        /// <summary>
        /// This is the bit-pointer name lookup. It adds a fifth uint to the usual four ints and
        /// returns the library's result as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeParamGetBitPointerValueName(object wrapper, int first, int second, int third, int fourth, uint fifth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetBitPointerValueName(first, second, third, fourth, fifth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ushort InvokeParamGetDatainfo(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetDatainfo(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeParamGetDataType(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetDataType(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeParamGetDefaultValue(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetDefaultValue(first, second, third, fourth);
        }

        /// <summary>
        /// The discrete-list item getter takes a fifth int, the only Param_ forwarder here whose
        /// fifth value is signed int. It returns uint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeParamGetDiscreteListItem(object wrapper, int first, int second, int third, int fourth, int fifth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetDiscreteListItem(first, second, third, fourth, fifth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte InvokeParamGetDisplayFormat(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetDisplayFormat(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamGetEDSDataType(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetEDSDataType(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamGetIndex(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetIndex(first, second, third, fourth);
        }

        /// <summary>
        /// The list length is returned as int, unlike the item getter above, which returns uint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamGetLengthOfDiscreteList(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetLengthOfDiscreteList(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeParamGetMaximum(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetMaximum(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeParamGetMinimum(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetMinimum(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeParamGetName(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetName(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamGetNumberOfValueNames(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetNumberOfValueNames(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeParamGetReadingStatus(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetReadingStatus(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ushort InvokeParamGetStatusWord(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetStatusWord(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte InvokeParamGetUnitID(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetUnitID(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeParamGetUnitName(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetUnitName(first, second, third, fourth);
        }

        /// <summary>
        /// The value is returned as uint, the same type Param_WriteValue below accepts for its
        /// fifth value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeParamGetValue(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetValue(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeParamGetValueName(object wrapper, int first, int second, int third, int fourth, uint fifth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetValueName(first, second, third, fourth, fifth);
        }

        /// <summary>
        /// The only void forwarder. The two arrays are cast and passed as references, so the
        /// library works on the caller's own array instances and any element it writes is visible
        /// afterwards. A null array passes through as null. An object of an unrelated type, such as
        /// a string, throws InvalidCastException before the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeParamGetValueNames(object wrapper, int first, int second, int third, int fourth, int fifth, object values, object names)
        {
            ((GarrotroWrapper)wrapper).Param_GetValueNames(first, second, third, fourth, fifth, (uint[])values, (string[])names);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeParamGetWritingStatus(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_GetWritingStatus(first, second, third, fourth);
        }

        /// <summary>
        /// The failure checks return bool directly from the library, with no conversion here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool InvokeParamInterfaceReadingFailed(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_InterfaceReadingFailed(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamReadDiscreteList(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_ReadDiscreteList(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamReadInterfaces(object wrapper, int first, int second, int third, int fourth, byte fifth)
        {
            return ((GarrotroWrapper)wrapper).Param_ReadInterfaces(first, second, third, fourth, fifth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamReadValue(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_ReadValue(first, second, third, fourth);
        }

        /// <summary>
        /// This overload adds a ushort fifth value. A call with four ints binds to the form above,
        /// and a fifth int constant within 0 to 65535 converts implicitly and selects this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamReadValue(object wrapper, int first, int second, int third, int fourth, ushort fifth)
        {
            return ((GarrotroWrapper)wrapper).Param_ReadValue(first, second, third, fourth, fifth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamRestoreParamDefault(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_RestoreParamDefault(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool InvokeParamValueReadingFailed(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_ValueReadingFailed(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool InvokeParamValueWritingFailed(object wrapper, int first, int second, int third, int fourth)
        {
            return ((GarrotroWrapper)wrapper).Param_ValueWritingFailed(first, second, third, fourth);
        }

        /// <summary>
        /// The written value is uint. A signed source value must be converted by the caller, with
        /// the same wrap-around as noted for other uint parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeParamWriteValue(object wrapper, int first, int second, int third, int fourth, uint fifth)
        {
            return ((GarrotroWrapper)wrapper).Param_WriteValue(first, second, third, fourth, fifth);
        }

        /// <summary>
        /// PartitionDelete casts its fourth value to string after taking a byte third. A non-string
        /// object throws before the library is reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokePartitionDelete(object wrapper, int first, int second, byte third, object fourth)
        {
            return ((GarrotroWrapper)wrapper).PartitionDelete(first, second, third, (string)fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeReadAuxStatusWord(object wrapper, int first, int second, uint third)
        {
            return ((GarrotroWrapper)wrapper).ReadAuxStatusWord(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReadCommand(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).ReadCommand(first, second, third);
        }

        /// <summary>
        /// The ushort[] is passed by reference, so elements the library writes land in the caller's
        /// array. A null array reaches the library as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReadDeviceInfo(object wrapper, int first, int second, int third, object fourth)
        {
            return ((GarrotroWrapper)wrapper).ReadDeviceInfo(first, second, third, (ushort[])fourth);
        }

        /// <summary>
        /// The third value must hold a DeviceStatus, or the cast throws InvalidCastException before
        /// the library call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReadDeviceStatus(object wrapper, int first, int second, object third)
        {
            return ((GarrotroWrapper)wrapper).ReadDeviceStatus(first, second, (DeviceStatus)third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReadFaultsAndWarnings(object wrapper, int first, int second, int third)
        {
            return ((GarrotroWrapper)wrapper).ReadFaultsAndWarnings(first, second, third);
        }

        /// <summary>
        /// All three object values are cast to string in order, third then fourth then fifth. The
        /// first one that fails is the exception the caller sees.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReadFile(object wrapper, int first, int second, object third, object fourth, object fifth)
        {
            return ((GarrotroWrapper)wrapper).ReadFile(first, second, (string)third, (string)fourth, (string)fifth);
        }

        /// <summary>
        /// Two arrays of different element types are passed, ushort[] then uint[]. A caller passing
        /// them in the wrong order gets a cast failure on the fourth value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReadParamValues(object wrapper, int first, int second, int third, object fourth, object fifth)
        {
            return ((GarrotroWrapper)wrapper).ReadParamValues(first, second, third, (ushort[])fourth, (uint[])fifth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReadStatusAndReference(object wrapper, int first, int second)
        {
            return ((GarrotroWrapper)wrapper).ReadStatusAndReference(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReadSupportedLanguages(object wrapper, int first, int second)
        {
            return ((GarrotroWrapper)wrapper).ReadSupportedLanguages(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReboot(object wrapper, int first, int second, ushort third)
        {
            return ((GarrotroWrapper)wrapper).Reboot(first, second, third);
        }

        /// <summary>
        /// Refresh takes nothing beyond the wrapper, so a wrong or null wrapper is its only failure
        /// inside this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeRefresh(object wrapper)
        {
            return ((GarrotroWrapper)wrapper).Refresh();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeReleaseStartInhibit(object wrapper, int first, int second)
        {
            return ((GarrotroWrapper)wrapper).ReleaseStartInhibit(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeRequestConnection(object wrapper, int first, int second, uint third, uint fourth)
        {
            return ((GarrotroWrapper)wrapper).RequestConnection(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeRequestStartInhibit(object wrapper, int first, int second)
        {
            return ((GarrotroWrapper)wrapper).RequestStartInhibit(first, second);
        }

        /// <summary>
        /// The ValueType parameter is forwarded without a cast, so any type check happens against
        /// the library method's own signature at compile time, not here. A boxed value reaches the
        /// library as the same box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeSafetyConfigurationCheck(object wrapper, int first, int second, ValueType third)
        {
            return ((GarrotroWrapper)wrapper).SafetyConfigurationCheck(first, second, third);
        }

        /// <summary>
        /// Both password values are cast to byte[] and passed as references, so the library sees
        /// the caller's arrays themselves, not copies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeSafetyManagementChangePassword(object wrapper, int first, int second, object third, object fourth)
        {
            return ((GarrotroWrapper)wrapper).SafetyManagement_ChangePassword(first, second, (byte[])third, (byte[])fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeSafetyManagementInvalidateConfiguration(object wrapper, int first, int second)
        {
            return ((GarrotroWrapper)wrapper).SafetyManagement_InvalidateConfiguration(first, second);
        }

        /// <summary>
        /// The safety login takes a single byte[], cast the same way as in the password change
        /// above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeSafetyManagementLogIn(object wrapper, int first, int second, object third)
        {
            return ((GarrotroWrapper)wrapper).SafetyManagement_LogIn(first, second, (byte[])third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeSafetyManagementResetModule(object wrapper, int first, int second)
        {
            return ((GarrotroWrapper)wrapper).SafetyManagement_ResetModule(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeSendAuthenticationDataProcessCommand(object wrapper, int first, int second, ushort third)
        {
            return ((GarrotroWrapper)wrapper).SendAuthenticationDataProcessCommand(first, second, third);
        }

        /// <summary>
        /// SetTime casts its third value to DRIVE_TIME_STRUCT exactly as InvokeGetTime does, with
        /// the same InvalidCastException on a wrong type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeSetTime(object wrapper, int first, int second, object third)
        {
            return ((GarrotroWrapper)wrapper).SetTime(first, second, (DRIVE_TIME_STRUCT)third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeSetTimeout(object wrapper, int first, int second, uint third)
        {
            return ((GarrotroWrapper)wrapper).SetTimeout(first, second, third);
        }

        /// <summary>
        /// This forwarder has seven values after the wrapper. Only the fourth is converted, to
        /// string, and the rest keep their declared widths: byte, uint, uint, ushort.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeStartPartitionCreation(object wrapper, int first, int second, byte third, object fourth, uint fifth, uint sixth, ushort seventh)
        {
            return ((GarrotroWrapper)wrapper).StartPartitionCreation(first, second, third, (string)fourth, fifth, sixth, seventh);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeUploadAndParseLanguageFiles(object wrapper, int first, int second, uint third)
        {
            return ((GarrotroWrapper)wrapper).UploadAndParseLanguageFiles(first, second, third);
        }

        /// <summary>
        /// WriteCommand returns uint, unlike most command forwarders here, which return int.
        /// Callers comparing results must use the matching type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint InvokeWriteCommand(object wrapper, int first, int second, uint third)
        {
            return ((GarrotroWrapper)wrapper).WriteCommand(first, second, third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeWriteCommandReference(object wrapper, int first, int second, uint third, uint fourth)
        {
            return ((GarrotroWrapper)wrapper).WriteCommandReference(first, second, third, fourth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeWriteDataLoggerCommand(object wrapper, int first, int second, ushort third, uint fourth)
        {
            return ((GarrotroWrapper)wrapper).WriteDataLoggerCommand(first, second, third, fourth);
        }

        /// <summary>
        /// The signals object is cast to DLOG_SIGNAL[] and passed by reference after seven
        /// fixed-width values. A null array passes through, and a non-array object throws before
        /// the library is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokeWriteDataLoggerConfiguration(object wrapper, int first, int second, ushort third, ushort fourth, uint fifth, ushort sixth, uint seventh, object signals)
        {
            return ((GarrotroWrapper)wrapper).WriteDataLoggerConfiguration(first, second, third, fourth, fifth, sixth, seventh, (DLOG_SIGNAL[])signals);
        }
    }
}
