using ExternalApi.Enums;
using System.Collections.Generic;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Low-level server access used under the drive service. ServerType is one of "simulator",
    /// "simulatorlegacy" or "production". Reading uses OPC address strings, and ReadValues returns
    /// one object per address in the same order. Passing cache true lets a cached value stand in
    /// for a fresh read. DirList and ReadFile return an int result while their data comes back
    /// through out parameters, so check the result before using the out value. StopPollingItems and
    /// ResumePollingItems should be paired. Otherwise polling stays suspended for that drive or for
    /// all drives. ReconnectDrives only applies to simulator servers.
    /// </summary>
    public interface IServer
    {
        /// <summary> 
        /// true if limited number of drives server is used and by that only a limited number of drives can be connected simultaneously. 
        /// </summary> 
        bool LimitedNumberOfDrives { get; }

        /// <summary> 
        /// Gets the server type as "simulator","simulatorlegacy","production".
        /// </summary> 
        string ServerType { get; }

        /// <summary>
        /// Gets the binary of map file under drive folder.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drivenode">The drive nodes.</param>
        /// <param name="filepath">The file path.</param>
        /// <param name="folderItems">The folder items.</param>
        /// <returns></returns>
        int DirList(int channel, int drivenode, string filepath, out string[] folderItems);

        /// <summary> 
        /// Disconnect all drives and sets the server into non-online state 
        /// </summary> 
        void Disconnect();

        /// <summary>
        /// Determines whether the specified channel contains drive.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drivenode">The drivenode.</param>
        /// <returns>
        ///   <c>true</c> if the specified channel contains drive; otherwise, <c>false</c>.
        /// </returns>
        bool DriveConnected(int channel, int drivenode);

        /// <summary>
        /// Bit names of a bit-mask parameter, addressed by channel, node, group and parameter
        /// index.
        /// </summary>
        List<string> GetBitNames(int channel, int drivenode, int group, int parameter);

        /// <summary>
        /// Determines whether the specified channel contains drive.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drivenode">The drive node.</param>
        /// <returns>
        ///   <c>true</c> if the specified channel contains drive; otherwise, <c>false</c>.
        /// </returns>
        IDriveParameterSource GetParameterSource(int channel, int drivenode);

        /// <summary>
        /// Address is the drive address string, not channel and node.
        /// </summary>
        IParameterViewModel GetParameterViewModel(string driveAddress, int group, int index);

        /// <summary>
        /// Single variant of GetParameterViewModel. Both take the same address, group and index.
        /// </summary>
        IParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index);

        /// <summary>
        /// Gets the text by key.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        string GetText(int channel, int node, uint key);

        /// <summary>
        /// Gets the text by key.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        string GetText(int channel, int node, ulong key);

        /// <summary>
        /// Determines whether the specified channel contains drive.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.</param>
        /// <returns>
        ///   <c>true</c> if the specified channel contains drive; otherwise, <c>false</c>.
        /// </returns>
        bool IsConnected(int channel, int node);

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drivenode">The drive node.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="filepath">The file path.</param>
        /// <param name="buffer">The buffer.</param>
        /// <returns></returns>
        int ReadFile(int channel, int drivenode, string drive, string filepath, out byte[] buffer);

        /// <summary>
        /// Reads the value.
        /// </summary>
        /// <param name="opcAddress">The OPC address.</param>
        /// <returns></returns>
        object ReadValue(string opcAddress);

        /// <summary>
        /// Reads the values.
        /// </summary>
        /// <param name="opcAddresses">The OPC addresses.</param>
        /// <param name="cache">if set to <c>true</c> [cache].</param>
        /// <returns></returns>
        object[] ReadValues(string[] opcAddresses, bool cache = false);

        /// <summary>
        /// itemTypes should line up with opcAddresses one for one, giving the OPC data kind of each
        /// item.
        /// </summary>
        object[] ReadValues(string[] opcAddresses, ItemType[] itemTypes);

        /// <summary>
        /// Reconnects the drives. For simulator type only.
        /// </summary>
        /// <param name="userFired">True to force reconnect</param>
        void ReconnectDrives(bool userFired = false);

        /// <summary>
        /// Resumes the polling items in case polling has been suspended with StopPollingItems.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drivenode">The drive node.</param>
        void ResumePollingItems(int channel, int drivenode);

        /// <summary>
        /// Resumes polling for all drives. It counterpart is StopPollingItems() without arguments.
        /// </summary>
        void ResumePollingItems();

        /// <summary>
        /// Resumes drive item updates for one drive after StopUpdatingDriveItems.
        /// </summary>
        void ResumeUpdatingDriveItems(int channel, int node);

        /// <summary>
        /// Shut down server.
        /// </summary>
        void ShutDown();

        /// <summary>
        /// Temporarily suspends all polling items.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drivenode">The drive node.</param>
        void StopPollingItems(int channel, int drivenode);

        /// <summary>
        /// Suspends polling for all drives until ResumePollingItems() is called.
        /// </summary>
        void StopPollingItems();

        /// <summary>
        /// Suspends drive item updates for one drive until ResumeUpdatingDriveItems is called.
        /// </summary>
        void StopUpdatingDriveItems(int channel, int node);
    }
}
