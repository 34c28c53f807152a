/*
 * Declares lookup of a TypeDescription for a runtime Type.
 */
using System;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface ITypeDescriptionProvider
    {
        TypeDescription GetTypeDescription(Type type);
    }
}
