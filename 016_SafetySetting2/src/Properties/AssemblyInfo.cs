using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SafetySetting2.Tests")]
