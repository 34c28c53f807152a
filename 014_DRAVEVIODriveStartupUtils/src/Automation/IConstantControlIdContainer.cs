/*
 * Contract for types that expose a read-only ConstantControlId string.
 */
namespace DRAVEVIO.DriveStartup.Utils.Automation;

public interface IConstantControlIdContainer
{
	string ConstantControlId { get; }
}
