/*
 * Logging contract with debug, information, important information, warning, error and critical
 * levels. Each level takes a plain message or a format string with params arguments, and only
 * debug, error and critical also take an exception. Information has two method names, LogInfo and
 * LogInformation. GetLogFileFullName returns the log file's name, and LogRuntimeInfo takes no
 * arguments.
 */
using System;

namespace DRAVEVIO.DriveStartup.Utils;

public interface IDSLoggerManager
{
	void DebugLog(string message);

	void DebugLog(string message, params object[] args);

	void DebugLog(Exception exception);

	void DebugLog(Exception exception, string message);

	string GetLogFileFullName();

	void LogCritical(string message);

	void LogCritical(string message, params object[] args);

	void LogCritical(Exception ex);

	void LogError(string message);

	void LogError(string message, params object[] args);

	void LogError(Exception ex, string message);

	void LogError(Exception ex);

	void LogErrorFormat(string message, params object[] args);

	void LogImportantInfo(string message);

	void LogImportantInfo(string message, params object[] args);

	void LogInfo(string message, params object[] args);

	void LogInformation(string message);

	void LogInformation(string message, params object[] args);

	void LogRuntimeInfo();

	void LogWarning(string message);

	void LogWarning(string message, params object[] args);
}
