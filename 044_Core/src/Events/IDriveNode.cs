/*
 * Identifies a drive and node by strings; the extended form adds a settable module name.
 */
namespace Core.Events
{
  public interface IDriveNode
  {
    string Drive { get; }

    string Node { get; }
  }

  public interface IExtendedDriveNode
  {
    string Drive { get; }

    string ModuleName { get; set; }

    string Node { get; }
  }
}
