using log4net.Appender;
using log4net.Core;

namespace DRAVEVIO.Configuration.Logging
{
    ///<summary>
    ///Callback appender for log4net.  Simply implement Append which calls along with the event to a delegate.
    ///</summary>
    public class DelegateAppender : AppenderSkeleton
    {
        /// <summary>
        /// Starts with a no-op callback so messages logged before the host sets one are dropped
        /// rather than hitting a null delegate.
        /// </summary>
        private static LogTextAppend m_txtAppend = new LogTextAppend(CrudeDummyHack);
        ///<summary>
        ///Delegate method to call when an event is appended.
        ///</summary>
        public static LogTextAppend LogTextMethod
        {
            get { return m_txtAppend; }
            set
            {
                // Null is refused so the field always holds a callable delegate once set.
                if (value == null)
                    throw new System.ArgumentNullException();
                m_txtAppend = value;
            }
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            if (m_txtAppend != null)
                // The render method is needed to get things like %logger and %appl_name to work
                m_txtAppend.Invoke(RenderLoggingEvent(loggingEvent));
        }

        /// <summary>
        /// Empty body; discards the rendered text.
        /// </summary>
        private static void CrudeDummyHack(string c) { }
    }
}
