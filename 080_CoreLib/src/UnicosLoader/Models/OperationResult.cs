/*
 * Represents an operation's outcome as a list of error messages: an empty list means success and
 * any entry means failure. Static shared instances give a generic failure, a missing default
 * configuration file, an unsupported configuration and a success result, each built once from
 * localized resource text. ErrorsText joins the messages one per line, and ToString returns that
 * text, or the type name when there are no errors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using LanguageResource = Core.Lib.Language.Resources;

namespace Core.Lib.UnicosLoader.Models
{
    public class OperationResult
    {
        #region Private fields

        private static readonly OperationResult failed = new OperationResult(LanguageResource.DeviceIoServer_Error_Fail);

        private static readonly OperationResult noFile = new OperationResult(LanguageResource.WinCCOAConfiguration_Error_DefaultConfigFileIsMissing);

        private static readonly OperationResult notSupported = new OperationResult(LanguageResource.LoadConfiguration_PC_UnSupported_Tips_Message);

        private static readonly OperationResult successResult = new OperationResult();

        #endregion

        #region Public methods

        public OperationResult()
        {
            Errors = new List<string>();
        }

        /// <summary>
        /// Constructor with errors
        /// </summary>
        /// <param name="errors"> Errors </param>
        public OperationResult(params string[] errors)
        {
            // The params array is copied into a new list, so a call with no arguments gives an
            // empty list and therefore a successful result.
            Errors = new List<string>(errors);
        }

        public static OperationResult Failed => failed;

        public static OperationResult NoFile => noFile;

        public static OperationResult NotSupported => notSupported;

        public static OperationResult SuccessResult => successResult;

        public List<string> Errors { get; private set; }

        public string ErrorsText
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                // Each message gets its own line terminator, so errors "a" and "b" give "a",
                // newline, "b", newline.
                Errors.ForEach(e => builder.AppendLine(e));
                return builder.ToString();
            }
        }

        /// <summary>
        /// Success is decided only by the error count, never by the message text.
        /// </summary>
        public bool Success => !Errors.Any();

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(ErrorsText)) return ErrorsText;

            return base.ToString();
        }

        #endregion
    }
}
