// Stand-in for Crownwood.DotNetMagic (WinForms docking library, not served by NuGet): where a content sits.
// The order lines up with the project's ViewArea (Floating, Top, Bottom, Left, Right), which it casts to State.
namespace Crownwood.DotNetMagic.Docking
{
    public enum State
    {
        Floating,
        DockTop,
        DockBottom,
        DockLeft,
        DockRight
    }
}
