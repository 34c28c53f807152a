/*
 * Declares one boolean check of whether a given file name can be written to.
 */
namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IStepDefinitionFileHelper
    {
        bool CanWriteTo(string filename);
    }
}
