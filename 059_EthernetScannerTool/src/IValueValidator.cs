/*
 * Declares validation of a raw user input string into a ValueValidatorResult.
 */
namespace EthernetScannerTool
{
    public interface IValueValidator
    {
        ValueValidatorResult Validate(string userInputValue);
    }
}
