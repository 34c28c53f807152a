// Stand-in for the Actipro WPF controls: written from the suite's callers; plain controls that let the code run.
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/wizard", "ActiproSoftware.Windows.Controls.Wizard")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/editors", "ActiproSoftware.Windows.Controls.Editors")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/docking", "ActiproSoftware.Windows.Controls.Docking")]

// Namespaces that the suite imports without using a type of them.
namespace ActiproSoftware.Windows { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls.Docking.Serialization { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls.Grids { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls.PropertyGrid { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Controls.WizardPane { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Windows.Themes { internal static class NamespaceMarker { } }
namespace ActiproSoftware.Wizard.Wpf { internal static class NamespaceMarker { } }
