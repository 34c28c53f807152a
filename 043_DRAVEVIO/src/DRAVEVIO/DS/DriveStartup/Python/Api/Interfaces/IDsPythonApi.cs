namespace DRAVEVIO.DS.DriveStartup.Python.Api.Interfaces
{
    using DRAVEVIO.DriveStartup.Commands;
    using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
    using DRAVEVIO.WizardEngine.Api;
    using DRAVEVIO.WizardEngine.Api.Configuration;
    using IronPython.Runtime;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// API exposed to python module
    /// Its contantly instanciated!
    /// </summary>
    public interface IDsPythonApi : IDisposable
    {
        /// <summary>
        /// Lists the available channels as plain strings, so a Python script can iterate them as an
        /// ordinary list with no extra .NET types. The per-channel members below (name, board type,
        /// dongle id, platform, parameter export) each take a board address string rather than a
        /// channel object.
        /// </summary>
        IList<string> BrowseChannels();

        /// <summary>
        /// Reports whether the tool is currently online. Scripts can check this before calling the
        /// channel and board members, since this interface declares no other way to learn the
        /// connection state.
        /// </summary>
        bool IsOnline();

        /// <summary>
        /// Converts the selection list value2 identifier.
        /// </summary>
        /// <param name="selectionListId">The selection list identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        string ConvertSelectionListValue2Id(string selectionListId, string value);

        /// <summary>
        /// Creates the possible values for the given selection list.
        /// </summary>
        /// <param name="selectionListId">The selection list identifier.</param>
        /// <param name="listIdAndSelectedValue">
        /// The list identifier and selected value. Required if the selection list contains expression.
        /// </param>
        /// <returns></returns>
        IEnumerable<string> CreatePossibleValues(string selectionListId, IList<PythonTuple> listIdAndSelectedValue = null);
        /// <summary>
        /// Unlike CreatePossibleValues, this takes no selection list id and no list-id/value
        /// tuples, so the values it returns come only from the channels. The declared return is a
        /// lazy IEnumerable, so scripts that need to reuse or count the values should copy them
        /// into a list first.
        /// </summary>
        IEnumerable<string> CreatePossibleValuesFromChannels();

        /// <summary>
        /// Fetches the Cfr API.
        /// </summary>
        /// <returns></returns>
        ICFRServicesPythonInterface FetchCfrPythonApi();

        /// <summary>
        /// Configure if the current project is a multi project with multiple packages
        /// </summary>
        /// <param name="configHandler">The config handler.</param>
        /// <param name="package">The package.</param>
        /// <returns></returns>
        bool Multiproject_IsMultipackageProject(IConfigurationPyApi configHandler, Core.Api.Packaging.IPackagePyApi package);

        /// <summary>
        /// true if package is CFR mode
        /// </summary>
        /// <param name="configHandler">The config handler.</param>
        /// <param name="package">The package.</param>
        /// <returns></returns>
        bool Multiproject_IsCfrPackagePresent(IConfigurationPyApi configHandler, Core.Api.Packaging.IPackagePyApi package);

        /// <summary>
        /// Configure if the current project is a Single project with single/multiple packages
        /// </summary>
        /// <param name="configHandler">The config handler.</param>
        /// <param name="package">The package.</param>
        /// <returns></returns>
        bool Multiproject_IsSinglepackageProject(IConfigurationPyApi configHandler, Core.Api.Packaging.IPackagePyApi package);

        /// <summary>
        /// Count the number of configurations
        /// </summary>
        /// <returns></returns>
        int Multiproject_CountConfigurations();

        /// <summary>
        /// Gets the  steps with in all other configurations
        /// </summary>
        /// <param name="stepId">The step identifier.</param>
        /// <param name="currentConfig">The current configuration.</param>
        /// <returns></returns>
        IEnumerable<IWizardStepPyApi> Multiproject_EnumerateStepInOtherConfigurations(string stepId, IConfigurationPyApi currentConfig);


        /// <summary>
        /// Gets the steps with in all configurations.
        /// </summary>
        /// <param name="stepId">The step identifier.</param>
        /// <param name="currentConfig">The current configuration.</param>
        /// <returns></returns>
        IEnumerable<IWizardStepPyApi> Multiproject_EnumerateStepInAllConfigurations(string stepId, IConfigurationPyApi currentConfig);

        /// <summary>
        /// Gets the other configurations available.
        /// </summary>
        /// <param name="currentConfig">The current configuration.</param>
        /// <param name="currentPackage">The current package.</param>
        /// <returns></returns>
        IEnumerable<IConfigurationPyApi> Multiproject_EnumerateOtherConfigurations(IConfigurationPyApi currentConfig, Core.Api.Packaging.IPackagePyApi currentPackage);

        /// <summary>
        /// Gets all configurations available.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IConfigurationPyApi> Multiproject_EnumerateAllConfigurations();

        /// <summary>
        /// Gets the configuration item in other configurations.
        /// </summary>
        /// <param name="dataBinding">The data binding.</param>
        /// <param name="currentConfig">The current configuration.</param>
        /// <param name="currentPackage">The current package.</param>
        /// <returns></returns>
        IEnumerable<ConfigurationItem> Multiproject_EnumerateConfigItemInOtherConfigurations(string dataBinding, IConfigurationPyApi currentConfig, Core.Api.Packaging.IPackagePyApi currentPackage);

        /// <summary>
        /// Gets all datbindings for configuration item in all other configurations avalable to current project
        /// </summary>
        /// <param name="dataBinding">The data binding.</param>
        /// <param name="currentConfig">The current configuration.</param>
        /// <param name="currentPackage">The current package.</param>
        /// <returns></returns>
        IEnumerable<string> Multiproject_EnumerateDataBindingInOtherConfigurations(string dataBinding, IConfigurationPyApi currentConfig, Core.Api.Packaging.IPackagePyApi currentPackage);

        /// <summary>
        /// Adds the file to attachements.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="attachementDataBinding">The attachement data binding (ex attachement_1).</param>
        /// <returns></returns>
        string AddFileToAttachements(string filePath, string attachementDataBinding, IConfiguration configuration);

        /// <summary>
        /// Adds the file to MOR downloads.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="attachementDataBinding">The attachement data binding (ex attachement_1).</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns></returns>
        string AddFileToMORDownloads(string filePath, string attachementDataBinding, IConfiguration configuration);

        /// <summary>
        /// Gets the or create attachement data binding for file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="stepId">The step id where the file must be registered</param>
        /// <returns></returns>
        string GetOrCreateAttachementDataBindingForFile(string filePath, string stepId, IConfiguration configuration);

        /// <summary>
        /// Gets the attachements folder.
        /// </summary>
        /// <returns></returns>
        string GetAttachementsFolder();

        /// <summary>
        /// Gets the MOR downloads folder.
        /// </summary>
        /// <returns></returns>
        string GetMORDownloadsFolder();

        /// <summary>
        /// Converts the relative attachments path to absolute.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        string ConvertRelativeAttachmentsPathToAbsolute(string filePath);

        /// <summary>
        /// Converts the absolute attachments path to relative.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        string ConvertAbsoluteAttachmentsPathToRelative(string filePath);

        /// <summary>
        /// Refreshes the actual parameters dialog.
        /// </summary>
        void RefreshActualParametersDialog();

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <param name="commandId">The command identifier.</param>
        /// <returns></returns>
        ICommand GetCommand(string commandId);

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="commandId">The command identifier.</param>
        /// <param name="args">The arguments.</param>
        /// <returns></returns>
        void ExecuteCommand(string commandId, object args = null);

        /// <summary>
        /// Export drive parameters in a xml.
        /// </summary>
        /// <param name="boardAddress">The board address.</param>
        /// <param name="outputPath">The output path.</param>
        /// <returns></returns>
        void ExportParameters(string boardAddress, string outputPath);
        
        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        /// <param name="boardAddress">The board address.</param>
        /// <returns></returns>
        string GetChannelName(string boardAddress);

        /// <summary>
        /// Gets the board type of the channel boards.
        /// </summary>
        /// <param name="boardAddress">The board address.</param>
        /// <returns></returns>
        string GetChannelBoardType(string boardAddress);

        /// <summary>
        /// Gets the dongle id of the channel.
        /// </summary>
        /// <param name="boardAddress">The board address.</param>
        /// <returns></returns>
        string GetChannelDongleId(string boardAddress);

        /// <summary>
        /// Gets the channel platform of the channel boards.
        /// </summary>
        /// <param name="boardAddress">The board address.</param>
        /// <returns></returns>
        string GetChannelBoardPlatform(string boardAddress);
    }
}
