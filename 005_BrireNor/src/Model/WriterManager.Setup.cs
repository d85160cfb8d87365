using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using log4net;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using BrireNor.Classes;

namespace BrireNor.Model
{
    /// <summary>
    /// Core part of the writer manager: its state, the writer lookup, and the entry points the
    /// batch manager calls for each folder and mail.
    /// </summary>
    public partial class WriterManager
    {
        #region Declarations
        public static ILog m_objLogFile = LogManager.GetLogger("WriterManager");
        private static string CLASS_NAME = "WriterManager";
        private BatchOSTManager m_objBatchOSTManager = null;
        private MainForm m_objMainForm = null;
        public IWriter m_IWriterObj = null;

        public string destinationPath = null;
        public string ReportDestinationPath = null;
        private string m_MailBoxName = null;
        private string m_TempFolderPath = null;
        private string m_FinalFolderPath = null;
        private string m_NamingConv = null;
        private string m_NamingConv1 = null;
        private string m_strFinalPath = null;
        private string m_FinalPath = null;
        private string m_objExportAs = null;
        private bool m_PathChanged = false;
        private DataTable m_DupItemsDataTable = new DataTable();

        // Attachments saved in the whole run (the demo limit counts these).
        public static int ExpItmCnt = 0;
        // Per folder: attachments seen, saved and failed; the batch manager reports and resets them.
        public int TotalAttachmentCnt = 0;
        public int ExportAttachCnt = 0;
        public int m_FailCnt = 0;
        // Failures of the whole run, shown in the report grid.
        public int FailCnt = 0;
        private int filecounter = 0;
        private int Count = 1;
        private int m_ConventionIndex = 0;
        private int m_NewConventionIndex = 0;
        private int m_iMailCount = 0;
        private int m_iCount = 0;
        private int m_emlfileCount = 0;

        private bool firstcallcal = false;
        private bool firstcallcontact = false;
        private bool firstcalljrnl = false;
        private bool firstcalltask = false;
        private bool firstcalldistlist = false;

        public bool m_bJoin = false;
        public int m_MailCnt = 0;
        public int m_ConCount = 0;
        public int m_CalCount = 0;
        public int m_TaskCnt = 0;
        public int m_NoteCnt = 0;
        public int m_JournalCnt = 0;
        public int m_DistListCnt = 0;
        public int m_FolderDuplicateCnt = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// Embedded mails are written as .eml files to MessageClass.TempPath before conversion, so
        /// that folder is made here.
        /// </summary>
        public WriterManager(BatchOSTManager p_objBatchOSTManager, MainForm p_objMainForm)
        {
            m_objBatchOSTManager = p_objBatchOSTManager;
            m_objMainForm = p_objMainForm;
            Directory.CreateDirectory(MessageClass.TempPath);
        }
        #endregion

        #region GetWriter
        /// <summary>
        /// Takes the export settings and creates the writer named for p_ExportType in XML\Writer.xml,
        /// by loading its Dll and calling CreateInstance on its factory class. Without a matching
        /// entry no writer is made and m_IWriterObj stays null.
        /// </summary>
        public void GetWriter(string p_ExportType, string p_SrcPath, string p_DestPath, string p_NamingConvention, int p_ConventionIndex)
        {
            string p_funName = "GetWriter";
            string strFactoryClassName = null;
            string strDllName = null;
            try
            {
                m_objExportAs = p_ExportType;
                destinationPath = p_DestPath;
                m_NamingConv = p_NamingConvention;
                m_ConventionIndex = p_ConventionIndex;
                m_NewConventionIndex = p_ConventionIndex;
                m_MailBoxName = Path.GetFileName(p_SrcPath);

                GetClassNameFromWriterXMLFile(p_ExportType, out strFactoryClassName, out strDllName, string.Empty);
                if (string.IsNullOrEmpty(strFactoryClassName))
                {
                    m_objLogFile.Error(CLASS_NAME + "->" + p_funName + ": no writer found for " + p_ExportType);
                    return;
                }
                Assembly objAssembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strDllName));
                object objFactory = objAssembly.CreateInstance(strFactoryClassName);
                CreateParams objCreateParams = new CreateParams();
                objCreateParams.DestinationFolderPath = p_DestPath;
                objCreateParams.TempStorageFolderPath = MessageClass.TempPath;
                m_IWriterObj = (IWriter)objFactory.GetType().GetMethod("CreateInstance").Invoke(objFactory, new object[] { objCreateParams });
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + p_funName, ex);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Called before a folder's items are read. Each source file gets its own folder under the
        /// chosen destination, named after the file (e.g. D:\Out\mail for mail.pst); the mailbox
        /// name keys the file's row in the report grid.
        /// </summary>
        public void EveFolderFound(Folder p_objFolder)
        {
            try
            {
                destinationPath = m_objBatchOSTManager.m_destinationPath + "\\" + Path.GetFileNameWithoutExtension(m_objBatchOSTManager.m_FileNameReport);
                m_MailBoxName = p_objFolder.m_strMailboxName;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->EveFolderFound", ex);
            }
        }

        /// <summary>
        /// Counts a mail's attachments for the folder and saves them under the chosen layout.
        /// </summary>
        public void EveMailFound(object p_MailFound)
        {
            try
            {
                Mail objMail = (Mail)p_MailFound;
                if (objMail != null && objMail.Attachments != null)
                {
                    TotalAttachmentCnt += objMail.Attachments.Count;
                }
                m_MailCnt++;
                // With per-item folders every mail starts its own export count at 0.
                if (MessageClass.chbNamingConFolr)
                    ExportCnt = 0;
                ConvertOstToPst(p_MailFound);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->EveMailFound", ex);
            }
        }

        /// <summary>
        /// Writes one row (folder, subject, error) to the current file's Fail report and counts it
        /// for the folder.
        /// </summary>
        private void AttachmentExportFailuer(ItemInfo p_objItemInfo)
        {
            try
            {
                if (m_objBatchOSTManager.FailedReport == null)
                    m_objBatchOSTManager.InitailizeFailReportDetails(m_objBatchOSTManager.m_FileNameReport, m_objMainForm.m_ReportDestPath);
                List<string> lstData = new List<string>();
                lstData.Add(p_objItemInfo.FolderPath);
                lstData.Add(p_objItemInfo.Subject);
                lstData.Add(p_objItemInfo.SavedFilePath);
                m_objBatchOSTManager.m_obj_report.AddDetails(m_objBatchOSTManager.FailedReport, lstData);
                m_FailCnt++;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AttachmentExportFailuer", ex);
            }
        }
        #endregion
    }
}
