namespace DRAVEVIO.WizardEngine.Steps
{
    /// <summary>
    /// Texts the step strategies compare with or translate.
    /// </summary>
    public static class Translation
    {
        /// <summary>The value a component shows while nothing is chosen.</summary>
        public const string UNDEFINED_VALUE = "Undefined";

        /// <summary>Key of the message that a changed item ({0}) does not refresh step {1}.</summary>
        public const string NO_REFRESH = "NO_REFRESH";
    }
}
