/*
 * Turns per-item binary record files into reader items and raises found events for them. For
 * tasks, readOlk14Task parses one file into a single-row DataTable, using getColumnNameForTask to
 * decide which records become columns, and readDataTableForTask copies that row onto a TasksItem.
 * For notes, readAllNote walks a fixed four-level directory tree. It turns each note file into a
 * NotesItem and passes it to ProcessSingleNote, which builds the NoteItem, records its file path
 * and applies any filter before raising the event. Both raise methods share m_objHshTable,
 * m_objOlkFolders and f_RecoveredFolderCnt, so recovered folders are numbered across tasks and
 * notes together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Runtime;
using log4net;
using log4net.Config;

using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using System.Data;
using System.Runtime.CompilerServices;

namespace OLKFileReader
{
    public partial class OLKReader11:IOLKReader
    {
        #region Tasks
        /// <summary>
        /// Sets the folder type, gives the item a folder path or creates a recovered folder for an
        /// unknown parent, then raises eventTaskFound. Returns true unless something throws, in
        /// which case the error is logged and false is returned. A handler that throws inside
        /// eventTaskFound also makes the result false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool raiseTaskFoundEvent(ref TaskItem sysTasksItem, ref TasksItem objTask, uint p_EventCount)
        {
            bool retVal = false;
            try
            {
                // The folder type is set on the item's own folder ID so that subscribers see the
                // Tasks type whichever branch below runs.
                sysTasksItem.Task_ID.m_objFolderID.m_FolderType = (int)FolderType.Tasks;

                if (m_objHshTable.ContainsKey(objTask.ParentId))
                {
                    // The path is the mailbox name plus whatever getFolderPath builds from the
                    // folder chain, wrapped in backslashes. If getFolderPath returned "\A", the
                    // result would be "\" + mailbox + "\A\".
                    sysTasksItem.FolderPath = "\\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, objTask.ParentId) + "\\";
                    // Item counts on folders are only kept during a scan, not when items are
                    // fetched later on demand.
                    if (m_blScanningIsInProgress)
                    {

                        // Reads the folder entry, increments its count and stores it back. If the
                        // parent has no entry in m_objOlkFolders, or the entry is not a Folder,
                        // the exception is swallowed and only the count is lost.
                        try
                        {
                            Folder tmpFolder = (Folder)m_objOlkFolders[objTask.ParentId];
                            tmpFolder.FolderItemCount++;
                            m_objOlkFolders[objTask.ParentId] = tmpFolder;
                        }
                        catch
                        {
                        }

                    }
                }
                else
                {
                    // The counter is shared with raiseNoteFoundEvent, so recovered folder names
                    // keep increasing across both item kinds.
                    f_RecoveredFolderCnt++;
                    FolderObj newFolder;
                    newFolder = new FolderObj();
                    newFolder.FolderId = objTask.ParentId;
                    newFolder.ParentFolderId = m_strMailBoxID;
                    newFolder.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    newFolder.FolderType = FolderType.Tasks.ToString();
                    // The folder must be registered before getFolderPath is called on the next
                    // lines so that the path lookup can find it. Registering it also sends later
                    // tasks with the same ParentId into the known-parent branch instead of
                    // creating another recovered folder.
                    m_objHshTable[newFolder.FolderId] = newFolder;
                    Folder f_objFolder = new Folder(new FolderID(m_strReaderID, m_strMailBoxID, newFolder.FolderId), m_strMailBoxName, m_strMailBoxID, newFolder.strFolderName);
                    f_objFolder.m_folderPath = getFolderPath(ref m_objHshTable, newFolder.FolderId);
                    f_objFolder.m_FolderType = FolderType.Tasks;
                    // Starts at 1 because the task that caused the folder to be created is its
                    // first item.
                    f_objFolder.FolderItemCount = 1;
                    // The bare path from getFolderPath is overwritten here with the same
                    // mailbox-and-backslash wrapping used for known folders.
                    f_objFolder.m_folderPath = "\\" + m_strMailBoxName + f_objFolder.m_folderPath + "\\";
                    m_objOlkFolders[f_objFolder.m_objFolderID.m_strFolderID] = f_objFolder;
                    // eGetFolder is only notified here, for folders created on the fly, and is
                    // skipped when no handler is attached.
                    if (eGetFolder != null)
                    {
                        eGetFolder(f_objFolder);
                    }
                }
                // The found event fires in both branches, after the folder bookkeeping is done.
                if (eventTaskFound != null)
                {
                    eventTaskFound(sysTasksItem);
                }
                retVal = true;
            }
            catch (Exception ex)
            {
                retVal = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Parses one file into a DataTable with one row. The method first reads a header of
        /// entries, then reads the values in the same order as those entries. On any header or open
        /// failure it logs and returns whatever was built: either null, or a table with no rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable readOlk14Task(string p_strFilePath)
        {
            DataTable f_objDataTable = null;
            FileStream objFile = null;
            BinaryReader objBr = null;
            ArrayList RecordInfoArray = null;
            try
            {
                objFile = new FileStream(p_strFilePath, FileMode.Open, FileAccess.Read);
                objBr = new BinaryReader(objFile);
                // The entry count sits at byte offset 20.
                objBr.BaseStream.Position = 20;
                int counter = 0;
                RecordInfo tmpRecordInfo;
                f_objDataTable = new DataTable();
                DataRow dr = f_objDataTable.NewRow();
                RecordInfoArray = new ArrayList();
                // BinaryReader reads little-endian, so ReverseBytes is used to turn the big-endian
                // count into a number. Bytes 00 03 give 3 entries.
                ushort entriesCount = ReverseBytes((ushort)objBr.ReadInt16());
                objBr.BaseStream.Position += 2;
                // This value is read and thrown away; the read only advances the stream by four
                // bytes.
                ReverseBytes(objBr.ReadUInt32());
                objBr.BaseStream.Position += 6;
                // Each entry takes 8 bytes: type byte, identifier byte, 4-byte big-endian size,
                // then 2 bytes that are skipped. With 5 entries starting at offset 34, the loop
                // ends at 74.
                for (int i = 0; i < entriesCount; ++i)
                {
                    tmpRecordInfo = new RecordInfo();
                    tmpRecordInfo.DataType = objBr.ReadByte();
                    tmpRecordInfo.Indentifier = objBr.ReadByte();
                    int size = objBr.ReadInt32();
                    tmpRecordInfo.Size = (int)ReverseBytes((uint)size);
                    // Inserting at the running counter is the same as appending, so the list keeps
                    // file order, which is the order the values are read in.
                    RecordInfoArray.Insert(counter++, tmpRecordInfo);
                    objBr.BaseStream.Position += 2;
                }
                // Steps back over the last 2-byte skip, so the values start 2 bytes before the end
                // of the entry table. In the 5-entry example they start at 72, not 74.
                objBr.BaseStream.Position -= 2;
                for (int i = 0; i < RecordInfoArray.Count; i++)
                {
                    String StrDisplayTo = string.Empty;
                    byte[] DisplayTo = null;
                    RecordInfo tempRecordInfo = (RecordInfo)RecordInfoArray[i];
                    string f_strColumnName = string.Empty;
                    // Column names are only looked up for paths containing ".olk14Task". For any
                    // other path, every record is skipped by its size and the table gets one empty
                    // row.
                    if (p_strFilePath.Contains(".olk14Task"))
                    {
                        f_strColumnName = getColumnNameForTask(tempRecordInfo);
                    }
                    if (!string.IsNullOrEmpty(f_strColumnName))
                    {
                        switch (tempRecordInfo.DataType)
                        {
                            // Reads exactly four big-endian bytes, whatever Size says, and stores
                            // the number as text in an untyped column.
                            case 0x03:
                                #region int32
                                try
                                {
                                    UInt32 value = ReverseBytes(objBr.ReadUInt32());
                                    if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                    {
                                        f_objDataTable.Columns.Add(f_strColumnName);
                                    }
                                    dr[f_strColumnName] = value.ToString();
                                    // These continue statements go on with the outer for loop. A
                                    // failed read only skips the current record, and the stream
                                    // stays wherever the failed read left it.
                                    continue;

                                }
                                catch (Exception ex)
                                {
                                    continue;
                                }
                                #endregion
                            case 0x0D:
                                #region PtypMultipleBinary
                                try
                                {
                                    // Identifier 0x80 holds a list of 4-byte big-endian lengths.
                                    // For example, Size 12 gives 3 lengths, read from offsets 0, 4
                                    // and 8 of the buffer.
                                    if (tempRecordInfo.Indentifier == 0x80)
                                    {
                                        DisplayTo = objBr.ReadBytes(tempRecordInfo.Size);
                                        // The count is cut down to a byte, so a Size of 1024 gives
                                        // 256 entries, which wraps to 0 and reads no lengths.
                                        byte noOfCategories = (byte)(tempRecordInfo.Size / 4);
                                        int[] f_arrCategoriesSize = new int[noOfCategories];

                                        for (int k = 0, j = 0; k < noOfCategories; k++, j++)
                                        {
                                            UInt32 value = ReverseBytes((System.BitConverter.ToUInt32(DisplayTo, k * 4)));
                                            f_arrCategoriesSize[j] = (int)value;
                                        }

                                        if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                        {
                                            f_objDataTable.Columns.Add(f_strColumnName);
                                        }
                                        // The lengths, the row and the table are passed to
                                        // readCategoriesForDataTable to fill in the column.
                                        readCategoriesForDataTable(noOfCategories, f_arrCategoriesSize, ref dr, f_strColumnName, ref f_objDataTable);
                                    }
                                    else if (tempRecordInfo.Indentifier == 0x07)
                                    {
                                        // For identifier 0x07 the column is created but the bytes
                                        // are only read to move past them; no value is stored.
                                        if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                        {
                                            f_objDataTable.Columns.Add(f_strColumnName);
                                        }
                                        DisplayTo = objBr.ReadBytes(tempRecordInfo.Size);
                                    }
                                    continue;

                                }
                                catch (Exception ex)
                                {
                                    continue;
                                }
                                #endregion
                            case 0x02:
                                #region int16
                                try
                                {
                                    // Only identifier 0x81, which getColumnNameForTask maps to
                                    // Priority, is decoded, as two big-endian bytes. Any other
                                    // identifier is skipped by its size.
                                    if (tempRecordInfo.Indentifier == 0x81)
                                    {
                                        UInt16 int16 = objBr.ReadUInt16();
                                        {
                                            int16 = ReverseBytes(int16);
                                            if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                            {
                                                f_objDataTable.Columns.Add(f_strColumnName);
                                            }
                                            // The UInt16 goes into an untyped column, so the row
                                            // holds it as a string.
                                            dr[f_strColumnName] = int16;
                                        }

                                    }
                                    else
                                    {
                                        objBr.BaseStream.Position += tempRecordInfo.Size;
                                    }
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    continue;
                                }
                                #endregion
                            case 0x1F:
                                #region Unicode
                                try
                                {
                                    // Reads Size bytes as big-endian UTF-16, so the bytes 00 41 00
                                    // 42 decode to "AB".
                                    DisplayTo = objBr.ReadBytes(tempRecordInfo.Size);
                                    StrDisplayTo = Encoding.BigEndianUnicode.GetString(DisplayTo, 0, DisplayTo.Length);
                                    if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                    {
                                        f_objDataTable.Columns.Add(f_strColumnName);
                                    }
                                    dr[f_strColumnName] = StrDisplayTo;
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    continue;
                                }
                                #endregion
                            // Reads a single byte whatever Size says, and stores it in a column
                            // typed Boolean.
                            case 0x0B:
                                #region Boolean
                                try
                                {
                                    short b = (short)objBr.ReadByte();
                                    if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                    {
                                        f_objDataTable.Columns.Add(f_strColumnName, Type.GetType("System.Boolean"));
                                    }
                                    // Identifier 0x08, which is IsCompleted, is inverted: 0 means
                                    // true and any other byte means false. For every other
                                    // identifier, only 1 means true.
                                    if (tempRecordInfo.Indentifier == 0x08)
                                    {
                                        if (b == 0x00)
                                        {
                                            dr[f_strColumnName] = true;
                                        }
                                        else
                                        {
                                            dr[f_strColumnName] = false;
                                        }
                                    }
                                    else
                                    {
                                        if (b == 0x01)
                                        {
                                            dr[f_strColumnName] = true;
                                        }
                                        else
                                        {
                                            dr[f_strColumnName] = false;
                                        }
                                    }
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    continue;
                                }
                                #endregion
                            // ReverseBytesForEvent turns the Size bytes into a number of seconds
                            // counted from the start of 1904. A value of 86400 therefore lands one
                            // day after that start.
                            case 0x07:
                                #region Date
                                try
                                {
                                    DisplayTo = objBr.ReadBytes(tempRecordInfo.Size);
                                    Double value = ReverseBytesForEvent(DisplayTo);
                                    DateTime dateTimeValue = new DateTime(1904, 1, 1).AddSeconds(value);

                                    if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                    {
                                        // The column is typed DateTime so that
                                        // readDataTableForTask can unbox the value directly.
                                        DataColumn objDataColumn = new DataColumn(f_strColumnName, Type.GetType("System.DateTime"));
                                        f_objDataTable.Columns.Add(objDataColumn);
                                    }
                                    dr[f_strColumnName] = dateTimeValue;
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    continue;
                                }
                                #endregion
                            case 0x20:
                                #region Double / Int64
                                try
                                {
                                    // Identifier 0x00, mapped to ItemId, is always read as four
                                    // big-endian bytes. Other identifiers are decoded by Size: 8
                                    // bytes as UInt64, 4 bytes as UInt32, and anything else is
                                    // read and thrown away.
                                    if (tempRecordInfo.Indentifier == 0x00)
                                    {
                                        UInt32 value = ReverseBytes(objBr.ReadUInt32());
                                        if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                        {
                                            f_objDataTable.Columns.Add(f_strColumnName);
                                        }
                                        dr[f_strColumnName] = value.ToString();
                                    }
                                    else if (tempRecordInfo.Size == 0x08)
                                    {
                                        UInt64 value = ReverseBytes(objBr.ReadUInt64());
                                        if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                        {
                                            f_objDataTable.Columns.Add(f_strColumnName);
                                        }
                                        dr[f_strColumnName] = value.ToString();
                                    }
                                    else if (tempRecordInfo.Size == 0x04)
                                    {
                                        UInt32 value = ReverseBytes(objBr.ReadUInt32());
                                        if (f_objDataTable.Columns.Contains(f_strColumnName) != true)
                                        {
                                            f_objDataTable.Columns.Add(f_strColumnName);
                                        }
                                        dr[f_strColumnName] = value.ToString();
                                    }
                                    else
                                    {
                                        DisplayTo = objBr.ReadBytes(tempRecordInfo.Size);

                                    }
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    continue;
                                }
                                #endregion
                        }
                    }
                    else
                    {
                        // Records with no column name are skipped by their declared size, which
                        // keeps the stream in step with the entry list.
                        objBr.BaseStream.Position += tempRecordInfo.Size;
                    }
                }
                // The row is only added when the whole loop finishes. If the header fails to
                // parse, the table is returned with no rows.
                f_objDataTable.Rows.Add(dr);
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Disposing the FileStream closes the file. The BinaryReader is only dropped and
                // not disposed separately.
                if (objFile != null)
                {
                    objFile.Dispose();
                    objFile = null;
                }
                if (objBr != null)
                {
                    objBr = null;
                }
                if (RecordInfoArray != null)
                {
                    RecordInfoArray.Clear();
                    RecordInfoArray = null;
                }
            }
            return f_objDataTable;

        }

        /// <summary>
        /// Maps a record's type and identifier to a column name. An empty string tells
        /// readOlk14Task to skip the record by its size. Any exception is logged and an empty name
        /// is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getColumnNameForTask(RecordInfo p_record)
        {
            string ColName = string.Empty;
            try
            {
                switch (p_record.DataType)
                {
                    case 0x20:
                        // Only identifier 0x00 is named for type 0x20, so other 64-bit or 32-bit
                        // records of this type are skipped.
                        if (p_record.Indentifier == 0x00)
                        {
                            ColName = TasksProp.ItemId;
                        }
                        break;
                    case 0x03:
                        if (p_record.Indentifier == 0x01)
                        {
                            ColName = TasksProp.ParentId;
                        }
                        break;
                    case 0x02:
                        if (p_record.Indentifier == 0x81)
                        {
                            ColName = TasksProp.Priority;
                        }
                        break;
                    case 0x1F:
                        if (p_record.Indentifier == 0x01)
                        {
                            ColName = TasksProp.Subject;
                        }
                        else if (p_record.Indentifier == 0x0B)
                        {
                            ColName = TasksProp.HtmlBody;
                        }
                        else
                        {
                            // Unknown Unicode identifiers are still kept, under a made-up name;
                            // identifier 5, for example, becomes "TypeString16+ ID5".
                            // readDataTableForTask ignores these columns.
                            ColName = "TypeString16+ ID" + p_record.Indentifier;
                        }
                        break;
                    case 0x0D:
                        if (p_record.Indentifier == 0x80)
                        {
                            ColName = TasksProp.Categories;
                        }
                        break;
                    case 0x07:
                        if (p_record.Indentifier == 0x05)
                        {
                            ColName = TasksProp.DueDate;
                        }
                        else if (p_record.Indentifier == 0x09)
                        {
                            // Identifiers 0x09 and 14 both map to RemainderTime. When both are
                            // present, the one read later overwrites the earlier value in the row.
                            ColName = TasksProp.RemainderTime;
                        }
                        else if (p_record.Indentifier == 0x0B)
                        {
                            ColName = TasksProp.CompletedTime;
                        }
                        else if (p_record.Indentifier == 12)
                        {
                            ColName = TasksProp.StartDate;
                        }
                        else if (p_record.Indentifier == 14)
                        {
                            ColName = TasksProp.RemainderTime;
                        }
                        else if (p_record.Indentifier == 0x80)
                        {
                            ColName = TasksProp.CreationTime;
                        }
                        break;
                    case 0x0B:
                        if (p_record.Indentifier == 0x08)
                        {
                            ColName = TasksProp.IsCompleted;
                        }
                        else if (p_record.Indentifier == 0x06)
                        {
                            ColName = TasksProp.IsReccuring;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return ColName;

        }

        /// <summary>
        /// Copies the values from the table's last row onto ObjTask, matching on the literal column
        /// names in the switch. Columns whose names are not listed are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readDataTableForTask(DataTable f_objDataTable, ref TasksItem ObjTask)
        {
            try
            {

                // readOlk14Task adds at most one row. With no rows, this index is -1, which
                // throws; the outer handler logs it and the task is left unchanged.
                DataRow f_objDataRow = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];

                foreach (DataColumn f_objDataCol in f_objDataRow.Table.Columns)
                {
                    try
                    {
                        // Null and empty values are skipped, so a missing field keeps whatever
                        // ObjTask already held.
                        if (f_objDataRow[f_objDataCol.ColumnName] != DBNull.Value && f_objDataRow[f_objDataCol.ColumnName].ToString() != null && f_objDataRow[f_objDataCol.ColumnName].ToString() != string.Empty)
                        {
                            switch (f_objDataCol.ColumnName)
                            {
                                case "ItemId":
                                    ObjTask.ItemId = f_objDataRow[f_objDataCol.ColumnName].ToString();
                                    break;
                                case "ParentId":
                                    ObjTask.ParentId = f_objDataRow[f_objDataCol.ColumnName].ToString();
                                    break;
                                case "Subject":
                                    ObjTask.Subject = f_objDataRow[f_objDataCol.ColumnName].ToString();
                                    break;
                                case "Categories":
                                    ObjTask.Categories = f_objDataRow[f_objDataCol.ColumnName].ToString();
                                    break;
                                case "IsCompleted":
                                    // The casts below unbox the stored value, so they only work
                                    // when the column type matches. A Boolean column for
                                    // IsCompleted and DateTime columns for the dates satisfy this.
                                    ObjTask.IsCompleted = (bool)f_objDataRow[f_objDataCol.ColumnName];
                                    break;
                                case "NumberOfCategories":
                                    // A value stored as a string cannot be unboxed to Int16. That
                                    // throws, is logged by the inner handler, and only this one
                                    // field is lost.
                                    ObjTask.NumberOfCategories = (Int16)f_objDataRow[f_objDataCol.ColumnName];
                                    break;
                                case "CreationTime":
                                    ObjTask.CreationTime = (DateTime)f_objDataRow[f_objDataCol.ColumnName];
                                    break;
                                case "LastModificationTime":
                                    ObjTask.LastModificationTime = (DateTime)f_objDataRow[f_objDataCol.ColumnName];
                                    break;
                                case "StartDate":
                                    ObjTask.StartDate = (DateTime)f_objDataRow[f_objDataCol.ColumnName];
                                    break;
                                case "DueDate":
                                    ObjTask.DueDate = (DateTime)f_objDataRow[f_objDataCol.ColumnName];
                                    break;
                                case "RemainderTime":
                                    ObjTask.RemainderTime = (DateTime)f_objDataRow[f_objDataCol.ColumnName];
                                    break;
                                case "CompletedTime":
                                    ObjTask.CompletedTime = (DateTime)f_objDataRow[f_objDataCol.ColumnName];
                                    break;
                                case "HtmlBody":
                                    ObjTask.HtmlBody = f_objDataRow[f_objDataCol.ColumnName].ToString();
                                    break;
                                case "TextBody":
                                    ObjTask.TextBody = f_objDataRow[f_objDataCol.ColumnName].ToString();
                                    break;
                                case "RtfBody":
                                    ObjTask.RtfBody = f_objDataRow[f_objDataCol.ColumnName].ToString();
                                    break;
                                case "Priority":
                                    // Priority was stored as text, so ToString returns the decimal
                                    // number.
                                    ObjTask.Priority = f_objDataRow[f_objDataCol.ColumnName].ToString();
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

            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Counts task files by walking the same four directory levels under the first entry of
        /// f_Alldir as readAllNote does, looking for the task pattern. Any exception, including an
        /// empty array, is logged and the count reached so far is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private short getAllTaskCount(DirectoryInfo[] f_Alldir)
        {
            // The count is a short, so it wraps past 32767.
            short counter = 0;
            FileInfo[] Taskfiles = null;
            try
            {
                string mailboxPath = f_Alldir[0].FullName;
                DirectoryInfo[] versionDir = getDirectoryInfo(mailboxPath);
                for (int v = 0; v < versionDir.Length; v++)
                {
                    string entry1000Path = versionDir[v].FullName;
                    DirectoryInfo[] entryDir = getDirectoryInfo(entry1000Path);
                    for (int entry = 0; entry < entryDir.Length; entry++)
                    {
                        string entryPath = entryDir[entry].FullName; // Get the 1000
                        DirectoryInfo[] folderDir = getDirectoryInfo(entryPath);
                        foreach (DirectoryInfo folderInfo in folderDir)
                        {
                            string folderPath = folderInfo.FullName;
                            DirectoryInfo[] MessageFolder = getDirectoryInfo(folderPath);
                            for (int j = 0; j < MessageFolder.Length; j++)
                            {
                                string TaskPattern = "*.olk14Task";

                                Taskfiles = getAllFiles(MessageFolder[j].FullName, TaskPattern);
                                // The compound assignment narrows back to short without a check.
                                counter += (Int16)Taskfiles.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return counter;
        }
        #endregion

        #region Notes

        /// <summary>
        /// Loads categories if none are loaded yet, then counts the note files for progress
        /// reporting. It then reads each note file in the directory tree, maps it and hands it to
        /// ProcessSingleNote. Setting m_blStopScanning stops the work between directories and
        /// between files.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllNote(DirectoryInfo[] f_Alldir)
        {
            DataTable f_dt = null;
            UInt32 NoteCount = 0;
            short NoteItemsCount = 0;
            short percent = 0;
            // Categories are loaded outside the try block. An exception from
            // m_readAllNoteCategories therefore reaches the caller rather than being logged here.
            if (m_dicCategories.Count == 0)
            {
                m_readAllNoteCategories();
            }
            try
            {
                // The total is taken before any note is read, so the percentage is based on the
                // files present when the scan started.
                NoteItemsCount = getAllNoteCount(f_Alldir);
                // The first directory is taken as the mailbox root. The three nested loops then go
                // through version, entry and folder directories before reaching the message
                // folders that hold the files.
                string mailboxPath = f_Alldir[0].FullName;
                DirectoryInfo[] versionDir = getDirectoryInfo(mailboxPath);
                for (int v = 0; v < versionDir.Length; v++)
                {
                    if (m_blStopScanning == true)
                    {
                        break;
                    }
                    string entry1000Path = versionDir[v].FullName;
                    DirectoryInfo[] entryDir = getDirectoryInfo(entry1000Path);
                    for (int entry = 0; entry < entryDir.Length; entry++)
                    {
                        if (m_blStopScanning == true)
                        {
                            break;
                        }
                        string entryPath = entryDir[entry].FullName; // Get the 1000
                        DirectoryInfo[] folderDir = getDirectoryInfo(entryPath);
                        foreach (DirectoryInfo folderInfo in folderDir)
                        {
                            if (m_blStopScanning == true)
                            {
                                break;
                            }
                            string folderPath = folderInfo.FullName;
                            DirectoryInfo[] MessageFolder = getDirectoryInfo(folderPath);
                            for (int j = 0; j < MessageFolder.Length; j++)
                            {
                                string NotePattern = "*.olk14Note";

                                FileInfo[] Notefiles = getAllFiles(MessageFolder[j].FullName, NotePattern);
                                foreach (FileInfo fileInfo in Notefiles)
                                {
                                    // break only leaves the file loop. The message folder loop has
                                    // no stop check, so it keeps listing the remaining folders but
                                    // reads none of their files.
                                    if (m_blStopScanning == true)
                                    {
                                        break;
                                    }
                                    f_dt = readOlk14Note(fileInfo.FullName);
                                    NotesItem ObjNote = new NotesItem();
                                    ObjNote.NoteFilePath = fileInfo.FullName;
                                    readDataTableForNote(f_dt, ref ObjNote);
                                    // No GetParams are passed, so every note found during a scan
                                    // skips filtering and goes straight to the found event.
                                    ProcessSingleNote(ref ObjNote, NoteCount, null);
                                    NoteCount++;
                                    // Maps progress onto 10 to 100 percent. For example, with 90
                                    // notes, the 45th gives 45*90/90+10 = 55. A total of 0 throws
                                    // DivideByZeroException, and the outer handler then ends the
                                    // whole scan.
                                    percent = (Int16)((NoteCount * 90) / NoteItemsCount + 10);
                                    // The progress update only runs when the new value is above
                                    // m_PreviousPercent.
                                    if (percent > m_PreviousPercent)
                                    {
                                        updateReaderPercent(percent);
                                    }
                                    f_dt = null;
                                }
                            }
                        }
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
        /// Builds the NoteItem, maps properties onto it, records the note's file path while
        /// scanning, then raises the found event, applying a filter first when one is set. Returns
        /// true only when the event was raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ProcessSingleNote(ref NotesItem objNote, UInt32 p_NoteCount, GetParams p_objGetParams = null)
        {
            bool retVal = false;
            Dictionary<Object, String> tmp_Dictionary = null;
            NoteItem objSysNoteItem = null;
            TORTEZA.SysMessagingItems.NoteID tmpNoteID = null;
            bool f_blGetItemDetailsStatus = false;
            try
            {
                objSysNoteItem = new NoteItem();
                // The ID combines the reader, mailbox, parent folder and item IDs, so
                // readDataTableForNote must have set ParentId and ItemId before this point.
                tmpNoteID = new NoteID(m_strReaderID, m_strMailBoxID, objNote.ParentId, objNote.ItemId, FolderType.Notes);
                objSysNoteItem.Note_ID = tmpNoteID;
                objSysNoteItem.m_objIPMClassType = IPMClassType.Notes;
                SysMapNoteProperties(ref objSysNoteItem, ref objNote);
                if (m_blScanningIsInProgress == true)
                {
                    // m_dicMappingFlderToMail holds, for each parent folder ID, a dictionary from
                    // note ID to source file path. The first note in a folder creates that inner
                    // dictionary.
                    if (!(m_dicMappingFlderToMail.ContainsKey(objNote.ParentId)))
                    {
                        Dictionary<Object, String> MailidtoPath = new Dictionary<Object, String>();
                        MailidtoPath.Add(tmpNoteID, objNote.NoteFilePath);
                        m_dicMappingFlderToMail.Add(objNote.ParentId, MailidtoPath);
                    }
                    else
                    {
                        m_dicMappingFlderToMail.TryGetValue(objNote.ParentId, out tmp_Dictionary);
                        // Dictionary.Add throws when the key compares equal to one already
                        // present. That exception is caught below, so the note is not raised and
                        // false is returned.
                        tmp_Dictionary.Add(tmpNoteID, objNote.NoteFilePath);
                    }
                }
                // Filtering only happens when the caller passes GetParams with the email filter
                // flag set. applyFilter sets f_blGetItemDetailsStatus by reference, and the event
                // is raised only when it comes back true.
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter == true)
                {
                    SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
                    objSysReader2CommanMethods.applyFilter(ref f_blGetItemDetailsStatus, p_objGetParams, objSysNoteItem, MailItemType.NotesItem);
                    if (f_blGetItemDetailsStatus == true && raiseNoteFoundEvent(ref objSysNoteItem, ref objNote, p_NoteCount))
                    {
                        retVal = true;
                    }
                }
                else if (raiseNoteFoundEvent(ref objSysNoteItem, ref objNote, p_NoteCount))
                {
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Only the local references are cleared here; any object already handed to event
                // handlers is not affected.
                objSysNoteItem = null; ;
                tmpNoteID = null;
            }
            return retVal;
        }

        /// <summary>
        /// Works like the task version, but sets the Notes folder type and raises eventNoteFound.
        /// New recovered folders here are typed Notes and take the next number from the shared
        /// counter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool raiseNoteFoundEvent(ref NoteItem sysNotesItem, ref NotesItem objNote, uint p_EventCount)
        {
            bool retVal = false;
            try
            {
                sysNotesItem.Note_ID.m_objFolderID.m_FolderType = (int)FolderType.Notes;

                if (m_objHshTable.ContainsKey(objNote.ParentId))
                {
                    sysNotesItem.FolderPath = "\\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, objNote.ParentId) + "\\";
                    if (m_blScanningIsInProgress == true)
                    {
                        try
                        {
                            // A missing or non-Folder entry throws here and is swallowed, so the
                            // folder's item count just stays the same.
                            Folder tmpFolder = (Folder)m_objOlkFolders[objNote.ParentId];
                            tmpFolder.FolderItemCount++;
                            m_objOlkFolders[objNote.ParentId] = tmpFolder;
                        }
                        catch
                        {
                        }

                    }
                }
                else
                {
                    f_RecoveredFolderCnt++;
                    FolderObj newFolder;
                    newFolder = new FolderObj();
                    newFolder.FolderId = objNote.ParentId;
                    newFolder.ParentFolderId = m_strMailBoxID;
                    newFolder.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    newFolder.FolderType = FolderType.Notes.ToString();
                    // The folder is registered before the path lookup and before any later note
                    // with the same parent, so each unknown parent creates only one recovered
                    // folder.
                    m_objHshTable[newFolder.FolderId] = newFolder;
                    Folder f_objFolder = new Folder(new FolderID(m_strReaderID, m_strMailBoxID, newFolder.FolderId), m_strMailBoxName, m_strMailBoxID, newFolder.strFolderName);
                    f_objFolder.m_folderPath = getFolderPath(ref m_objHshTable, newFolder.FolderId);
                    f_objFolder.m_FolderType = FolderType.Notes;
                    f_objFolder.FolderItemCount = 1;
                    f_objFolder.m_folderPath = "\\" + m_strMailBoxName + f_objFolder.m_folderPath + "\\";
                    m_objOlkFolders[f_objFolder.m_objFolderID.m_strFolderID] = f_objFolder;
                    if (eGetFolder != null)
                    {
                        eGetFolder(f_objFolder);
                    }
                }
                // The event is raised after folder handling in both branches. A handler that
                // throws makes the method log the error and return false.
                if (eventNoteFound != null)
                {
                    eventNoteFound(sysNotesItem);
                }
                retVal = true;
            }
            catch (Exception ex)
            {
                retVal = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Copies only the fields that are set from the parsed note onto the NoteItem and picks a
        /// single body format. Any exception is logged, and the fields copied up to that point are
        /// kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SysMapNoteProperties(ref NoteItem sysNotesItem, ref NotesItem objNote)
        {
            try
            {
                if (!string.IsNullOrEmpty(objNote.NoteFilePath))
                {
                    sysNotesItem.SourceFilePath = objNote.NoteFilePath;
                }
                if (!string.IsNullOrEmpty(objNote.Categories))
                {
                    // Trailing semicolons are trimmed, so "Red;Blue;" becomes "Red;Blue".
                    sysNotesItem.Categories = objNote.Categories.TrimEnd(new char[] { ';' });
                }
                // Dates still at DateTime.MinValue count as unset and leave the target's value
                // unchanged.
                if (objNote.CreationTime > DateTime.MinValue)
                {
                    sysNotesItem.CreationTime = objNote.CreationTime;
                }
                if (objNote.LastModificationTime > DateTime.MinValue)
                {
                    sysNotesItem.LastModificationTime = objNote.LastModificationTime;
                }
                if (!string.IsNullOrEmpty(objNote.Subject))
                {
                    sysNotesItem.Subject = objNote.Subject;
                }
                // The HTML body is used only when it contains one of these markers, compared in
                // upper case so case does not matter. HTML with none of them falls through to the
                // RTF and text checks.
                if (!string.IsNullOrEmpty(objNote.HtmlBody) && true == (objNote.HtmlBody.ToUpper().Contains("HTML") || objNote.HtmlBody.ToUpper().Contains("</FONT>") || objNote.HtmlBody.ToUpper().Contains("</DIV>") || objNote.HtmlBody.ToUpper().Contains("</SPAN>")))
                {
                    sysNotesItem.BodyFormat = (int)BodyFormat.HTML;
                    sysNotesItem.HTMLBody = objNote.HtmlBody;
                }
                else if (!string.IsNullOrEmpty(objNote.RtfBody) && objNote.RtfBody.ToUpper().Contains("{\\RTF"))
                {
                    sysNotesItem.BodyFormat = (int)BodyFormat.RTF;
                    sysNotesItem.RTFBody = objNote.RtfBody;
                }
                else
                {
                    // Text is the fallback and is set even when TextBody is null or empty, so the
                    // body format always ends up set.
                    sysNotesItem.BodyFormat = (int)BodyFormat.Text;
                    sysNotesItem.Body = objNote.TextBody;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        #endregion
    }
}
