/*
 * Exception that carries only a message, with no inner exception or extra data.
 */
using System;

namespace DRAVEVIO.WizardEngine.Api.Packaging
{
    public class MissingSoftwareTypeDeclarationException : Exception
    {
        public MissingSoftwareTypeDeclarationException(string message) : base(message) { }
    }
}
