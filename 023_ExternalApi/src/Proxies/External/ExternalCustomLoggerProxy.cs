/*
 * Adapts a core logger to the external ICustomLogger interface: the constructor stores the core
 * logger, and each level method passes its message straight to the matching core method.
 */
using ExternalApi.Interfaces;

namespace ExternalApi.Proxies.External
{
    internal class ExternalCustomLoggerProxy : ICustomLogger
    {
        // Fields
        private Core.Lib.Interface.ICustomLogger m_InternalLogger;

        // Constructor
        public ExternalCustomLoggerProxy(Core.Lib.Interface.ICustomLogger logger)
        {
            // A null logger is accepted here and fails only at the first log call.
            m_InternalLogger = logger;
        }

        public void Debug(string message)
        {
            m_InternalLogger.Debug(message);
        }

        public void Error(string message)
        {
            m_InternalLogger.Error(message);
        }

        public void Info(string message)
        {
            m_InternalLogger.Info(message);
        }

        public void Warn(string message)
        {
            m_InternalLogger.Warn(message);
        }

    }
}
