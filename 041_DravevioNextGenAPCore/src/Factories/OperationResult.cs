/*
 * Collects error messages for an operation, and the operation counts as successful exactly when
 * the list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Dravevio.NextGenAP.Core.Factories
{
    public class OperationResult
    {
        /// <summary>
        /// A new instance is built on each read, so errors added to one copy never show up in the
        /// next.
        /// </summary>
        public static OperationResult SuccessOperationResult { [MethodImpl(MethodImplOptions.NoInlining)] get { return new OperationResult(); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OperationResult()
        {
            Errors = new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OperationResult(params string[] errors)
        {
            // The array is copied into a new list, so a null array throws, while zero arguments
            // give an empty, successful result.
            Errors = new List<string>(errors);
        }

        public string ErrorsText { [MethodImpl(MethodImplOptions.NoInlining)] get { return GetErrorsText(); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetErrorsText()
        {
            var builder = new StringBuilder();
            // Each error is followed by a newline, so errors "a" and "b" give "a", newline, "b",
            // newline, and no errors give an empty string.
            Errors.ForEach(e => builder.AppendLine(e));

            return builder.ToString();
        }

        public List<string> Errors { get; private set; }

        public bool Success { [MethodImpl(MethodImplOptions.NoInlining)] get { return !Errors.Any(); } }
    }
}
