using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NextGenAP.Tests")]
