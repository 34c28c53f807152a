/*
 * Parameterless factory delegate that returns a reference-type service; the out modifier makes it
 * covariant in T.
 */
namespace DRAVEVIO.DriveStartup.Utils;

public delegate T ServiceFactory<out T>() where T : class;
