/*
 * Reads the binary record files of a folder-tree mail store and serves them through IReader and
 * IReader2. Each record file holds a list of big-endian descriptors (type byte, id byte, size,
 * padding), followed by the values in the same order. The column-map methods turn a type and id
 * pair into a column name. The read methods decode the values into a one-row DataTable, which the
 * readDataTableFor methods copy into an item. The fetch methods find an item's file through
 * m_dicMappingFlderToMail, which the scan fills and which is keyed by folder id, then item id.
 * GetMail and GetCalendar keep what they fetched so that a later GetAttachment can index into its
 * attachments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using log4net;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace OLKFileReader
{
    /// <summary>
    /// The OLKReader11 members the other pieces call but do not hold: the OLK14 column maps, notes,
    /// the mailbox event and the IReader/IReader2 members.
    /// </summary>
    public partial class OLKReader11 : OlkHelper, IOLKReader, IReader2, IReader
    {
        /// <summary>
        /// The static logger is set once per process, as in OLKReader16.
        /// </summary>
        static OLKReader11()
        {
            // Shared by every instance; each catch block below writes the message and then the
            // stack trace through it.
            m_objLogger = LogManager.GetLogger("OLK Reader");
        }

        /// <summary>
        /// Names the mailbox after the scanned folder or file, gives it its own id and announces it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseMailboxFoundEvent()
        {
            try
            {
                m_strMailBoxName = m_StrFileName;
                // A new GUID on every call, so raising the event twice for the same file announces
                // two different mailbox ids.
                m_strMailBoxID = Guid.NewGuid().ToString();
                Mailbox objMailbox = new Mailbox();
                // The id pairs this reader's id with the new mailbox id, so a listener can tell
                // which reader found the mailbox.
                objMailbox.m_objMailboxID = new MailboxID(m_strReaderID, m_strMailBoxID);
                objMailbox.m_strMailboxName = m_strMailBoxName;
                // Raised only when a handler is attached; the name and id fields above are set
                // either way.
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

        #region OLK14 column maps

        /// <summary>
        /// Column of an .olk14Folder record; an empty name makes readOlk14File skip the value.
        /// </summary>
        private string getColumnNameForFolder(RecordInfo p_record)
        {
            string strColumnName = string.Empty;
            // Both the type byte and the id byte must match. For example, type 0x03 gives ParentId
            // with id 0x01 and FolderType with id 0x07; any other pair leaves the empty name.
            if (p_record.DataType == 0x20 && p_record.Indentifier == 0x00)
                strColumnName = FolderProp.FolderId;
            else if (p_record.DataType == 0x03 && p_record.Indentifier == 0x01)
                strColumnName = FolderProp.ParentId;
            else if (p_record.DataType == 0x03 && p_record.Indentifier == 0x07)
                strColumnName = FolderProp.FolderType;
            else if (p_record.DataType == 0x1F && p_record.Indentifier == 0x01)
                strColumnName = FolderProp.FolderName;
            else if (p_record.DataType == 0x07 && p_record.Indentifier == 0x01)
                strColumnName = FolderProp.FolderCreationTime;
            else if (p_record.DataType == 0x07 && p_record.Indentifier == 0x02)
                strColumnName = FolderProp.FolderModificationTime;
            return strColumnName;
        }

        /// <summary>
        /// Column of an .olk14Message record; an empty name makes readOlk14File skip the value.
        /// </summary>
        private string getColumnNameForEmail(RecordInfo p_record)
        {
            string strColumnName = string.Empty;
            // Grouped by type byte first, then by id; a type with no case, or an id not listed
            // under its case, leaves the empty name.
            switch (p_record.DataType)
            {
                case 0x20:
                    if (p_record.Indentifier == 0x00)
                        strColumnName = EmailProp.ItemId;
                    break;
                case 0x03:
                    if (p_record.Indentifier == 0x01)
                        strColumnName = EmailProp.ParentId;
                    else if (p_record.Indentifier == 0x07)
                        strColumnName = EmailProp.MessageSourceFileName;
                    break;
                case 0x1F:
                    if (p_record.Indentifier == 0x01)
                        strColumnName = EmailProp.Subject;
                    else if (p_record.Indentifier == 0x02)
                        strColumnName = EmailProp.From;
                    else if (p_record.Indentifier == 0x03)
                        strColumnName = EmailProp.To;
                    else if (p_record.Indentifier == 0x04)
                        strColumnName = EmailProp.CC;
                    else if (p_record.Indentifier == 0x05)
                        strColumnName = EmailProp.Bcc;
                    else if (p_record.Indentifier == 0x06)
                        strColumnName = EmailProp.Body;
                    break;
                case 0x1E:
                    if (p_record.Indentifier == 0x01)
                        strColumnName = EmailProp.MessageId;
                    break;
                case 0x0B:
                    if (p_record.Indentifier == 0x08)
                        strColumnName = EmailProp.Unread;
                    break;
                case 0x0D:
                    // Two ids map to the same AttachmentName column, so a record carrying either
                    // one fills it.
                    if (p_record.Indentifier == 0x21 || p_record.Indentifier == 0x05)
                        strColumnName = EmailProp.AttachmentName;
                    else if (p_record.Indentifier == 0x80)
                        strColumnName = EmailProp.Categories;
                    break;
                case 0x07:
                    if (p_record.Indentifier == 0x01)
                        strColumnName = EmailProp.ReceivedTime;
                    else if (p_record.Indentifier == 0x02)
                        strColumnName = EmailProp.SentTime;
                    else if (p_record.Indentifier == 0x03)
                        strColumnName = EmailProp.LastModificationTime;
                    break;
            }
            return strColumnName;
        }

        /// <summary>
        /// Column of a value inside an attachment block: the name, or the number of the
        /// .olk14MsgAttach file that holds the data.
        /// </summary>
        private string getAttColumnName(RecordInfo p_record)
        {
            string strColumnName = string.Empty;
            // The name comes from either type 0x1E or type 0x1F, as long as the id is 0x01.
            if ((p_record.DataType == 0x1F || p_record.DataType == 0x1E) && p_record.Indentifier == 0x01)
                strColumnName = AttachmentProp.AttachmentName;
            else if (p_record.DataType == 0x03 && p_record.Indentifier == 0x02)
                strColumnName = AttachmentProp.AttachmentSourceFileNo;
            return strColumnName;
        }

        #endregion

        #region Notes and contacts

        /// <summary>
        /// Reads an .olk14Note record (the layout of readOlk14Task) into a one-row table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable readOlk14Note(string p_strFilePath)
        {
            // Columns are added only when a value for them is met, so a note lacking a property
            // has no such column and readDataTableForNote has nothing to copy for it.
            DataTable objDataTable = new DataTable();
            BinaryReader objBr = null;
            ArrayList arrRecords = new ArrayList();
            try
            {
                // Opened for reading only; the reader is closed in the finally block whatever
                // happens.
                objBr = new BinaryReader(new FileStream(p_strFilePath, FileMode.Open, FileAccess.Read));
                DataRow dr = objDataTable.NewRow();
                // The header fields sit at fixed offsets: a big-endian entry count at 20, two
                // skipped bytes, a four-byte value read only to move past it, then six more
                // skipped bytes before the descriptors.
                objBr.BaseStream.Position = 20;
                ushort entriesCount = ReverseBytes((ushort)objBr.ReadInt16());
                objBr.BaseStream.Position += 2;
                ReverseBytes(objBr.ReadUInt32());
                objBr.BaseStream.Position += 6;
                // Each descriptor takes 8 bytes: type, id, a big-endian size and 2 bytes of
                // padding. All descriptors come before any value.
                for (int i = 0; i < entriesCount; ++i)
                {
                    RecordInfo objRecord = new RecordInfo();
                    objRecord.DataType = objBr.ReadByte();
                    objRecord.Indentifier = objBr.ReadByte();
                    // Sizes are stored big-endian, so the bytes are reversed before the size is
                    // used as a length.
                    objRecord.Size = (int)ReverseBytes(objBr.ReadUInt32());
                    arrRecords.Add(objRecord);
                    objBr.BaseStream.Position += 2;
                }
                objBr.BaseStream.Position -= 2;
                // Values follow in descriptor order, so the n-th value belongs to the n-th
                // descriptor.
                foreach (RecordInfo objRecord in arrRecords)
                {
                    string strColumnName = string.Empty;
                    if (objRecord.DataType == 0x20 && objRecord.Indentifier == 0x00)
                        strColumnName = NotesProp.ItemId;
                    else if (objRecord.DataType == 0x03 && objRecord.Indentifier == 0x01)
                        strColumnName = NotesProp.ParentId;
                    else if (objRecord.DataType == 0x1F && objRecord.Indentifier == 0x01)
                        strColumnName = NotesProp.Subject;
                    else if (objRecord.DataType == 0x1F && objRecord.Indentifier == 0x02)
                        strColumnName = NotesProp.TextBody;
                    else if (objRecord.DataType == 0x0D && objRecord.Indentifier == 0x80)
                        strColumnName = NotesProp.Categories;
                    else if (objRecord.DataType == 0x07 && objRecord.Indentifier == 0x01)
                        strColumnName = NotesProp.CreationTime;
                    else if (objRecord.DataType == 0x07 && objRecord.Indentifier == 0x03)
                        strColumnName = NotesProp.LastModificationTime;
                    // The value is read before the name check so that an unmapped record still
                    // consumes its bytes and the next value starts in the right place.
                    byte[] btValue = readBoundedBytes(objBr, objRecord.Size);
                    if (string.IsNullOrEmpty(strColumnName))
                        continue;
                    if (!objDataTable.Columns.Contains(strColumnName))
                        objDataTable.Columns.Add(strColumnName, objRecord.DataType == 0x07 ? typeof(DateTime) : typeof(string));
                    switch (objRecord.DataType)
                    {
                        case 0x03:
                        case 0x20:
                            // Four-byte big-endian numbers, kept as decimal text.
                            dr[strColumnName] = ReverseBytes(BitConverter.ToUInt32(btValue, 0)).ToString();
                            break;
                        case 0x1F:
                            // Text values are decoded as big-endian UTF-16.
                            dr[strColumnName] = Encoding.BigEndianUnicode.GetString(btValue, 0, btValue.Length);
                            break;
                        case 0x0D:
                            // Size / 4 category ids, each a big-endian four-byte number; a 12-byte
                            // value, for example, holds 3 ids at offsets 0, 4 and 8.
                            byte noOfCategories = (byte)(objRecord.Size / 4);
                            int[] arrCategories = new int[noOfCategories];
                            for (int k = 0; k < noOfCategories; k++)
                            {
                                arrCategories[k] = (int)ReverseBytes(BitConverter.ToUInt32(btValue, k * 4));
                            }
                            // The ids are passed on with the row and the table by reference, so
                            // readCategoriesForDataTable sets the column value itself.
                            readCategoriesForDataTable(noOfCategories, arrCategories, ref dr, strColumnName, ref objDataTable);
                            break;
                        case 0x07:
                            // A big-endian count of seconds, added to the fixed base date.
                            dr[strColumnName] = new DateTime(1904, 1, 1).AddSeconds(ReverseBytes(btValue));
                            break;
                    }
                }
                // The row is added only after every value has been decoded; a failure partway
                // leaves the table with no rows.
                objDataTable.Rows.Add(dr);
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Closing the BinaryReader also closes the FileStream it wraps.
                if (objBr != null)
                {
                    objBr.Close();
                    objBr = null;
                }
            }
            return objDataTable;
        }

        /// <summary>
        /// Fills a NotesItem from the last row of a note table, as OLKReader16 does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readDataTableForNote(DataTable f_objDataTable, ref NotesItem ObjNote)
        {
            try
            {
                // Takes the last row. When readOlk14Note failed and the table has no rows, this
                // index throws, the error is logged and the note keeps whatever it already had.
                DataRow drRow = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];
                foreach (DataColumn objColumn in drRow.Table.Columns)
                {
                    // Null and empty values are skipped, so they never overwrite what the caller
                    // already set on the note.
                    if (drRow[objColumn.ColumnName] == DBNull.Value || drRow[objColumn.ColumnName].ToString() == string.Empty)
                        continue;
                    // Column names are matched as literal strings; a column whose name differs
                    // from all of these is ignored.
                    switch (objColumn.ColumnName)
                    {
                        case "ParentId":
                            ObjNote.ParentId = drRow[objColumn.ColumnName].ToString();
                            break;
                        case "ItemId":
                            ObjNote.ItemId = drRow[objColumn.ColumnName].ToString();
                            break;
                        case "Subject":
                            ObjNote.Subject = drRow[objColumn.ColumnName].ToString();
                            break;
                        case "Categories":
                            ObjNote.Categories = drRow[objColumn.ColumnName].ToString();
                            break;
                        case "CreationTime":
                            // The cast holds because readOlk14Note gives time columns the DateTime
                            // type.
                            ObjNote.CreationTime = (DateTime)drRow[objColumn.ColumnName];
                            break;
                        case "LastModificationTime":
                            ObjNote.LastModificationTime = (DateTime)drRow[objColumn.ColumnName];
                            break;
                        case "TextBody":
                            ObjNote.TextBody = drRow[objColumn.ColumnName].ToString();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Counts the *.olk14Note files of the four-level layout under the first directory, as
        /// getAllTaskCount does for tasks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private short getAllNoteCount(DirectoryInfo[] f_Alldir)
        {
            short counter = 0;
            try
            {
                // Only f_Alldir[0] is walked, through four levels of subfolders, and note files
                // are counted only at the fourth level.
                foreach (DirectoryInfo versionDir in getDirectoryInfo(f_Alldir[0].FullName))
                    foreach (DirectoryInfo entryDir in getDirectoryInfo(versionDir.FullName))
                        foreach (DirectoryInfo folderDir in getDirectoryInfo(entryDir.FullName))
                            foreach (DirectoryInfo messageDir in getDirectoryInfo(folderDir.FullName))
                                counter += (short)getAllFiles(messageDir.FullName, "*.olk14Note").Length;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return counter;
        }

        /// <summary>
        /// Quick scan of contacts: the four-level layout under the first directory, as readAllEvent
        /// walks it for events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllContact(DirectoryInfo[] f_Alldir)
        {
            // Counts the contacts handled so far, and also serves as the index passed to
            // ProcessSingleContact.
            uint contactCount = 0;
            try
            {
                // The total is taken up front so that progress can be scaled against it.
                short totalContacts = getAllContactCount(f_Alldir);
                foreach (DirectoryInfo versionDir in getDirectoryInfo(f_Alldir[0].FullName))
                    foreach (DirectoryInfo entryDir in getDirectoryInfo(versionDir.FullName))
                        foreach (DirectoryInfo folderDir in getDirectoryInfo(entryDir.FullName))
                            foreach (DirectoryInfo messageDir in getDirectoryInfo(folderDir.FullName))
                                foreach (FileInfo objFile in getAllFiles(messageDir.FullName, "*.olk14Contact"))
                                {
                                    // Checked before each file, so StopProcess ends the walk after
                                    // the contact in progress.
                                    if (m_blStopScanning)
                                        return;
                                    DataTable dtContact = readOlk14Contact(objFile.FullName);
                                    ContactsItem objContact = new ContactsItem();
                                    objContact.ContactFilePath = objFile.FullName;
                                    readDataTableForContact(dtContact, ref objContact);
                                    // No GetParams is given for contacts raised during this walk.
                                    ProcessSingleContact(ref objContact, contactCount, null);
                                    contactCount++;
                                    // Progress runs from 10 to 100 across the contacts. With 20
                                    // contacts, after the 5th one the value is 5 * 90 / 20 = 22 in
                                    // integer division, and 22 + 10 = 32.
                                    short percent = (short)((contactCount * 90) / totalContacts + 10);
                                    // Reported only when it rises above the last value, so an
                                    // unchanged percentage is not sent again.
                                    if (percent > m_PreviousPercent)
                                    {
                                        updateReaderPercent(percent);
                                    }
                                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        #endregion

        #region Compound values and attachment files

        /// <summary>
        /// One entry of a compound value (the OLK14 form of readSingleItemForEvent): a big-endian
        /// descriptor count, 10 skipped bytes, descriptors {type, id, BE size, 2 pad}, then the
        /// values. Gives "name&lt;address&gt;", or the bare address when the name is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string readSingleItem(byte[] btSingleItem)
        {
            string strAddress = string.Empty;
            string strName = string.Empty;
            BinaryReader objBr = null;
            try
            {
                // Works on the bytes already in memory, so no file is opened here.
                objBr = new BinaryReader(new MemoryStream(btSingleItem));
                // Unlike the file layout, the count sits at offset 0 and the descriptors start 10
                // bytes after it.
                ushort noOfRecords = ReverseBytes((ushort)objBr.ReadInt16());
                objBr.BaseStream.Position += 10;
                ArrayList arrRecords = new ArrayList();
                for (int i = 0; i < noOfRecords; i++)
                {
                    RecordInfo objRecord = new RecordInfo();
                    objRecord.DataType = objBr.ReadByte();
                    objRecord.Indentifier = objBr.ReadByte();
                    objRecord.Size = (int)ReverseBytes(objBr.ReadUInt32());
                    objBr.BaseStream.Position += 2;
                    arrRecords.Add(objRecord);
                }
                foreach (RecordInfo objRecord in arrRecords)
                {
                    // Values are read in descriptor order; values of other types are read and
                    // dropped so the stream stays aligned.
                    byte[] btValue = objBr.ReadBytes(objRecord.Size);
                    // A later record of the same type replaces an earlier one.
                    if (objRecord.DataType == 0x1E)
                        strAddress = Encoding.ASCII.GetString(btValue);
                    else if (objRecord.DataType == 0x1F)
                        strName = Encoding.BigEndianUnicode.GetString(btValue);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (objBr != null)
                    objBr.Close();
            }
            // For a name N and an address A this gives "N<A>". If reading failed partway, whatever
            // had been decoded is still used.
            return string.IsNullOrEmpty(strName) ? strAddress : strName + "<" + strAddress + ">";
        }

        /// <summary>
        /// Attendee lists of events have the compound layout of readEmbeededValue.
        /// </summary>
        private void readEmbeededValueForEvent(byte[] bt, ref DataRow f_Row, string p_strColumnName)
        {
            // Event attendee lists share the compound layout, so this only forwards to
            // readEmbeededValue.
            readEmbeededValue(bt, ref f_Row, p_strColumnName);
        }

        /// <summary>
        /// The dictionary form of getAttachmentSourceFilePath: the binary file (event attachment,
        /// contact image or mail attachment, by the record's kind) whose number after '_' is
        /// p_strFileNo; null when none is listed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getAttachmentSourceFilePathFromDictionary(string p_strOlkFilePath, string p_strFileNo)
        {
            // The extension is chosen from the record file's path: event files look for
            // .olk14CalAttach, contact files for .olk14Image, and all others for .olk14MsgAttach.
            string strExtension = ".olk14MsgAttach";
            if (p_strOlkFilePath.Contains(".olk14Event"))
                strExtension = ".olk14CalAttach";
            else if (p_strOlkFilePath.Contains(".olk14Contact"))
                strExtension = ".olk14Image";
            try
            {
                // Numbers are compared as integers, so "007" and "7" match. Any parse error is
                // logged and gives null.
                int intFileNo = int.Parse(p_strFileNo);
                // The search is linear and the first matching key wins; the entry's value, not its
                // key, is returned.
                foreach (KeyValuePair<string, string> objEntry in m_dicAllOlkFilePaths)
                {
                    if (objEntry.Key.EndsWith(strExtension) && objEntry.Key.Contains("_") &&
                        int.Parse(Path.GetFileNameWithoutExtension(objEntry.Key).Substring(objEntry.Key.IndexOf('_') + 1)) == intFileNo)
                    {
                        return objEntry.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return null;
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
            nItems = 0;
            Dictionary<object, string> dicItems = null;
            // A folder the scan never recorded has no entry and yields zero items.
            m_dicMappingFlderToMail.TryGetValue(p_objFolderId.m_strFolderID, out dicItems);
            if (dicItems == null)
                return;
            foreach (KeyValuePair<object, string> objEntry in dicItems)
            {
                // StopProcess is honoured between items; items already raised stay counted.
                if (m_blStopScanning)
                    break;
                bool blRaised = false;
                // The key's runtime type decides which reader and which ProcessSingle method are
                // used; a key of any other type is passed over.
                if (objEntry.Key is MailID)
                {
                    EmailItem objEmail = new EmailItem();
                    objEmail.olkFilePath = objEntry.Value;
                    readDataTable(readOlk14File(objEntry.Value), ref objEmail);
                    // nItems is passed as the item's index and grows only when an item is raised,
                    // so items that are not raised do not use up an index.
                    blRaised = ProcessSingleMail(ref objEmail, nItems, p_objGetParams);
                }
                else if (objEntry.Key is AppointmentID)
                {
                    CalItem objCal = new CalItem();
                    objCal.CalFilePath = objEntry.Value;
                    readDataTableForEvent(readOlk14Calender(objEntry.Value), ref objCal);
                    blRaised = ProcessSingleCalender(ref objCal, nItems, p_objGetParams);
                }
                else if (objEntry.Key is ContactID)
                {
                    ContactsItem objContact = new ContactsItem();
                    objContact.ContactFilePath = objEntry.Value;
                    readDataTableForContact(readOlk14Contact(objEntry.Value), ref objContact);
                    blRaised = ProcessSingleContact(ref objContact, nItems, p_objGetParams);
                }
                else if (objEntry.Key is NoteID)
                {
                    NotesItem objNote = new NotesItem();
                    objNote.NoteFilePath = objEntry.Value;
                    readDataTableForNote(readOlk14Note(objEntry.Value), ref objNote);
                    blRaised = ProcessSingleNote(ref objNote, nItems, p_objGetParams);
                }
                else if (objEntry.Key is TaskID)
                {
                    TasksItem objTask = new TasksItem();
                    objTask.TaskFilePath = objEntry.Value;
                    readDataTableForTask(readOlk14Task(objEntry.Value), ref objTask);
                    blRaised = ProcessSingleTask(ref objTask, nItems, p_objGetParams);
                }
                if (blRaised)
                    nItems++;
            }
        }

        private void raiseFolderCompletionEvent(Folder p_objFolder, uint p_nItems)
        {
            ClsFolderCompletion objCompletion = new ClsFolderCompletion();
            objCompletion.m_objFolderID = p_objFolder.m_objFolderID;
            objCompletion.m_uiFolderItemsCnt = p_nItems;
            // The event carries the folder's id together with the count of items raised.
            if (eFolderItemsCompletion != null)
            {
                eFolderItemsCompletion(objCompletion);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            uint nTotItems = 0;
            try
            {
                // nTotItems is an out argument, which C# binds by reference, so if reading throws
                // partway the count raised so far is still returned.
                ProcessFolderItems(p_objGetParams, p_objFolderIds, out nTotItems);
                // The completion event comes after the items and carries the same count. If
                // m_objOlkFolders has no Folder for the id, the error is logged and no completion
                // event is raised.
                raiseFolderCompletionEvent((Folder)m_objOlkFolders[p_objFolderIds.m_strFolderID], nTotItems);
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return nTotItems;
        }

        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            // Without GetParams, null is passed on to the ProcessSingle methods.
            return GetFolderItems(null, p_objFolderIds);
        }

        /// <summary>
        /// The file the scan recorded for an item of the folder; null when none matches.
        /// </summary>
        private string getItemFilePath(FolderID p_objFolderId, Predicate<object> p_isItem)
        {
            Dictionary<object, string> dicItems = null;
            m_dicMappingFlderToMail.TryGetValue(p_objFolderId.m_strFolderID, out dicItems);
            if (dicItems != null)
            {
                foreach (KeyValuePair<object, string> objEntry in dicItems)
                {
                    // The first entry the predicate accepts wins, in the dictionary's own order.
                    if (p_isItem(objEntry.Key))
                        return objEntry.Value;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            Mail objMail = null;
            try
            {
                // The mail is looked up only in the folder named in its own id, matched by its
                // mail id string.
                string strFilePath = getItemFilePath(p_objMailId.m_objFolderID, o => o is MailID && ((MailID)o).m_strMailID == p_objMailId.m_strMailID);
                // No matching entry leaves objMail null, and the caller receives null.
                if (strFilePath != null)
                {
                    EmailItem objEmail = new EmailItem();
                    objEmail.olkFilePath = strFilePath;
                    readDataTable(readOlk14File(strFilePath), ref objEmail);
                    objMail = new Mail();
                    objMail.m_objMailID = p_objMailId;
                    // The values read from the file are mapped onto the Mail returned to the
                    // caller.
                    SysMapEmailProperties(ref objMail, ref objEmail);
                    // Kept so that GetAttachment can serve this mail's attachments; a failed
                    // lookup leaves the previously kept mail in place.
                    m_MailObj = objMail;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objMail;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            AppointmentItem objAppointment = null;
            try
            {
                // Matched by the appointment id string, within the folder named in that id.
                string strFilePath = getItemFilePath(p_objCalendarID.m_objFolderID, o => o is AppointmentID && ((AppointmentID)o).strCalendarID == p_objCalendarID.strCalendarID);
                if (strFilePath != null)
                {
                    CalItem objCal = new CalItem();
                    objCal.CalFilePath = strFilePath;
                    readDataTableForEvent(readOlk14Calender(strFilePath), ref objCal);
                    objAppointment = new AppointmentItem();
                    objAppointment.Appointment_ID = p_objCalendarID;
                    SysMapAppointmentItemProp(ref objAppointment, ref objCal);
                    // Kept for GetAttachment, in the same way as m_MailObj.
                    m_AppointmentObj = objAppointment;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objAppointment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            ContactItem objContactItem = null;
            try
            {
                string strFilePath = getItemFilePath(p_objContactID.m_objFolderID, o => o is ContactID && ((ContactID)o).strContactID == p_objContactID.strContactID);
                if (strFilePath != null)
                {
                    ContactsItem objContact = new ContactsItem();
                    objContact.ContactFilePath = strFilePath;
                    readDataTableForContact(readOlk14Contact(strFilePath), ref objContact);
                    objContactItem = new ContactItem();
                    objContactItem.Contact_ID = p_objContactID;
                    // The class type is set before the mapping runs.
                    objContactItem.m_objIPMClassType = IPMClassType.CONTACT;
                    SysMapContactItemProp(ref objContactItem, ref objContact);
                    // Kept as the last contact fetched.
                    m_ContactObj = objContactItem;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objContactItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            NoteItem objNoteItem = null;
            try
            {
                string strFilePath = getItemFilePath(p_objNoteID.m_objFolderID, o => o is NoteID && ((NoteID)o).strNoteID == p_objNoteID.strNoteID);
                if (strFilePath != null)
                {
                    NotesItem objNote = new NotesItem();
                    objNote.NoteFilePath = strFilePath;
                    readDataTableForNote(readOlk14Note(strFilePath), ref objNote);
                    objNoteItem = new NoteItem();
                    objNoteItem.Note_ID = p_objNoteID;
                    objNoteItem.m_objIPMClassType = IPMClassType.Notes;
                    SysMapNoteProperties(ref objNoteItem, ref objNote);
                    // Kept as the last note fetched.
                    m_NoteObj = objNoteItem;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objNoteItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TaskItem objTaskItem = null;
            try
            {
                string strFilePath = getItemFilePath(p_objTaskID.m_objFolderID, o => o is TaskID && ((TaskID)o).strTaskID == p_objTaskID.strTaskID);
                if (strFilePath != null)
                {
                    TasksItem objTask = new TasksItem();
                    objTask.TaskFilePath = strFilePath;
                    readDataTableForTask(readOlk14Task(strFilePath), ref objTask);
                    objTaskItem = new TaskItem();
                    objTaskItem.Task_ID = p_objTaskID;
                    objTaskItem.m_objIPMClassType = IPMClassType.TASK;
                    SysMapTaskProperties(ref objTaskItem, ref objTask);
                    // Kept as the last task fetched.
                    m_TaskObj = objTaskItem;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objTaskItem;
        }

        /// <summary>
        /// An attachment of the mail or appointment fetched last, by its position, as in
        /// OLKReader16.
        /// </summary>
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            Attachment objAttach = null;
            try
            {
                // The generic id of the item id names its kind: the appointment type's full name
                // selects the appointment fetched last, and anything else selects the mail fetched
                // last.
                ArrayList arrAttachments = string.Equals(p_objAttachmentID.m_objItemID.m_strGenericID, "TORTEZA.SysMessagingItems.AppointmentID")
                    ? m_AppointmentObj.Attachments : m_MailObj.Attachments;
                // The attachment id is a zero-based position in that list; "2", for example, gives
                // the third attachment. An id that is out of range or not a number, or no item
                // fetched yet, is logged and gives null.
                objAttach = (Attachment)arrAttachments[int.Parse(p_objAttachmentID.m_strAttachmentID)];
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objAttach;
        }

        public Mail GetMail(MailID p_objMailId)
        {
            return GetMail(null, p_objMailId);
        }

        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        public string GetReaderSubType()
        {
            // A fixed sub-type string for this reader.
            return "2011";
        }

        public void Reset()
        {
            // Clears both flags so that a stopped reader can scan again.
            m_blRest = false;
            m_blStopScanning = false;
        }

        public bool StopProcess()
        {
            // The scan loops check this flag between items; the method always returns true.
            m_blStopScanning = true;
            return m_blStopScanning;
        }

        #endregion
    }
}
