/*
 * Chooses and builds the OLK reader for a source path, either OLKReader11 or OLKReader16. For a
 * directory it searches the whole tree for olk14 item files, trying six extensions in a fixed
 * order. Only if none exist does it repeat the search with the matching olk15 extensions, and a
 * folder with neither is rejected. For a single file the extension decides; in the directory case
 * an empty parent wrapper reader ID selects the constructor without it. Failures are logged,
 * message then stack trace, to the shared logger and reach the caller as null rather than as an
 * exception.
 */
using TORTEZA.Reader.Reader2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
namespace OLKFileReader
{
    /// <summary>
    /// Factory Class to create Instance of OLK FileReader Implementation
    /// </summary>
    public class OLKFileReaderFactory : IReaderFactory2
    {
        /// <summary>
        /// Internal and static, so one logger named "OLK Reader" serves every factory instance and
        /// any other code in the assembly. Each catch block in this class writes the exception
        /// message and then its stack trace to it.
        /// </summary>
        internal static log4net.ILog m_objLogger = log4net.LogManager.GetLogger("OLK Reader");

        /// <summary>
        /// Entry point of the factory. It returns whatever generateInstance produces, which is null
        /// if no reader could be chosen or if anything was thrown; a thrown exception is logged
        /// here first.
        /// </summary>
        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            IOLKReader v_objOLKReader = null;
            try
            {
                v_objOLKReader = generateInstance(p_objCreateInstanceParams, p_strkey);
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            return v_objOLKReader;
        }
        /// <summary>
        /// Does the actual selection. The source path must exist: File.GetAttributes throws for a
        /// missing path, and the outer catch at the end logs that before null is returned.
        /// </summary>
        private IOLKReader generateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            IOLKReader v_objOLKReader = null;
            try
            {
                // Masking with FileAttributes.Directory tests only that bit, so a folder that also
                // carries other attributes such as ReadOnly or Hidden still takes the directory
                // branch.
                if ((File.GetAttributes(p_objCreateInstanceParams.m_strSourcePath) & FileAttributes.Directory)== FileAttributes.Directory)
                {
                    try
                    {
                        // EnumerateFiles is lazy, so every Count() call below walks the whole tree
                        // again. An access error during such a walk surfaces at the Count() call
                        // and is caught by the inner catch.
                        IEnumerable<string> fileNames = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk14Folder", SearchOption.AllDirectories);
                        // Fallback chain: each pattern is tried only while the previous one
                        // matched nothing, and the first non-empty result is kept. For example, a
                        // tree holding only .olk14Note files skips Folder and Message and ends
                        // with the Note list. Only whether the list is empty matters afterwards.
                        if (fileNames.Count() <= 0)
                        {
                            fileNames = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk14Message", SearchOption.AllDirectories);
                        }
                        if (fileNames.Count() <= 0)
                        {
                            fileNames = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk14Note", SearchOption.AllDirectories);
                        }
                        if (fileNames.Count() <= 0)
                        {
                            fileNames = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk14Event", SearchOption.AllDirectories);
                        }
                        if (fileNames.Count() <= 0)
                        {
                            fileNames = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk14Task", SearchOption.AllDirectories);
                        }
                        if (fileNames.Count() <= 0)
                        {
                            fileNames = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk14Contact", SearchOption.AllDirectories);
                        }
                        // Guid.Empty means no parent wrapper reader, so the three-argument
                        // constructors are used. The else branch repeats the same search but
                        // passes the parent ID.
                        if (p_objCreateInstanceParams.m_ParentWrapperReaderID == Guid.Empty)
                        {
                            if (fileNames.Count() > 0)
                            {
                                v_objOLKReader = new OLKReader11(p_strkey, p_objCreateInstanceParams.m_strSourcePath, p_objCreateInstanceParams.m_strDestinationPath);
                            }
                            else
                            {
                                // Reached only when no olk14 file of any of the six kinds exists.
                                // A tree that holds both olk14 and olk15 files therefore always
                                // gets OLKReader11.
                                IEnumerable<string> fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Folder", SearchOption.AllDirectories);
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Message", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Note", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Event", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Task", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Contact", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() > 0)
                                {
                                    v_objOLKReader = new OLKReader16(p_strkey, p_objCreateInstanceParams.m_strSourcePath, p_objCreateInstanceParams.m_strDestinationPath);
                                }
                                else
                                {
                                    // Caught by the inner catch right after the directory branch,
                                    // logged there, and turned into a null result.
                                    throw new Exception("UnSupported File Format");
                                }
                            }
                        }
                        else
                        {
                            // Same decision as above, except that both reader types also receive
                            // the parent wrapper reader ID.
                            if (fileNames.Count() > 0)
                            {
                                v_objOLKReader = new OLKReader11(p_strkey, p_objCreateInstanceParams.m_strSourcePath, p_objCreateInstanceParams.m_strDestinationPath, p_objCreateInstanceParams.m_ParentWrapperReaderID);
                            }
                            else
                            {
                                IEnumerable<string> fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Folder", SearchOption.AllDirectories);
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Message", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Note", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Event", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Task", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() <= 0)
                                {
                                    fileNames16 = Directory.EnumerateFiles(p_objCreateInstanceParams.m_strSourcePath, "*.olk15Contact", SearchOption.AllDirectories);
                                }
                                if (fileNames16.Count() > 0)
                                {
                                    v_objOLKReader = new OLKReader16(p_strkey, p_objCreateInstanceParams.m_strSourcePath, p_objCreateInstanceParams.m_strDestinationPath, p_objCreateInstanceParams.m_ParentWrapperReaderID);
                                }
                                else
                                {
                                    throw new Exception("UnSupported File Format");
                                }
                            }
                        }
                        fileNames = null;
                    }
                    catch (Exception exp)
                    {
                        // Catches the unsupported-format throw and any enumeration error.
                        // v_objOLKReader is still null in those cases, so null is returned.
                        m_objLogger.Error(exp.Message);
                        m_objLogger.Error(exp.StackTrace.ToString());
                    }
                    // Returning here keeps a directory from falling through to the extension
                    // checks below.
                    return v_objOLKReader;
                }
                // Single-file case. Path.GetExtension returns the text from the last dot, so
                // "inbox.olk14Message" gives ".olk14Message", which contains ".olk14".
                // string.Contains is an ordinal, case-sensitive test, so ".OLK14Message" matches
                // neither branch. Any other extension leaves the result null, and no error is
                // logged. Both calls here pass the parent ID even when it is Guid.Empty.
                if (Path.GetExtension(p_objCreateInstanceParams.m_strSourcePath).Contains(".olk14"))
                {
                    v_objOLKReader = new OLKReader11(p_strkey, p_objCreateInstanceParams.m_strSourcePath, p_objCreateInstanceParams.m_strDestinationPath, p_objCreateInstanceParams.m_ParentWrapperReaderID);
                }
                else if (Path.GetExtension(p_objCreateInstanceParams.m_strSourcePath).Contains(".olk15"))
                {
                    v_objOLKReader = new OLKReader16(p_strkey, p_objCreateInstanceParams.m_strSourcePath, p_objCreateInstanceParams.m_strDestinationPath, p_objCreateInstanceParams.m_ParentWrapperReaderID);
                }
            }
            catch (Exception exp)
            {
                // Outer catch, reached mainly by File.GetAttributes failures such as a missing
                // path or denied access. The method then returns null.
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            return v_objOLKReader;
        }
    }
}
