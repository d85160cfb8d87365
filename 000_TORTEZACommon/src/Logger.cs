// The maker's exception logger, writing through log4net.
using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// Wraps one log4net logger, looked up by name in the constructor; error entries get a "Class
    /// -&gt; Method" prefix, while debug and information entries pass the message through
    /// unchanged.
    /// </summary>
    public class ExceptionLogger
    {
        private readonly ILog m_objLog;

        public ExceptionLogger(string p_strLoggerName)
        {
            m_objLog = LogManager.GetLogger(p_strLoggerName);
        }

        public void LogError(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            m_objLog.Error(p_strClassName + " -> " + p_strMethodName, p_objException);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            // Here the text follows the method name after a space and no exception goes along, so
            // the entry carries no stack trace.
            m_objLog.Error(p_strClassName + " -> " + p_strMethodName + " " + p_strMessage);
        }

        public void LogDebug(string p_strMessage)
        {
            m_objLog.Debug(p_strMessage);
        }

        public void LogInformation(string p_strMessage)
        {
            m_objLog.Info(p_strMessage);
        }
    }
}
