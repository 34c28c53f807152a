using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("CoreLib.Tests")]
// Core registers the Garrotro wrapper proxy and channel originator its Garrotro server is built with.
[assembly: InternalsVisibleTo("Core")]
