namespace DRAVEVIO.DriveStartup.Parameters
{
	#region using directives

	#endregion

	// ReSharper disable once ClassNeverInstantiated.Global
	public class DriveSwDBFileUrlSelector : FileUrlSelector
	{
	}
}
