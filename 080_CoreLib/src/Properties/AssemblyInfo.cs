using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CoreLib.Tests")]
