using System;
using System.Collections.Generic;
using System.Collections;
using TORTEZA.MailExaminerCommon;
using System.IO;
using System.Globalization;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using log4net;
using TORTEZA.SysReader2Helper;
using TORTEZA.SysMessagingItems;

namespace OLKFileReader
{
    internal partial class OLKReader16 : IOLKReader, IReader2, IReader
    {
        #region Members

        #region Local Members

        internal Guid m_Guid;
        internal string m_FolderPath;
        internal string m_SrcFilePath;
        internal static ILog m_objLogger;
        internal string m_strReaderID;
        internal bool m_blStopScanning;
        internal string m_strTempFolderPath;
        internal string m_strMailBoxID;
        internal string m_StrFileName;
        internal string m_strMailBoxName;
        internal int f_RecoveredFolderCnt;
        internal Hashtable m_objHshTable;
        internal bool blIscreateEml = false;
        internal bool m_blScanningIsInProgress;
        internal Hashtable m_objOlkFolders;
        internal List<string> lstraisedFolders = new List<string>();//shifted from HeaderMix class
        internal List<string> lstWaitingFolders = new List<string>();
        #endregion
        protected bool m_blRest = false;
        internal Mail m_MailObj;
        internal AppointmentItem m_AppointmentObj;
        internal ContactItem m_ContactObj;
        internal NoteItem m_NoteObj;
        internal TaskItem m_TaskObj;
        internal short m_PreviousPercent;
        internal string m_parentFolderId;
        internal bool m_IsUseWrapperRerader = false;
        internal string m_CalFolderPath;
        internal string m_NoteFolderPath;
        internal string m_TaskFolderPath;

        /// <summary>
        /// Static, so the count is shared by every reader instance in the process.
        /// </summary>
        internal static int m_orphanCount = 0; //Added for orphan Mail in reader

        /// <summary>
        /// Two carriage-return bytes, 13 and 13.
        /// </summary>
        internal byte[] btPattern = new byte[2] { 13, 13 };

        internal Dictionary<string, Dictionary<Object, string>> m_dicMappingFlderToMail = new Dictionary<string, Dictionary<Object, string>>();

        internal Dictionary<string, string> m_dicAllOlkFilePaths = new Dictionary<string, string>();
        internal Dictionary<int, string> m_dicCategories = new Dictionary<int, string>();
        #endregion
        #region Events
        public event FolderItemsCompletion eFolderItemsCompletion;
        public event AttachmentFound eGetAttachment;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event MailboxFound eGetMailbox;
        public event UpdatePercentage eGetPercentage;



        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event DistributionListFound eventDistListFound;
        public event JournalFound eventJournalFound;
        public event NoteFound eventNoteFound;
        public event TaskFound eventTaskFound;
        #endregion

        #region Properties
        public Guid m_ReaderGuid
        {
            get { return m_Guid; }
            set { m_Guid = value; }
        }

        public string m_strDestFolderPath
        {
            get { return m_FolderPath; }
            set { m_FolderPath = value; }
        }

        public string m_strSrcFilePath
        {
            get { return m_SrcFilePath; }
            set { m_SrcFilePath = value; }
        }
        #endregion

        #region Constructor
        public OLKReader16(string p_strkey)
        {
            m_strMailBoxID = string.Empty;
            m_StrFileName = string.Empty;
            m_strMailBoxName = string.Empty;
            //Collections
            m_objOlkFolders = new Hashtable();
            // The key check runs after the fields and folder table are set, so a rejected key
            // throws before logging is configured. The key string is passed as the exception's
            // parameter name.
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            // Only this exact, case-sensitive key string is accepted; any other value throws.
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                throw new System.Exception();
            }
            // Runs on every construction, including the constructors chained from the overloads
            // below.
            log4net.Config.XmlConfigurator.Configure();
        }

        public OLKReader16(string p_strkey, string p_strFilePath, string p_tempStoragePath)
             : this(p_strkey)
        {
            // Each reader made through this overload gets a fresh Guid, so its reader ID string is
            // unique.
            m_ReaderGuid = Guid.NewGuid();
            m_strSrcFilePath = p_strFilePath;
            m_strDestFolderPath = p_tempStoragePath;
            m_strTempFolderPath = p_tempStoragePath;
            //converting Guid into string value
            m_strReaderID = Convert.ToString(m_ReaderGuid);
        }

