/*
 * Event data carrying channel and node numbers plus view-model and DTO parameter lists.
 */
using Core.Lib.BaseClass;
using System;
using System.Collections.Generic;

namespace Core.Events
{
    public class ChangeDriveEventArgs : EventArgs
    {
        public int Channel { get; set; }
        public int Node { get; set; }
        /// <summary>
        /// Neither list is initialized here, so either may be null.
        /// </summary>
        public List<ParameterViewModel> OfflineParameters { get; set; }
        public List<ParameterDTO> Parameters { get; set; }
    }
}
