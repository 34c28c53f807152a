namespace DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel
{
    /// <summary>
    /// Time unit conversions of the data logger settings.
    /// </summary>
    internal static class MathEx
    {
        public static double MilisecondsToSeconds(int miliseconds) => miliseconds / 1000.0;

        public static double MicrosecondsToMiliseconds(int microseconds) => microseconds / 1000.0;

        public static double MilisecondsToMicroseconds(int miliseconds) => miliseconds * 1000.0;
    }
}
