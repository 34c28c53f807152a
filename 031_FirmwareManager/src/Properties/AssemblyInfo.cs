using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("FirmwareManager.Tests")]
