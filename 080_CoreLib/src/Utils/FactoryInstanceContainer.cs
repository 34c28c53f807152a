/*
 * Holds shared instances in static fields that any code can read or replace through public
 * properties. Nothing here assigns them, so some startup step must set each one before it is used;
 * an unassigned reference reads as null. Setters have no locking or checks, so a later assignment
 * replaces the instance for every caller.
 */
using Core.Lib.Interface;
using Core.Lib.Localization;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Utils
{
  public static class FactoryInstanceContainer
  {
    private static DriveUserVersion appMode;
    private static IEventAggregator eventAggregator;
    private static LocalizationProvider localization;
    private static IParameterEditControl parameterEditControlFactory;
    private static IProgressWindow progressDialog;
    private static IWindowMetadataCollector windowHelper;
    /// <summary>
    /// Until assigned, this returns the default value of DriveUserVersion.
    /// </summary>
    public static DriveUserVersion ApplicationMode { get => appMode; set => appMode = value; }
    public static IEventAggregator EventAggregator { get => eventAggregator; set => eventAggregator = value; }
    public static LocalizationProvider Localization { get => localization; set => localization = value; }
    public static IParameterEditControl ParameterEditControlFactory { get => parameterEditControlFactory; set => parameterEditControlFactory = value; }
    public static IProgressWindow ProgressDialog { get => progressDialog; set => progressDialog = value; }
    public static IWindowMetadataCollector WindowHelper { get => windowHelper; set => windowHelper = value; }
  }
}
