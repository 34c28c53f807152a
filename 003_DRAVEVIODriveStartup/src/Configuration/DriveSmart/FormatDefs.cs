/*
 * Declares an empty FormatDefs class holding an empty private nested Definition class.
 */
namespace DRAVEVIO.DriveStartup.Configuration.DriveSmart
{
    internal class FormatDefs
	{
		public FormatDefs()
		{
		}

        private class Definition
        {
        }
    }
}
