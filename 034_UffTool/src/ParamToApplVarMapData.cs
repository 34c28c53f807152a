/*
 * Describes one mapping from a group and parameter pair to an application variable: its size, area
 * index, offset, owning task id, direction, map type and bit number.
 */
namespace UffTool
{
    public class ParamToApplVarMapData
    {
        public const int Size = 4;

        public ushort Group { get; set; }
        public ushort Parameter { get; set; }
        public ushort VarSize { get; set; }
        public ushort VarAreaIndex { get; set; }
        public int VarOffset { get; set; }
        public ushort ApplTaskId { get; set; }
        public MapDirection MapDirection { get; set; }
        public MapType MapType { get; set; }
        public int BitNumber { get; set; }

        /// <summary>
        /// Numeric fields start at zero, the direction at input and the map type at Unknown.
        /// </summary>
        public ParamToApplVarMapData()
        {
            Group = 0;
            Parameter = 0;
            VarSize = 0;
            VarAreaIndex = 0;
            VarOffset = 0;
            ApplTaskId = 0;
            MapDirection = MapDirection.input;
            MapType = MapType.Unknown;
            BitNumber = 0;
        }
    }
}
