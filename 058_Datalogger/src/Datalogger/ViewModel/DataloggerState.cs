/*
 * Holds a datalogger's channel, drive name and drive node as settable properties.
 */
using Core.Lib.BaseClass;
namespace Datalogger.ViewModel
{
    public class DataloggerState
    {

        public int Channel { get; set; }
        public string DriveName { get; set; }
        public int DriveNode { get; set; }


        /// <summary>
        /// State Initial Constructor
        /// </summary>
        public DataloggerState()
        {
            // DriveName stays null and DriveNode zero until a caller sets them.
            Channel = 0;
        }
    }
}
