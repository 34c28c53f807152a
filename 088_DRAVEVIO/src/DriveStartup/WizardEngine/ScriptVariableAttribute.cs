/*
 * Attribute that stores a script variable name given when it is applied.
 */
using System;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public class ScriptVariableAttribute : Attribute
    {
        public ScriptVariableAttribute(string variableName)
        {
            VariableName = variableName;
        }

        public virtual string VariableName { get; private set; }
    }
}
