/*
 * Drives language selection, the command word, datalogger start and stop, the parameter lock flag
 * and adaptive management commands for one drive through OPC items whose paths start with
 * "CH{Channel}.Drive{DriveNode}". StartDatalogger and StopDatalogger send commands to logger 0
 * through WriteDataLoggerCommand. That method refuses to write unless the drive-wide
 * Data_Logger_Status item reads 1, so both callers judge success by reading the Running status
 * back, not by its return code. UpdateParameterSysLockedStatus stores a tri-state result in
 * isIntransitionLockActive, where null means the flag could not be determined. Several overrides
 * only forward to the base class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper {

  public partial class OpcDriveACSX80 : OpcDrive , IRadiusAuthenticatedDrive {

    /// <summary>
    /// This method will read the cfgLanguage variable in drive
    /// And selects the drive language matching the current UI culture
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool SelectDriveLanguage() {
      string langLocale;
      string opcItem = $"CH{Channel}.Drive{DriveNode}.DRIVE_VARIABLES.cfgLanguage";
      object[] result = null;
      string[] langURI;

      // The item properties are fetched before the culture is resolved; index 1 is read as the
      // current value and index 7 as the list of language strings.
      result = server.GetItemProperties(opcItem);
      langLocale = CultureInfo.CurrentUICulture.Name;
      // An empty culture name falls back to the two-letter ISO code so the prefix match below
      // still has something to compare.
      if (string.IsNullOrEmpty(langLocale)) {
        langLocale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
      }

      // False means nothing was written; the properties could not be read.
      if (result == null) return false;

      // When the current value is still null, the read is retried up to three times, 500 ms apart,
      // adding at most 1.5 s of waiting.
      if (result[1] == null) {
        for (uint i = 0; i < 3; i++) {
          Thread.Sleep(500);
          result = server.GetItemProperties(opcItem);
          if (result[1] != null) break;
        }
      }

      langURI = result[7] as string[];

      // Without a string list there is nothing to match, and true is returned without writing.
      if (langURI == null) return true;

      // The first entry starting with the full culture name is chosen, ignoring case, so "fr-CA"
      // matches an entry beginning "fr-ca". Its array position is the value written to the drive.
      var value = langURI.Select((s, index) => new { Value = s, Position = index })
                         .Where(x => x.Value != null && x.Value.StartsWith(langLocale, StringComparison.OrdinalIgnoreCase))
                         .FirstOrDefault();
      // When no entry starts with the full name, the match is retried with the two-letter code, so
      // "fr-CA" can still match an entry beginning "fr".
      if (value == null) {
        langLocale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        value = langURI.Select((s, index) => new { Value = s, Position = index })
                       .Where(x => x.Value != null && x.Value.StartsWith(langLocale, StringComparison.OrdinalIgnoreCase))
                       .FirstOrDefault();
      }

      if (value == null) return true;

      int position = value.Position;

      try {
        int selectedlang = Convert.ToInt32(result[1]);
        // False here means the drive already has the matching language, so no write is issued.
        if (position == selectedlang) return false;
        // The write's return code is not checked, so true follows any write attempt.
        server.WriteValueOnly(opcItem, position);
      }
      catch (InvalidCastException) {
        Logger.Error($"Invalid language value read from the drive: {result[1]?.ToString()}");
        return false;
      }

      return true;
    }

    /// <summary>
    /// Set Command word into the drive
    /// </summary>
    /// <param name="command">command to set.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool SetDriveCommandWord(uint command) {
      // Execute the command.
      return server.WriteValueOnly($"{GetDriveAddress()}.DriveControl.COMMAND_WORD.Command_9", command) == 0;
    }

    /// <summary>
    /// With the provided 2 letters language code (ex: fr), set the language
    /// in the drive parameters
    /// </summary>
    /// <param name="langCode"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetLanguage(string langCode) {
      string opcItem = $"CH{Channel}.Drive{DriveNode}.DRIVE_VARIABLES.cfgLanguage";

      if (string.IsNullOrEmpty(langCode)) return; // Dont set the language since it is not defined...

      try {
        // The position of langCode in the shared language code list is the value written,
        // converted to an unsigned 32-bit value to match the VT_UI4 type passed to WriteValue.
        object langValueObject = Core.Utils.InstanceContainer.DriveLanguages.LanguageCodes.IndexOf(langCode);
        var langValue = 0U;
        langValue = Convert.ToUInt32(langValueObject);

        // This write goes through serverOpc with an explicit variant type, unlike the other writes
        // here, which use server.
        if (!serverOpc.WriteValue(opcItem, langValue, Core.Lib.Interface.OPC_COM_VARENUM.VT_UI4)) {
          Logger.Error("Language has been set on the hardware");
        }
      }
      catch (Exception e) {
        Logger.Error($"Something wrong occured during Selecting language {e.Message}");
      }
    }

    /// <summary>
    /// Sets the state of local control.
    /// </summary>
    /// <param name="value">Local value.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetLocalControl(bool value) {
      base.SetLocalControl(value);
    }


    /// <summary>
    /// Drive Start Sequence
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start() {
      base.Start();
    }

    /// <summary>
    /// Starts the datalogger.
    /// </summary>
    /// <param name="error">Start error message.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool? StartDatalogger(ref string error) {
      // The error is cleared first, so callers see an empty string unless the status check fails.
      error = string.Empty;

      // Null means no attempt was made: the user is not authenticated or the drive has no
      // datalogger.
      if (!IsUserAuthenticated) {
        return null;
      }

      if (Properties.NumberOfDataloggers <= 0) {
        return null;
      }

      // The return code is ignored; success is decided by reading the Running status of logger 0
      // afterwards.
      WriteDataLoggerCommand(0, DataloggerCommand.Start);

      DataloggerStatus dataloggerStatus = new DataloggerStatus();
      ReadDataLoggerStatus(0, ref dataloggerStatus);

      if (!dataloggerStatus.Running) {
        error = $"Invalid datalogger for this equipment {Channel}.{DriveNode}";
        // On failure a Stop is sent so the logger is not left half-started.
        WriteDataLoggerCommand(0, DataloggerCommand.Stop);
        Logger.Warn($"The Datalogger for drive \"{Name}\" has NOT been started with success.");

        return false;
      }

      return true;
    }

    /// <summary>
    /// Stops the drive.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Stop() {
      base.Stop();
    }

    /// <summary>
    /// Stops the datalogger.
    /// </summary>
    /// <returns>The datalogger.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool? StopDatalogger() {

      // Null means no attempt was made: the drive is not connected or the user is not
      // authenticated.
      if (!IsConnected) {
        return null;
      }

      if (!IsUserAuthenticated) {
        return null;
      }

      // Stop is sent before Reset, and the result is judged only by whether the logger still
      // reports Running.
      WriteDataLoggerCommand(0, DataloggerCommand.Stop);
      WriteDataLoggerCommand(0, DataloggerCommand.Reset);

      DataloggerStatus dataloggerStatus = new DataloggerStatus();
      ReadDataLoggerStatus(0, ref dataloggerStatus);

      if (dataloggerStatus.Running) {
        Logger.Warn($"The Datalogger for drive \"{Name}\" has NOT been stopped with success.");
        return false;
      }

      return true;
    }

    /// <summary>
    /// Test a parameter contained in this drive.
    /// </summary>
    /// <returns>The parameter.</returns>
    /// <param name="group">Group</param>
    /// <param name="index">Index</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override ParameterDTO TestParameter(int group, int index) {
      return server.TestParameter(Channel, DriveNode, group, index);
    }

    /// <summary>
    /// Updates the parameter sys locked flag status
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateParameterSysLockedStatus() {
      try {
        // Parameter 1004 holds a reference to another parameter. The high byte of its low 16 bits
        // is the group and the low byte is the index.
        const int parIndex = 1004;
        int groupID = 0;
        int index = 0;
        string opcItem = $"CH{Channel}.Drive{DriveNode}.PAR_{parIndex}.Actual_Value";

        object actualVal = server.ReadValue(opcItem);

        if (actualVal == null || !(actualVal is uint)) {
          isIntransitionLockActive = null;
          return;
        }

        // Bits above 15 are dropped. For example, 0x0A05 gives group 10 and index 5, which builds
        // "PAR_GROUP_10.Parameter_05".
        groupID = ((int)Convert.ToUInt32(actualVal) & 0xFF00) >> 8;
        index = (int)Convert.ToUInt32(actualVal) & 0xFF;

        string parameter = $"PAR_GROUP_{groupID:D2}.Parameter_{index:D2}";
        // The referenced parameter is added to the always-allowed read list before it is read.
        AddAlwaysAllowedOpcItemToRead(parameter);
        opcItem = $"CH{Channel}.Drive{DriveNode}.{parameter}.Actual_Value";

        object lockedVal = server.ReadValue(opcItem);

        if (lockedVal == null) {
          isIntransitionLockActive = null;
          return;
        }

        // Bit 0x4000 of the referenced value sets the lock flag. A value that is not a uint makes
        // this cast throw, and the catch then stores null.
        if (((uint)lockedVal & 0x4000u) > 0u) {
          isIntransitionLockActive = true;
        }
        else {
          isIntransitionLockActive = false;
        }
      }
      catch (Exception e) {
        Logger.Error($"Updating Parameter SysLocked flag {e.Message}");
        isIntransitionLockActive = null;
      }
    }

    /// <summary>
    /// Updates the given status.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateStatus() {
      // The status update only refreshes the last fault time.
      UpdateLastFaultTime();
    }

    /// <summary>
    /// Write AdaptiveManagement commands 
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public AdaptiveManagementResp WriteAdaptiveCommand(AdaptiveManagementCommands cmd, ushort[] commandData) {
      AdaptiveManagementResp res = null;
      string opcItem = $"CH{Channel}.Drive{DriveNode}.ADAPTIVE.ADAPTIVE_MGT_CMD";
      // The array written starts with the command code followed by any payload. For example, code
      // 3 with data {10, 20} is written as {3, 10, 20}.
      List<ushort> list = new List<ushort>();
      ushort cmdValue = (ushort) cmd;
      list.Add(cmdValue);

			if (commandData != null) {
				foreach (ushort item in commandData) {
          list.Add(item);
        }
      }

      // A nonzero write result means failure, and null is returned without reading.
      if (server.WriteValueOnly(opcItem, list.ToArray()) != 0) {
        return null;
      }

      ushort[] dataVal = null;

      try {
        // The response is read back from the same item. A value that is not a ushort array throws,
        // which is logged and turns into null.
        dataVal = (ushort[])server.ReadValue(opcItem);
      }
      catch (Exception e) {
        Logger.Error(string.Format("WriteAdaptiveCommand {0}", e.Message));
        return null;
      }

      if (dataVal != null) {
        res = new AdaptiveManagementResp {
          Data = dataVal.ToList(),
          Command = cmd,
        };
      }

      return res;
    }

    /// <summary>
    /// Returns 0 on success, -1 when the write fails and -2 when the datalogger status is
    /// unreadable or not 1. The status item is shared by the whole drive, not specific to loggerID.
    /// Before giving up, the status is read a second time after 1 s.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int WriteDataLoggerCommand(ushort loggerID, DataloggerCommand command) {
      int retVal = 0;

      string opcItem = $"CH{Channel}.Drive{DriveNode}.DATALOGGER_{(loggerID):D2}.Drive_Control.Command_15";

      object result;

      string opcItemStatus = $"CH{Channel}.Drive{DriveNode}.Drive_Control.Data_Logger_Status";

      result = server.ReadValue(opcItemStatus);
      if (result == null) {
        Logger.Warn("Unable to read the datalogger status");
        Thread.Sleep(1000);
        result = server.ReadValue(opcItemStatus);
        if (result == null) {
          Logger.Warn("Unable to read the datalogger status");
        }
      }

      if (result == null || Convert.ToUInt32(result) != 1u) {
        return -2;
      }

      // Each command maps to a sub-item suffix; an unlisted command adds no suffix, so 1 is
      // written to Command_15 itself.
      switch (command) {
        case DataloggerCommand.Reset:
          opcItem += ".Reset";
          break;
        case DataloggerCommand.Start:
          opcItem += ".Start";
          break;
        case DataloggerCommand.Stop:
          opcItem += ".Stop";
          break;
        case DataloggerCommand.ClearDataLogger:
          opcItem += ".Init";
          break;
        case DataloggerCommand.Trigger:
          opcItem += ".Trigger";
          break;
      }

      if (server.WriteValueOnly(opcItem, 1) != 0) {
        retVal = -1;
      }

      return retVal;
    }

  }
}
