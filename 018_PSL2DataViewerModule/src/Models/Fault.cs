/*
 * Holds one fault's description text and its time as a double, with a settable culture that
 * defaults to en-US; the class itself never reads that culture.
 */
using System.Globalization;

namespace PSL2DataViewerModule.Models
{
    /// <summary>
    /// Fault Object containing fault time and details
    /// </summary>
    /// 

    public class Fault
    {
        /// <summary>
        /// Each instance builds its own en-US culture unless the setter replaces it.
        /// </summary>
        private CultureInfo _culture = new CultureInfo("en-US");
        public CultureInfo culture { set {_culture = value;} get { return _culture; } } 
        private string _faultText;
        private double _faultTime;

        public string faultText
        {
            get { return _faultText;}
            set { _faultText = value; }
        }
        public double faultTime
        {
            get { return _faultTime; }
            set { _faultTime = value; }
        }
    }
}
