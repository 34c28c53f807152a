namespace DRAVEVIO.DriveStartup.ArgumentExceptions
{
    /// <summary>
    /// The kinds of argument that an event handler expects to be given.
    /// </summary>
    public enum ArgumentType
    {
        Step
    }

    public static class ArgumentTypeExtensions
    {
        /// <summary>
        /// The message of an argument exception for an argument that is not of the expected kind.
        /// </summary>
        public static string AsMessage(this ArgumentType type)
        {
            return string.Format("The argument is not a {0}.", type);
        }
    }
}
