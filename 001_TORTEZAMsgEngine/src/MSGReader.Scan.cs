#region NameSpaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;

using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysReader2Helper;
using Logger;
using Aspose.Email.Mapi;

#endregion

namespace TORTEZA.MsgEngine
{
    /// <summary>
    /// Reads a folder of .msg files ("Folder Explorer" view): the folder is the mailbox, it and each
    /// sub-folder are folders whose ID is their path on disk, and each .msg file is one item whose
    /// ID is its file name.
    /// </summary>
    internal partial class MSGReader : IReader2, IReader
    {
        #region Variables

        private static ExceptionLogger m_objMSGAnalyserReaderLogger = new ExceptionLogger("MsgEngine");
        private Guid m_readerId;
        private string m_strSourcePath;
        private string m_strViewType = "Folder Explorer";
        private Mailbox m_Mailbox;
        private MailboxID m_mailBoxId;
        // The folder GetFolderItems is reading.
        private FolderID m_strFolderId;
        private ScanParams m_ScamParams;
        private GetParams m_objGetParams;
        // Unique folder ID -> the items read from it (unique item ID -> .msg path).
        private Dictionary<string, ScannedFolder> m_ScannedFolders = new Dictionary<string, ScannedFolder>();
        // One row per folder ("Folder ID"); row j belongs to m_FolderObj[j].
        private DataTable m_dTblFolders;
        private ArrayList m_FolderObj = new ArrayList();
        private bool m_bStopProcess = false;
        private NoteFound ab;

        #endregion

        public MSGReader(CreateParam p_objCreateInstanceParams)
        {
            m_readerId = Guid.NewGuid();
            m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath.TrimEnd('\\', '/');
            m_mailBoxId = new MailboxID(m_readerId.ToString(), m_readerId.ToString());
            m_Mailbox = new Mailbox();
            m_Mailbox.m_objMailboxID = m_mailBoxId;
            m_Mailbox.m_strMailboxName = Path.GetFileName(m_strSourcePath);
            m_dTblFolders = new DataTable();
            m_dTblFolders.PrimaryKey = new DataColumn[] { m_dTblFolders.Columns.Add("Folder ID", typeof(string)) };
        }

        #region IReader Methods

