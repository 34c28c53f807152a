/*
 * Serializable data holder for the channel, node and Bluetooth flag of a parameter.
 */
namespace Core.Lib.BaseClass
{
    using System;

    [Serializable]
    public class ParameterBaseDTO
    {
        public int Channel { get; set; }
        public int Node { get; set; }

        public bool IsBluetoothDrive { get; set; }
    }
}
