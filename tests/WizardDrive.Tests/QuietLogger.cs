/*
 * An IDSLoggerManager for tests that collects error and critical messages in Errors and drops
 * debug, info and warning output. The assembly attribute turns off parallel test runs in this test
 * assembly. The tests here change process-wide state such as the working folder, static settings
 * and a static schema.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Utils;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WizardDrive.Tests
{
    /// <summary>Keeps the errors the wizard's classes log, drops the rest.</summary>
    internal sealed class QuietLogger : IDSLoggerManager
    {
        /// <summary>
        /// Keeps the raw message text. Format arguments are never applied, and the exception-only
        /// overloads keep ex.Message.
        /// </summary>
        public readonly List<string> Errors = new List<string>();
        public void DebugLog(string message) { }
        public void DebugLog(string message, params object[] args) { }
        public void DebugLog(Exception exception) { }
        public void DebugLog(Exception exception, string message) { }
        public string GetLogFileFullName() => string.Empty;
        public void LogCritical(string message) => Errors.Add(message);
        public void LogCritical(string message, params object[] args) => Errors.Add(message);
        public void LogCritical(Exception ex) => Errors.Add(ex.Message);
        public void LogError(string message) => Errors.Add(message);
        public void LogError(string message, params object[] args) => Errors.Add(message);
        /// <summary>
        /// When both an exception and a message are given, only the message is kept.
        /// </summary>
        public void LogError(Exception ex, string message) => Errors.Add(message);
        public void LogError(Exception ex) => Errors.Add(ex.Message);
        public void LogErrorFormat(string message, params object[] args) => Errors.Add(message);
        public void LogImportantInfo(string message) { }
        public void LogImportantInfo(string message, params object[] args) { }
        public void LogInfo(string message, params object[] args) { }
        public void LogInformation(string message) { }
        public void LogInformation(string message, params object[] args) { }
        public void LogRuntimeInfo() { }
        public void LogWarning(string message) { }
        public void LogWarning(string message, params object[] args) { }
    }
}
