/*
 * Event arguments carrying one WPF flow direction that only the constructor can set.
 */
using System;
using System.Windows;

namespace Core.Lib.Events
{
    public class FlowDirectionEventArgs : EventArgs
    {
        private FlowDirection _direction;

        public FlowDirectionEventArgs(FlowDirection direction)
        {
            Direction = direction;
        }

        /// <summary>
        /// The private setter keeps the direction fixed after construction.
        /// </summary>
        public FlowDirection Direction { get => _direction; private set => _direction = value; }
    }
}
