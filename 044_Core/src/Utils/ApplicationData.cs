/*
 * Holds descriptive settings for an application: its name, config version, device and project. It
 * also keeps a list of AppParameterDTO entries that callers add to one by one with addAppVariable
 * and empty with clearVariables.
 */
using Core.Lib.BaseClass;
using System.Collections.Generic;

namespace Core.Utils
{
    class ApplicationData
    {
        private List<AppParameterDTO> appVariables;
        private string applicationName;
        private string configVersion;
        private string deviceName;
        private string projectName;

        public string ApplicationName { get => applicationName; set => applicationName = value; }
        public string ConfigVersion { get => configVersion; set => configVersion = value; }
        public string DeviceName { get => deviceName; set => deviceName = value; }
        public string ProjectName { get => projectName; set => projectName = value; }

        public ApplicationData() {
            appVariables = new List<AppParameterDTO>();
        }

        public void addAppVariable(AppParameterDTO var) {
            appVariables.Add(var);
        }

        public void clearVariables() {
            appVariables.Clear();
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it also change this object's
        /// stored variables.
        /// </summary>
        public List<AppParameterDTO> getAppVars() {
            return appVariables;
        }
    }
}
