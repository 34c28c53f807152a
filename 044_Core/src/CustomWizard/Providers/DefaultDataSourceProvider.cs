/*
 * Resolves wizard data-source bindings to default values: a binding that, after RemoveWhiteSpaces,
 * equals "DateTimeNow" in any letter case yields the current local time, and anything else yields
 * null. GetValueType reuses GetValue and reports the runtime type of its result.
 */
using System;


using Core.CustomWizard.Interfaces;
using Core.Lib.Extensions;


namespace Core.CustomWizard.Providers
{
    /// <summary>
    /// Source of default data values used in the wizard
    /// </summary>

    internal class DefaultDataSourceProvider : IWizardDataSourceProvider, IDisposable
    {
        public const string DateTimeNowKeyword = "DateTimeNow";

        #region Construcotrs

        public DefaultDataSourceProvider()
        {
        }
        #endregion

        #region Disposable
        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Later calls return early; disposal only sets this flag and releases nothing.
            if (disposed)
                return;

            disposed = true;
        }
        #endregion

        #region API

        public object GetValue(string dataSourceBinding)
        {
            if(!String.IsNullOrEmpty(dataSourceBinding))
            {
                var key = dataSourceBinding.RemoveWhiteSpaces();

                if(String.IsNullOrEmpty(key))
                    return null;


                // Ordinal, case-insensitive comparison, so "datetimenow" also matches.
                if(String.Compare(key, DateTimeNowKeyword, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return DateTime.Now;
                }
                else
                    return null;


            }

            return null;
        }

        public Type GetValueType(string dataSourceBinding)
        {
            // Evaluates the binding afresh, so an unknown, null or empty binding gives a null type
            // rather than throwing.
            var value = GetValue(dataSourceBinding);

            if(value == null)
                return null;

            return value.GetType();
        }
        #endregion

    }
}
