using Core.Lib.BaseClass;

namespace Core.Modules.FaultLogger {
    /// <summary>
    /// Interface to find user friendly descriptions associated with AuxCode values for particular drive FSO fault/alarm messages. 
    /// Descriptions are dependent on drive FSO Safex version. 
    /// </summary>
    public interface IFSOAuxCodesParser
    {
        /// <summary>
        /// Gets text description of Error or Alarm depending on AuxCode parameter. The description depends on current drive's Safex version.
        /// </summary>
        /// <param name="props">Firmware data of current drive.</param>
        /// <param name="FaultCode">Fault/Alarm type.</param>
        /// <param name="AuxCode">A value of hexadecimal AuxCode parameter.</param>
        /// <returns>If there is no FSO application on drive, returns null.<br/>If FSO firmware is detected and the AuxCode value is defined in booked file, returns FSO_AuxCodeDescription object with a short, user friendly description and possible reactions in case the error or avarm was reported. <br/>If AuxCode value is not defined in the boocked descriptions file, returns a default error description and "No data available" for reactions.</returns>
        FSO_AuxCodeDescription GetDescription( DriveProperties props, string FaultCode, string AuxCode);

        /// <summary>
        /// Gets text description of Error or Alarm depending on AuxCode parameter. The description depends on current drive's Safex version.
        /// </summary>
        /// <param name="props">Firmware data of current drive.</param>
        /// <param name="FaultCode">Fault/Alarm type.</param>
        /// <param name="AuxCode">A value of hexadecimal AuxCode parameter.</param>
        /// <returns>If there is no FSO application on drive, returns null.<br/>If FSO firmware is detected and the AuxCode value is defined in booked file, returns FSO_AuxCodeDescription object with a short, user friendly description and possible reactions in case the error or avarm was reported. <br/>If AuxCode value is not defined in the boocked descriptions file, returns a default error description and "No data available" for reactions.</returns>
        FSO_AuxCodeDescription GetDescription(DriveProperties props, int FaultCode, uint AuxCode);
    }
}
