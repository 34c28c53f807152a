/*
 * Adds checks to docking zones: whether the zone is docked top or bottom, and whether it is
 * missing or disposed.
 */
namespace DRAVEVIO.DriveStartup.ViewManager
{
	public static class ZoneExtensions
	{
		public static bool IsHorizontal(this Crownwood.DotNetMagic.Docking.Zone zone)
		{
			return zone.State == Crownwood.DotNetMagic.Docking.State.DockTop || zone.State == Crownwood.DotNetMagic.Docking.State.DockBottom;
		}

		public static bool NullOrDisposed(this Crownwood.DotNetMagic.Docking.Zone zone)
		{
			// The null check runs first, so a null zone never reaches IsDisposed.
			return zone == null ||  zone.IsDisposed;
		}
	}
}
