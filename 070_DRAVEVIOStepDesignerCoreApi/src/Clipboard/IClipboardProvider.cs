/*
 * Declares a single method that hands out an IClipboardHandler instance.
 */
namespace DRAVEVIO.StepDesigner.Core.Api.Clipboard
{
    public interface IClipboardProvider
    {
        IClipboardHandler GetClipboard();
    }
}
