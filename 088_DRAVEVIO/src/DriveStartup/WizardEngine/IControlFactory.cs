/*
 * Declares a support check for a Type and a mapping from one Type to another.
 */
using System;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IControlFactory
    {
        bool IsSupported(Type type);

        Type ChangeType(Type type);
    }
}
