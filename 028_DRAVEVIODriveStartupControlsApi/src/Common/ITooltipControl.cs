namespace DRAVEVIO.DriveStartup.Controls.Api.Common
{
    /// <summary>
    /// Tooltip display for UI controls
    /// </summary>
    /// <example>
    /// Usage Example:
    /// <code>
    /// if (control is ITooltipControl tooltipControl)
    /// {
    ///     tooltipControl.Tooltip = "Example_tooltip";
    /// }
    /// </code>
    ///  </example>
    public interface ITooltipControl
    {
        /// <summary>
        /// Display tooltip.
        /// </summary>
        string Tooltip { get; set; }
    }
}
