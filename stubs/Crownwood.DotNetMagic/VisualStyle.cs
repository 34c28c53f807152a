// Stand-in for Crownwood.DotNetMagic (WinForms docking library, not served by NuGet): the look asked for.
namespace Crownwood.DotNetMagic.Common
{
    public enum VisualStyle
    {
        IDE2005,
        Office2003
    }
}
