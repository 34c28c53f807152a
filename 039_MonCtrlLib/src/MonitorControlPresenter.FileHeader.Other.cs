// Left out of the build: methods moved out of the built piece, another version's code that nothing calls (names this version lacks)
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;

using Core.Lib.Extensions;
using Core.Lib.UserControls.MessageWindowServices;

using FormsMessageBox = System.Windows.Forms.MessageBox;

namespace MonCtrlLib

{
  public partial class MonitorControlPresenter : IMonitorControlPresenter, IDisposable
  {
    /// <summary>
    /// Reads a monitor data file's header and returns the Int32 stored after it, with the format
    /// version in fileVersion; on an unknown header both stay 0, and an error is logged and shown.
    /// </summary>
    private int ReadFileHeader(string fileName, out int fileVersion)
    {
      fileVersion = 0;
      int result = 0;
      // The file is opened read-only, and the reader disposes the stream when the block ends; a
      // missing file, or a stream too short for the reads below, throws to the caller.
      using (BinaryReader binaryReader = new BinaryReader(File.Open(fileName, FileMode.Open, FileAccess.Read)))
      {
        string header = binaryReader.ReadString();
        switch (header)
        {
          case Constants.mon_ctrl.GlobalConst.FILE_HEADER_1:
          case Constants.mon_ctrl.GlobalConst.FILE_HEADER_2:
          case Constants.mon_ctrl.GlobalConst.FILE_HEADER_3:
          case Constants.mon_ctrl.GlobalConst.FILE_HEADER_4:
          case Constants.mon_ctrl.GlobalConst.FILE_HEADER_5:
          case Constants.mon_ctrl.GlobalConst.FILE_HEADER_6:
          case Constants.mon_ctrl.GlobalConst.FILE_HEADER_7:
            fileVersion = binaryReader.ReadInt32();
            // After the version come one byte and two Int32 values, which are skipped; the next
            // Int32 becomes the result.
            binaryReader.ReadByte();
            binaryReader.ReadInt32();
            binaryReader.ReadInt32();
            result = binaryReader.ReadInt32();
            break;
          default:
            this._logger.Error(GetLangString("IDS_INVALID_FILE_FORMAT") ?? "");
            _messageWindowService.ShowDialog(DialogType.Error, new DialogConfiguration(GetLangString("IDS_INVALID_FILE_FORMAT"), GetLangString("IDS_ERROR"), MessageWindowServiceIds.GeneralMessageWindowSid, MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));
            break;
        }
      }
      return result;
    }

    }
}
