// The tests reach the steps definition schema reader, as WizardDrive.Tests reaches 072.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("WizardDrive.Tests")]
