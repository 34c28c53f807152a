using System;
using DRAVEVIO.DriveStartup.Reporting;

namespace DRAVEVIO.DriveStartup.Implementation.Reporting
{
  /// <summary>
  /// Interface <c>IReportFormatter</c> for formatter classes that transform report data into a value for the report class
  /// </summary>
  public interface IReportFormatter : IDisposable
  {

    /// <summary>
    /// Method <c>Format</c> formats the given data. See the implementing classes for details.
    /// </summary>
    void Format(FormatterInputData data);
  }
}
