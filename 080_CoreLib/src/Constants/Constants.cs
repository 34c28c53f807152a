namespace Core.Lib.Constants
{
    public static class Constants
    {
        /// <summary>Device type given to a serial port device found with an active FB14 fault.</summary>
        public const string Fb14Value = "FB14";
    }
}
