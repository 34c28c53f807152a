/*
 * Event arguments that bundle a list of parameter DTOs with a server instance and a Bluetooth
 * flag.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using System;
using System.Collections.Generic;

namespace Core.Lib.Events
{
    public class ParameterEventArgs : EventArgs
    {
        public List<ParameterBaseDTO> Parameters;
        public IServer ServerInstance { get; set; }

        private bool _isBluetoothDrive;
        public bool IsBluetoothDrive { get => _isBluetoothDrive; set => _isBluetoothDrive = value; }

        public ParameterEventArgs()
        {
            // The list starts empty, not null, while ServerInstance stays null and the flag false
            // until a caller sets them.
            Parameters = new List<ParameterBaseDTO>();
        }
    }
}
