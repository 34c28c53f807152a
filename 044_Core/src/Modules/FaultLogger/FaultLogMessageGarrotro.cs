/*
 * Turns a packed error string into readable text exposed through Extra, alongside Icon, which
 * reports Type, and a plain FBusCode value.
 */
using System;
using Core.Lib.BaseClass;

namespace Core.Modules.FaultLogger
{
    public class FaultLogMessageGarrotro : FaultLogMessage
    {
        private string extra;
        public override string Extra
        {
            get
            {
                return extra;
            }
            set
            {
                // A null value clears the text; any other value is appended to what Extra already
                // holds rather than replacing it.
                if (value == null)
                {
                    extra = "";
                    return;
                }

                // Entries are separated by ':' and fields within an entry by '|'; an "F" entry
                // needs at least four fields, or indexing throws.
                string[] erroreData = value.Split(new[] { ':' });

                for (int i = 0; i < erroreData.Length; i++)
                {
                    string[] details = erroreData[i].Split(new[] { '|' });

                    if (details[0] == "F")
                    {
                        // The high and low bytes of the code are written separately, so 513
                        // becomes "F2; 1".
                        ushort errore = Convert.ToUInt16(details[1]);
                        extra = extra + "F" + errore / 256 + "; " + errore % 256;
                        extra = extra + "]" + details[2];
                        extra = extra + ", " + details[3];
                        extra += ", ";
                    }
                    else if (details[0] == "Acted")
                    {
                        extra += ", ";
                    }
                }
            }
        }

        private string icon;
        public string Icon
        {
            get
            {
                return Type;
            }

            set
            {
                icon = value;
            }
        }

        private string fBusCode;
        public string FBusCode
        {
            get
            {
                return fBusCode;
            }

            set
            {
                fBusCode = value;
            }
        }
    }
}
