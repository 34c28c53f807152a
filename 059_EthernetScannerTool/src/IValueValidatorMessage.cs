/*
 * Declares reporting of a validation result against minimum and maximum timeout bounds, with an
 * optional silent mode.
 */
namespace EthernetScannerTool
{
    public interface IValueValidatorMessage
    {
        void ValidationMessage(
            ValueValidatorResult validationResult,
            int minTimeout,
            int maxTimeout,
            bool isSilentMode = false);
    }
}
