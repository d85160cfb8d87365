// The maker's report writer: CSV reports of a run, one header row, then one row per AddDetails.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TORTEZA.Writer.ReportGenerate
{
    public enum m_ReportFormat
    {
        CSV
    }

    public enum ReportType
    {
        duplicate,
        failed
    }

    /// <summary>
    /// The settings and row buffer of one report. m_objContent is internal, so callers outside the
    /// assembly can fill it only through an IReport.
    /// </summary>
    public class ReportDetails
    {
        public m_ReportFormat m_format;
        public string m_reportPath;
        public string m_Source;
        public string m_Destination;
        public ReportType m_ReportType;
        /// <summary>
        /// Grows with each row until SaveReport writes it out; GenerateReport empties it first.
        /// </summary>
        internal StringBuilder m_objContent = new StringBuilder();
    }

    public interface IReport
    {
        void GenerateReport(ReportDetails p_objReport, List<string> p_objColumns);
        void AddDetails(ReportDetails p_objReport, List<string> p_objValues);
        void SaveReport(ReportDetails p_objReport);
    }

    public class ReportGenerator : IReport
    {
        /// Starts the report with its header row.
        public void GenerateReport(ReportDetails p_objReport, List<string> p_objColumns)
        {
            // Clearing first means a reused ReportDetails starts a new report instead of appending
            // to an old one.
            p_objReport.m_objContent.Clear();
            AddDetails(p_objReport, p_objColumns);
        }

        public void AddDetails(ReportDetails p_objReport, List<string> p_objValues)
        {
            // Rows end with CRLF. For example, the values a, "b,c" and null become a,"b,c", with
            // an empty last field.
            p_objReport.m_objContent.Append(string.Join(",", p_objValues.Select(ToCsvField))).Append("\r\n");
        }

        /// Writes the report to m_reportPath, creating its folder.
        public void SaveReport(ReportDetails p_objReport)
        {
            int l_iSlash = p_objReport.m_reportPath.LastIndexOfAny(new char[] { '\\', '/' });
            // With no separator, or one only at index 0, no folder is created and the path is
            // written as given.
            if (l_iSlash > 0)
                Directory.CreateDirectory(p_objReport.m_reportPath.Substring(0, l_iSlash));
            // Overwrites any existing file, and writes the UTF-8 byte order mark first.
            File.WriteAllText(p_objReport.m_reportPath, p_objReport.m_objContent.ToString(), Encoding.UTF8);
        }

        private static string ToCsvField(string p_strValue)
        {
            if (p_strValue == null)
                return string.Empty;
            // A field containing a comma, quote or line break is quoted and its quotes are
            // doubled, so He said "hi" becomes "He said ""hi""".
            return p_strValue.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0 ? p_strValue : "\"" + p_strValue.Replace("\"", "\"\"") + "\"";
        }
    }
}
