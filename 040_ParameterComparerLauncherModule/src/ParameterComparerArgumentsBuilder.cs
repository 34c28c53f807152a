/*
 * Collects command-line arguments for the parameter comparer as flag/value string pairs, in the
 * order the setter methods are called, and hands them out as an array through Build. Each setter
 * appends its flag and then its value or values, and returns the same builder so calls can be
 * chained. Nothing is checked or de-duplicated, so calling a setter twice adds its pair twice.
 */
using System.Collections.Generic;
using DRAVEVIO.ParameterComparer;

namespace ParameterComparerLauncherModule
{
    public class ParameterComparerArgumentsBuilder
    {
        /// <summary>
        /// Flat list where each flag string is directly followed by its value string, in call
        /// order.
        /// </summary>
        private List<string> m_argumetList;

        public ParameterComparerArgumentsBuilder()
        {
            m_argumetList = new List<string>();
        }

        /// <summary>
        /// Returns a copy of the list, so later setter calls do not change an array that was
        /// already built.
        /// </summary>
        public string[] Build() => m_argumetList.ToArray();

        public ParameterComparerArgumentsBuilder DisableSplashScreen() => SetNoSplashScreen(ArgumentValues.CommandLineArgusValueTrue);

        public ParameterComparerArgumentsBuilder DisableStepDefinitionValidation() => SetStepDefinitionFileValidation(ArgumentValues.CommandLineArgusValueFalse);
        
        public ParameterComparerArgumentsBuilder SetFilter(string filter)
        {
            m_argumetList.Add(ArgumentValues.CommandLineArgumentFilter);
            m_argumetList.Add(filter);
            return this;
        }

        public ParameterComparerArgumentsBuilder SetNoSplashScreen(string NoSplashScreen)
        {
            m_argumetList.Add(ArgumentValues.CommandLineArgumentNoSplashScreen);
            m_argumetList.Add(NoSplashScreen);
            return this;
        }

        /// <summary>
        /// Maps the bool onto the true/false argument constants: true adds the no-splash flag
        /// followed by the true value.
        /// </summary>
        public ParameterComparerArgumentsBuilder SetNoSplashScreen(bool NoSplashScreen) => SetNoSplashScreen(NoSplashScreen ? ArgumentValues.CommandLineArgusValueTrue : ArgumentValues.CommandLineArgusValueFalse);

        /// <summary>
        /// Adds two pairs, four entries in all, in this order: source flag, source, type flag,
        /// type.
        /// </summary>
        public ParameterComparerArgumentsBuilder SetSourceDataSource(string sourceDataSource, string sourceDataSourceType)
        {
            m_argumetList.Add(ArgumentValues.CommandLineArgusSourceDataSource);
            m_argumetList.Add(sourceDataSource);
            m_argumetList.Add(ArgumentValues.CommandLineArgusSourceDataSourceType);
            m_argumetList.Add(sourceDataSourceType);
            return this;
        }

        public ParameterComparerArgumentsBuilder SetStepDefinitionFileValidation(string StepDefinitionFileValidation)
        {
            m_argumetList.Add(ArgumentValues.CommandLineArgusStepDefinitionFileValidation);
            m_argumetList.Add(StepDefinitionFileValidation);
            return this;
        }

        public ParameterComparerArgumentsBuilder SetTargetDataSource(string targetDataSource, string targetDataSourceType)
        {
            m_argumetList.Add(ArgumentValues.CommandLineArgusTargetDataSource);
            m_argumetList.Add(targetDataSource);
            m_argumetList.Add(ArgumentValues.CommandLineArgusTargetDataSourceType);
            m_argumetList.Add(targetDataSourceType);
            return this;
        }
    }
}
