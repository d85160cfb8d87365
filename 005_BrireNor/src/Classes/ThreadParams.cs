/*
 * Bundles the naming convention, destination folder, export format and convention index into one
 * object so they travel together as a single argument.
 */
using BrireNor.Model;

namespace BrireNor.Classes
{
    /// <summary>
    /// class for thread processing
    /// </summary>
    public class ThreadParams
    {
        #region varibles

        public OperationParam.ExportAs m_ExportAs;

        public string m_strNamingConvention;

        public string m_strDestFoldPath;

        /// <summary>
        /// Copied unchanged from the constructor with no range check.
        /// </summary>
        public int m_ConventionIndx;

        #endregion

        #region Constructor

        public ThreadParams(string p_NamingConvention, string p_DestFolder, OperationParam.ExportAs p_ExportAs, int p_ConventionIndx)
        {
            m_ConventionIndx = p_ConventionIndx;
            m_ExportAs = p_ExportAs;
            m_strNamingConvention = p_NamingConvention;
            m_strDestFoldPath = p_DestFolder;
        }

        #endregion
    }
}
