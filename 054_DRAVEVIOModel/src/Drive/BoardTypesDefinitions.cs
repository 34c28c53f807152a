namespace DRAVEVIO.Model.Drive
{
    /// <summary>
    /// Drive board types known by PIKA
    /// </summary>
    public static class BoardTypesDefinitions
    {
        /// <summary>
        /// Base control unit
        /// </summary>
        public const string BCU = "{bcu}";

        /// <summary>
        /// Inverter control unit
        /// </summary>
        public const string INU = "{inu}";
    }
}
