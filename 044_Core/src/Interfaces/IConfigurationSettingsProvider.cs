/*
 * Read-only string settings, looked up by property name through an indexer.
 */
namespace Core.Interfaces
{
  public interface IConfigurationSettingsProvider
  {
    string this[string propertyName] { get; }
  }
}
