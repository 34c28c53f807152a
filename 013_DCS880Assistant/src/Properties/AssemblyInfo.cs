using System.Runtime.CompilerServices;

// The tests read the configuration through the internal ConfigLoader.
[assembly: InternalsVisibleTo("Assistants.Tests")]
