/*
 * Defines a class-level MEF export attribute that carries a list of device names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;

namespace Dravevio.NextGenAP.Controls.Models.Attributes
{
    /// <summary>
    /// AllowMultiple lets a class carry several of these attributes. Inherited = false applies to
    /// attribute lookup only; the InheritedExport base still exports derived types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class DeviceDependantExportAttribute : InheritedExportAttribute
    {        
        public IEnumerable<String> SupportedDevices { get { return this.supportedDevices.AsEnumerable(); } }

        string[] supportedDevices;

        /// <summary>
        /// A call with no arguments yields an empty array.
        /// </summary>
        public DeviceDependantExportAttribute(params String[] supportedDevices) : base()
        {
            this.supportedDevices = supportedDevices;
        }
    }
}
