/*
 * Declares the contracts for backing up and restoring drive parameters. IBackupCreator writes
 * parameter sets to zip, CSV or XML files. IBackupDataConverter and IBackupFileItemsReader turn
 * raw or compressed bytes into lists of BackupFileItem. The item factory and the names provider
 * build and label those items by command and group byte ids. IBackupRestore runs a whole backup or
 * restore for one channel and node. The long operations take a BackgroundWorker, so
 * implementations can report progress and be canceled from another thread.
 */
using Core.Backup;
using Core.Common;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Files.Zip;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Core.Backup
{
  public enum BackupServiceSet
  {
    /// <summary>
    /// UnknownSet is 0, so a default or unset value reads as unknown.
    /// </summary>
    UnknownSet = 0,
    Set1 = 1,
    Set2 = 2,
    Set3 = 3,
  }

  public enum BackupCommand
  {
    /// <summary>
    /// No explicit values: EndOfBackup is 0 and each later member is one higher, up to SwBoot at 5.
    /// </summary>
    EndOfBackup,
    VersionInfoAndStructure,
    BackupInfo,
    RestoreAll,
    Processing,
    SwBoot,
  }

  public interface IBackupCreator
  {
    void BackupOfflineParametersToZip(IServer server, IDriveParameterSource parameterSource, string filename,
        BackgroundWorker worker);

    void BackupParametersToCsv(IDriveParameterSource parameterSource, string filename,
        BackgroundWorker worker);

    void BackupParametersToXml(IDriveParameterSource parameterSource, string filename,
        BackgroundWorker worker);

    /// <summary>
    /// The only backup method here that returns a ProgressState, so callers can tell success,
    /// failure and cancellation apart; onStatusUpdate may be left null.
    /// </summary>
    ProgressState BackupParametersToZip(IServer server, IDriveParameterSource parameterSource, string filename,
        BackgroundWorker worker, Action<string> onStatusUpdate = null, bool showStatusMessages = true,
        bool isPartialBackup = false);

    void CancelBackup();

    List<BackupFileItem> UpdateUffValuesFromParamValues(List<DriveParameter> paramList,
        List<BackupFileItem> backupItems,
        bool offlineDrive = false);
  }

  public interface IBackupDataConverter
  {
    List<BackupFileItem> Decode(byte[] data);

    byte[] Encode(uint fileFormatVersion, List<BackupFileItem> items);
  }

  public interface IBackupFileItemFactory
  {
    /// <summary>
    /// The full overload also carries the command and group names and a group header flag;
    /// CreateHeader builds a header item from ids and names alone.
    /// </summary>
    BackupFileItem Create(byte commandId, byte groupId, string file,
        byte[] data, string commandName, string groupName,
        bool isGroupHeader);

    BackupFileItem Create(byte commandId, byte groupId, string file,
        byte[] data);

    BackupFileItem CreateHeader(byte commandId, byte groupId,
        string commandName, string groupName);
  }

  public interface IBackupFileItemNamesProvider
  {
    string GetCommandName(byte groupId, byte commandId);

    string GetGroupName(byte groupId);
  }

  public interface IBackupFileItemsReader
  {
    List<BackupFileItem> ReadFromBinaryStream(Stream stream);

    List<BackupFileItem> ReadFromCompressedFile(string compressedFileName, out string binaryFileName);

    List<BackupFileItem> ReadFromCompressedFile(string compressedFileName);

    List<BackupFileItem> ReadFromCompressedStream(MemoryStream compressedStream, out string binaryFileName);

    List<BackupFileItem> ReadFromCompressedStream(MemoryStream compressedStream);
  }

  public interface IParameterFileContainer
  {
    bool AddOrReplace(string fileName, List<ZipStream> fileContent);

    List<ZipStream> GetItem(string fileName);

    bool RemoveItem(string fileName);
  }

  public interface IParameterFileWriter
  {
    string SelectValueName(List<ValueListItem> valueNames, int position);

    bool WriteParametersToCsvFile(ParameterFileContent parameters, string filename);

    bool WriteParametersToStream(ParameterFileContent parameters, Stream stream);

    bool WriteParametersToXmlFile(ParameterFileContent parameters, string filename);
  }
}

namespace Core.Common
{
  public interface IBackupRestore
  {
    /// <summary>
    /// Channel and Node are bytes, while RunBackup takes channel and driveNode as ints.
    /// </summary>
    byte Channel { get; }
    List<BackupFileItem> ItemList { get; }
    byte Node { get; }

    void CancelBackupOperation();

    string CancelRestoreOperation();

    void Clean();

    List<BackupFileItem> GetSupportedItems(List<BackupFileItem> items, BackgroundWorker worker);

    bool RunBackup(int channel, int driveNode, BackupServiceSet userSelectedServiceSet, bool backupDrive,
        out string errorText, BackgroundWorker worker = null);

    (string, ProgressState) RunRestore(List<BackupFileItem> backupFileItems, BackgroundWorker worker,
        List<BackupFileItem> selectedItems, bool advanced);
  }
}
