/*
 * Holds one fault log entry as text fields and turns its Time string into a DateTime. GetTime
 * tries the fixed TimeFormat first, then a general conversion, and returns DateTime.MinValue for
 * both missing and unreadable times.
 */
using System;

namespace Core.Lib.BaseClass
{
    public abstract class FaultLogMessage
    {
        public const string TimeFormat = "dd.MM.yyyy HH:mm:ss.fff";

        public string AuxCode { get; set; }
        public string AuxCodeInfo { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Drive { get; set; }
        public virtual string Extra { get; set; }
        public string Fault { get; set; }
        public uint? FileRef { get; set; }
        public string Status { get; set; }
        public string Text { get; set; }
        public string Time { get; set; }
        public string Type { get; set; }

        public DateTime GetTime()
        {
            if (string.IsNullOrWhiteSpace(Time))
            {
                return DateTime.MinValue;
            }

            try
            {
                if (DateTime.TryParseExact(Time, TimeFormat, null, System.Globalization.DateTimeStyles.None, out DateTime timeParsed))
                {
                    return timeParsed;
                }

                // This runs when the text doesn't match TimeFormat exactly. Convert.ToDateTime
                // uses the current culture and throws on text it can't read, and the catch turns
                // that into MinValue.
                return Convert.ToDateTime(Time);
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }
    }
}
