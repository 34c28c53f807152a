/*
 * Wraps the command-line arguments with typed accessors for the comparer's filter, source and
 * target data sources and their types, and two boolean switches. String properties return the base
 * indexer's raw value. The Has methods report whether a key was given.
 */
namespace DRAVEVIO.ParameterComparer {
    internal class ComparerArguments : DRAVEVIO.DriveStartup.Utils.Arguments {
        /// <summary>
        /// The base class receives the raw arguments plus the key name "SourceDataSource".
        /// </summary>
        public ComparerArguments(string[] args) : base(args, "SourceDataSource") {
        }

        public string Filter {
            get {
                return this["Filter"];
            }
        }

        public bool HasFilter() {
            return ArgIsDefined("Filter");
        }

        public bool HasSourceDataSource() {
            return ArgIsDefined("SourceDataSource");
        }

        public bool HasSourceDataSourceType() {
            return ArgIsDefined("SourceDataSourceType");
        }

        public bool HasTargetDataSource() {
            return ArgIsDefined("TargetDataSource");
        }

        public bool HasTargetDataSourceType() {
            return ArgIsDefined("TargetDataSourceType");
        }

        public System.Nullable<bool> NoSplashScreen() {
            // This is false when the switch is absent and never null, despite the nullable type.
            // bool.Parse accepts "true" or "false" in any case, so a value such as "yes" throws
            // FormatException.
            return new System.Nullable<bool>(ArgIsDefined("noSplashScreen") ? bool.Parse(this["noSplashScreen"]) : false);
        }

        public string SourceDataSource {
            get {
                return this["SourceDataSource"];
            }
        }

        public string SourceDataSourceType {
            get {
                return this["SourceDataSourceType"];
            }
        }

        public System.Nullable<bool> StepDefinitionFileValidation {
            get {
                // Unlike NoSplashScreen this defaults to true, so validation stays on unless the
                // switch is given as "false".
                return new System.Nullable<bool>(ArgIsDefined("stepDefinitionFileValidation") ? bool.Parse(this["stepDefinitionFileValidation"]) : true);
            }
        }

        public string TargetDataSource {
            get {
                return this["TargetDataSource"];
            }
        }

        public string TargetDataSourceType {
            get {
                return this["TargetDataSourceType"];
            }
        }
    }
}
