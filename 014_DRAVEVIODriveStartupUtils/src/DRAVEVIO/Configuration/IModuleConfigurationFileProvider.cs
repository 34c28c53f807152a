/*
 * Contract that returns a System.Configuration.Configuration object for a module.
 */
namespace DRAVEVIO.Configuration;

public interface IModuleConfigurationFileProvider
{
	System.Configuration.Configuration GetConfiguration();
}
