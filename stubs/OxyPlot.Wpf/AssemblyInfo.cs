// Stand-in for OxyPlot.Wpf (WPF plot control, not served by NuGet): the XAML namespace its controls are named under.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]
