using System.Reflection;

[assembly: AssemblyVersion("33.4.1.0")]
