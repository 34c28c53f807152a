/*
 * Holds a replaceable string predicate that starts out accepting every input and can be restored
 * to that by ResetFilter.
 */
using System;
using System.IO.Abstractions;

namespace DRAVEVIO.DS.DriveStartup.Core.Configuration
{
  public class ConfigurationDownloaderSettings
  {
    //PROPERTIES
    public Func<string, bool> CurrentFilter { get; set; }

    //CONSTRUCTORS
    public ConfigurationDownloaderSettings()
    {
      //accept everything
      ResetFilter();
    }

    public void ResetFilter()
    {
      CurrentFilter = (item) => true;
    }

  }
}
