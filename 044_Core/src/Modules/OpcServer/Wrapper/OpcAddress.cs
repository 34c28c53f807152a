using System;
using System.Linq;

namespace Core.Modules.OpcServer.Wrapper
{
    public class OpcAddress
    {
        int channel;
        string itemName;
        int node;

        public OpcAddress(string opcAddress)
        {
            if (!Parse(opcAddress))
                throw new ArgumentException("Attempting to create invalid OpcItem with value: " + opcAddress);
            
        }

        public OpcAddress(int channel, int node, string itemName)
        {
            Channel = channel;
            Node = node;
            ItemName = itemName;
        }

        /// <summary>
        ///   Gets the channel of the address.
        /// </summary>
        public int Channel
        {
            get { return channel; }
            private set { channel = value; }
        }

        /// <summary>
        ///   Gets the name of the OPC item.
        /// </summary>
        public string ItemName
        {
            get { return itemName; }
            private set { itemName = value; }
        }

        /// <summary>
        ///   Gets the node of the address.
        /// </summary>
        public int Node
        {
            get { return node; }
            private set { node = value; }
        }

        public static string CreateString(int channel, int node, string itemName)
        {
            return string.Concat("{", channel, "}{", node, "}", itemName);
        }

        /// <summary>
        ///   Parses a ADS notation, which should be of the form 
        ///   X{C}{N}ItemName, where 
        ///   X is some string (may be of zero length), 
        /// C is a non-negative integer, 
        /// N is a non-negative integer, and 
        /// ItemName may be any string (even of zero length).
        /// </summary>
        /// 
        /// <returns>
        /// Returns true and sets the properties of this instance if the 
        /// supplied string could be parsed; otherwise, returns false.
        /// </returns>
        /// 
        public bool Parse(string opcAddress)
        {
            if (string.IsNullOrWhiteSpace(opcAddress))
                return false;

            // Braces are the only separators, e.g. "{1}{2}Speed" splits into "", "1", "", "2",
            // "Speed".
            string[] split = opcAddress.Split('{', '}').ToArray();
            //0 - '', 1 - '<number_Ch>', 2 - '', 3 - '<number_Nd>', 4 - '<Itemname>'
            if(split.Length < 5)
                return false;

            // Text before the first brace lands in split[0] and is discarded, so "X{1}{2}A" parses
            // like "{1}{2}A".
            if (!Int32.TryParse(split[1], out int ch))
                return false;

            if (!Int32.TryParse(split[3], out int nd))
                return false;

            // Properties change only after both numbers parse, so a failed Parse leaves the
            // instance untouched.
            Channel = ch;
            Node = nd;
            // An item name holding braces is cut at the first one, so ToString may not reproduce
            // the input.
            ItemName = split[4];

            return true;
        }

        public override string ToString()
        {
            return CreateString(Channel, Node, ItemName);
        }
    }





}
