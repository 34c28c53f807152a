/*
 * Declares the comparer's public contracts. It has a key kind that chooses between comparing by
 * address or by name, a launcher interface, a module interface, and the categories of mismatch a
 * comparison can report.
 */
namespace DRAVEVIO.ParameterComparer {
    public enum ComparisonKeyType : int {
        Address = 0,
        Name = 1,
    }
    /// <summary>
    /// Each Launch overload passes StepDefinitionFileValidation as a string, and the longer
    /// overloads add a filter, source and target data sources with their types, and the
    /// splash-screen switch.
    /// </summary>
    public interface IParameterComparerLauncher : System.IDisposable {
        bool IsDisposed {
            get;
        }

        void Launch();

        void Launch(string StepDefinitionFileValidation);
        void Launch(string StepDefinitionFileValidation, bool NoSplashScreen);
        void Launch(string StepDefinitionFileValidation, string Filter);
        void Launch(string StepDefinitionFileValidation, string Filter, bool NoSplashScreen);

        void Launch(string StepDefinitionFileValidation, string Filter, string SourceDataSource
                , string SourceDataSourceType, string TargetDataSource
                , string TargetDataSourceType);

        void Launch(string StepDefinitionFileValidation, string Filter, string SourceDataSource
                , string SourceDataSourceType, string TargetDataSource
                , string TargetDataSourceType, bool NoSplashScreen);

        void Shutdown();
    }
    public interface IParameterComparerModule : System.IDisposable {
        bool IsDisposed {
            get;
        }

        event System.EventHandler ParameterComparerClosed;

        DRAVEVIO.DriveStartup.Utils.IDSLoggerManager LoggerManager {
            get;
        }

        /// <summary>
        /// Returns a bool, presumably the user's answer to the warning.
        /// </summary>
        bool DisplayReLaunchWarning();

        void Start(string[] args);

        void Stop();
    }
    /// <summary>
    /// AcceptCommand skips rows marked OnlySource and records an accept action for every other
    /// value, including None.
    /// </summary>
    public enum MismatchType : int {
        None = 0,
        OnlySource = 1,
        Property = 2,
        OnlyReference = 3,
    }
}
