/*
 * Loads wizard configurations from a file or from a zip stream, saves one to a path, and filters a
 * list by language.
 */
using Core.CustomWizard.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace Core.CustomWizard.Interfaces
{
  public interface IWizardConfigurationProvider : IDisposable
  {
    List<WizardConfiguration> Filter(List<WizardConfiguration> configurations, string language);

    WizardConfiguration LoadFromFile(string filePath);

    List<WizardConfiguration> LoadFromZip(Stream zipFileStream);

    bool Save(string filePath, WizardConfiguration configuration);
  }
}
