/*
 * Forwards drive commands, writes, safety and authentication calls to the wrapper object currently
 * held in the garrotroWrapper field, and returns each result code unchanged. That field is shared
 * with an event handler that replaces it whenever the provider announces a newly created wrapper,
 * so each call reaches whichever wrapper was stored last. Dispose detaches that handler, asks the
 * provider for another wrapper and clears the field, after which the forwarding methods have no
 * wrapper to call. The forwarding methods, Dispose and the handler are marked NoInlining, so each
 * keeps its own stack frame instead of being folded into its caller by the JIT.
 */
using System;
using System.Runtime.CompilerServices;
using GarrotroCommWrapper;

namespace Core.Lib.Garrotro;

internal partial class GarrotroWrapperProxy : IGarrotroWrapperProxy, IDisposable
{
    /// <summary>
    /// pGroupIndex is passed by reference, so if the wrapper assigns a different array, the
    /// caller's variable refers to that array after the call returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ReadPointingParameters(int iChannel, int iDrive, ushort groupIndexTarget, ushort bitTarget, ushort groupIndexSeed, uint size, ref ushort[] pGroupIndex)
    {
        return garrotroWrapper.ReadPointingParameters(iChannel, iDrive, groupIndexTarget, bitTarget, groupIndexSeed, size, ref pGroupIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ReadStatusAndReference(int iChannel, int iDrive)
    {
        return garrotroWrapper.ReadStatusAndReference(iChannel, iDrive);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ReadSupportedLanguages(int iChannel, int iDrive)
    {
        return garrotroWrapper.ReadSupportedLanguages(iChannel, iDrive);
    }

    /// <summary>
    /// source is passed by reference, so a value the wrapper writes into it lands in the caller's
    /// variable.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ReadTimeSource(int iChannel, int iDrive, ref ushort source)
    {
        return garrotroWrapper.ReadTimeSource(iChannel, iDrive, ref source);
    }

    /// <summary>
    /// The buffer is passed by reference, so the wrapper may hand back a different array than the
    /// one supplied, and the caller sees that array.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ReadUserAuthenticationLogOnDataEncryptionSalt(int driveChannel, int driveNode, ref byte[] buffer)
    {
        return garrotroWrapper.ReadUserAuthenticationLogOnDataEncryptionSalt(driveChannel, driveNode, ref buffer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ReadUserAuthenticationSharedSecretEncryptionSalt(int driveChannel, int driveNode, ref byte[] buffer)
    {
        return garrotroWrapper.ReadUserAuthenticationSharedSecretEncryptionSalt(driveChannel, driveNode, ref buffer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int Reboot(int iChannel, int iDrive, ushort command)
    {
        return garrotroWrapper.Reboot(iChannel, iDrive, command);
    }

    /// <summary>
    /// Takes no channel or drive arguments, unlike the calls around it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int Refresh()
    {
        return garrotroWrapper.Refresh();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ReleaseStartInhibit(int iChannel, int iDrive)
    {
        return garrotroWrapper.ReleaseStartInhibit(iChannel, iDrive);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int RequestConnection(int iChannel, int iDrive, uint connectionIdentifier, uint versionNumber)
    {
        return garrotroWrapper.RequestConnection(iChannel, iDrive, connectionIdentifier, versionNumber);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int RequestStartInhibit(int iChannel, int iDrive)
    {
        return garrotroWrapper.RequestStartInhibit(iChannel, iDrive);
    }

    /// <summary>
    /// valid is typed as ValueType, so any struct argument is boxed before it is passed, and the
    /// wrapper receives that box rather than a copy of a specific struct type.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SafetyConfigurationCheck(int iChannel, int iDrive, ValueType valid)
    {
        return garrotroWrapper.SafetyConfigurationCheck(iChannel, iDrive, valid);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SafetyManagement_ChangePassword(int iChannel, int iDrive, byte[] oldPassword, byte[] newPassword)
    {
        return garrotroWrapper.SafetyManagement_ChangePassword(iChannel, iDrive, oldPassword, newPassword);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SafetyManagement_InvalidateConfiguration(int iChannel, int iDrive)
    {
        return garrotroWrapper.SafetyManagement_InvalidateConfiguration(iChannel, iDrive);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SafetyManagement_LogIn(int iChannel, int iDrive, byte[] password)
    {
        return garrotroWrapper.SafetyManagement_LogIn(iChannel, iDrive, password);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SafetyManagement_ResetModule(int iChannel, int iDrive)
    {
        return garrotroWrapper.SafetyManagement_ResetModule(iChannel, iDrive);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SendAuthenticationDataProcessCommand(int driveChannel, int driveNode, ushort processCmd)
    {
        return garrotroWrapper.SendAuthenticationDataProcessCommand(driveChannel, driveNode, processCmd);
    }

    /// <summary>
    /// processState is passed by reference, so the state the wrapper reports comes back in the
    /// caller's variable alongside the return code.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SendUserAuthenticationLogOnData(int iChannel, int iDrive, byte[] data, ref ushort processState)
    {
        return garrotroWrapper.SendUserAuthenticationLogOnData(iChannel, iDrive, data, ref processState);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SendUserAuthenticationSharedSecretData(int iChannel, int iDrive, byte[] sharedSecret, ref ushort operationErrorCode)
    {
        return garrotroWrapper.SendUserAuthenticationSharedSecretData(iChannel, iDrive, sharedSecret, ref operationErrorCode);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SetLanguageParsingInfo(int iChannel, int iDrive, ref byte[] buffer)
    {
        return garrotroWrapper.SetLanguageParsingInfo(iChannel, iDrive, ref buffer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SetTime(int iChannel, int iDrive, DRIVE_TIME_STRUCT driveTime)
    {
        return garrotroWrapper.SetTime(iChannel, iDrive, driveTime);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int SetTimeout(int iChannel, int iDrive, uint timeout)
    {
        return garrotroWrapper.SetTimeout(iChannel, iDrive, timeout);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int StartPartitionCreation(int iChannel, int iDrive, byte slot, string partitionName, uint partitionStart, uint partitionSize, ushort partitionProperties)
    {
        return garrotroWrapper.StartPartitionCreation(iChannel, iDrive, slot, partitionName, partitionStart, partitionSize, partitionProperties);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int UploadAndParseLanguageFiles(int iChannel, int iDrive, uint langCode)
    {
        return garrotroWrapper.UploadAndParseLanguageFiles(iChannel, iDrive, langCode);
    }

    /// <summary>
    /// suggestedVersion is forwarded as an out argument, so the value the wrapper assigns reaches
    /// the caller directly.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int VersionHandshake(int iChannel, int iDrive, int id, int askedVersion, out int suggestedVersion)
    {
        return garrotroWrapper.VersionHandshake(iChannel, iDrive, id, askedVersion, out suggestedVersion);
    }

    /// <summary>
    /// Returns uint, while the other calls here return int, so callers storing or comparing this
    /// result need the unsigned type.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public uint WriteCommand(int iChannel, int iDrive, uint iCommand)
    {
        return garrotroWrapper.WriteCommand(iChannel, iDrive, iCommand);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteCommandReference(int iChannel, int iDrive, uint command, uint reference)
    {
        return garrotroWrapper.WriteCommandReference(iChannel, iDrive, command, reference);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteDataLoggerCommand(int iChannel, int iDrive, ushort loggerID, uint command)
    {
        return garrotroWrapper.WriteDataLoggerCommand(iChannel, iDrive, loggerID, command);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteDataLoggerConfiguration(int iChannel, int iDrive, ushort loggerID, ushort mode, uint interval, ushort multiplier, uint postTriggerCount, DLOG_SIGNAL[] signalTable)
    {
        return garrotroWrapper.WriteDataLoggerConfiguration(iChannel, iDrive, loggerID, mode, interval, multiplier, postTriggerCount, signalTable);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteDataLoggerTriggerConfiguration(int iChannel, int iDrive, ushort triggerID, uint timeLevel, ushort multiplier, uint mode, DLOG_TRIGGER_SIGNAL[] signal, ushort[] loggerId, ushort[] activeFunctionId)
    {
        return garrotroWrapper.WriteDataLoggerTriggerConfiguration(iChannel, iDrive, triggerID, timeLevel, multiplier, mode, signal, loggerId, activeFunctionId);
    }

    /// <summary>
    /// This overload and the next differ only in taking string or byte[], so a call passing a bare
    /// null literal as the last argument cannot pick between them and does not compile.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteDeviceInfo(int iChannel, int iDrive, ushort infoEnumNumber, string sData)
    {
        return garrotroWrapper.WriteDeviceInfo(iChannel, iDrive, infoEnumNumber, sData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteDeviceInfo(int iChannel, int iDrive, ushort infoEnumNumber, byte[] data)
    {
        return garrotroWrapper.WriteDeviceInfo(iChannel, iDrive, infoEnumNumber, data);
    }

    /// <summary>
    /// Takes the name of a source file, while the next overload takes the file contents in buffer
    /// instead; doNotRetryOnError is passed through unchanged in both.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteFile(int iChannel, int iDrive, string sSourceFileName, int fileType, string sDrive, string sDestFileName, bool doNotRetryOnError)
    {
        return garrotroWrapper.WriteFile(iChannel, iDrive, sSourceFileName, fileType, sDrive, sDestFileName, doNotRetryOnError);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteFile(int iChannel, int iDrive, int fileType, string sDrive, string sDestFileName, byte[] buffer, bool doNotRetryOnError)
    {
        return garrotroWrapper.WriteFile(iChannel, iDrive, fileType, sDrive, sDestFileName, buffer, doNotRetryOnError);
    }

    /// <summary>
    /// Mirrors the WriteFile pair, with the same two parameter shapes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteFile2(int iChannel, int iDrive, string sSourceFileName, int fileType, string sDrive, string sDestFileName, bool doNotRetryOnError)
    {
        return garrotroWrapper.WriteFile2(iChannel, iDrive, sSourceFileName, fileType, sDrive, sDestFileName, doNotRetryOnError);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteFile2(int iChannel, int iDrive, int fileType, string sDrive, string sDestFileName, byte[] buffer, bool doNotRetryOnError)
    {
        return garrotroWrapper.WriteFile2(iChannel, iDrive, fileType, sDrive, sDestFileName, buffer, doNotRetryOnError);
    }

    /// <summary>
    /// The @ prefix lets the keyword ref serve as the parameter name; it is an ordinary uint passed
    /// by value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteReference(int iChannel, int iDrive, uint @ref)
    {
        return garrotroWrapper.WriteReference(iChannel, iDrive, @ref);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose(bool disposing)
    {
        // Makes disposal idempotent: a second call returns here, so it neither unsubscribes again
        // nor asks the provider for yet another wrapper.
        if (disposed)
        {
            return;
        }

        // Without a provider there is no handler to detach and no one to ask for a new wrapper,
        // but the field is still cleared below.
        if (wrapperProvider != null)
        {
            // A new delegate over the same instance method compares equal to the one subscribed,
            // so this removes the existing subscription. Removing it before the request below
            // means any wrapper the provider creates afterwards is no longer stored in this
            // disposed instance.
            UnsubscribeFromNewWrapperEvent(wrapperProvider, new EventHandler(OnNewGarrotroWrapperHasBeenCreated));
            // Runs only after the handler is removed, so this instance keeps no reference to
            // whatever wrapper the request produces.
            RequestNewWrapper(wrapperProvider);
        }

        // From here on the forwarding methods have no wrapper to call, so they are usable only
        // before Dispose.
        garrotroWrapper = null;
        disposed = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnNewGarrotroWrapperHasBeenCreated(object sender, EventArgs e)
    {
        // When wrapperProvider is null, the ?. operator yields null and casting null gives null,
        // so the field is cleared. A provider returning an object of another type makes the
        // explicit cast throw InvalidCastException.
        garrotroWrapper = (GarrotroWrapper)wrapperProvider?.GarrotroWrapper;
    }

    /// <summary>
    /// The provider must be non-null here; Dispose calls this only inside its null check.
    /// </summary>
    private static void UnsubscribeFromNewWrapperEvent(IGarrotroWrapperProvider provider, EventHandler handler)
    {
        provider.NewGarrotroWrapperHasBeenCreatedEvent -= handler;
    }

    /// <summary>
    /// Also relies on the non-null provider checked in Dispose, and is called there only after the
    /// handler has been removed.
    /// </summary>
    private static void RequestNewWrapper(IGarrotroWrapperProvider provider)
    {
        provider.CreateNewWrapper();
    }
}
