/*
 * Exception type that keeps a message string and a 16-bit error code in its own private fields.
 */
using System;

namespace OLKFileReader
{
    class OLKException : Exception
    {
        String m_exceptionMessage;
        UInt16 m_ErrorCode;
        public OLKException(String p_strExceptionMsg, UInt16 p_ErrorCode)
        {
            this.m_exceptionMessage = p_strExceptionMsg;
            this.m_ErrorCode = p_ErrorCode;
        }
    }
}
