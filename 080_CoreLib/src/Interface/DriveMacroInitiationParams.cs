using System;
using System.Collections.Generic;

namespace Core.Lib.Interface
{
    /// <summary>
    /// Parameter bag for starting a drive macro; the callback receives this same object back
    /// together with the fetched parameter sets.
    /// </summary>
    public class DriveMacroInitiationParams
    {
        public IDriveParameterSource DriveSource { get; set; }

        /// <summary>
        /// Callback which fires when macro execution is finished.
        /// </summary>
        public Action<DriveMacroInitiationParams, List<IUserParameterSet>> OnMacroFetchCallback;

        /// <summary>
        /// Initiating application display name.
        /// </summary>
        public string InitiatorName { get; set; }

        /// <summary>
        /// Modal window title.
        /// </summary>
		public string WindowName { get; set; }

	}

}
