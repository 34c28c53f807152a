/*
 * Supplies small static helpers that the view model's other parts call; they wrap message boxes,
 * the logger, exception text, resource lookup and version decoding behind object-typed parameters.
 * It also holds the drive's command response codes and the step that copies a block's result
 * values into its output placeholder.
 */
using System;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Core.Messages.BlockConnections;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Dravevio.NextGenAP.Controls.Io;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.App.ViewModels
{
    // Members the pieces call that no piece of this build declares: the first ones as the other
    // build of the view model (005) writes them, the others written from their callers.
    public partial class MainViewModel
    {
        /// <summary>The first word of a drive's answer to a command.</summary>
        internal static class CommandResponse
        {
            /// <summary>
            /// Only Ok (0) reports success; 1 to 6 each name why a request was refused or a write
            /// failed.
            /// </summary>
            public const ushort Ok = 0;
            public const ushort InvalidStateForRequest = 1;
            public const ushort LansaraInvalid = 2;
            public const ushort EditModeInvalidStart = 3;
            public const ushort NoDataToWrite = 4;
            public const ushort NonVolatileWriteFailed = 5;
            public const ushort UserNonVolatileWriteFailed = 6;
        }

        internal static byte GetMajorVersion(uint version)
        {
            return BinaryHelper.GetMajor(version);
        }

        /// <summary>
        /// Parameters are object-typed but cast to string, so a non-string text or caption throws
        /// InvalidCastException, while null passes the cast.
        /// </summary>
        internal static MessageBoxResult ShowMessageBox(object text, object caption, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show((string)text, (string)caption, button, image);
        }

        internal static object GetLogger()
        {
            return Logger.Instance;
        }

        /// <summary>
        /// The logger must be an ICustomLogger, such as the one GetLogger returns; the entry is
        /// tagged with MainViewModel's type.
        /// </summary>
        internal static void LogError(object logger, object message)
        {
            ((ICustomLogger)logger).Error(typeof(MainViewModel), (string)message);
        }

        /// <summary>
        /// Writes the message, a line break, then the details; with GetExceptionDetails as details,
        /// the short message is followed by the full exception text.
        /// </summary>
        internal static void LogError(object logger, object details, object message)
        {
            ((ICustomLogger)logger).Error(typeof(MainViewModel), (string)message + Environment.NewLine + (string)details);
        }

        internal static object GetExceptionMessage(Exception exception) => exception.Message;

        internal static object GetExceptionDetails(Exception exception) => exception.ToString();

        internal static object GetResourceString(int id) => p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF(id);

        /// <summary>Output values of a block: the output placeholder takes the block's first value.</summary>
        private void ApplyOutputValues(BlockIoValueResultMessage m, BlockElement blockElement)
        {
            // Returns without change unless the message holds a value list for this block's
            // execution id whose first entry has a value.
            if (m.Pins == null || !m.Pins.TryGetValue(blockElement.ExecutionId, out var values) || values == null || values.Count == 0 || !values[0].HasValue)
            {
                return;
            }

            switch (blockElement.OutputPlaceholder.IoElement)
            {
                case NumericIoElement e:
                    e.Value = values[0].Value;
                    break;
                case BooleanIoElement be:
                    // The value cast to int must equal 1; any other result, 0 included, sets
                    // false.
                    be.Value = (int)values[0].Value == 1;
                    break;
            }
        }
    }
}
