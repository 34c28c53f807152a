namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// A rule that the value of one command line argument must keep; <see cref="Arguments"/> checks
    /// every constraint whose <see cref="ArgumentName"/> matches the argument read.
    /// </summary>
    public abstract class ArgumentValueConstraint
    {
        public string ArgumentName { get; protected set; }

        public abstract bool IsValid(string argValue);
    }
}