        /// <summary>
        /// Raises the mailbox, then the source folder and every sub-folder below it, parents first.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            try
            {
                Reset();
                m_ScamParams = p_objScanParams;
                m_objGetParams = p_objScanParams.m_objGetParams;
                if (eGetMailbox != null)
                    eGetMailbox(m_Mailbox);

                List<string> t_lstFolders = new List<string>();
                t_lstFolders.Add(m_strSourcePath);
                // A .msg source is its own folder, holding that one file.
                if (Directory.Exists(m_strSourcePath))
                    t_lstFolders.AddRange(Directory.GetDirectories(m_strSourcePath, "*", SearchOption.AllDirectories));
                for (int i = 0; i < t_lstFolders.Count && !m_bStopProcess; i++)
                {
                    string t_strFolderPath = t_lstFolders[i];
                    FolderID t_objFolderID = new FolderID(m_mailBoxId.m_strReaderID, m_mailBoxId.m_strMailboxID, t_strFolderPath, FolderType.MESSAGE);
                    string t_strParentID = (i == 0) ? m_mailBoxId.m_strMailboxID : Path.GetDirectoryName(t_strFolderPath);
                    Folder t_objFolder = new Folder(t_objFolderID, m_Mailbox.m_strMailboxName, t_strParentID, Path.GetFileName(t_strFolderPath));
                    t_objFolder.m_FolderType = FolderType.MESSAGE;
                    t_objFolder.m_folderPath = getFolderPath(t_strFolderPath);
                    t_objFolder.FolderItemCount = File.Exists(t_strFolderPath) ? 1 : Directory.GetFiles(t_strFolderPath, "*.msg").Length;

                    m_ScannedFolders[t_objFolderID.GetUniqueFolderID()] = new ScannedFolder();
                    DataRow drWriteRow = m_dTblFolders.NewRow();
                    drWriteRow["Folder ID"] = t_strFolderPath;
                    m_dTblFolders.Rows.Add(drWriteRow);
                    m_FolderObj.Add(t_objFolder);

                    if (eGetFolder != null)
                        eGetFolder(t_objFolder);
                    if (eGetPercentage != null)
                        eGetPercentage((i + 1) * 100 / t_lstFolders.Count);
                }
                return true;
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "Scan", ex);
            }
            return false;
        }

        public bool StopProcess()
        {
            m_bStopProcess = true;
            return m_bStopProcess;
        }

        public void Reset()
        {
            m_bStopProcess = false;
            m_ScannedFolders.Clear();
            m_dTblFolders.Clear();
            m_FolderObj.Clear();
        }

        public uint GetAllMailBoxes()
        {
            if (eGetMailbox != null)
                eGetMailbox(m_Mailbox);
            return 1;
        }

        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            foreach (Folder t_objFolder in m_FolderObj)
            {
                if (eGetFolder != null)
                    eGetFolder(t_objFolder);
            }
            return (uint)m_FolderObj.Count;
        }

        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            return GetFolderItems(m_objGetParams, p_objFolderIds);
        }

        public Mail GetMail(MailID p_objMailId)
        {
            return GetMail(m_objGetParams, p_objMailId);
        }

        /// <summary>
        /// Reads the item again in single-attachment mode: only the attachment at that position
        /// is filled, the others are empty placeholders.
        /// </summary>
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            try
            {
                int t_iAttachmentNo = int.Parse(p_objAttachmentID.m_strAttachmentID);
                GenericItemID t_objItemID = p_objAttachmentID.m_objItemID;
                GenericMessageItem t_objItem = ReadItem(FindItemPath(t_objItemID.m_objFolderID, ((MailID)t_objItemID).m_strMailID), t_objItemID.m_objFolderID, false, true, t_iAttachmentNo) as GenericMessageItem;
                if (t_objItem != null && t_objItem.Attachments != null && t_iAttachmentNo < t_objItem.Attachments.Count)
                    return (Attachment)t_objItem.Attachments[t_iAttachmentNo];
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "GetAttachment", ex);
            }
            return null;
        }

        public Guid GetReaderGuid()
        {
            return m_readerId;
        }

        public string GetReaderSubType()
        {
            throw new NotImplementedException();
        }

        public bool Serialize(string p_strSerialiseFilePath)
        {
            throw new NotImplementedException();
        }

        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            throw new NotImplementedException();
        }

        public uint GetMailList(MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            throw new NotImplementedException();
        }

        public event FolderItemsCompletion eFolderItemsCompletion;
        public event AttachmentFound eGetAttachment;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event MailboxFound eGetMailbox;
        public event UpdatePercentage eGetPercentage;

        #endregion IReader Methods

        #region IReader2 Methods

        /// <summary>
        /// Reads every .msg file of the folder (not of its sub-folders), in name order, raises each
        /// item the filters keep, then raises the folder's completion with the number of items read.
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            uint t_uiItemsCnt = 0;
            m_objGetParams = p_objGetParams;
            m_strFolderId = p_objFolderIds;
            try
            {
                string[] t_arrFiles = File.Exists(p_objFolderIds.m_strFolderID) ? new[] { p_objFolderIds.m_strFolderID } : Directory.GetFiles(p_objFolderIds.m_strFolderID, "*.msg");
                Array.Sort(t_arrFiles, StringComparer.OrdinalIgnoreCase);
                foreach (string t_strMsgFilePath in t_arrFiles)
                {
                    if (m_bStopProcess)
                        break;
                    if (ReadItem(t_strMsgFilePath, p_objFolderIds, true, false, 0) != null)
                        t_uiItemsCnt++;
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "GetFolderItems", ex);
            }
            if (eFolderItemsCompletion != null)
            {
                ClsFolderCompletion t_objCompletion = new ClsFolderCompletion();
                t_objCompletion.m_objFolderID = p_objFolderIds;
                t_objCompletion.m_uiFolderItemsCnt = t_uiItemsCnt;
                eFolderItemsCompletion(t_objCompletion);
            }
            return t_uiItemsCnt;
        }

        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            return ReadItem(FindItemPath(p_objMailId.m_objFolderID, p_objMailId.m_strMailID), p_objMailId.m_objFolderID, false, false, 0) as Mail;
        }

        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            return ReadItem(FindItemPath(p_objJournalID.m_objFolderID, p_objJournalID.strJournalID), p_objJournalID.m_objFolderID, false, false, 0) as JournalItem;
        }

        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            return getNoteObj(FindItemPath(p_objNoteID.m_objFolderID, p_objNoteID.strNoteID), p_objNoteID.m_objFolderID.m_strFolderID, false);
        }

        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            throw new NotImplementedException();
        }

        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            throw new NotImplementedException();
        }

        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            throw new NotImplementedException();
        }

        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            throw new NotImplementedException();
        }

        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            throw new NotImplementedException();
        }

        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new NotImplementedException();
        }

        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            throw new NotImplementedException();
        }

        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            throw new NotImplementedException();
        }

        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            throw new NotImplementedException();
        }

        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event DistributionListFound eventDistListFound;
        public event JournalFound eventJournalFound;
        public event NoteFound eventNoteFound
        {
            add { ab += value; }
            remove { ab -= value; }
        }
        public event TaskFound eventTaskFound;

        #endregion IReader2 Methods

        #region Method -private

        /// <summary>
        /// Reads one .msg file by its message class: IPM.StickyNote* is a note (getNoteObj),
        /// IPM.Activity* a journal, anything else a mail. The item is recorded under its folder for
        /// the Get* calls and, when p_bRaiseEvent is set and the filters keep it, raised. Returns
        /// null when the file cannot be read.
        /// </summary>
        private object ReadItem(string p_strMsgFilePath, FolderID p_objFolderID, bool p_bRaiseEvent, bool pIsGetAttachment, int pAttachmentnumber)
        {
            MapiMessage t_objMessage = null;
            try
            {
                t_objMessage = MapiMessage.FromFile(p_strMsgFilePath);
                string t_strMessageClass = t_objMessage.MessageClass ?? "";
                if (t_strMessageClass.StartsWith("IPM.StickyNote", StringComparison.OrdinalIgnoreCase))
                {
                    t_objMessage.Dispose();
                    t_objMessage = null;
                    return getNoteObj(p_strMsgFilePath, p_objFolderID.m_strFolderID, p_bRaiseEvent);
                }

                string t_strItemID = Path.GetFileName(p_strMsgFilePath);
                if (t_strMessageClass.StartsWith("IPM.Activity", StringComparison.OrdinalIgnoreCase))
                {
                    JournalItem t_objJournal = new JournalItem();
                    t_objJournal.Journal_ID = new JournalID(m_mailBoxId.m_strReaderID, m_mailBoxId.m_strMailboxID, p_objFolderID.m_strFolderID, t_strItemID);
                    Chilkat.Email t_objJournalMail = getChilkatMail(t_objMessage);
                    if (t_objJournalMail == null)
                        return null;
                    setJournalPropertyByChilkatMail(ref t_objJournal, t_objJournalMail, true, pIsGetAttachment, pAttachmentnumber);
                    t_objJournal.FolderPath = getFolderPath(p_objFolderID.m_strFolderID);
                    RecordItem(p_objFolderID, t_strItemID, p_strMsgFilePath);
                    if (p_bRaiseEvent && eventJournalFound != null && IsSelected(t_objJournal))
                        eventJournalFound(t_objJournal);
                    return t_objJournal;
                }

                Mail t_objMail = new Mail();
                t_objMail.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, m_mailBoxId.m_strMailboxID, p_objFolderID.m_strFolderID, t_strItemID);
                t_objMail.m_strFolderPath = getFolderPath(p_objFolderID.m_strFolderID);
                t_objMail.FolderPath = t_objMail.m_strFolderPath;
                setMailProperty(ref t_objMail, t_objMessage, true, pIsGetAttachment, pAttachmentnumber);
                if (t_objMail == null)
                    return null;
                RecordItem(p_objFolderID, t_strItemID, p_strMsgFilePath);
                if (p_bRaiseEvent && eGetMail != null && IsSelected(t_objMail))
                    eGetMail(t_objMail);
                return t_objMail;
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "ReadItem failed for MSG : " + p_strMsgFilePath, ex);
            }
            finally
            {
                if (t_objMessage != null)
                {
                    t_objMessage.Dispose();
                    t_objMessage = null;
                }
            }
            return null;
        }

        /// <summary>
        /// The folder path of a folder ID (its path on disk): "\mailbox\mailbox\sub\", the mailbox
        /// being named after the source folder. Items take it from here, not from the Folder
        /// raised by Scan, whose path the program rewrites.
        /// </summary>
        private string getFolderPath(string p_strFolderID)
        {
            return "\\" + m_Mailbox.m_strMailboxName + "\\" + m_Mailbox.m_strMailboxName
                + p_strFolderID.Substring(m_strSourcePath.Length).Replace('/', '\\') + "\\";
        }

        /// <summary>
        /// With the email filter on, the item is kept only when applyFilter keeps it (which also
        /// drops the attachments the attachment filter leaves out); without it every item is kept.
        /// </summary>
        private bool IsSelected(object p_objItem)
        {
            bool isFound = true;
            if (m_objGetParams != null && m_objGetParams.ObjectFilter != null && m_objGetParams.ObjectFilter.bIsEmailFilter)
                new SysReader2CommanMethods().applyFilter(ref isFound, m_objGetParams, p_objItem, MailItemType.ipmMessageItem_MSG);
            return isFound;
        }

        // Items are listed by their unique ID, "reader|mailbox|folder|item", as getNoteObj lists notes.
        private void RecordItem(FolderID p_objFolderID, string p_strItemID, string p_strMsgFilePath)
        {
            ScannedFolder t_objScannedFolder = null;
            if (m_ScannedFolders.TryGetValue(p_objFolderID.GetUniqueFolderID(), out t_objScannedFolder))
                t_objScannedFolder.MailList[p_objFolderID.GetUniqueFolderID() + FolderID.SEPARATOR + p_strItemID] = p_strMsgFilePath;
        }

        private string FindItemPath(FolderID p_objFolderID, string p_strItemID)
        {
            ScannedFolder t_objScannedFolder = null;
            string t_strMsgFilePath = null;
            if (m_ScannedFolders.TryGetValue(p_objFolderID.GetUniqueFolderID(), out t_objScannedFolder))
                t_objScannedFolder.MailList.TryGetValue(p_objFolderID.GetUniqueFolderID() + FolderID.SEPARATOR + p_strItemID, out t_strMsgFilePath);
            return t_strMsgFilePath;
        }

        /// <summary>
        /// Writes the message as MIME to a temporary .eml under MessageClass.TempMailPath and loads
        /// it into a Chilkat mail; the .eml is deleted again. Null when it cannot be loaded.
        /// </summary>
        private Chilkat.Email getChilkatMail(MapiMessage p_objMessage)
        {
            if (!Directory.Exists(MessageClass.TempMailPath))
                Directory.CreateDirectory(MessageClass.TempMailPath);
            string t_strEmlPath = Path.Combine(MessageClass.TempMailPath, Guid.NewGuid().ToString() + ".eml");
            try
            {
                p_objMessage.Save(t_strEmlPath, Aspose.Email.SaveOptions.DefaultEml);
                Chilkat.Email t_objEmail = new Chilkat.Email();
                if (t_objEmail.LoadEml(t_strEmlPath))
                    return t_objEmail;
                t_objEmail.Dispose();
                return null;
            }
            finally
            {
                if (File.Exists(t_strEmlPath))
                    File.Delete(t_strEmlPath);
            }
        }

        /// <summary>
        /// Fills the mail from the message through its Chilkat form (setMailPropertyByChilkatMail,
        /// which builds a new Mail on the caller's IDs); the caller's folder paths are kept. The
        /// mail becomes null when the message cannot be converted.
        /// </summary>
        private void setMailProperty(ref Mail p_MailObj, MapiMessage p_objMessage, bool p_IsApplyAttachmentFilter, bool pIsGetAttachment, int pAttachmentnumber)
        {
            string t_strFolderPath = p_MailObj.m_strFolderPath;
            string t_strItemFolderPath = p_MailObj.FolderPath;
            Chilkat.Email t_objEmail = getChilkatMail(p_objMessage);
            if (t_objEmail == null)
            {
                p_MailObj = null;
                return;
            }
            setMailPropertyByChilkatMail(ref p_MailObj, t_objEmail, p_IsApplyAttachmentFilter, pIsGetAttachment, pAttachmentnumber);
            p_MailObj.m_strFolderPath = t_strFolderPath;
            p_MailObj.FolderPath = t_strItemFolderPath;
        }

        /// <summary>
        /// Builds a new NoteItem from the message. Like the Chilkat readers, a note with no folder
        /// ID in Folder Explorer view takes the caller's FolderPath as its folder ID.
        /// </summary>
        private void setNoteProperty(ref NoteItem p_NoteObj, MapiMessage p_objMessage, bool p_IsApplyAttachmentFilter, bool pIsGetAttachment, int pAttachmentnumber)
        {
            NoteItem t_noteObj = new NoteItem();
            t_noteObj.m_objIPMClassType = IPMClassType.NoteItem;
            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_NoteObj.Note_ID.m_objFolderID == null)
                t_noteObj.Note_ID = new NoteID(m_mailBoxId.m_strReaderID, m_mailBoxId.m_strMailboxID, p_NoteObj.FolderPath, p_NoteObj.Note_ID.strNoteID);
            else
                t_noteObj.Note_ID = new NoteID(m_mailBoxId.m_strReaderID, m_mailBoxId.m_strMailboxID, p_NoteObj.Note_ID.m_objFolderID.m_strFolderID, p_NoteObj.Note_ID.strNoteID);
            t_noteObj.FolderPath = p_NoteObj.FolderPath;
            t_noteObj.Subject = p_objMessage.Subject;
            t_noteObj.Body = p_objMessage.Body;
            t_noteObj.Categories = string.Join(";", p_objMessage.Categories);
            p_NoteObj = t_noteObj;
        }

        #endregion Method -private
    }

    /// <summary>The items read from one folder: unique item ID -> .msg path.</summary>
    internal class ScannedFolder
    {
        public Dictionary<string, string> MailList = new Dictionary<string, string>();
    }
}
