/*
 * Serializes access to a GarrotroWrapper instance through one monitor object, and forwards typed
 * calls to it through static helpers that take the wrapper as an untyped object. Callers take the
 * monitor with EnterLock or InternalLockForThread, make one or more Call helpers, then release it
 * with ExitLock, InternalUnlockForThread or ReleaseMonitor. The lock object is the only instance
 * state in this part of the class. Dispose clears that object, so locking works only until Dispose
 * runs. The helpers catch nothing, and HandleBasicException lets callers log a failure under the
 * GarrotroWrapper subsystem.
 */
using Core.Lib.Logging;
using GarrotroCommWrapper;
using System;
using System.Runtime.CompilerServices;

namespace Core.Lib.Garrotro
{
    partial class GarrotroWrapperProxy : IGarrotroWrapperProxy, IDisposable
    {
        /// <summary>
        /// Thread synch object
        /// </summary>
        object myEnterLock = new object();

        /// <summary>
        /// lock
        /// </summary>
        private void EnterLock()
        {
            // Goes through the public InternalLockForThread, so private code and outside callers
            // contend for the same monitor on myEnterLock. Monitor.Enter blocks until the monitor
            // is free. It is reentrant: a thread that already holds it enters again at once and
            // must then exit once for each entry.
            InternalLockForThread();
        }
        /// <summary>
        /// unlock
        /// </summary>
        private void ExitLock()
        {
            // Must run on the thread that called EnterLock, once for each EnterLock call.
            // Monitor.Exit on a thread that does not hold the monitor throws
            // SynchronizationLockException. Calling it from a finally block after EnterLock keeps
            // the monitor from staying held when a forwarded call throws.
            InternalUnlockForThread();
        }
        /// <summary>
        /// log exceptions
        /// </summary>
        /// <param name="p_original_exception"></param>
        private void HandleBasicException(Exception p_original_exception)
        {
            // Logging goes through the shared exception handler under the GarrotroWrapper subsystem,
            // so these entries can be filtered apart from other subsystems. The exception is only
            // logged here and not rethrown, so callers that use this method decide for themselves
            // what value to return after a failure.
            Log.ExceptionHandler.HandleException(LoggerSubsystem.GarrotroWrapper, p_original_exception, 0, "");
        }
        /// <summary>
        /// thread unsafe lock
        /// </summary>
        public void InternalLockForThread()
        {
            // Reads myEnterLock at the moment of the call. After Dispose has set the field to
            // null, Monitor.Enter throws ArgumentNullException instead of blocking. Because this
            // method is public, outside code can hold the monitor across several helper calls.
            System.Threading.Monitor.Enter(myEnterLock);
        }
        /// <summary>
        /// thread unsafe unlock
        /// </summary>
        public void InternalUnlockForThread()
        {
            // Exits the monitor of whatever object myEnterLock refers to now. If Dispose runs
            // between the lock and this call, the field is null and Monitor.Exit throws
            // ArgumentNullException, while this thread keeps the monitor on the earlier object.
            // Dispose therefore has to come after every thread has released the lock.
            System.Threading.Monitor.Exit(myEnterLock);
        }
        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            // Only drops the reference to the lock object; nothing else is released here. A second
            // call assigns null again. Any later EnterLock, ExitLock, InternalLockForThread or
            // InternalUnlockForThread call throws ArgumentNullException.
            myEnterLock = null;
        }

        /// <summary>
        /// Each static helper below casts the untyped wrapper argument to GarrotroWrapper and
        /// forwards the call unchanged. Passing any other type throws InvalidCastException. Passing
        /// null throws NullReferenceException at the member access. NoInlining keeps each helper as
        /// its own stack frame, so a failure inside the component shows which forwarded call was
        /// made. The helpers do not take the lock themselves, so callers must hold it around them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallFaultLoggerGetNameOfFaultId(object wrapper, int channel, int node, uint id)
        {
            // Object-returning helpers hand back the wrapper's result as object without a typed
            // cast, so the caller must cast or inspect it. Whatever the wrapper returns, null
            // included, reaches the caller unchanged.
            return ((GarrotroWrapper)wrapper).FaultLogger_GetNameOfFaultId(channel, node, id);
        }

