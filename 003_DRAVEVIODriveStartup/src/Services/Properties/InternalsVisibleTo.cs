// The tests (of the wizard, of the parameter comparer) reach the steps definition schema reader, as WizardDrive.Tests reaches 072.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("WizardDrive.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ParameterComparer.Tests")]
