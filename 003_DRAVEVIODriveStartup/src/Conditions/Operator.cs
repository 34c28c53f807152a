namespace DRAVEVIO.DriveStartup.Conditions
{
    /// <summary>
    /// Defines enumeration of possible operators in a condition
    /// </summary>
    public enum Operator
    {
        /// <summary>
        /// The ">" operator
        /// </summary>
        GreaterThan,

        /// <summary>
        /// The "<" operator
        /// </summary>
        SmallerThan,

        /// <summary>
        /// The "=" operator
        /// </summary>
        Equal,

        /// <summary>
        /// The "!=" operator
        /// </summary>
        NotEqual
    }
}