        /// <summary>
        /// Takes channel and node only, with no id or language. The wrapper's uint is returned with
        /// no range check, so zero or any other value reaches the caller as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallFaultLoggerGetNumberOfFaultDataItems(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).FaultLogger_GetNumberOfFaultDataItems(channel, node);
        }

        /// <summary>
        /// Same shape as the helper above: channel and node in, uint out. Nothing is cached here,
        /// so every call reaches the wrapper again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallFaultLoggerGetNumberOfFaultInterfaceItems(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).FaultLogger_GetNumberOfFaultInterfaceItems(channel, node);
        }

        /// <summary>
        /// The uint count is returned as the wrapper gives it. A caller that converts it to int
        /// with an unchecked cast gets a negative number for values above 2147483647; for example,
        /// 3000000000 becomes -1294967296.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallFaultLoggerGetNumberOfFaultsInLogger(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).FaultLogger_GetNumberOfFaultsInLogger(channel, node);
        }

        /// <summary>
        /// startIndex and count are uint and mode is int, and each reaches the wrapper unchanged.
        /// The int result comes back without interpretation, so the caller must read any status
        /// meaning from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallFaultLoggerReadBasicFaultData(object wrapper, int channel, int node, uint startIndex, uint count, int mode)
        {
            return ((GarrotroWrapper)wrapper).FaultLogger_ReadBasicFaultData(channel, node, startIndex, count, mode);
        }

        /// <summary>
        /// Returns the wrapper's int directly. No exception is raised here for a nonzero or
        /// negative value, so the caller must check it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallFaultLoggerReadFaultInterfaceItems(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).FaultLogger_ReadFaultInterfaceItems(channel, node);
        }

        /// <summary>
        /// Takes channel and node only and returns the wrapper's int unchanged, like the other
        /// fault-logger read helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallFaultLoggerReadFaultNumberAndLatestIndex(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).FaultLogger_ReadFaultNumberAndLatestIndex(channel, node);
        }

        /// <summary>
        /// Unlike CallFaultLoggerReadBasicFaultData, the range arguments are ushort and the mode is
        /// short, so a caller holding uint values must narrow them first. With an unchecked cast, a
        /// startIndex of 70000 arrives as 4464 (70000 minus 65536).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallFaultLoggerReadFullFaultData(object wrapper, int channel, int node, ushort startIndex, ushort count, short mode)
        {
            return ((GarrotroWrapper)wrapper).FaultLogger_ReadFullFaultData(channel, node, startIndex, count, mode);
        }

        /// <summary>
        /// Takes no id or language, and the version comes back as the wrapper's uint without
        /// decoding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetAdaptiveProgramEngineInterfaceVersion(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetAdaptiveProgramEngineInterfaceVersion(channel, node);
        }

        /// <summary>
        /// Most lookups come in overload pairs that differ only by the int node argument, and the
        /// argument count picks the overload. For example, CallGetAlarmText(w, 1, 7u, 0u) reaches
        /// the wrapper method without a node, while CallGetAlarmText(w, 1, 2, 7u, 0u) reaches the
        /// one that also receives node 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAlarmText(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAlarmText(channel, id, language);
        }

        /// <summary>
        /// Node overload of the alarm text lookup. The id and language keep the same order after
        /// the extra node argument, so moving between the two overloads only inserts or removes
        /// node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAlarmText(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAlarmText(channel, node, id, language);
        }

        /// <summary>
        /// Within a pair, the node overload sometimes comes first in the file. That order has no
        /// effect on which overload a call selects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAnimation(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAnimation(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAnimation(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAnimation(channel, id, language);
        }

        /// <summary>
        /// The assistant lookups below all follow the same pattern: channel, optional node, id and
        /// language, with an object result passed through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantAnimation(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantAnimation(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantAnimation(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantAnimation(channel, id, language);
        }

        /// <summary>
        /// The wrapper method name is used here exactly as the wrapper declares it, so a rename on
        /// either side breaks the build here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantChoicedialogChoice(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantChoicedialogChoice(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantChoicedialogChoice(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantChoicedialogChoice(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantChoicedialogPrompt(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantChoicedialogPrompt(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantChoicedialogPrompt(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantChoicedialogPrompt(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantCode(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantCode(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantCode(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantCode(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantFileNameText(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantFileNameText(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantFileNameText(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantFileNameText(channel, node, id, language);
        }

        /// <summary>
        /// The icon is returned as object, and its runtime type is whatever the wrapper returns;
        /// nothing is converted here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantIcon(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantIcon(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantIcon(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantIcon(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantMessage(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantMessage(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantMessage(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantMessage(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantMessageHeader(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantMessageHeader(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetAssistantMessageHeader(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetAssistantMessageHeader(channel, id, language);
        }

        /// <summary>
        /// The int index is not checked against the count from CallGetNumberOfAuxFaultItems. An
        /// index outside that range reaches the wrapper as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetAuxFaultCode(object wrapper, int channel, int node, int index)
        {
            return ((GarrotroWrapper)wrapper).GetAuxFaultCode(channel, node, index);
        }

        /// <summary>
        /// Returns a uint text ID as given by the wrapper; no text lookup is done here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetAuxFaultCodeTextID(object wrapper, int channel, int node, int index)
        {
            return ((GarrotroWrapper)wrapper).GetAuxFaultCodeTextID(channel, node, index);
        }

        /// <summary>
        /// Same index handling as the aux helpers: the int index is not bounds-checked against
        /// CallGetNumberOfBasicFaultItems before it is forwarded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetBasicFaultCode(object wrapper, int channel, int node, int index)
        {
            return ((GarrotroWrapper)wrapper).GetBasicFaultCode(channel, node, index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetBasicFaultCodeTextID(object wrapper, int channel, int node, int index)
        {
            return ((GarrotroWrapper)wrapper).GetBasicFaultCodeTextID(channel, node, index);
        }

        /// <summary>
        /// The argument order is channel, node, id, subId, language. id and subId are both uint, so
        /// swapping them still compiles and is caught only by wrong results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetBitPointerValueName(object wrapper, int channel, int node, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetBitPointerValueName(channel, node, id, subId, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetBitPointerValueName(object wrapper, int channel, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetBitPointerValueName(channel, id, subId, language);
        }

        /// <summary>
        /// The actual reference value and its min and max below are uint, each fetched in a
        /// separate wrapper call. Under one held lock, all three come from calls made while no
        /// other thread holds the monitor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetCmdRefActualReference(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetCmdRefActualReference(channel, node);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetCmdRefActualReferenceMax(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetCmdRefActualReferenceMax(channel, node);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetCmdRefActualReferenceMin(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetCmdRefActualReferenceMin(channel, node);
        }

        /// <summary>
        /// Scale and unit come back as ushort, while the reference and its min and max are uint.
        /// Nothing is combined here, so the caller applies any scaling of the reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ushort CallGetCmdRefActualReferenceScale(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetCmdRefActualReferenceScale(channel, node);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ushort CallGetCmdRefActualReferenceUnit(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetCmdRefActualReferenceUnit(channel, node);
        }

        /// <summary>
        /// The int index is forwarded unchecked, and the uint status is returned without decoding
        /// its bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetCmdRefStatus(object wrapper, int channel, int node, int index)
        {
            return ((GarrotroWrapper)wrapper).GetCmdRefStatus(channel, node, index);
        }

        /// <summary>
        /// Same index-based pattern as CallGetCmdRefStatus: the int index goes in and a raw uint
        /// comes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetCommand(object wrapper, int channel, int node, int index)
        {
            return ((GarrotroWrapper)wrapper).GetCommand(channel, node, index);
        }

        /// <summary>
        /// This is the only helper here with a ulong id, and it takes no language. A uint id widens
        /// implicitly to ulong at the call, so 5u arrives as 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetDefaultTextItem(object wrapper, int channel, int node, ulong id)
        {
            return ((GarrotroWrapper)wrapper).GetDefaultTextItem(channel, node, id);
        }

        /// <summary>
        /// Also casts the deviceInfo argument to DeviceInfo. The wrapper cast is evaluated first,
        /// then the deviceInfo cast, both before the wrapper method runs. The int result is passed
        /// back as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallGetDeviceInfo(object wrapper, int channel, int node, int index, object deviceInfo)
        {
            return ((GarrotroWrapper)wrapper).GetDeviceInfo(channel, node, index, (DeviceInfo)deviceInfo);
        }

        /// <summary>
        /// Exits the monitor on the object passed in, not on myEnterLock, so it pairs with a
        /// Monitor.Enter on that same object by the same thread. Otherwise Monitor.Exit throws
        /// SynchronizationLockException, and a null argument throws ArgumentNullException. Because
        /// it is static, it needs no proxy instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReleaseMonitor(object lockObject)
        {
            System.Threading.Monitor.Exit(lockObject);
        }

        /// <summary>
        /// Pair of fault data name lookups. Only the second overload passes a node, and the
        /// language value is forwarded unchanged in both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetFaultDataName(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetFaultDataName(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetFaultDataName(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetFaultDataName(channel, node, id, language);
        }

        /// <summary>
        /// Despite returning an ID by name, this lookup returns object and takes subId and language
        /// like the text lookups, so the caller must cast the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetFaultHandlerID(object wrapper, int channel, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetFaultHandlerID(channel, id, subId, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetFaultHandlerID(object wrapper, int channel, int node, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetFaultHandlerID(channel, node, id, subId, language);
        }

        /// <summary>
        /// The node overload is declared before the channel-only one here; resolution still goes by
        /// argument count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetFaultText(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetFaultText(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetFaultText(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetFaultText(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetGeneralPurposeText(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetGeneralPurposeText(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetGeneralPurposeText(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetGeneralPurposeText(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetIcon(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetIcon(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetIcon(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetIcon(channel, node, id, language);
        }

        /// <summary>
        /// Takes id and subId before language, in the same order as the other subId lookups, so
        /// both overloads share that argument layout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetIOChannelName(object wrapper, int channel, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetIOChannelName(channel, id, subId, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetIOChannelName(object wrapper, int channel, int node, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetIOChannelName(channel, node, id, subId, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetIOGroupName(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetIOGroupName(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetIOGroupName(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetIOGroupName(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetMessageText(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetMessageText(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetMessageText(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetMessageText(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetNoticeText(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetNoticeText(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetNoticeText(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetNoticeText(channel, id, language);
        }

        /// <summary>
        /// Returns int, unlike the fault-logger counts, which return uint. A negative value from
        /// the wrapper reaches the caller unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallGetNumberOfAuxFaultItems(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetNumberOfAuxFaultItems(channel, node);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallGetNumberOfBasicFaultItems(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetNumberOfBasicFaultItems(channel, node);
        }

        /// <summary>
        /// The only helper that takes no channel or node. Its result is not checked against the
        /// channel values passed to the other helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallGetNumberOfChannels(object wrapper)
        {
            return ((GarrotroWrapper)wrapper).GetNumberOfChannels();
        }

        /// <summary>
        /// Returns a uint count while CallGetDeviceInfo takes an int index, so a caller looping up
        /// to this count must convert between the two types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint CallGetNumberOfDeviceInfoStructures(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetNumberOfDeviceInfoStructures(channel, node);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallGetNumberOfEventLoggers(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetNumberOfEventLoggers(channel, node);
        }

        /// <summary>
        /// Returns the wrapper's int as given. Nothing here checks that a language value passed to
        /// other lookups lies below this count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CallGetNumberOfSupportedLanguages(object wrapper, int channel, int node)
        {
            return ((GarrotroWrapper)wrapper).GetNumberOfSupportedLanguages(channel, node);
        }

        /// <summary>
        /// The panel lookups here follow the same pattern of two overloads with and without node,
        /// each returning object unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetPanelGUIcode(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetPanelGUIcode(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetPanelGUIcode(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetPanelGUIcode(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetPanelGUIcodeLayout(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetPanelGUIcodeLayout(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetPanelGUIcodeLayout(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetPanelGUIcodeLayout(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetPanelLabel(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetPanelLabel(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetPanelLabel(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetPanelLabel(channel, node, id, language);
        }

        /// <summary>
        /// Name used exactly as the wrapper declares it. Takes subId between id and language, like
        /// the other parameter lookups that have a subId.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParamerEditHint(object wrapper, int channel, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParamerEditHint(channel, id, subId, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParamerEditHint(object wrapper, int channel, int node, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParamerEditHint(channel, node, id, subId, language);
        }

        /// <summary>
        /// Bit name lookup per parameter id and subId; the result is whatever object the wrapper
        /// returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterBitName(object wrapper, int channel, int node, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterBitName(channel, node, id, subId, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterBitName(object wrapper, int channel, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterBitName(channel, id, subId, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterBitValueName(object wrapper, int channel, int node, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterBitValueName(channel, node, id, subId, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterBitValueName(object wrapper, int channel, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterBitValueName(channel, id, subId, language);
        }

        /// <summary>
        /// These two overloads take no language argument, unlike the parameter text lookups around
        /// them, so only channel, optional node and id are forwarded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterGroupName(object wrapper, int channel, int node, uint id)
        {
            return ((GarrotroWrapper)wrapper).GetParameterGroupName(channel, node, id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterGroupName(object wrapper, int channel, uint id)
        {
            return ((GarrotroWrapper)wrapper).GetParameterGroupName(channel, id);
        }

        /// <summary>
        /// Restores the usual id and language pair after the group name lookups above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterHidingLevelName(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterHidingLevelName(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterHidingLevelName(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterHidingLevelName(channel, node, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterInfoHeader(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterInfoHeader(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterInfoHeader(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterInfoHeader(channel, node, id, language);
        }

        /// <summary>
        /// id and subId are both uint here too, so their order must match the wrapper's parameter
        /// order exactly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterLogicalGrpName(object wrapper, int channel, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterLogicalGrpName(channel, id, subId, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterLogicalGrpName(object wrapper, int channel, int node, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterLogicalGrpName(channel, node, id, subId, language);
        }

        /// <summary>
        /// The channel-only overload resolves when four arguments are given, and the node overload
        /// when five are given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterName(object wrapper, int channel, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterName(channel, id, language);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterName(object wrapper, int channel, int node, uint id, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterName(channel, node, id, language);
        }

        /// <summary>
        /// Follows the channel, node, id, subId, language order of the other subId lookups. The
        /// value comes back as the wrapper's object without conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallGetParameterValueName(object wrapper, int channel, int node, uint id, uint subId, uint language)
        {
            return ((GarrotroWrapper)wrapper).GetParameterValueName(channel, node, id, subId, language);
        }
    }
}
