using System.Reflection;
using System.Resources;
using System.Windows;
[assembly: AssemblyTitle("PRINENOR.Controls")]
[assembly: ThemeInfo(ResourceDictionaryLocation.SourceAssembly, ResourceDictionaryLocation.SourceAssembly)]
[assembly: AssemblyVersion("2.11.0.9")]
[assembly: NeutralResourcesLanguageAttribute("en-US")]
