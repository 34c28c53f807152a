namespace DRAVEVIO.DriveStartup.ViewManager
{
	/// <summary>
	/// Marks a view factory whose views are built again when all drives finish refreshing their connection.
	/// </summary>
	public interface IViewAffectedByConnectionRefreshFactory
	{
	}
}
