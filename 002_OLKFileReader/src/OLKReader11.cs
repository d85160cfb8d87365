/*
 * Reads a mail store from a source file or folder, and maps category numbers to names. The
 * constructors check a fixed key string, set up log4net, and record the source path, the temp path
 * and a reader ID. Scan chooses the scan routine from whether the source path is a file and from
 * the requested scan type. m_readAllNoteCategories walks the source directory for category files
 * and hands each one to readCategory, which fills m_dicCategories. readCategoriesForDataTable then
 * turns category numbers into names in a DataRow column, so the categories must be loaded first or
 * it appends nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Text;

using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Chilkat;
using log4net;
using log4net.Config;
using TORTEZA.MailExaminerCommon;
namespace OLKFileReader
{
    #region Public Class OLKReader

    /// <summary>
    /// this class implements the IReader interface which is used to do all basic readers operations
    /// </summary>
    public partial class OLKReader11 : TORTEZA.Reader.Reader2.IReader2, IOLKReader
    {
        #region Private Variables
        /// <summary>
        /// Backs m_ReaderGuid. The path-taking constructors copy its string form into m_strReaderID
        /// once, so setting m_ReaderGuid later does not update m_strReaderID.
        /// </summary>
        internal Guid m_Guid;
        internal String m_FolderPath;
        internal String m_SrcFilePath;
        internal static ILog m_objLogger;
        internal string m_strReaderID;
        internal bool m_blStopScanning;
        /// <summary>
        /// The path-taking constructors set this to the same temp storage path as
        /// m_strDestFolderPath.
        /// </summary>
        internal string m_strTempFolderPath;
        internal string m_strMailBoxID;
        internal string m_StrFileName;
        internal string m_strMailBoxName;
        internal int f_RecoveredFolderCnt;
        internal Hashtable m_objHshTable;
        internal bool blIscreateEml;
        internal bool m_blScanningIsInProgress;
        internal Hashtable m_objOlkFolders;
        internal List<string> lstraisedFolders = new List<string>();
        internal List<string> lstWaitingFolders = new List<string>();
        protected bool m_blRest;
        internal short m_PreviousPercent;
        /// <summary>
        /// Set to true only by the constructor that takes a parent wrapper's Guid.
        /// </summary>
        internal bool m_ISUseWrapperReader;
        internal string m_CalFolderPath;
        internal string m_NoteFolderPath;
        internal string m_TaskFolderPath;

        internal Mail m_MailObj;
        internal AppointmentItem m_AppointmentObj;
        internal ContactItem m_ContactObj;
        internal NoteItem m_NoteObj;
        internal TaskItem m_TaskObj;
        internal Dictionary<string, Dictionary<Object, string>> m_dicMappingFlderToMail = new Dictionary<string, Dictionary<object, string>>();
        internal Dictionary<string, string> m_dicAllOlkFilePaths = new Dictionary<string, string>();
        /// <summary>
        /// Maps a category number to its display name. readCategory fills it, and when two files
        /// carry the same number the later one replaces the earlier. readCategoriesForDataTable
        /// reads it.
        /// </summary>
        internal Dictionary<int, string> m_dicCategories = new Dictionary<int, string>();
        internal byte[] btPattern = new byte[] { 0x0d, 0x0d };

        #endregion Private Variables

        #region Public Events
        /// <summary>
        /// this event is fired when the reader ends processing the source file
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;
        /// <summary>
        /// this event is fired when an attachment is recovered from the parent message
        /// </summary>
        public event AttachmentFound eGetAttachment;
        /// <summary>
        /// this event is fired when a folderis recvoered from the parent source file
        /// </summary>
        public event FolderFound eGetFolder;
        /// <summary>
        /// this event is fired when the a mail is recovered from the source file
        /// </summary>
        public event MailFound eGetMail;
        /// <summary>
        /// this event is fired when a mailbox is recovered from source file
        /// </summary>
        public event MailboxFound eGetMailbox;
        /// <summary>
        /// this event is fired to inform the the progress update of the scanning process
        /// </summary>
        public event UpdatePercentage eGetPercentage;
        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event DistributionListFound eventDistListFound;
        public event JournalFound eventJournalFound;
        public event NoteFound eventNoteFound;
        public event TaskFound eventTaskFound;
        #endregion Public Events

        #region IWrapperReader Members

        public Guid m_ReaderGuid
        {
            get
            {
                return m_Guid;
            }
            set
            {
                m_Guid = value;

            }
        }

        /// <summary>
        /// Reads and writes m_FolderPath directly, with no checks.
        /// </summary>
        public string m_strDestFolderPath
        {
            get
            {
                return m_FolderPath;
            }
            set
            {
                m_FolderPath = value;
            }
        }

        public string m_strSrcFilePath
        {
            get
            {
                return m_SrcFilePath;
            }
            set
            {
                m_SrcFilePath = value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The class in instantiated with the key for the component and the license key
        /// </summary>
        /// <param name="p_strkey">Exchange Reader Security key</param>
        public OLKReader11(String p_strkey)
        {
            m_strMailBoxID = String.Empty;
            m_StrFileName = String.Empty;
            m_strMailBoxName = String.Empty;
            m_objOlkFolders = new Hashtable();
            // The key must be non-empty and exactly equal to the fixed GUID string, compared
            // ordinally and case-sensitively. A null or empty key throws ArgumentNullException,
            // and any other value throws a plain Exception.
            if (String.IsNullOrEmpty(p_strkey))
            {
                throw new System.ArgumentNullException(p_strkey);
            }
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                throw new Exception();
            }
            // Loads log4net settings from the application configuration file each time a reader is
            // constructed.
            XmlConfigurator.Configure();
        }

        /// <summary>
        /// The class in instantiated with the key for the component and the license key
        /// </summary>
        /// <param name="p_strkey">Exchange Reader Security key</param>
        public OLKReader11(String p_strkey, String p_strFilePath, String p_tempStoragePath)
        {
            m_strMailBoxID = String.Empty;
            m_StrFileName = String.Empty;
            m_strMailBoxName = String.Empty;
            m_objOlkFolders = new Hashtable();
            if (String.IsNullOrEmpty(p_strkey))
            {
                throw new System.ArgumentNullException(p_strkey);
            }
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                throw new Exception();
            }
            XmlConfigurator.Configure();
            // Every instance built this way gets its own random Guid, and m_strReaderID below is
            // taken from it.
            m_ReaderGuid = Guid.NewGuid();
            m_strSrcFilePath = p_strFilePath;
            m_strDestFolderPath = p_tempStoragePath;
            m_strTempFolderPath = p_tempStoragePath;
            m_strReaderID = Convert.ToString(m_ReaderGuid);
        }

        /// <summary>
        /// Runs the same key checks, but takes the parent wrapper's Guid so this reader's ID
        /// matches the parent's, and it sets m_ISUseWrapperReader.
        /// </summary>
        public OLKReader11(String p_strkey, String p_strFilePath, String p_tempStoragePath, Guid p_ParentWrapperReaderID)
        {
            m_strMailBoxID = String.Empty;
            m_StrFileName = String.Empty;
            m_strMailBoxName = String.Empty;
            m_objOlkFolders = new Hashtable();
            if (String.IsNullOrEmpty(p_strkey))
            {
                throw new System.ArgumentNullException(p_strkey);
            }
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                throw new Exception();
            }
            XmlConfigurator.Configure();
            m_ReaderGuid = p_ParentWrapperReaderID;
            m_strSrcFilePath = p_strFilePath;
            m_strDestFolderPath = p_tempStoragePath;
            m_strTempFolderPath = p_tempStoragePath;
            m_strReaderID = Convert.ToString(m_ReaderGuid);
            m_ISUseWrapperReader = true;
        }
        #endregion Constructor

        #region Private Functions
        /// <summary>
        /// Loads every category file found anywhere under the source path into m_dicCategories. It
        /// only works when m_strSrcFilePath is a directory.
        /// </summary>
        private void m_readAllNoteCategories()
        {
            string[] p_arrFound = null;

            try
            {
                // ToArray runs the whole recursive enumeration before any file is read, so an
                // enumeration failure such as a missing directory means no file is read. Distinct
                // drops repeated paths.
                p_arrFound = (from file in Directory.EnumerateFiles(this.m_strSrcFilePath, "*.olk14Category", System.IO.SearchOption.AllDirectories)
                              select file).Distinct().ToArray();

                for (int p_iFileCnt = 0; p_iFileCnt < p_arrFound.Length; p_iFileCnt++)
                {
                    this.readCategory(p_arrFound[p_iFileCnt]);
                }
            }
            catch (Exception p_objEx)
            {
                // Errors are only logged, and m_dicCategories keeps whatever was loaded before the
                // failure.
                m_objLogger.Error(p_objEx.Message);
                m_objLogger.Error(p_objEx.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads one category file and records its number-to-name pair in m_dicCategories. Errors
        /// are logged and the file is skipped; the stream is closed either way.
        /// </summary>
        private void readCategory(String p_StringFilePath)
        {
            BinaryReader p_ObjBr = null;
            ArrayList p_LstRecordInfo = null;
            p_LstRecordInfo = new ArrayList();
            int p_DisplayRecipientType = -1;
            string p_StrDisplayName = null;

            try
            {
                p_ObjBr = new BinaryReader(new FileStream(p_StringFilePath, FileMode.Open, FileAccess.Read));

                // Layout: the record count sits at offset 20, then 2 bytes are skipped, a 4-byte
                // value is read, and 6 more bytes are skipped, so the record headers start at 34.
                // Each value passes through ReverseBytes before use.
                p_ObjBr.BaseStream.Position = 20;
                RecordInfo p_rcdInfo;
                int p_index = 0;
                DataTable p_objDataTable = new DataTable();
                DataRow p_objDataRow = p_objDataTable.NewRow();
                p_LstRecordInfo = new ArrayList();
                ushort usNoRec = ReverseBytes((ushort)p_ObjBr.ReadInt16());
                p_ObjBr.BaseStream.Position += 2;
                uint un4Value2 = ReverseBytes((uint)p_ObjBr.ReadInt32());
                p_ObjBr.BaseStream.Position += 6;
                // Each header is a type byte, an identifier byte and a 4-byte size, followed by 2
                // skipped bytes, which makes 8 bytes per header. With 2 records the headers span
                // 34–49.
                for (int usCnt = 0; usCnt < usNoRec; usCnt++)
                {
                    p_rcdInfo = new RecordInfo();
                    p_rcdInfo.DataType = p_ObjBr.ReadByte();
                    p_rcdInfo.Indentifier = p_ObjBr.ReadByte();
                    int size = p_ObjBr.ReadInt32();
                    p_rcdInfo.Size = (int)ReverseBytes((uint)size);
                    p_LstRecordInfo.Insert(p_index++, p_rcdInfo);
                    p_ObjBr.BaseStream.Position += 2;
                }
                // The trailing 2-byte skip of the last header is undone, so data begins 6 bytes
                // after that header's start. With 2 records that is offset 48, not 50.
                p_ObjBr.BaseStream.Position -= 2;
                // Values are read in header order, so every record's bytes must be consumed or
                // skipped exactly, or all later values shift.
                for (int p_iRecCnt = 0; p_iRecCnt < p_LstRecordInfo.Count; p_iRecCnt++)
                {
                    string p_strActualPropertyValue = string.Empty;
                    byte[] p_btBuffer = null;

                    RecordInfo p_objRecordInfo = (RecordInfo)p_LstRecordInfo[p_iRecCnt];

                    switch (p_objRecordInfo.DataType)
                    {
                        // Type 0x1f consumes Size bytes. Only identifier 1 is kept, decoded as
                        // big-endian UTF-16 to give the category name.
                        case 0x1f:
                            {
                                try
                                {
                                    p_btBuffer = p_ObjBr.ReadBytes(p_objRecordInfo.Size);

                                    if (p_objRecordInfo.Indentifier == 1)
                                    {
                                        try
                                        {
                                            p_StrDisplayName = System.Text.Encoding.BigEndianUnicode.GetString(p_btBuffer, 0, p_btBuffer.Length);
                                        }
                                        catch (Exception p_objEx)
                                        {
                                            m_objLogger.Error(p_objEx.StackTrace);
                                        }

                                    }
                                }
                                catch (Exception p_objEx)
                                {
                                    m_objLogger.Error(p_objEx.StackTrace);
                                }
                            }
                            continue;
                        // Type 0x20 always consumes exactly 4 bytes, whatever Size says. Only
                        // identifier 0 is kept, as the category number.
                        case 0x20:
                            {
                                try
                                {
                                    uint p_lngValue = ReverseBytes((uint)p_ObjBr.ReadInt32());
                                    if (p_objRecordInfo.Indentifier == 0)
                                    {
                                        p_DisplayRecipientType = (int)p_lngValue;
                                    }
                                    continue;
                                }
                                catch (Exception p_objEx)
                                {
                                    m_objLogger.Error(p_objEx.StackTrace);
                                }
                            }
                            continue;
                        // Any other type is skipped by its declared Size.
                        default:
                            p_ObjBr.BaseStream.Position += p_objRecordInfo.Size;
                            continue;
                    }
                }
                // A pair is stored only when both a non-empty name and a number were found. With
                // several matching records, the last name and last number read win.
                if (!String.IsNullOrEmpty(p_StrDisplayName) && p_DisplayRecipientType != -1)
                {
                    this.m_dicCategories[p_DisplayRecipientType] = p_StrDisplayName;
                }
            }
            catch (Exception p_objEx)
            {
                m_objLogger.Error(p_objEx.Message);
                m_objLogger.Error(p_objEx.StackTrace.ToString());
            }
            finally
            {
                if (p_ObjBr != null)
                {
                    // Closing the BinaryReader also closes the FileStream it wraps, on both the
                    // success and the error path.
                    p_ObjBr.Close();
                }
            }
        }

        /// <summary>
        /// Appends "name;" to f_Row[f_strColumnName] for each of the first p_noOfRecords numbers in
        /// bt that has a known, non-empty name. For example, bt = {3, 7} with only 3 → "Red" known
        /// yields "Red;" added to the column.
        /// </summary>
        private void readCategoriesForDataTable(byte p_noOfRecords, int[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable p_objDataTable)
        {
            try
            {
                string p_strCategory = string.Empty;
                for (byte f_byTemp = 0; f_byTemp < p_noOfRecords; f_byTemp++)
                {
                    // For a number that is not in the map, TryGetValue sets p_strCategory to null,
                    // so that number is skipped.
                    m_dicCategories.TryGetValue(bt[f_byTemp], out p_strCategory);
                    if (!String.IsNullOrEmpty(p_strCategory))
                    {
                        // Existing text is kept and appended to. A DBNull cell converts to an
                        // empty string in the concatenation, so the first append gives just
                        // "Red;".
                        f_Row[f_strColumnName] = f_Row[f_strColumnName] + p_strCategory + ";";
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Private Functions

        #region Public Function

        /// <summary>
        /// This Function scans the source file or folder of this reader.
        /// </summary>
        /// <param name="p_objScanParams">A ScanParams object containing the 
        /// parameters with which this reader has to do the scan</param>
        /// <returns>bool to indicate success.</returns>
        public bool Scan(ScanParams p_objScanParams)
        {
            // An existing file always goes to AdvanceScanForSingleFile, whatever the scan type.
            // Otherwise Advance selects AdvanceScan and every other type selects QuickScan.
            if (File.Exists(m_strSrcFilePath))
            {
                return AdvanceScanForSingleFile(p_objScanParams);
            }
            if (p_objScanParams.m_objScanType == ScanType.Advance)
            {
                return this.AdvanceScan(p_objScanParams);
            }
            return this.QuickScan(p_objScanParams);
        }

        #endregion
    }
  
    #endregion
}
