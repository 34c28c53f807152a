namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    /// <summary>
    /// Number formats of the cursor labels on the chart.
    /// </summary>
    internal static class DisplayFormat
    {
        public const string TwoFractionalDigits = "0.00";
        public const string Time = "0.##";
    }
}
