// The formatters are internal; the wizard's tests drive them directly.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("WizardDrive.Tests")]
