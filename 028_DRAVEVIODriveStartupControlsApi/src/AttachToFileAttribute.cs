/*
 * Attribute carrying one flag, AttachToFile, set once through its constructor.
 */
using System;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.Controls.Api
{
    public class AttachToFileAttribute : Attribute
    {
        /// <summary>
        /// DefaultValue is metadata only; the constructor argument always sets the actual value.
        /// </summary>
        [DefaultValue(true)]
        public bool AttachToFile { get; private set; }
        public AttachToFileAttribute(bool attach)
        {
            AttachToFile = attach;
        }


    }
}