        /// <summary>
        /// Constructor Overloaded here
        /// </summary>
        /// <param name="p_strkey">SDK key is required to initialize the PST Reader</param>
        /// <param name="p_strFilePath">File path of the OLK/OST PST in which to scan</param>
        /// <param name="p_tempStoragePath">Path where temporary file is to be saved</param>
        /// <param name="p_ParentWrapperReaderID">Guid of parent wrapper reader since Reader2 is implemented internally through PSTreader2 instance</param>
        public OLKReader16(string p_strkey, string p_strFilePath, string p_tempStoragePath, Guid p_ParentWrapperReaderID)
            : this(p_strkey)
        {
            // Shares the parent wrapper's Guid, so this reader's ID string is the same as the
            // wrapper's.
            m_ReaderGuid = p_ParentWrapperReaderID;
            m_strSrcFilePath = p_strFilePath;
            m_strDestFolderPath = p_tempStoragePath;
            m_strTempFolderPath = p_tempStoragePath;
            //converting Guid into string value
            m_strReaderID = Convert.ToString(m_ReaderGuid);
            // Marks the reader as running inside a wrapper; the other overloads leave this false.
            m_IsUseWrapperRerader = true;
        }
        #endregion

        #region Implementation of IOLKReader
        /// <summary>
        /// function to scan the file
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            //single file scan
            if (File.Exists(m_strSrcFilePath))
            {
                return AdvanceScanForSingleFile(p_objScanParams);
            }
            if (p_objScanParams.m_objScanType == ScanType.Advance)
            {
                return AdvanceScan(p_objScanParams);
            }
            else if (p_objScanParams.m_objScanType == ScanType.Quick)
            {
                return QuickScan(p_objScanParams);
            }
            // Scan types other than Advance and Quick scan nothing and return false.
            return false;
        }

        public bool AdvanceParentScan(ScanParams p_objScanParams)
        {
            // Starts as the given path and is replaced below by the folder one level up when the
            // layout matches.
            string strTmpFilePath = m_strSrcFilePath;
            //Check initially if the file is path of pst/ost which is normally
            // in 'Message Stores' folder, else check if it is any of the special folder contained in the pst/ost like
            // 'Messages', 'Contacts', 'Events', 'Categories'
            // In this case fiel path of OLK/Ost will be 1 or 2 levels up from
            // current parent folder which needs fo be iterated
            try
            {
                string strDirName = "";
                string strSubParent = Path.GetDirectoryName(strTmpFilePath); // containing folder name
                strDirName = Path.GetFileName(strSubParent); // containing folder name
                // Convert.ToInt32 throws FormatException when the containing folder name is not a
                // number, and OverflowException when it is too large; both are caught below, so
                // strTmpFilePath keeps the original file path.
                int val = Convert.ToInt32(strDirName);
                // Only a numeric folder name from 1 to 255 counts as a folder inside a pst/ost; 0,
                // negatives and 256 or more leave the path unchanged.
                if (val > 0 && val < 256) //check if it is a folder inside a pst/ost
                {
                    strSubParent = Path.GetDirectoryName(strSubParent);
                    strDirName = Path.GetFileName(strSubParent);
                    switch (strDirName)
                    {
                        case "Folders": //folder containing pst/ost
                        case "Imap Sync": //folder containing pst/ost
                        case "Calendar Attachments":  //special folder containing pst/ost
                        case "Categories":  //special folder containing pst/ost
                        case "Contacts": //special folder containing pst/ost
                        case "Events": //special folder containing pst/ost
                        case "Fold":   //special folder containing pst/ost
                        case "Images": //special folder containing pst/ost
                        case "Mail Accounts": //special folder containing pst/ost
                        case "Main":  //special folder containing pst/ost
                        case "Message Attachments": //special folder containing pst/ost
                        case "Messages": //special folder containing pst/ost
                        case "Message Sources": //special folder containing pst/ost
                            // Moves one level up, so for "...\Messages\12\file" strTmpFilePath
                            // becomes "...\Messages"; any other parent name keeps the file path.
                            strTmpFilePath = strSubParent;
                            break;
                    }
                }
            }
            catch (Exception objEx)
            {
                m_objLogger.Error(objEx.Message);
                m_objLogger.Error(objEx.StackTrace.ToString());
            }
            // Runs on success and after a caught exception alike, so the source path always
            // becomes the parent directory of strTmpFilePath before AdvanceScan reads it.
            m_strSrcFilePath = Path.GetDirectoryName(strTmpFilePath);

            return AdvanceScan(p_objScanParams);
        }
        #endregion

    }
}
