/*
 * Reads display names for safety parameters from an OPC server. Each method packs the target,
 * group, index or value into a numeric key and reads the node "Channel.Node.key" through the view
 * model's server. Each of the four lookups uses its own byte layout, with the target deciding the
 * low byte. When the view model's Server is not an OpcServer, every method returns an empty string
 * without reading.
 */
namespace SafetySetting2.Managers
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using Core.Modules.OpcServer.Wrapper;

    using SafetySetting2.Interfaces;
    using SafetySetting2.Models;

    public class ParameterPropertiesReader : IParameterPropertiesReader
    {
        /// <summary>
        /// Supplies the server, channel and node for every lookup; these are read at each call, so
        /// later changes to the view model take effect at once.
        /// </summary>
        private readonly ISafetySettingsViewModel viewModel;

        public ParameterPropertiesReader(ISafetySettingsViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public string GetGroupName(SafetyParameterTarget target, int group)
        {
            string name = string.Empty;

            // BitConverter packs these bytes in machine order. On a little-endian machine id[0] is
            // the low byte, so group 3 with the default target gives 0x00030000 = 196608. A target
            // other than the two tested leaves id[0] at zero.
            var id = new byte[4];

            id[1] = 0x00;
            // This runs before the try, so a group outside 0–255 throws OverflowException to the
            // caller.
            id[2] = Convert.ToByte(@group);
            id[3] = 0x00;

            if (target == default(SafetyParameterTarget))
            {
                id[0] = 0x00;
            }
            else if (target == SafetyParameterTarget.FSO)
            {
                id[0] = 0x80;
            }

            if (!(this.viewModel.Server is OpcServer))
            {
                return name;
            }

            try
            {
                var val = BitConverter.ToUInt32(id, 0);

                var nodeId = string.Format("{0}.{1}.{2}", this.viewModel.Channel, this.viewModel.Node, val);

                // A null or non-string result becomes null here and leaves the name empty.
                var answ = ((OpcServer)this.viewModel.Server).ReadValue(nodeId) as string;

                if (!string.IsNullOrEmpty(answ))
                {
                    name = answ;
                }
            }
            catch
            {
                // Any failure while building the key or reading yields an empty name instead of an
                // exception.
                name = string.Empty;
            }

            return name;
        }

        public string GetListItemName(SafetyParameterTarget target, int group, int index, int itemvalue)
        {
            string name = string.Empty;

            byte mask = 0x01;

            if (target == SafetyParameterTarget.FSO)
            {
                mask = 0x81;
            }

            if (!(this.viewModel.Server is OpcServer))
            {
                return name;
            }

            try
            {
                // The low four bytes follow the GetName key layout and the item value fills the
                // upper four. On little-endian, group 2, index 5 and value 1 give
                // 0x0000000105020001. Here the group conversion is inside the try, so out-of-range
                // input gives an empty name.
                var id = new byte[8];

                byte[] setval = BitConverter.GetBytes((int)itemvalue);

                id[0] = mask;
                id[1] = 0x00;
                id[2] = Convert.ToByte(@group);
                id[3] = Convert.ToByte(index);

                id[4] = setval[0];
                id[5] = setval[1];
                id[6] = setval[2];
                id[7] = setval[3];

                UInt64 val = BitConverter.ToUInt64(id, 0);

                var nodeId = string.Format("{0}.{1}.{2}", this.viewModel.Channel, this.viewModel.Node, val);

                var answ = ((OpcServer)this.viewModel.Server).ReadValue(nodeId) as string;

                if (!string.IsNullOrEmpty(answ))
                {
                    name = answ;
                }
                else
                {
                    // Falls back to the number itself, so an item without stored text still shows,
                    // for example, "7".
                    name = itemvalue.ToString();
                }
            }
            catch
            {
                name = string.Empty;
            }

            return name;
        }

        public string GetName(SafetyParameterTarget target, int group, int index)
        {
            var answ = string.Empty;

            // No try/catch here, so an exception from ReadValue reaches the caller. A target other
            // than the two tested leaves the result empty.
            if (this.viewModel.Server is OpcServer)
            {
                if (target == default(SafetyParameterTarget))
                {
                    // Masking with 0xFF wraps out-of-range values instead of throwing, so group
                    // 257 acts as 1. Group 2 with index 5 gives 0x05020001 = 84017153.
                    var val = (UInt32)(((0xFF & index) << 24) + ((0xFF & @group) << 16) + 1);

                    var nodeId = string.Format("{0}.{1}.{2}", this.viewModel.Channel, this.viewModel.Node, val);

                    answ = ((OpcServer)this.viewModel.Server).ReadValue(nodeId) as string;
                }
                else if (target == SafetyParameterTarget.FSO)
                {
                    var val = (UInt32)(((0xFF & index) << 24) + ((0xFF & @group) << 16) + 0x81);

                    var nodeId = string.Format("{0}.{1}.{2}", this.viewModel.Channel, this.viewModel.Node, val);

                    answ = ((OpcServer)this.viewModel.Server).ReadValue(nodeId) as string;
                }

                // Turns a null from the string cast into an empty string.
                if (string.IsNullOrEmpty(answ))
                {
                    answ = string.Empty;
                }
            }

            return answ;
        }
        
        public string GetUnitName(SafetyParameterTarget target, byte unit)
        {
            string name = string.Empty;

            // The unit goes in the top byte and the target marker in the low byte. With the
            // default target and unit 4, the little-endian key is 0x04000002 = 67108866.
            byte[] addr = new[] { (byte)0x00, (byte)0x00, (byte)0x00, (byte)0x00 };

            if (target == default(SafetyParameterTarget))
            {
                addr[0] = 0x02;
            }
            else if (target == SafetyParameterTarget.FSO)
            {
                addr[0] = 0x82;
            }

            addr[2] = 0x00;
            addr[3] = unit;

            if (!(this.viewModel.Server is OpcServer))
            {
                return name;
            }

            try
            {
                var val = BitConverter.ToUInt32(addr, 0);

                var nodeId = string.Format("{0}.{1}.{2}", this.viewModel.Channel, this.viewModel.Node, val);

                var answ = ((OpcServer)this.viewModel.Server).ReadValue(nodeId) as string;

                if (!string.IsNullOrEmpty(answ))
                {
                    name = answ;
                }
            }
            catch
            {
                name = string.Empty;
            }

            return name;
        }
    }
}
