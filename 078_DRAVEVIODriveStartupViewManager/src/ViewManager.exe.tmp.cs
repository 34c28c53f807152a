using System.Reflection;

[assembly: AssemblyVersion("6.8.1.15677")]
