/*
 * Pairs a script variable name with its value object, and rejects a name that is null or empty.
 */
using Core.Lib.Extensions;
using System;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public class ScriptVariable
    {
        public ScriptVariable(string name, object instance)
        {
            new { name, instance }.CheckNotNull();
            // An empty name is refused here as well, with an ArgumentException.
            if (name.IsNullOrEmpty()) throw new ArgumentException(SR.NameIsNotDef);
            Name = name;
            Instance = instance;
        }

        public virtual string Name { get; private set; }
        public virtual object Instance { get; private set; }
    }
}
