namespace FirmwareManager.Common.Providers
{
    /// <summary>Reasons given with the code-analysis suppressions of this assembly.</summary>
    internal static class Justifications
    {
        public const string ConstructorInjection = "Dependencies are handed in through the constructor by the container.";
    }
}
