using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("RaldeBex")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Northwind Tools")]
[assembly: AssemblyProduct("RaldeBex")]

[assembly: AssemblyCopyright("Copyright © Northwind Tools 2012-2016")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("2019.3.299.0")]

[assembly: AssemblyFileVersion("2019.3.299.0")]
[assembly: InternalsVisibleTo("RaldeBex.Gui")]
