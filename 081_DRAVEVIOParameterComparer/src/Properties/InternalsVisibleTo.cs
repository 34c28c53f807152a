// The tests reach the undo actions the commands record.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ParameterComparer.Tests")]
