// Small working replacement for the PST/OST/BAK reader: it hands on to Debian's libpff (package libpff1,
// libpff.so.1) through P/Invoke. The store is opened read-only; Scan raises its mailbox and folder tree,
// GetFolderItems each item of a folder by its message class, with its attachments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Logger;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;

namespace Stubs
{
    public class PstReaderFactory : IReaderFactory2
    {
        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            return new PstReader(p_objCreateInstanceParams);
        }
    }

    public class PstReader : IReader2
    {
        #region libpff
        private const string LIBPFF = "libpff.so.1";
        // Every handle is passed by ref and starts as IntPtr.Zero, as libpff asks; no error object is kept.
        [DllImport(LIBPFF)] private static extern int libpff_file_initialize(ref IntPtr file, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_file_open(IntPtr file, string filename, int access_flags, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_file_close(IntPtr file, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_file_free(ref IntPtr file, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_file_get_root_folder(IntPtr file, ref IntPtr root_folder, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_file_get_item_by_identifier(IntPtr file, uint identifier, ref IntPtr item, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_item_free(ref IntPtr item, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_item_get_identifier(IntPtr item, out uint identifier, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_item_get_entry_value_utf8_string_size(IntPtr item, int set_index, uint entry_type, out UIntPtr size, byte flags, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_item_get_entry_value_utf8_string(IntPtr item, int set_index, uint entry_type, byte[] value, UIntPtr size, byte flags, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_item_get_entry_value_filetime(IntPtr item, int set_index, uint entry_type, out ulong filetime, byte flags, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_folder_get_number_of_sub_folders(IntPtr folder, out int count, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_folder_get_sub_folder(IntPtr folder, int index, ref IntPtr sub_folder, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_folder_get_number_of_sub_messages(IntPtr folder, out int count, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_folder_get_sub_message(IntPtr folder, int index, ref IntPtr message, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_message_get_number_of_attachments(IntPtr message, out int count, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_message_get_attachment(IntPtr message, int index, ref IntPtr attachment, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_attachment_get_type(IntPtr attachment, out int type, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_attachment_get_data_size(IntPtr attachment, out ulong size, IntPtr error);
        [DllImport(LIBPFF)] private static extern IntPtr libpff_attachment_data_read_buffer(IntPtr attachment, byte[] buffer, UIntPtr size, IntPtr error);
        [DllImport(LIBPFF)] private static extern int libpff_attachment_get_item(IntPtr attachment, ref IntPtr item, IntPtr error);

        private const int LIBPFF_OPEN_READ = 1;
        private const int LIBPFF_ATTACHMENT_TYPE_ITEM = 'i';
        // MAPI property tags read from the store.
        private const uint MESSAGE_CLASS = 0x001a, SUBJECT = 0x0037, CLIENT_SUBMIT_TIME = 0x0039, SENDER_NAME = 0x0c1a,
            SENDER_EMAIL_ADDRESS = 0x0c1f, DELIVERY_TIME = 0x0e06, DISPLAY_NAME = 0x3001, CREATION_TIME = 0x3007,
            ATTACHMENT_FILENAME_SHORT = 0x3704, ATTACHMENT_FILENAME_LONG = 0x3707, APPOINTMENT_START_TIME = 0x820d;
        #endregion

        private static ExceptionLogger m_objLogger = new ExceptionLogger("PstReader");
        private readonly Guid m_ReaderGuid = Guid.NewGuid();
        private readonly string m_strSourcePath;
        private readonly Mailbox m_Mailbox = new Mailbox();
        private IntPtr m_File = IntPtr.Zero;
        private GetParams m_objGetParams;
        // Folder identifier -> its path ("\mail.pst\Top of Personal Folders\Inbox\"), which its items carry.
        private readonly Dictionary<string, string> m_FolderPaths = new Dictionary<string, string>();
        private volatile bool m_bStopProcess = false;
        private volatile bool m_bBusy = false;

        public PstReader(CreateParam p_objCreateParam)
        {
            m_strSourcePath = p_objCreateParam.m_strSourcePath;
            // The mailbox keeps the file's extension: the writer tells a PST, OST or BAK layout by it.
            m_Mailbox.m_objMailboxID = new MailboxID(m_ReaderGuid.ToString(), m_ReaderGuid.ToString());
            m_Mailbox.m_strMailboxName = Path.GetFileName(m_strSourcePath);
        }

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

        /// <summary>
        /// Opens the store and raises its mailbox, then every folder below the store's root, parents
        /// first. A file libpff cannot open raises nothing and gives false.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            Reset();
            m_objGetParams = p_objScanParams.m_objGetParams;
            m_bBusy = true;
            try
            {
                IntPtr t_Root = IntPtr.Zero;
                if (libpff_file_initialize(ref m_File, IntPtr.Zero) != 1 || libpff_file_open(m_File, m_strSourcePath, LIBPFF_OPEN_READ, IntPtr.Zero) != 1
                    || libpff_file_get_root_folder(m_File, ref t_Root, IntPtr.Zero) != 1)
                {
                    m_objLogger.LogError("PstReader", "Scan", "the store cannot be read: " + m_strSourcePath);
                    m_bStopProcess = true;
                    return false;
                }
                if (eGetMailbox != null)
                    eGetMailbox(m_Mailbox);
                RaiseSubFolders(t_Root, m_Mailbox.m_objMailboxID.m_strMailboxID, "\\" + m_Mailbox.m_strMailboxName);
                libpff_item_free(ref t_Root, IntPtr.Zero);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.LogError("PstReader", "Scan", ex);
                return false;
            }
            finally
            {
                Release();
            }
        }

        private void RaiseSubFolders(IntPtr p_Folder, string p_strParentID, string p_strParentPath)
        {
            int t_iCount;
            if (libpff_folder_get_number_of_sub_folders(p_Folder, out t_iCount, IntPtr.Zero) != 1)
                return;
            for (int i = 0; i < t_iCount && !m_bStopProcess; i++)
            {
                IntPtr t_SubFolder = IntPtr.Zero;
                if (libpff_folder_get_sub_folder(p_Folder, i, ref t_SubFolder, IntPtr.Zero) != 1)
                    continue;
                uint t_uiID;
                int t_iItems;
                libpff_item_get_identifier(t_SubFolder, out t_uiID, IntPtr.Zero);
                libpff_folder_get_number_of_sub_messages(t_SubFolder, out t_iItems, IntPtr.Zero);
                string t_strName = GetString(t_SubFolder, DISPLAY_NAME) ?? string.Empty;
                if (t_strName == "IPM_SUBTREE")
                {
                    // An OST's IPM subtree is the program's "IPMRoot": it stands in the paths of the
                    // folders below it, which the program strips of it, and is no folder of the tree.
                    RaiseSubFolders(t_SubFolder, p_strParentID, p_strParentPath + "\\IPMRoot");
                    libpff_item_free(ref t_SubFolder, IntPtr.Zero);
                    continue;
                }
                string t_strPath = p_strParentPath + "\\" + t_strName;
                m_FolderPaths[t_uiID.ToString()] = t_strPath + "\\";

                Folder t_objFolder = new Folder(new FolderID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, t_uiID.ToString(), FolderType.MESSAGE),
                    m_Mailbox.m_strMailboxName, p_strParentID, t_strName);
                t_objFolder.m_folderPath = t_strPath + "\\";
                t_objFolder.FolderItemCount = t_iItems;
                if (eGetFolder != null)
                    eGetFolder(t_objFolder);
                RaiseSubFolders(t_SubFolder, t_uiID.ToString(), t_strPath);
                libpff_item_free(ref t_SubFolder, IntPtr.Zero);
            }
        }

        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            return GetFolderItems(m_objGetParams, p_objFolderIds);
        }

        /// <summary>
        /// Raises each item of the folder that the filters keep, then the folder's completion with the
        /// number of items read.
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            uint t_uiItemsCnt = 0;
            m_objGetParams = p_objGetParams;
            m_bBusy = true;
            try
            {
                IntPtr t_Folder = IntPtr.Zero;
                string t_strPath;
                if (!m_bStopProcess && m_FolderPaths.TryGetValue(p_objFolderIds.m_strFolderID, out t_strPath)
                    && libpff_file_get_item_by_identifier(m_File, uint.Parse(p_objFolderIds.m_strFolderID), ref t_Folder, IntPtr.Zero) == 1)
                {
                    int t_iCount;
                    libpff_folder_get_number_of_sub_messages(t_Folder, out t_iCount, IntPtr.Zero);
                    for (int i = 0; i < t_iCount && !m_bStopProcess; i++)
                    {
                        IntPtr t_Message = IntPtr.Zero;
                        if (libpff_folder_get_sub_message(t_Folder, i, ref t_Message, IntPtr.Zero) != 1)
                            continue;
                        try
                        {
                            RaiseItem(t_Message, p_objFolderIds, t_strPath);
                            t_uiItemsCnt++;
                        }
                        catch (Exception ex)
                        {
                            m_objLogger.LogError("PstReader", "GetFolderItems", ex);
                        }
                        libpff_item_free(ref t_Message, IntPtr.Zero);
                    }
                    libpff_item_free(ref t_Folder, IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.LogError("PstReader", "GetFolderItems", ex);
            }
            finally
            {
                Release();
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

        /// <summary>
        /// Raises the item by its message class, as the MSG reader does: sticky note, journal
        /// (IPM.Activity), appointment, contact, task, distribution list, anything else a mail.
        /// </summary>
        private void RaiseItem(IntPtr p_Message, FolderID p_objFolderID, string p_strFolderPath)
        {
            string t_strClass = GetString(p_Message, MESSAGE_CLASS) ?? string.Empty;
            if (IsClass(t_strClass, "IPM.StickyNote"))
            {
                NoteItem t_objNote = Fill(new NoteItem(), p_Message, p_strFolderPath);
                if (eventNoteFound != null && IsSelected(t_objNote, MailItemType.NotesItem))
                    eventNoteFound(t_objNote);
            }
            else if (IsClass(t_strClass, "IPM.Activity"))
            {
                JournalItem t_objJournal = Fill(new JournalItem(), p_Message, p_strFolderPath);
                t_objJournal.SentOn = GetTime(p_Message, CLIENT_SUBMIT_TIME);
                if (eventJournalFound != null && IsSelected(t_objJournal, MailItemType.NotesItem))
                    eventJournalFound(t_objJournal);
            }
            else if (IsClass(t_strClass, "IPM.Appointment"))
            {
                AppointmentItem t_objAppointment = Fill(new AppointmentItem(), p_Message, p_strFolderPath);
                t_objAppointment.Start = GetTime(p_Message, APPOINTMENT_START_TIME);
                if (eventCalendarFound != null && IsSelected(t_objAppointment, MailItemType.Calendar))
                    eventCalendarFound(t_objAppointment);
            }
            else if (IsClass(t_strClass, "IPM.Contact"))
            {
                ContactItem t_objContact = Fill(new ContactItem(), p_Message, p_strFolderPath);
                t_objContact.FoldePath = p_strFolderPath;
                if (eventContactFound != null && IsSelected(t_objContact, MailItemType.CONTACT))
                    eventContactFound(t_objContact);
            }
            else if (IsClass(t_strClass, "IPM.Task"))
            {
                TaskItem t_objTask = Fill(new TaskItem(), p_Message, p_strFolderPath);
                if (eventTaskFound != null && IsSelected(t_objTask, MailItemType.Task))
                    eventTaskFound(t_objTask);
            }
            else if (IsClass(t_strClass, "IPM.DistList"))
            {
                DistListItem t_objDistList = Fill(new DistListItem(), p_Message, p_strFolderPath);
                if (eventDistListFound != null && IsSelected(t_objDistList, MailItemType.NotesItem))
                    eventDistListFound(t_objDistList);
            }
            else
            {
                Mail t_objMail = ReadMail(p_Message, p_strFolderPath);
                t_objMail.m_objMailID = new MailID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, p_objFolderID.m_strFolderID, GetIdentifier(p_Message));
                if (eGetMail != null && IsSelected(t_objMail, MailItemType.EMAIL))
                    eGetMail(t_objMail);
            }
        }

        private static bool IsClass(string p_strClass, string p_strPrefix)
        {
            return p_strClass.StartsWith(p_strPrefix, StringComparison.OrdinalIgnoreCase);
        }

        private Mail ReadMail(IntPtr p_Message, string p_strFolderPath)
        {
            Mail t_objMail = Fill(new Mail(), p_Message, p_strFolderPath);
            t_objMail.SentOn = GetTime(p_Message, CLIENT_SUBMIT_TIME);
            t_objMail.ReceivedDateTime = t_objMail.ReceivedTime;
            return t_objMail;
        }

        /// <summary>
        /// The fields every item kind shares: subject, sender, dates, folder and attachments.
        /// </summary>
        private T Fill<T>(T p_objItem, IntPtr p_Message, string p_strFolderPath) where T : GenericMessageItem
        {
            p_objItem.Subject = GetString(p_Message, SUBJECT);
            p_objItem.SenderName = GetString(p_Message, SENDER_NAME);
            p_objItem.SenderEmailAddress = GetString(p_Message, SENDER_EMAIL_ADDRESS);
            p_objItem.CreationTime = GetTime(p_Message, CREATION_TIME);
            p_objItem.ReceivedTime = GetTime(p_Message, DELIVERY_TIME);
            p_objItem.FolderPath = p_strFolderPath;
            p_objItem.Attachments = ReadAttachments(p_Message, p_strFolderPath);
            return p_objItem;
        }

        /// <summary>
        /// Each attachment with its file name (long, else short), extension, size and bytes; an
        /// attached message is read as a Mail and marked IsEmbeded.
        /// </summary>
        private ArrayList ReadAttachments(IntPtr p_Message, string p_strFolderPath)
        {
            ArrayList t_arrAttachments = new ArrayList();
            int t_iCount;
            if (libpff_message_get_number_of_attachments(p_Message, out t_iCount, IntPtr.Zero) != 1)
                return t_arrAttachments;
            for (int i = 0; i < t_iCount; i++)
            {
                IntPtr t_Attach = IntPtr.Zero;
                if (libpff_message_get_attachment(p_Message, i, ref t_Attach, IntPtr.Zero) != 1)
                    continue;
                try
                {
                    Attachment t_objAttachment = new Attachment();
                    t_objAttachment.FileName = GetString(t_Attach, ATTACHMENT_FILENAME_LONG) ?? GetString(t_Attach, ATTACHMENT_FILENAME_SHORT);
                    int t_iType;
                    IntPtr t_Item = IntPtr.Zero;
                    if (libpff_attachment_get_type(t_Attach, out t_iType, IntPtr.Zero) == 1 && t_iType == LIBPFF_ATTACHMENT_TYPE_ITEM
                        && libpff_attachment_get_item(t_Attach, ref t_Item, IntPtr.Zero) == 1)
                    {
                        Mail t_objEmbedded = ReadMail(t_Item, p_strFolderPath);
                        libpff_item_free(ref t_Item, IntPtr.Zero);
                        t_objEmbedded.MD5 = new MailManipulator().GetMD5Value(t_objEmbedded);
                        t_objAttachment.FileName = t_objAttachment.FileName ?? GetString(t_Attach, DISPLAY_NAME) ?? t_objEmbedded.Subject;
                        t_objAttachment.Extension = ".msg";
                        t_objAttachment.IsEmbeded = true;
                        t_objAttachment.EmbeddedMessage = t_objEmbedded;
                    }
                    else
                    {
                        t_objAttachment.AsArray = ReadData(t_Attach);
                        t_objAttachment.FileSize = t_objAttachment.AsArray.Length;
                        t_objAttachment.Extension = Path.GetExtension(t_objAttachment.FileName ?? string.Empty);
                    }
                    t_objAttachment.DisplayName = t_objAttachment.FileName;
                    t_arrAttachments.Add(t_objAttachment);
                }
                finally
                {
                    libpff_item_free(ref t_Attach, IntPtr.Zero);
                }
            }
            return t_arrAttachments;
        }

        private static byte[] ReadData(IntPtr p_Attach)
        {
            ulong t_ulSize;
            if (libpff_attachment_get_data_size(p_Attach, out t_ulSize, IntPtr.Zero) != 1)
                return new byte[0];
            byte[] t_arrData = new byte[t_ulSize];
            long t_lRead = libpff_attachment_data_read_buffer(p_Attach, t_arrData, (UIntPtr)t_ulSize, IntPtr.Zero).ToInt64();
            if (t_lRead < t_arrData.Length)
                Array.Resize(ref t_arrData, (int)Math.Max(t_lRead, 0));
            return t_arrData;
        }

        private static string GetString(IntPtr p_Item, uint p_uiEntryType)
        {
            UIntPtr t_Size;
            if (libpff_item_get_entry_value_utf8_string_size(p_Item, 0, p_uiEntryType, out t_Size, 0, IntPtr.Zero) != 1 || t_Size == UIntPtr.Zero)
                return null;
            byte[] t_arrValue = new byte[(int)t_Size];
            if (libpff_item_get_entry_value_utf8_string(p_Item, 0, p_uiEntryType, t_arrValue, t_Size, 0, IntPtr.Zero) != 1)
                return null;
            return Encoding.UTF8.GetString(t_arrValue, 0, t_arrValue.Length - 1);
        }

        private static DateTime GetTime(IntPtr p_Item, uint p_uiEntryType)
        {
            ulong t_ulFileTime;
            if (libpff_item_get_entry_value_filetime(p_Item, 0, p_uiEntryType, out t_ulFileTime, 0, IntPtr.Zero) != 1 || t_ulFileTime == 0)
                return DateTime.MinValue;
            return DateTime.FromFileTime((long)t_ulFileTime);
        }

        private static string GetIdentifier(IntPtr p_Item)
        {
            uint t_uiID;
            libpff_item_get_identifier(p_Item, out t_uiID, IntPtr.Zero);
            return t_uiID.ToString();
        }

        /// <summary>
        /// With the email filter on, the item is kept only when applyFilter keeps it (which also
        /// drops the attachments the attachment filter leaves out), as in the MSG reader.
        /// </summary>
        private bool IsSelected(object p_objItem, MailItemType p_objItemType)
        {
            bool isFound = true;
            if (m_objGetParams != null && m_objGetParams.ObjectFilter != null && m_objGetParams.ObjectFilter.bIsEmailFilter)
                new SysReader2CommanMethods().applyFilter(ref isFound, m_objGetParams, p_objItem, p_objItemType);
            return isFound;
        }

        /// <summary>
        /// Ends a Scan or GetFolderItems call: a stop asked for meanwhile closes the store now.
        /// </summary>
        private void Release()
        {
            m_bBusy = false;
            if (m_bStopProcess)
                Close();
        }

        private void Close()
        {
            if (m_File == IntPtr.Zero)
                return;
            libpff_file_close(m_File, IntPtr.Zero);
            libpff_file_free(ref m_File, IntPtr.Zero);
            m_File = IntPtr.Zero;
        }

        /// <summary>
        /// Stops the running scan or read; the store is closed once no call is using it.
        /// </summary>
        public bool StopProcess()
        {
            m_bStopProcess = true;
            if (!m_bBusy)
                Close();
            return true;
        }

        public void Reset()
        {
            Close();
            m_FolderPaths.Clear();
            m_bStopProcess = false;
        }

        public uint GetAllMailBoxes() { return 0; }
        public uint GetAllFolders(MailboxID p_objMailBoxId) { return 0; }
        public bool Serialize(string p_strSerialiseFilePath) { return false; }
        public bool DeSerialize(string p_strDeSerialiseFilePath) { return false; }
        public Guid GetReaderGuid() { return m_ReaderGuid; }
        public string GetReaderSubType() { return "PST"; }

        // Single items are not asked for by the program: its items come from GetFolderItems.
        private Exception NotRead() { return new NotSupportedException("single PST items are not read: " + m_strSourcePath); }
        public Mail GetMail(MailID p_objMailId) { throw NotRead(); }
        public uint GetMailList(MailID[] p_objMailId) { throw NotRead(); }
        public Attachment GetAttachment(AttachmentID p_objAttachmentID) { throw NotRead(); }
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds) { throw NotRead(); }
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId) { throw NotRead(); }
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId) { throw NotRead(); }
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID) { throw NotRead(); }
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs) { throw NotRead(); }
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID) { throw NotRead(); }
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs) { throw NotRead(); }
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID) { throw NotRead(); }
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId) { throw NotRead(); }
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID) { throw NotRead(); }
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs) { throw NotRead(); }
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID) { throw NotRead(); }
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs) { throw NotRead(); }
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID) { throw NotRead(); }
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs) { throw NotRead(); }
    }
}
