/*
 * Turns OLK15 record descriptors into DataTable column names for folders and mails, unpacks a
 * mail's attachment-list blob into count, name and file-location columns, and re-reads and raises
 * the items of one folder on request. GetFolderItems drives ProcessFolderItems. That method looks
 * the folder up in m_dicMappingFlderToMail, chooses a parser by the runtime type of each key,
 * re-reads the item file and hands the result to the matching ProcessSingle method. Only items
 * that method reports as raised are counted, and the count goes into the folder-completion event.
 * Errors are logged and swallowed, so callers get a partial result rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace OLKFileReader
{
    /// <summary>
    /// The OLKReader16 members the other pieces call but do not hold: the OLK15 mail and folder
    /// column maps, attachment lists, the mailbox and folder-completion events and the rest of
    /// IReader/IReader2.
    /// </summary>
    internal partial class OLKReader16 : OlkHelper, IOLKReader, IReader2, IReader
    {
        /// <summary>
        /// Names the mailbox after the scanned folder or file, gives it its own id and announces it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseMailboxFoundEvent()
        {
            // Exceptions, including any thrown by a handler of eGetMailbox, are logged here and
            // not rethrown.
            try
            {
                m_strMailBoxName = m_StrFileName;
                // A new Guid is made on every call, so each call gives the mailbox a different id.
                m_strMailBoxID = Guid.NewGuid().ToString();
                Mailbox objMailbox = new Mailbox();
                objMailbox.m_objMailboxID = new MailboxID(m_strReaderID, m_strMailBoxID);
                objMailbox.m_strMailboxName = m_strMailBoxName;
                // With no subscribers the mailbox object is still built and the name and id fields
                // are still set, but nothing is announced.
                if (eGetMailbox != null)
                {
                    eGetMailbox(objMailbox);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        #region OLK15 column maps

        /// <summary>
        /// Column of an .olk15Folder record; an empty name makes readOlk15File skip the value.
        /// </summary>
        private string getColumnNameForFolder(RecordInfo p_record)
        {
            string strColumnName = string.Empty;
            // A column is chosen by the pair of data type and identifier. Identifier 1 gives the
            // folder name only as StringW; as Integer it gives nothing. Any pair not listed keeps
            // the empty name.
            if (p_record.DataType == (int)RecordDataType.Integer && p_record.Indentifier == 0)
                strColumnName = FolderProp.FolderId;
            else if (p_record.DataType == (int)RecordDataType.Integer && p_record.Indentifier == 82)
                strColumnName = FolderProp.ParentId;
            else if (p_record.DataType == (int)RecordDataType.Integer && p_record.Indentifier == 2)
                strColumnName = FolderProp.FolderType;
            else if (p_record.DataType == (int)RecordDataType.StringW && p_record.Indentifier == 1)
                strColumnName = FolderProp.FolderName;
            else if (p_record.DataType == (int)RecordDataType.Date && p_record.Indentifier == 4)
                strColumnName = FolderProp.FolderModificationTime;
            return strColumnName;
        }

        /// <summary>
        /// Column of an .olk15Message record; an empty name makes readOlk15File skip the value.
        /// </summary>
        private string getColumnNameForEmail(RecordInfo p_record)
        {
            string strColumnName = string.Empty;
            // Identifiers are reused across data types. Identifier 1 is Subject for StringW but
            // MessageId for StringA, and 4 is CC for StringW but LastModificationTime for Date. So
            // the switch on the type must come before the identifier test.
            switch (p_record.DataType)
            {
                case (int)RecordDataType.Integer:
                    if (p_record.Indentifier == 0)
                        strColumnName = EmailProp.ItemId;
                    else if (p_record.Indentifier == 82)
                        strColumnName = EmailProp.ParentId;
                    else if (p_record.Indentifier == (int)FolderRecordType.MailStoreLocation)
                        strColumnName = EmailProp.MessageSourceFileName;
                    break;
                case (int)RecordDataType.StringW:
                    if (p_record.Indentifier == 1)
                        strColumnName = EmailProp.Subject;
                    else if (p_record.Indentifier == 2)
                        strColumnName = EmailProp.From;
                    else if (p_record.Indentifier == 3)
                        strColumnName = EmailProp.To;
                    else if (p_record.Indentifier == 4)
                        strColumnName = EmailProp.CC;
                    else if (p_record.Indentifier == 5)
                        strColumnName = EmailProp.Bcc;
                    else if (p_record.Indentifier == 6)
                        strColumnName = EmailProp.Body;
                    break;
                case (int)RecordDataType.StringA:
                    if (p_record.Indentifier == 1)
                        strColumnName = EmailProp.MessageId;
                    break;
                case (int)RecordDataType.Byte:
                    if (p_record.Indentifier == 125)
                        strColumnName = EmailProp.Unread;
                    break;
                case (int)RecordDataType.Binary:
                    // Embedded messages and embedded attachments both map to the same
                    // AttachmentName column.
                    if (p_record.Indentifier == (int)FolderRecordType.EmbededMsg || p_record.Indentifier == (int)FolderRecordType.EmbededAttachments)
                        strColumnName = EmailProp.AttachmentName;
                    else if (p_record.Indentifier == (int)FolderRecordType.CategoryList)
                        strColumnName = EmailProp.Categories;
                    break;
                case (int)RecordDataType.Date:
                    if (p_record.Indentifier == 4)
                        strColumnName = EmailProp.LastModificationTime;
                    else if (p_record.Indentifier == 5)
                        strColumnName = EmailProp.ReceivedTime;
                    else if (p_record.Indentifier == 6)
                        strColumnName = EmailProp.SentTime;
                    break;
            }
            return strColumnName;
        }

        #endregion

        #region Attachment lists and compound values

        /// <summary>
        /// "folder,id" of a message source or attachment file: an Int32 folder number, then the
        /// 16-byte file id as 32 hex digits (getMessageSourceFilePath puts the dashes in).
        /// </summary>
        private string getMessageSourceFolderAndFileName(byte[] p_btLocation)
        {
            // The array must hold at least 20 bytes, or BitConverter throws. On a little-endian
            // machine the leading bytes 05 00 00 00 give folder 5, and 16 bytes 0A 1B … give
            // "5,0A1B…" with the separators stripped.
            return BitConverter.ToInt32(p_btLocation, 0) + "," + BitConverter.ToString(p_btLocation, 4, 16).Replace("-", "");
        }

        /// <summary>
        /// Reads the attachment list of a mail: an Int32 count, one Int16 size per attachment, then
        /// the attachments. Each has an Int16 descriptor count, 10 skipped bytes, descriptors {id,
        /// 2 skipped, type, Int32 size} and the values; the name (StringW, id 1) and the file
        /// location (MailStoreLocation) are appended, each after ";", to AttachmentName and
        /// AttachmentFileName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAttachmentProperty(byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable p_objDataTable)
        {
            BinaryReader objBr = null;
            try
            {
                objBr = new BinaryReader(new MemoryStream(bt));
                // The count is read first, so the Int16 size table that follows has exactly
                // nAttachments entries.
                int nAttachments = objBr.ReadInt32();
                List<short> lstSizes = new List<short>();
                for (int i = 0; i < nAttachments; i++)
                {
                    lstSizes.Add(objBr.ReadInt16());
                }
                // Columns are added only when a mail with attachments is read. The row must belong
                // to p_objDataTable for the assignments below to find these columns.
                foreach (string strColumn in new string[] { "AttachmentCount", AttachmentProp.AttachmentName, AttachmentProp.AttachmentFileName })
                {
                    if (!p_objDataTable.Columns.Contains(strColumn))
                        p_objDataTable.Columns.Add(strColumn);
                }
                f_Row["AttachmentCount"] = nAttachments;
                foreach (short nSize in lstSizes)
                {
                    // Each size is counted from the attachment's start, just before its descriptor
                    // count. At position 14 with size 200, the next attachment begins at 214
                    // whatever was read in between.
                    long lNextAttachment = objBr.BaseStream.Position + nSize;
                    short nRecords = objBr.ReadInt16();
                    // The 10 bytes after the descriptor count are not interpreted.
                    objBr.BaseStream.Position += 10;
                    List<RecordInfo> lstRecords = new List<RecordInfo>();
                    // All descriptors come before any value, so they are collected first and the
                    // values are then read in the same order and with the same sizes.
                    for (int i = 0; i < nRecords; i++)
                    {
                        RecordInfo objRecord = new RecordInfo();
                        objRecord.Indentifier = objBr.ReadByte();
                        objBr.BaseStream.Position += 2;
                        objRecord.DataType = objBr.ReadByte();
                        objRecord.Size = objBr.ReadInt32();
                        lstRecords.Add(objRecord);
                    }
                    foreach (RecordInfo objRecord in lstRecords)
                    {
                        byte[] btValue = objBr.ReadBytes(objRecord.Size);
                        // Every value is appended with a leading separator. An empty (DBNull) cell
                        // turns into an empty string, so names A and B give ";A;B".
                        if (objRecord.DataType == (int)RecordDataType.StringW && objRecord.Indentifier == 1)
                            f_Row[AttachmentProp.AttachmentName] = f_Row[AttachmentProp.AttachmentName] + ";" + Encoding.Unicode.GetString(btValue);
                        else if (objRecord.Indentifier == (int)FolderRecordType.MailStoreLocation)
                            f_Row[AttachmentProp.AttachmentFileName] = f_Row[AttachmentProp.AttachmentFileName] + ";" + getMessageSourceFolderAndFileName(btValue);
                    }
                    // Jumping to the recorded boundary skips any values or padding not read above,
                    // keeping the next attachment aligned.
                    objBr.BaseStream.Position = lNextAttachment;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Closing the reader also closes the MemoryStream it wraps.
                if (objBr != null)
                    objBr.Close();
            }
        }

        /// <summary>
        /// Compound values of mails have the layout of those of events.
        /// </summary>
        private void readEmbeededValue(byte[] bt, ref DataRow f_Row, string p_colName)
        {
            // Delegates to the event parser, which fills f_Row under p_colName.
            readEmbeededValueForEvent(bt, ref f_Row, p_colName);
        }

        #endregion

        #region IReader2 / IReader

        /// <summary>
        /// Reads again every item the scan recorded for the folder and raises it, with the filter
        /// of the given parameters; nItems is the number raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessFolderItems(GetParams p_objGetParams, FolderID p_objFolderId, out uint nItems)
        {
            // Set before the lookup, so a folder absent from the map yields zero items.
            nItems = 0;
            Dictionary<object, string> dicItems = null;
            // The map is keyed by folder id string. Each inner entry pairs a typed item id with
            // the path of that item's file.
            m_dicMappingFlderToMail.TryGetValue(p_objFolderId.m_strFolderID, out dicItems);
            if (dicItems == null)
                return;
            foreach (KeyValuePair<object, string> objEntry in dicItems)
            {
                // The stop flag is checked before each item. A stop ends the loop, and items
                // already raised stay counted.
                if (m_blStopScanning)
                    break;
                bool blRaised = false;
                if (objEntry.Key is MailID)
                {
                    EmailItem objEmail = new EmailItem();
                    objEmail.olkFilePath = objEntry.Value;
                    readDataTable(readOlk15File(objEntry.Value), ref objEmail);
                    // nItems is the number raised before this item, i.e. this item's zero-based
                    // position among the raised ones. The parsed table is filled into objEmail
                    // before processing.
                    blRaised = ProcessSingleMail(ref objEmail, nItems, p_objGetParams);
                }
                else if (objEntry.Key is AppointmentID)
                {
                    CalItem objCal = new CalItem();
                    objCal.CalFilePath = objEntry.Value;
                    readDataTableForEvent(readOlk15Calender(objEntry.Value), ref objCal);
                    // Calendar, contact, note and task entries follow the same three steps with
                    // their own parser and DataTable reader.
                    blRaised = ProcessSingleCalender(ref objCal, nItems, p_objGetParams);
                }
                else if (objEntry.Key is ContactID)
                {
                    ContactsItem objContact = new ContactsItem();
                    objContact.ContactFilePath = objEntry.Value;
                    readDataTableForContact(readOlk15Contact(objEntry.Value), ref objContact);
                    blRaised = ProcessSingleContact(ref objContact, nItems, p_objGetParams);
                }
                else if (objEntry.Key is NoteID)
                {
                    NotesItem objNote = new NotesItem();
                    objNote.NoteFilePath = objEntry.Value;
                    readDataTableForNote(readOlk15Note(objEntry.Value), ref objNote);
                    blRaised = ProcessSingleNote(ref objNote, nItems, p_objGetParams);
                }
                else if (objEntry.Key is TaskID)
                {
                    TasksItem objTask = new TasksItem();
                    objTask.TaskFilePath = objEntry.Value;
                    readDataTableForTask(readOlk15Task(objEntry.Value), ref objTask);
                    blRaised = ProcessSingleTask(ref objTask, nItems, p_objGetParams);
                }
                // A key of any other type, or an item its ProcessSingle method declines, leaves
                // the count unchanged.
                if (blRaised)
                    nItems++;
            }
        }

        /// <summary>
        /// Packs the folder id and the number of raised items into the completion event. It does
        /// nothing further when no handler is attached.
        /// </summary>
        private void raiseFolderCompletionEvent(Folder p_objFolder, uint p_nItems)
        {
            ClsFolderCompletion objCompletion = new ClsFolderCompletion();
            objCompletion.m_objFolderID = p_objFolder.m_objFolderID;
            objCompletion.m_uiFolderItemsCnt = p_nItems;
            if (eFolderItemsCompletion != null)
            {
                eFolderItemsCompletion(objCompletion);
            }
        }

        /// <summary>
        /// Because nItems is an out parameter written in place, an exception in the middle of the
        /// loop still returns the count reached so far, but then no completion event is raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            uint nTotItems = 0;
            try
            {
                ProcessFolderItems(p_objGetParams, p_objFolderIds, out nTotItems);
                // The completion event follows ProcessFolderItems, so handlers see it only after
                // every item of the folder has been raised.
                raiseFolderCompletionEvent(getFolderObject(p_objFolderIds), nTotItems);
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return nTotItems;
        }

        public Mail GetMail(MailID p_objMailId)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
