/*
 * Declares the ids of drive-related texts as enum members whose numeric values follow their order
 * in the list.
 */
namespace Core.Lib.Interface
{
    /// <summary>
    /// Ids of the hidden texts (item names, formats, messages) that the Garrotro drive reads
    /// through <see cref="Core.Lib.Extensions.StringExtensions.getTxtFor"/>.
    /// </summary>
    public enum DriveModules
    {
        /// <summary>
        /// Values are implicit: this first member is 0 and each later one adds 1, so inserting or
        /// reordering members changes the id of every member after it.
        /// </summary>
        ACSX80_ActiveReference,
        ACSX80_ActualReference,
        ACSX80_BluetoothChannelAddress,
        ACSX80_ConnectedDriveInfoMessage,
        ACSX80_Connection_State,
        ACSX80_DefaultDriveModel,
        ACSX80_DefaultDriveModelParameter,
        ACSX80_DriveChangedMessage,
        ACSX80_DriveModelItemKey,
        ACSX80_FullNodeAddress,
        ACSX80_NumberOfFaults,
        ACSX80_NumberOfLoggers,
        ACSX80_NumberOfTriggers,
        ACSX80_ParameterAddressFormat,
        ACSX80_ReadDriveModelMessage,
        ACSX80_ReadingParametersTranslationKey,
        ACSX80_ReconnectDriveFormat,
        ACSX80_ReloadMessageChannel,
        ACSX80_ReloadMessageDrive,
        ACSX80_ReloadMessageNode,
        ACSX80_Status_Word,
        /// <summary>
        /// This last member is 21; a member appended after it gets 22 and leaves existing ids
        /// unchanged.
        /// </summary>
        ACSX80_Version_Of_CD_FW
    }
}
