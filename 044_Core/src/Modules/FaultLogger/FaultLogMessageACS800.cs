/*
 * Parses one ACS800 fault-log line into the base message fields in the constructor. The text after
 * the last space becomes the drive time, the first two words before it become Status and Type, and
 * a parenthesized part is split off as Fault. If any step throws, the raw line is kept as Text.
 */
using System;
using System.Linq;
using Core.Lib.BaseClass;

namespace Core.Modules.FaultLogger
{
    public class FaultLogMessageACS800 : FaultLogMessage
    {
        public TimeSpan DriveTime { get; private set; }

        public string Icon
        {
            get
            {
                return Type;
            }
        }

        public FaultLogMessageACS800(string message)
        {
            try
            {
                int temp = message.LastIndexOf(" ");

                // Skips the last space and the three characters after it, then reads hours,
                // minutes, seconds and a fraction; dividing the fraction by 10 gives milliseconds,
                // so 12:05:30.1230 becomes 12:05:30.123.
                int[] timeParts = message.Substring(temp + 4).Split(new[] { ':', '.' }).Select(n => int.Parse(n)).ToArray();
                DriveTime = new TimeSpan(0, timeParts[0], timeParts[1], timeParts[2], timeParts[3] / 10);
   
                Time = DriveTime.ToString();

                string s = message.Substring(0, temp);
                Status = s.Split(' ')[0];
                Type = s.Split(' ')[1];

                if (Type == "UnitActed")
                {
                    Type = "Acted";
                }
                else if (Type == "UnitFaulted")
                {
                    Type = "UnitFaulted/Acted";
                }

                if (Status == "Active")
                {
                    Type = Type + ": ";
                }
                
                int idx = s.IndexOf('(');
                if (idx > 0)
                {
                    // TrimEnd with an empty array trims trailing whitespace; a '(' at index 0
                    // falls through to the else branch.
                    Description = s.Substring(0, idx).TrimEnd(Array.Empty<char>());
                    Fault = s.Substring(idx).Trim().Replace("(", string.Empty).Replace(")", string.Empty);
                }
                else
                {
                    Text = s;
                }
            }
            catch
            {
                // Fields assigned before the failure stay set.
                Text = message;
            }
        }
    }
}
