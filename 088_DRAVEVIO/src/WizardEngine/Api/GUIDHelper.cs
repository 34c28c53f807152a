namespace DRAVEVIO.WizardEngine.Api
{
    /// <summary>
    /// Marker values of the wizard steps.
    /// </summary>
    public static class GUIDHelper
    {
        /// <summary>The board type of a drive step that names no board.</summary>
        public const string NO_BOARD_TYPE = "No Board";
    }
}
