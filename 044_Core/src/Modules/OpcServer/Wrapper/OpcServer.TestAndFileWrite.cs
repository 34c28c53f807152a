/*
 * Checks for and writes drive-parameter and file items on the OPC server through address strings
 * built from channel, drive and index numbers. TestParameter confirms an item exists, then reads
 * and trims its display name. WriteFile builds a writefilebs command address and writes the buffer
 * under _syncRoot while ItemValueUpdater is suspended. CreateDataItem binds an address to its
 * browser item id.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Utils;
using OpcRcw.Da;
using System;
using System.Windows.Media.Converters;


namespace Core.Modules.OpcServer.Wrapper
{
    public partial class OpcServer : ServerBase, IOpcServer, IRadiusAuthenticatedServer
    {
        public ParameterDTO TestParameter(int channel, int drive, int group, int index)
        {
            object value;
            var param_name = string.Empty;
            string opc_path;

            ParameterDTO result;

            opc_path = string.Format("custom.channel[{0}].drive[{1}].par[{2}][{3}]", channel, drive, group, index);

            try
            {
                // verify that the data item is available
                var x = (DataItem)this.GetDataItem(opc_path, false);
            }
            catch 
            {
                // Any failure in the lookup means the parameter is treated as absent, so callers
                // get null rather than a DTO.
                return null;
            }

            if (_opcAccessor.ReadValue(opc_path + ".name", out value, OPC_COM_VARENUM.VT_BSTR) && value != null)
            {
                param_name = (string)value;

                // Keeps the text after ": " and before the last " [", e.g. "P1: Speed limit [rpm]"
                // gives start 4 and end 15, so the name is "Speed limit".
                var colon_pos = param_name.IndexOf(':');
                var start_pos = colon_pos < 0 ? 0 : Math.Min(colon_pos + 2, param_name.Length);
                var end_pos = param_name.LastIndexOf('[') - 1;
                // Without '[' LastIndexOf gives -1, so end is -2 and the name runs to the end of
                // the string.
                if (end_pos < 0)
                    end_pos = param_name.Length;
                // A '[' before the colon would make the length negative; clamping yields an empty
                // name instead.
                if (end_pos < start_pos)
                    end_pos = start_pos;

                if (start_pos >= 0)
                    param_name = param_name.Substring(start_pos, end_pos - start_pos);
            }

            // Value stays empty, and Name stays empty if the name read failed.
            result = new ParameterDTO
            {
                Channel = channel,
                Node = drive,
                Group = group,
                Index = index,
                Value = "",
                SourceName = "channel[" + channel + "].drive[" + drive + "]",
                Name = param_name
            };

            return result;
        }

        public int WriteFile(int channel, int drivenode, int filetype, string drive, string filepath, byte[] buffer)
        {
            lock (_syncRoot)
            {
                this.ItemValueUpdater.Suspend(true);

                var cmd_path = string.Empty;
                // A drive such as "C" and a path "a.txt" become "C\a.txt".
                if (!string.IsNullOrWhiteSpace(drive))
                    cmd_path = drive + "\\";
                cmd_path += filepath;

                string path;
                // Filetype 2 selects the motoroperatingdata variant; any other value uses the
                // plain command.
                if (filetype == 2)
                    path = string.Format("custom.channel[{0}].drive[{1}]:writefilebs(motoroperatingdata)({2})", channel, drivenode, cmd_path);
                else
                    path = string.Format("custom.channel[{0}].drive[{1}]:" + ("writefilebs") + "({2})", channel, drivenode, cmd_path);

                // The write runs while background updates are paused, and inside the lock.
                try
                {
                    return WriteValueOnly(path, buffer);
                }
                finally
                {
                    // Updates resume even if the write throws.
                    this.ItemValueUpdater.Suspend(false);
                }
            }
        }

        private DataItem CreateDataItem(string address)
        {
            var data_item = new DataItem();
            data_item.Name = address;
            data_item.OpcAddress = _opcBrowser.GetItemId(address);
            data_item.Server = this;
            
            return data_item;
        }
        
    }
}
