/*
 * A device drive reached over OPC that adds listing and selecting languages, reading enum values
 * by address, starting and stopping the data logger, and writing items.
 */
namespace Core.Lib.Interface {
    using System.Collections.Generic;

    public interface IOpcDrive : IDeviceDrive {
        #region Public Methods and Operators

        List<string> GetLanguages();

        object ReadEnumValue(string opcAddress);

        void SetLanguage(string langCode);

        bool? StartDatalogger(ref string error);

        bool? StopDatalogger();

        /// <summary>
        /// Returns a write result and passes the resulting value back through the out parameter.
        /// </summary>
        ParameterWriteResult WriteValue(IDataItem item, object value, out object actualValue);

        #endregion Public Methods and Operators
    }
}
