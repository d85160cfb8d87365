/*
 * Holds application-wide settings and run state as static fields, so every value here is shared by
 * the whole process and by any thread that touches it. The string fields hold the application
 * title, configuration file names and XML tag names. The other fields hold the options picked for
 * a run, such as size limits, naming choices, folder-handling flags and the contact fields used
 * when merging. WriterManager's merge routines read the contact and group flags to build their
 * comparison key. They also set isDiskFull after a declined free-space prompt.
 */
using System;
using System.Xml.XPath;
using TORTEZA.Reader.Reader2;
using log4net;
using System.Windows.Forms;
using SysFramework;
using SysFramework.Tools;
using System.Data;
using SYSLocalLibrary;
using BrireNor.Model;

namespace BrireNor.Classes
{
    /// <summary>
    /// This MessageClass class stores the member variables needed by other classes.
    /// </summary>
    public static class MessageClass
    {
        public static string strAppTitle = "PrinoVex Outlook Attachment Extractor";// Application title
        public static string strAppVersion = " v9.2 ";
        public static string strAppName = "PrinoVex Outlook Attachment Extractor";
        public static string ReaderXMLFileName = "Reader.xml";

        public static string ReaderName = "OSTReader";
        public static string WriterXmlFilePath = "Writer.xml";
        public static string WriterXMLTagName = "Writer";
        public static string ReaderXMLTagName = "Reader";

        public static string ReaderXmlFilePath = @"Reader.xml";
        public static string NamingConvXMLFilePath = "NamingConvention.xml";
        public static string NamingConvAttachXMLFilePath = "NamingConventionAttach.xml";
        public static IReader2 TempReaderobject = null;

        #region Temporary
        public static MainForm m_TempObjMainForm = null;
        /// <summary>
        /// Built once when the type is first used, under the current user's roaming application
        /// data folder; the trailing backslash lets callers append a file or folder name directly.
        /// </summary>
        public static string TempPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BRASATRO\\OutlookAttachmentExtractor\\";
        #endregion

        #region DataTable
        public static DataTable dataTable = null;
        #endregion

        #region PST SIZE VARIABLES
        internal static long MaxPSTSizeMB = 0;
        #endregion
        internal static NamingConventionParam.NamingConvention m_NamingConv;
        internal static long AttachmentSizeInMb = 0;
        /// <summary>
        /// Set to true by the merge routines when the user answers No to the free-space prompt
        /// after a disk-full error.
        /// </summary>
        internal static bool isDiskFull;

        internal static long MaxPSTSize = 0;
        internal static bool chbNamingConFolr = false;
        internal static string FolderNamingConvStr;
        /// <summary>
        /// WriterManager copies combo box text into these two and resets unrecognised values to
        /// Subject or OriginalFileName.
        /// </summary>
        internal static string AttachmentNamingConvStr;

        internal static long MaxAttachmentSize = 0;
        internal static long Max_sizeSupportedByOutlook = 0;
        internal static int OutlookVersion = 0;
        internal static bool SetMaxPSTFileSize = false;
        internal static bool MaintainFolderHierarchy;
        internal static bool CreateSingleFolder;
        internal static bool ExtractAttachmentUpTo;

        //Batch mode global Variables
        internal static bool FolderNamingConv;

        internal static string DeletedItems = "Deleted Items";
        internal static string JunkFolders = "Junk E-mail";
        internal static string FreebusyData = "freebusy data";
        internal static string FreeBusyCache = "free busy cache";
        internal static string GoogleShadowHierarchies = "google.shadowhierarchies";
        internal static string FolderName = "";
        internal static string ActionOptionSelected = "";
        internal static string DeletedItemsFolderName = "Deleted Items";

        internal static bool FileType;

        internal static string filesExtensionString;
        internal static bool include;
        internal static bool exclude;
        internal static bool ISCatagorieWFldr = false;

        public static bool ISNoFldrHirarchy = false;


        internal static bool To_Property;
        internal static bool From_Property;
        internal static bool CC_Property;
        internal static bool BCC_Property;
        internal static bool Body_Property;
        internal static bool Transport_Message_Property;
        internal static bool Message_ID;
        internal static bool Subject;
        internal static bool Attachment;

        internal static bool OnlyContacts = false;
        internal static bool OnlyGroups = false;
        /// <summary>
        /// When true, each of these flags adds the matching non-empty contact field to the
        /// duplicate key in mergeContactItems; with all of them false, the key is only the folder
        /// path.
        /// </summary>
        internal static bool FirstName = false;
        internal static bool LastName = false;
        internal static bool FileAs = false;
        internal static bool CompanyName = false;
        internal static bool EmailID2 = false;
        internal static bool EmailID3 = false;
        internal static bool EmailID = false;
        internal static bool IMAddress = false;
        /// <summary>
        /// GroupName and GroupMembers play the same role for distribution lists in
        /// mergeDistributionItems.
        /// </summary>
        internal static bool GroupName = false;
        internal static bool GroupMembers = false;
        internal static bool MergeContacts = false;


    }
}
