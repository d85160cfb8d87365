/*
 * Parses olk14 record files into one-row DataTables and builds the folder hierarchy from folder
 * rows. readOlk14File reads a list of record descriptors (data type, identifier, size) and then
 * the values in the same order, naming columns by identifier and handing attachment, category and
 * compound records to helper parsers that write into the same row. getValueFromDataTableToHshTable
 * copies a folder row into a Hashtable keyed by folder ID, and raiseFolderFoundEvent turns that
 * table into Folder objects whose paths come from getFolderPath. The IDs kept in lstraisedFolders
 * decide whether a folder is announced through eGetFolder or parked in lstWaitingFolders, and
 * every folder is stored in m_objOlkFolders. All methods except readBoundedBytes catch and log
 * their own exceptions, so callers get partial results rather than errors.
 */
using TORTEZA;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using log4net;

namespace OLKFileReader
{
    /// <summary>
    /// Reader for Outlook 2011 File 
    /// </summary>
    public partial class OLKReader11 : IOLKReader, IReader2, IReader
    {
        ///<summary>
        ///raiseFolderFoundEvent function to raise parent folder event
        ///</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseFolderFoundEvent(ref Hashtable f_objHshTable)
        {
            try
            {
                // Hashtable enumeration order is not defined, so a child can be visited before its
                // parent; such a child lands in lstWaitingFolders instead of being announced. The
                // whole loop sits in one try block, so an exception on one folder ends processing
                // of the folders still to come.
                foreach (FolderObj folderObj in f_objHshTable.Values)
                {
                    //folder ID is Folder ID
                    string strFolderID = folderObj.FolderId;
                    //Parent ID is (Parent Folder ID)
                    string strParentID = folderObj.ParentFolderId;
                    //Folder Type is (Folder Type)
                    string strFolderType = folderObj.FolderType;
                    //if ParentId is 0, that means it is a top level folder
                    if (strParentID == "0" || strParentID == "4294967294")
                    {
                        // Top-level folders, whose parent is "0" or "4294967294", are reparented
                        // to the mailbox ID, and their raw parent value is recorded as raised so
                        // the Contains check below accepts them. For example, a folder with
                        // ParentFolderId "0" adds "0" to lstraisedFolders, which then also admits
                        // every other top-level folder.
                        strParentID = this.m_strMailBoxID;
                        this.lstraisedFolders.Add(folderObj.ParentFolderId);
                    }
                    // The Folder is built with the adjusted parent, so top-level folders hang
                    // under the mailbox ID while subfolders keep their stored parent folder ID.
                    TORTEZA.SysMessagingItems.Folder objFolderInfo = new TORTEZA.SysMessagingItems.Folder(null, this.m_strMailBoxName, strParentID, folderObj.strFolderName);
                    // Folder type codes are compared as strings: "2" becomes Inbox, "1" SentItems,
                    // "5" Drafts, "4" DeletedItems, and any other value, or a missing one, becomes
                    // FolderType.None. The same type goes into both the FolderID and m_FolderType.
                    if (strFolderType == "2")
                    {
                        objFolderInfo.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.Inbox);
                        objFolderInfo.m_FolderType = FolderType.Inbox;
                    }
                    else if ((strFolderType == "1"))
                    {
                        objFolderInfo.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.SentItems);
                        objFolderInfo.m_FolderType = FolderType.SentItems;
                    }
                    else if ((strFolderType == "5"))
                    {
                        objFolderInfo.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.Drafts);
                        objFolderInfo.m_FolderType = FolderType.Drafts;
                    }
                    else if ((strFolderType == "4"))
                    {
                        objFolderInfo.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.DeletedItems);
                        objFolderInfo.m_FolderType = FolderType.DeletedItems;
                    }
                    else
                    {
                        objFolderInfo.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.None);
                        objFolderInfo.m_FolderType = FolderType.None;
                    }
                    // getFolderPath walks up the parent chain. For folder 12 "Work" whose parent
                    // is 7 "Inbox", whose parent is "0", it returns "\Inbox\Work".
                    objFolderInfo.m_folderPath = this.getFolderPath(ref f_objHshTable, strFolderID);
                    objFolderInfo.m_strMailboxName = this.m_strMailBoxName;
                    // This replaces the value set two lines above with the full path. With mailbox
                    // name "MB" the earlier example becomes "MB\Inbox\Work\", always ending in a
                    // backslash.
                    objFolderInfo.m_folderPath = this.m_strMailBoxName + objFolderInfo.m_folderPath + "\\";

                    //check this folder is top level Folder or sub folder
                    if ((this.lstraisedFolders.Contains(folderObj.ParentFolderId) == true))
                    {
                        // A folder whose parent was already raised is stored and its own ID is
                        // marked raised, so its children seen later in this loop are also
                        // announced.
                        m_objOlkFolders[folderObj.FolderId] = objFolderInfo;
                        this.lstraisedFolders.Add(folderObj.FolderId);
                        // Folders are still stored and given paths when no handler is attached to
                        // eGetFolder; only the notification is skipped.
                        if ((eGetFolder) != null)
                        {
                            eGetFolder(objFolderInfo);
                        }
                    }
                    else
                    {
                        // A folder whose parent has not been raised yet is still stored in
                        // m_objOlkFolders, but it is only queued in lstWaitingFolders and no event
                        // fires for it here.
                        m_objOlkFolders[folderObj.FolderId] = objFolderInfo;
                        this.lstWaitingFolders.Add(folderObj.FolderId);
                    }
                }
            }
            catch (Exception exception)
            {

                // Only the message and stack trace are logged; the exception is not rethrown, so
                // the caller cannot tell that some folders were skipped.
                m_objLogger.Error(exception.Message);
                m_objLogger.Error(exception.StackTrace.ToString());
            }
        }
        /// <summary>
        /// To get the Folder path
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getFolderPath(ref Hashtable f_objHshTable, string p_strFolderId)
        {
            // The path stays empty when the starting ID is zero, negative or not a key of the
            // table.
            string strFolderPath = string.Empty;
            try
            {
                do
                {
                    int folderId = -1;
                    // int.Parse throws on non-numeric text or on values beyond int.MaxValue; the
                    // catch below logs it and the path built so far is returned. "4294967294"
                    // never reaches this parse, because the while condition stops the loop first.
                    folderId = int.Parse(p_strFolderId);
                    if (folderId > 0 && f_objHshTable.ContainsKey(folderId.ToString()))
                    {
                        // The lookup uses the string ID itself, while the ContainsKey check above
                        // uses the parsed number turned back into text.
                        FolderObj folderObj = ((FolderObj)(f_objHshTable[p_strFolderId]));
                        p_strFolderId = folderObj.ParentFolderId;
                        // Each step prepends the current name, so names end up ordered from the
                        // top ancestor down to the starting folder, each preceded by a backslash.
                        strFolderPath = "\\" + folderObj.strFolderName + strFolderPath;
                    }
                    else
                    {
                        // Reaching parent "0", or any ID not in the table, ends the walk; a
                        // top-level folder with parent "0" therefore contributes only its own
                        // name.
                        break;
                    }
                }
                while ((p_strFolderId != "4294967294"));
            }
            catch (Exception excep)
            {

                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
            return strFolderPath;
        }
        /// <summary>
        /// to get column value from datatable,based on the ColumnName
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getValueFromDataTableToHshTable(ref DataTable f_objDataTable, ref Hashtable f_objHshTable)
        {
            try
            {
                FolderObj folderObj = default(FolderObj);
                // Only the last row of the table is read, which matches the single-row tables that
                // readOlk14File returns. An empty table makes the index -1 and throws, so nothing
                // is stored.
                DataRow r = f_objDataTable.Rows[(f_objDataTable.Rows.Count - 1)];
                foreach (DataColumn dc in r.Table.Columns)
                {
                    try
                    {
                        // DBNull and empty cells are skipped, so those members of folderObj are
                        // left as they were after default(FolderObj).
                        if (r[dc.ColumnName] != System.DBNull.Value && r[dc.ColumnName].ToString() != null && r[dc.ColumnName].ToString() != string.Empty)
                        {
                            // Only these four column names are copied; every other column in the
                            // row is ignored.
                            switch (dc.ColumnName)
                            {
                                case "FolderName":
                                    folderObj.strFolderName = r[dc.ColumnName].ToString();
                                    break;
                                case "ParentId":
                                    folderObj.ParentFolderId = r[dc.ColumnName].ToString();
                                    break;
                                case "FolderId":
                                    folderObj.FolderId = r[dc.ColumnName].ToString();
                                    break;
                                case "FolderType":
                                    folderObj.FolderType = r[dc.ColumnName].ToString();
                                    break;
                            }
                        }
                    }
                    catch (Exception excep)
                    {

                        m_objLogger.Error(excep.Message);
                        m_objLogger.Error(excep.StackTrace.ToString());
                    }
                }
                // The entry is keyed by FolderId, so a second row with the same ID replaces the
                // earlier entry.
                f_objHshTable[folderObj.FolderId] = folderObj;
            }
            catch (Exception excep)
            {

                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
        }
        /// <summary>
        /// To read an olk14 File
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private System.Data.DataTable readOlk14File(string p_StringFilePath)
        {
            FileStream stream = null;
            BinaryReader reader = null;
            System.Data.DataTable objDataTable = null;
            ArrayList recordList = null;

            try
            {
                //Open the file (Access it with FileStream)
                stream = new FileStream(p_StringFilePath, FileMode.Open, FileAccess.Read);
                reader = new BinaryReader(stream);
                // The first 20 bytes of the file are skipped; the record header starts here.
                reader.BaseStream.Position = 20;
                ushort NoOf81lInID;
                RecordInfo objRecordInfo;
                int numberOfRecord = 0;

                objDataTable = new System.Data.DataTable();
                DataRow objRow = objDataTable.NewRow();
                recordList = new ArrayList();

                // The descriptor count is stored byte-reversed and flipped by ReverseBytes.
                // Descriptors begin at byte 34 (20 + 2 + 2 + 4 + 6).
                NoOf81lInID = this.ReverseBytes((ushort)reader.ReadInt16());
                reader.BaseStream.Position += 2;//ffh
                // This 4-byte value is read only to move past it; the result is discarded.
                this.ReverseBytes((uint)reader.ReadInt32());
                reader.BaseStream.Position += 6;//Reserved 6 bytes

                //Read the category information
                for (int i = 0; i < NoOf81lInID; i++)
                {
                    // Each descriptor is 8 bytes: a data type byte, an identifier byte, a
                    // byte-reversed 4-byte size and a 2-byte separator. With 3 descriptors they
                    // span bytes 34 to 57, and after the step back below the values start at byte
                    // 56.
                    objRecordInfo = new RecordInfo();
                    objRecordInfo.DataType = reader.ReadByte();
                    objRecordInfo.Indentifier = reader.ReadByte();
                    int size = reader.ReadInt32();
                    objRecordInfo.Size = (int)this.ReverseBytes((uint)size);
                    recordList.Insert(numberOfRecord++, objRecordInfo);
                    reader.BaseStream.Position += 2;//FFH
                }

                //to take care of last FFH of Record block
                reader.BaseStream.Position -= 2;

                // Values follow in descriptor order, and every branch must leave the stream at the
                // start of the next value. The fixed-width branches (0x03 reads 4 bytes, 0x0B 1,
                // 0x20 4, 0x02 2) ignore Size, so they rely on Size matching those widths.
                for (int idx = 0; idx < recordList.Count; idx++)
                {
                    string ColumnValue = string.Empty;
                    byte[] byteArr = null;
                    RecordInfo objRecInfo = (RecordInfo)recordList[idx];

                    string StrColumnName = string.Empty;//the header name corresponding to the Identifier
                    // The file name decides the identifier-to-column mapping: names containing
                    // ".olk14Folder" use the folder mapping, and all other files use the email
                    // mapping.
                    if (p_StringFilePath.Contains(".olk14Folder"))
                    {
                        StrColumnName = this.getColumnNameForFolder(objRecInfo);
                    }
                    else
                    {
                        StrColumnName = this.getColumnNameForEmail(objRecInfo);
                    }
                    //check whether this is valid column Name
                    if (!String.IsNullOrEmpty(StrColumnName))
                    {
                        // An empty column name means the record is not wanted, and its bytes are
                        // skipped in the else branch at the end of the loop.
                        int switchOn = objRecInfo.DataType;
                        switch (switchOn)
                        {
                            //if int (int, unsigned int, identifier etc)
                            case 0x03:
                                try
                                {
                                    // Identifiers 0x07, 0x03 and 0x01 are read as a 4-byte
                                    // unsigned value and stored as its decimal string; the 0x06
                                    // branch below does the same.
                                    if (objRecInfo.Indentifier == 0x07 || objRecInfo.Indentifier == 0x03 || objRecInfo.Indentifier == 0x01)
                                    {
                                        uint val = ReverseBytes((uint)reader.ReadInt32());
                                        if (!objDataTable.Columns.Contains(StrColumnName))
                                            objDataTable.Columns.Add(StrColumnName);
                                        objRow[StrColumnName] = val.ToString();
                                        break;
                                    }
                                    else if (objRecInfo.Indentifier == 0x06)
                                    {
                                        uint TaskAttackmentUnreadData = ReverseBytes((uint)reader.ReadInt32());
                                        if (!objDataTable.Columns.Contains(StrColumnName))
                                            objDataTable.Columns.Add(StrColumnName);
                                        objRow[StrColumnName] = TaskAttackmentUnreadData.ToString();
                                        break;
                                    }
                                    else
                                    {
                                        // Other integer identifiers are skipped by their declared
                                        // size without being read.
                                        reader.BaseStream.Position += objRecInfo.Size;
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            //if boolean
                            case 0x0B:
                                try
                                {
                                    // A single byte is read whatever Size says, and the column is
                                    // created typed as bool.
                                    short boolVal = (short)reader.ReadByte();
                                    if (!objDataTable.Columns.Contains(StrColumnName))
                                        objDataTable.Columns.Add(StrColumnName, typeof(bool));

                                    // Identifier 0x08 maps byte 1 to true; every other identifier
                                    // is inverted, so byte 0 means true. A byte of 0 therefore
                                    // gives false under 0x08 and true under any other identifier.
                                    if (objRecInfo.Indentifier == 0x08)
                                    {
                                        if (boolVal == 1)
                                            objRow[StrColumnName] = true;
                                        else
                                            objRow[StrColumnName] = false;
                                    }
                                    else
                                    {
                                        if (boolVal == 0)
                                            objRow[StrColumnName] = true;
                                        else
                                            objRow[StrColumnName] = false;
                                    }

                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            //if unicode value
                            case 0x1F:
                                try
                                {
                                    // readBoundedBytes never reads past the end of the file, so a
                                    // truncated file gives a shorter string instead of an
                                    // exception.
                                    byteArr = readBoundedBytes(reader, objRecInfo.Size);
                                    // The text is decoded as big-endian UTF-16, two bytes per
                                    // character.
                                    ColumnValue = System.Text.Encoding.BigEndianUnicode.GetString(byteArr, 0, byteArr.Length);
                                    if (!objDataTable.Columns.Contains(StrColumnName))
                                    {
                                        objDataTable.Columns.Add(StrColumnName);
                                    }
                                    objRow[StrColumnName] = ColumnValue;
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            //if ASCII STRING
                            case 0x1E:
                                try
                                {
                                    byteArr = readBoundedBytes(reader, objRecInfo.Size);
                                    ColumnValue = System.Text.Encoding.ASCII.GetString(byteArr, 0, byteArr.Length);
                                    if (!objDataTable.Columns.Contains(StrColumnName))
                                    {
                                        objDataTable.Columns.Add(StrColumnName);
                                    }

                                    // An ASCII value only fills an empty cell, so a value already
                                    // written for the same column is kept. A fresh cell holds
                                    // DBNull, whose ToString is empty, so the first value always
                                    // gets in.
                                    if (String.IsNullOrEmpty(objRow[StrColumnName].ToString()))
                                    {
                                        objRow[StrColumnName] = ColumnValue;
                                    }
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            //if Binary ,Embedded Object
                            case 0x0D:
                                try
                                {
                                    // The whole payload is read first, so the stream is already
                                    // past this record whichever parser handles the bytes.
                                    byteArr = readBoundedBytes(reader, objRecInfo.Size);
                                    // Identifiers 0x21 and 0x05 carry attachment blocks;
                                    // readAttachmentProperty adds and fills the attachment columns
                                    // itself instead of StrColumnName.
                                    if (objRecInfo.Indentifier == 0x21 || objRecInfo.Indentifier == 0x05)        //if Attachment Data
                                    {
                                        this.readAttachmentProperty(byteArr, ref objRow, StrColumnName, ref objDataTable);
                                    }
                                    else if (objRecInfo.Indentifier == 0x80)
                                    {
                                        // The category list is a run of 4-byte IDs, so a Size of
                                        // 12 gives 3 categories.
                                        byte numCategories = (byte)((objRecInfo.Size) / 4);
                                        int[] CategoryArr = new int[numCategories];
                                        int numIdx = 0;
                                        for (int num = 0; num < numCategories; num++)
                                        {
                                            // Each ID is read at offset numIdx and byte-reversed.
                                            // A payload cut short by the end of the file makes
                                            // BitConverter throw, and the catch abandons this
                                            // record.
                                            uint intR = ReverseBytes((uint)System.BitConverter.ToInt32(byteArr, numIdx));//Get integer for 81 record
                                            CategoryArr[num] = (int)intR;
                                            numIdx = numIdx + 4;
                                        }
                                        if (!objDataTable.Columns.Contains(StrColumnName))
                                        {
                                            objDataTable.Columns.Add(StrColumnName);
                                        }
                                        // readCategoriesForDataTable receives the decoded IDs and
                                        // the target column.
                                        this.readCategoriesForDataTable(numCategories, CategoryArr, ref objRow, StrColumnName, ref objDataTable);
                                    }
                                    else
                                    {
                                        if (!objDataTable.Columns.Contains(StrColumnName))
                                        {
                                            objDataTable.Columns.Add(StrColumnName);
                                        }
                                        // Any other binary identifier is treated as a counted list
                                        // of items and decoded by readEmbeededValue.
                                        this.readEmbeededValue(byteArr, ref objRow, StrColumnName);
                                    }
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            //if File time value
                            case 0x07:
                                //time values are the number of seconds since January 1, 1904
                                try
                                {
                                    byteArr = readBoundedBytes(reader, objRecInfo.Size);
                                    // ReverseBytes turns the Size bytes into a seconds count; it
                                    // returns 0 for payloads shorter than 8 bytes, which gives 1
                                    // January 1904.
                                    long timeValue = this.ReverseBytes(byteArr);
                                    // For example, timeValue 86400 gives 2 January 1904 00:00:00.
                                    DateTime dt = new DateTime(1904, 1, 1).AddSeconds(timeValue);
                                    if (!objDataTable.Columns.Contains(StrColumnName))
                                    {
                                        // The column is typed DateTime so the value stays a date
                                        // rather than text.
                                        DataColumn dc = new DataColumn(StrColumnName, typeof(System.DateTime));
                                        objDataTable.Columns.Add(dc);
                                    }
                                    objRow[StrColumnName] = dt;
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            //float value, stored as its raw integer value
                            case 0x20:
                                try
                                {
                                    uint floatValue = ReverseBytes((uint)reader.ReadInt32());
                                    if (!objDataTable.Columns.Contains(StrColumnName))
                                    {
                                        objDataTable.Columns.Add(StrColumnName);
                                    }
                                    objRow[StrColumnName] = floatValue.ToString();
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }


                            case 0x02:
                                try
                                {
                                    // Identifiers of type 0x02 are read as a 2-byte unsigned value
                                    // and stored as its decimal string.
                                    ushort readVal = this.ReverseBytes((ushort)reader.ReadInt16());
                                    if (!objDataTable.Columns.Contains(StrColumnName))
                                        objDataTable.Columns.Add(StrColumnName);

                                    objRow[StrColumnName] = readVal.ToString();

                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            default:
                                // Unknown data types are skipped by their declared size, which
                                // keeps later values aligned.
                                reader.BaseStream.Position += objRecInfo.Size;
                                break;
                        }
                    }
                    else
                    {
                        // Records with no column name are skipped the same way.
                        reader.BaseStream.Position += objRecInfo.Size;
                    }
                }
                // The row is added only when parsing got this far; an exception earlier leaves the
                // returned table with its columns but no rows.
                objDataTable.Rows.Add(objRow);
            }
            catch (Exception excep)
            {

                // After a failure the method still returns the table built so far, or null if the
                // failure came before the table was created, such as when the file cannot be
                // opened.
                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
            finally
            {
                // Disposing the FileStream releases the file; the BinaryReader itself is not
                // disposed, only dropped.
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
                if (reader != null)
                {
                    reader = null;
                }

                if (recordList != null)
                {
                    recordList.Clear();
                    recordList = null;
                }
            }

            return objDataTable;
        }
        /// <summary>
        /// Converts big endian to little endian, normal is little endian
        /// </summary>
        /// <param name="p_byteValue">Byte array</param>
        /// <returns>Long value</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long ReverseBytes(byte[] p_byteValue)
        {
            // longVal stays 0 when the conversion fails.
            long longVal = 0;
            byte[] byteValue = null;
            try
            {
                int i = 0;
                // The copy loop writes p_byteValue from its last byte down to index 1 into the
                // front of this array, and the remaining bytes stay 0.
                byteValue = new byte[p_byteValue.Length];

                for (int j = (p_byteValue.Length - 1); j > 0; j--)
                {
                    byteValue[i] = p_byteValue[j];
                    i++;
                }

                // BitConverter reads the first eight bytes in the machine's byte order. Input
                // shorter than 8 bytes throws, the catch logs it, and 0 is returned; null input
                // ends the same way.
                longVal = BitConverter.ToInt64(byteValue, 0);
                byteValue = null;
            }
            catch (Exception exception)
            {

                m_objLogger.Error(exception.Message);
                m_objLogger.Error(exception.StackTrace.ToString());
            }

            return longVal;
        }
        /// <summary>
        /// Reads up to p_count bytes, never more than the stream still holds
        /// </summary>
        private static byte[] readBoundedBytes(BinaryReader p_reader, int p_count)
        {
            // Position can be set past the end of a stream, which makes this difference negative;
            // it is clamped to 0.
            long remaining = p_reader.BaseStream.Length - p_reader.BaseStream.Position;
            if (remaining < 0)
            {
                remaining = 0;
            }
            // For a 100-byte stream at position 90, a request for 20 bytes returns 10. A negative
            // count still reaches ReadBytes, which throws, and the calling case's catch drops that
            // record.
            return p_reader.ReadBytes((int)Math.Min((long)p_count, remaining));
        }
        /// <summary>
        /// To read attachment Information
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAttachmentProperty(byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable p_objDataTable)
        {
            byte[] byteArrayProperty = null;
            System.Collections.Generic.List<ushort> SizeList = null;
            MemoryStream stream = null;
            BinaryReader reader = null;
            Boolean SingleAttachment = false;
            ArrayList recordListAtt = null;

            try
            {
                // The attachment record is parsed from memory, and offsets below are positions
                // within bt.
                stream = new MemoryStream(bt);
                reader = new BinaryReader(stream);

                //Get number of Attchments
                ushort NumOfAttachments = ReverseBytes((ushort)reader.ReadInt16());
                // AttachmentCount is created as an untyped column and set by whichever branch
                // below runs.
                if (!p_objDataTable.Columns.Contains("AttachmentCount"))
                {
                    p_objDataTable.Columns.Add("AttachmentCount");
                }
                SizeList = new System.Collections.Generic.List<ushort>();
                // A leading count of zero marks the simple layout: an actual count, that many
                // 2-byte block sizes, then the blocks back to back.
                if (NumOfAttachments == 0)
                {
                    ushort AttachCountOne = ReverseBytes((ushort)reader.ReadInt16());//to read actual number of Attachment
                    // The count is stored as it was read, before any block is parsed.
                    f_Row["AttachmentCount"] = AttachCountOne;
                    for (int i = 0; i < AttachCountOne; i++)
                    {
                        ushort attSize = ReverseBytes((ushort)reader.ReadInt16());//get attachment size
                        SizeList.Add(attSize);
                    }

                    for (int m = 0; m < SizeList.Count; m++)
                    {
                        // Each block is copied from the current position. Array.Copy throws if a
                        // size runs past the end of bt, and the catch ends the method, so later
                        // attachments are lost.
                        byteArrayProperty = new byte[(int)SizeList[m]];
                        long currIdx = reader.BaseStream.Position;//get Position
                        Array.Copy(bt, currIdx, byteArrayProperty, 0, SizeList[m]);//Copy from position of Attachment upto end of attachment
                        // This form of processAttachment parses the block with its 8-byte
                        // descriptor layout.
                        this.processAttachment(byteArrayProperty, ref f_Row, SingleAttachment, ref p_objDataTable, true);
                        reader.BaseStream.Position += SizeList[m];
                    }
                }
                else
                {
                    // A non-zero leading count means a header block follows; by the read below the
                    // position is 14 (2 + 2 + 4 + 6).
                    reader.BaseStream.Position += 2;//FFh
                    //to read Header Block size
                    uint HeaderBlockSize = ReverseBytes((uint)reader.ReadInt32());
                    reader.BaseStream.Position += 6;
                    // The header size is checked against the record length before it is used as an
                    // array length and copy length.
                    if (HeaderBlockSize > bt.Length)
                    {
                        throw new InvalidDataException("Attachment header block size exceeds the record length.");
                    }

                    #region attachment
                    byte[] byteArrayHeader = new byte[(int)HeaderBlockSize];
                    Array.Copy(bt, 0, byteArrayHeader, 0, HeaderBlockSize);
                    // getListOfAttachmentProperty also skips the same 14 bytes, so it reads the
                    // descriptors straight after this prefix.
                    recordListAtt = this.getListOfAttachmentProperty(byteArrayHeader, HeaderBlockSize);
                    // The data area starts directly after the header block, at offset
                    // HeaderBlockSize.
                    reader.BaseStream.Position = HeaderBlockSize;
                    for (int i = 0; i < recordListAtt.Count; i++)
                    {
                        RecordInfo objRecInfo = (RecordInfo)recordListAtt[i];
                        // Only the payload of type 0x0D with identifier 0x01 is copied; if several
                        // match, the last copy is the one processed.
                        if (objRecInfo.DataType == 0x0D && objRecInfo.Indentifier == 0x01)
                        {
                            byteArrayProperty = new byte[objRecInfo.Size];
                            Array.Copy(bt, reader.BaseStream.Position, byteArrayProperty, 0, objRecInfo.Size);
                        }
                        else
                        {
                            reader.BaseStream.Position += objRecInfo.Size;
                        }
                    }
                    if (byteArrayProperty != null)
                    {
                        // Nothing is parsed further when no such payload was found.
                        this.processAttachment(byteArrayProperty, ref f_Row, ref p_objDataTable);
                    }
                    byteArrayHeader = null;
                    #endregion
                }
            }
            catch (Exception excep)
            {

                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
                if (reader != null)
                {
                    reader = null;
                }

                byteArrayProperty = null;
                if (recordListAtt != null)
                {
                    recordListAtt.Clear();
                    recordListAtt = null;
                }
            }
        }
        /// <summary>
        /// To get header Information/Recorb block information
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processAttachment(byte[] btArr, ref DataRow p_Row, bool p_SingleAtt, ref DataTable p_objDataTable)
        {
            MemoryStream attachmentStream = null;
            BinaryReader attachReader = null;
            ArrayList TempObject = null;
            int count = 0;
            string existingValue = string.Empty;
            try
            {
                attachmentStream = new MemoryStream(btArr);

                attachReader = new BinaryReader(attachmentStream);
                // The attachment count is read only to move past it; the result is discarded.
                this.ReverseBytes((ushort)attachReader.ReadInt16());//attachment count

                attachReader.BaseStream.Position += 2;//FFh

                // The header size is read at offset 4, so the jump below lands at 8 + HeadersSize.
                uint HeadersSize = ReverseBytes((uint)attachReader.ReadInt32());//size of all the headers of a single attachment

                attachReader.BaseStream.Position += HeadersSize;//to leave the headers and move to the attachment body
                // The first 8 bytes of the body are compared with a fixed 64-bit constant to tell
                // the two body layouts apart.
                long val = attachReader.ReadInt64();
                //if PDF attachment is in unicode format 
                if (4931513495885606243L != val)
                {
                    // On a mismatch the reader steps back 8 and forward 4, so the 8 bytes are read
                    // again from 4 bytes further on. With HeadersSize 40 the first try reads at 48
                    // and the second at 52, and everything after shifts by 4.
                    attachReader.BaseStream.Position -= 8;//move 8 bits back
                    attachReader.BaseStream.Position += 4;//move forward 4 bits
                    val = attachReader.ReadInt64();
                }
                // This value is appended to AttachmentSourceFileNo after a comma, so the first
                // attachment gives ",17" and a second one ",17,42".
                uint valueOne = ReverseBytes((uint)attachReader.ReadInt32());
                if (!p_objDataTable.Columns.Contains("AttachmentSourceFileNo"))
                {
                    p_objDataTable.Columns.Add("AttachmentSourceFileNo");
                }
                existingValue = p_Row["AttachmentSourceFileNo"].ToString();
                p_Row["AttachmentSourceFileNo"] = existingValue + "," + valueOne;
                // Four bytes between this value and the record count are skipped.
                attachReader.BaseStream.Position += 4;
                ushort totalRecordCount;
                // A flag byte of 1 is consumed and the count follows it; any other byte is stepped
                // back over, so the 2-byte count is read from that same byte.
                if (attachReader.ReadByte() == 1)
                {
                    totalRecordCount = ReverseBytes((ushort)attachReader.ReadInt16());//number of Record object
                }
                else
                {
                    attachReader.BaseStream.Position -= 1;
                    totalRecordCount = ReverseBytes((ushort)attachReader.ReadInt16());//number of Record object
                }
                TempObject = new ArrayList((int)totalRecordCount);

                // Twelve bytes between the count and the descriptor list are skipped.
                attachReader.BaseStream.Position += 12;
                RecordInfo objRecordInfomation;
                // These descriptors use the same 8-byte layout as the main file: type, identifier,
                // 4-byte size, 2-byte separator.
                for (int i = 0; i < totalRecordCount; i++)
                {
                    objRecordInfomation = new RecordInfo();
                    objRecordInfomation.DataType = attachReader.ReadByte();
                    objRecordInfomation.Indentifier = attachReader.ReadByte();
                    int size = attachReader.ReadInt32();
                    objRecordInfomation.Size = (int)ReverseBytes((uint)size);
                    TempObject.Insert(count++, objRecordInfomation);
                    attachReader.BaseStream.Position += 2;//FFH
                }

                // Values follow in descriptor order, and names come from getAttColumnName rather
                // than the email or folder mapping.
                attachReader.BaseStream.Position -= 2;//to take care of last FFH of Record block

                //Read the actual value
                for (int j = 0; j < TempObject.Count; j++)
                {
                    string ColumnValue = string.Empty;
                    string existingValue1 = string.Empty;
                    byte[] byteArr = null;
                    RecordInfo objRecInfo = (RecordInfo)TempObject[j];

                    //To get Column Name corresponding to it idintifier
                    string strColumnName = this.getAttColumnName(objRecInfo);//Get corresponding database column name based on header Identifier
                    if (!String.IsNullOrEmpty(strColumnName))
                    {
                        int Switch = objRecInfo.DataType;
                        switch (Switch)
                        {
                            //if ascii string this is proper one
                            case 0x1E:
                                try
                                {
                                    byteArr = readBoundedBytes(attachReader, objRecInfo.Size);
                                    ColumnValue = System.Text.Encoding.ASCII.GetString(byteArr, 0, byteArr.Length);
                                    if (!p_objDataTable.Columns.Contains(strColumnName))
                                    {
                                        p_objDataTable.Columns.Add(strColumnName);
                                    }
                                    existingValue = p_Row[strColumnName].ToString();
                                    // ASCII values are appended after a comma, so several
                                    // attachments build up one comma-separated cell that starts
                                    // with a comma.
                                    p_Row[strColumnName] = existingValue + "," + ColumnValue;
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            //To get Unicode character
                            case 0x1F:
                                try
                                {
                                    byteArr = readBoundedBytes(attachReader, objRecInfo.Size);
                                    ColumnValue = System.Text.Encoding.BigEndianUnicode.GetString(byteArr, 0, byteArr.Length);
                                    if (!p_objDataTable.Columns.Contains(strColumnName))
                                    {
                                        p_objDataTable.Columns.Add(strColumnName);
                                    }
                                    existingValue = p_Row[strColumnName].ToString();
                                    // Unicode values are appended after a semicolon instead of a
                                    // comma.
                                    p_Row[strColumnName] = existingValue + ";" + ColumnValue;
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            default:
                                // Types other than ASCII and Unicode are skipped by their declared
                                // size to keep later values aligned.
                                attachReader.BaseStream.Position += objRecInfo.Size;
                                break;
                        }
                    }
                    else
                    {
                        // Records with no column name are skipped the same way.
                        attachReader.BaseStream.Position += objRecInfo.Size;
                    }
                }
            }
            catch (Exception excep)
            {

                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
            finally
            {
                if (attachmentStream != null)
                {
                    attachmentStream.Dispose();
                    attachmentStream = null;
                }
                if (attachReader != null)
                {
                    attachReader = null;
                }
                if (TempObject != null)
                {
                    TempObject.Clear();
                    TempObject = null;
                }
            }
        }
        /// <summary>
        /// To get header Information/Recorb block information
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processAttachment(byte[] btArr, ref DataRow p_Row, bool p_SingleAtt, ref DataTable p_objDataTable, bool p_blVaue)
        {
            MemoryStream attachmentStream = null;
            BinaryReader attachReader = null;
            var count = 0;
            string existingValue = string.Empty;
            ArrayList TempObject = null;
            try
            {
                attachmentStream = new MemoryStream(btArr);

                attachReader = new BinaryReader(attachmentStream);
                // Unlike the other forms, this count gives the number of descriptors in the block.
                ushort NoOfItems = ReverseBytes((ushort)attachReader.ReadInt16());//attachment count

                attachReader.BaseStream.Position += 2;//FFh

                // The header size is read to move past it but not used; descriptors start at
                // offset 12 (2 + 2 + 4 + 4).
                uint HeadersSize = ReverseBytes((uint)attachReader.ReadInt32());

                attachReader.BaseStream.Position += 4;

                #region Getting the RecordObject
                TempObject = new ArrayList(NoOfItems);
                RecordInfo objRecordInfomation;
                for (int i = 0; i < NoOfItems; i++)
                {
                    objRecordInfomation = new RecordInfo();
                    // Descriptors here put the 2-byte separator before the 4-byte size and have
                    // none after it, so no step back is needed. With 3 descriptors they span bytes
                    // 12 to 35 and values start at 36.
                    objRecordInfomation.DataType = attachReader.ReadByte();
                    objRecordInfomation.Indentifier = attachReader.ReadByte();
                    attachReader.BaseStream.Position += 2;//FFH
                    int size = attachReader.ReadInt32();
                    objRecordInfomation.Size = (int)ReverseBytes((uint)size);
                    TempObject.Insert(count++, objRecordInfomation);
                }
                #endregion

                for (int j = 0; j < TempObject.Count; j++)
                {
                    string ColumnValue = string.Empty;
                    string existingValue1 = string.Empty;
                    byte[] byteArr = null;
                    RecordInfo objRecInfo = (RecordInfo)TempObject[j];


                    string columnName = this.getAttColumnName(objRecInfo);//Get corresponding database column name based on header Identifier
                    if (!String.IsNullOrEmpty(columnName))
                    {

                        int Switch = objRecInfo.DataType;
                        switch (Switch)
                        {
                            //if Int value
                            case 0x03:
                                try
                                {
                                    // A 4-byte value is read whatever Size says and appended after
                                    // a semicolon.
                                    uint valCode = ReverseBytes((uint)attachReader.ReadInt32());
                                    if (!p_objDataTable.Columns.Contains(columnName))
                                    {
                                        p_objDataTable.Columns.Add(columnName);
                                    }
                                    existingValue1 = p_Row[columnName].ToString();
                                    p_Row[columnName] = existingValue1 + ";" + valCode;
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            //if ascii string this is proper one
                            case 0x1E:
                                try
                                {
                                    byteArr = readBoundedBytes(attachReader, objRecInfo.Size);
                                    ColumnValue = System.Text.Encoding.ASCII.GetString(byteArr, 0, byteArr.Length);
                                    if (!p_objDataTable.Columns.Contains(columnName))
                                    {
                                        p_objDataTable.Columns.Add(columnName);
                                    }
                                    existingValue1 = p_Row[columnName].ToString();
                                    // ASCII values are appended after a comma and Unicode values
                                    // after a semicolon, matching the other processAttachment
                                    // forms.
                                    p_Row[columnName] = existingValue1 + "," + ColumnValue;
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            //To get Unicode character
                            case 0x1F:
                                try
                                {

                                    byteArr = readBoundedBytes(attachReader, objRecInfo.Size);
                                    ColumnValue = System.Text.Encoding.BigEndianUnicode.GetString(byteArr, 0, byteArr.Length);
                                    if (!p_objDataTable.Columns.Contains(columnName))
                                    {
                                        p_objDataTable.Columns.Add(columnName);
                                    }
                                    existingValue1 = p_Row[columnName].ToString();
                                    p_Row[columnName] = existingValue1 + ";" + ColumnValue;
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            default:
                                // Other types are skipped by their declared size.
                                attachReader.BaseStream.Position += objRecInfo.Size;
                                break;
                        }
                    }
                    else
                    {
                        // Records with no column name are skipped the same way.
                        attachReader.BaseStream.Position += objRecInfo.Size;
                    }
                }
            }
            catch (Exception excep)
            {

                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
            finally
            {
                if (attachmentStream != null)
                {
                    attachmentStream.Dispose();
                    attachmentStream = null;
                }
                if (attachReader != null)
                {
                    attachReader = null;
                }
                if (TempObject != null)
                {
                    TempObject.Clear();
                    TempObject = null;
                }
            }
        }
        /// <summary>
        /// To get list of Attachment Property from 04 06 000D record
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ArrayList getListOfAttachmentProperty(byte[] btArrAtt, uint p_HeaderSize)
        {
            ArrayList tempList = null;
            MemoryStream msArr = null;
            BinaryReader brArr = null;
            RecordInfo objRecordInfomation;
            int numCountRcd = 0;

            try
            {
                msArr = new MemoryStream(btArrAtt);
                brArr = new BinaryReader(msArr);
                // The 14-byte prefix read by readAttachmentProperty comes before the first
                // descriptor.
                brArr.BaseStream.Position += 14;
                tempList = new ArrayList();

                // The loop body runs at least once, so one descriptor is read even when
                // p_HeaderSize is 14 or less.
                do
                {
                    objRecordInfomation = new RecordInfo();
                    // Each descriptor is 8 bytes: type, identifier, 2-byte separator,
                    // byte-reversed 2-byte size, 2-byte separator. A header size of 38 yields (38
                    // - 14) / 8 = 3 descriptors.
                    objRecordInfomation.DataType = brArr.ReadByte();
                    objRecordInfomation.Indentifier = brArr.ReadByte();
                    brArr.BaseStream.Position += 2;//FFH
                    short size = brArr.ReadInt16();
                    objRecordInfomation.Size = ReverseBytes((ushort)size);
                    tempList.Insert(numCountRcd++, objRecordInfomation);
                    brArr.BaseStream.Position += 2;//FFH
                }
                while (brArr.BaseStream.Position < p_HeaderSize);
            }
            catch (Exception excep)
            {

                // A header that ends mid-descriptor makes ReadByte throw; the list gathered before
                // that point is still returned.
                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
            finally
            {
                if (msArr != null)
                {
                    msArr.Dispose();
                    msArr = null;
                }
                if (brArr != null)
                {
                    brArr = null;
                }
            }

            return tempList;
        }
        /// <summary>
        /// To get header Information/Recorb block information
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processAttachment(byte[] btArr, ref DataRow f_Row, ref DataTable p_objDataTable)
        {
            MemoryStream recordStream = null;
            BinaryReader recordReader = null;
            System.Collections.Generic.List<ushort> recordSizeList = null;
            byte[] byteArrRcd = null;
            string columnName = string.Empty;
            try
            {
                recordStream = new MemoryStream(btArr);
                recordReader = new BinaryReader(recordStream);
                // The block count includes a leading header block that is not an attachment.
                uint RecordCount = ReverseBytes((uint)recordReader.ReadInt32());
                if (!p_objDataTable.Columns.Contains("AttachmentCount"))
                {
                    p_objDataTable.Columns.Add("AttachmentCount");
                }
                // One is subtracted for the header block, so a RecordCount of 4 stores 3.
                f_Row["AttachmentCount"] = RecordCount - 1;//the first one is actually header info
                // Each size takes 2 bytes, so the capacity is capped at what the rest of the
                // buffer could hold. A 20-byte buffer leaves 16 bytes after the count, allowing at
                // most 8 sizes however large RecordCount claims to be.
                recordSizeList = new System.Collections.Generic.List<ushort>((int)Math.Min(RecordCount, (recordStream.Length - recordStream.Position) / 2));
                for (int i = 0; i < RecordCount; i++)
                {
                    // Reading past the end of the buffer throws, and the catch ends the method
                    // before any block is parsed.
                    ushort Size = ReverseBytes((ushort)recordReader.ReadInt16());
                    recordSizeList.Add(Size);
                }
                //to read data object through each attachment
                for (int j = 0; j < recordSizeList.Count; j++)
                {
                    if (j == 0)//its not an attachment
                    {
                        // The header block is skipped by its size without being parsed.
                        recordReader.BaseStream.Position += recordSizeList[j];
                        continue;
                    }
                    else//if actual attachment
                    {
                        byteArrRcd = new byte[(int)recordSizeList[j]];
                        long currIdx = recordReader.BaseStream.Position;//get Position
                        // Each block is copied from the current position; a size running past the
                        // buffer makes Array.Copy throw, which ends the loop.
                        Array.Copy(btArr, currIdx, byteArrRcd, 0, recordSizeList[j]);
                        recordReader.BaseStream.Position += recordSizeList[j];
                        // Each attachment block is parsed on its own, and its values are appended
                        // to the same row.
                        this.readSingleAttachment(byteArrRcd, ref f_Row, ref p_objDataTable);
                    }
                }
            }
            catch (Exception excep)
            {

                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
            finally
            {
                if (recordStream != null)
                {
                    recordStream.Dispose();
                    recordStream = null;
                }
                if (recordReader != null)
                {
                    recordReader = null;
                }
            }
        }
        /// <summary>
        /// To get payload info of a single anttachment
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readSingleAttachment(byte[] btArr, ref DataRow f_Row, ref DataTable p_objDataTable)
        {
            ArrayList tableObject = null;
            MemoryStream attaMs = null;
            BinaryReader attaBr = null;
            int count = 0;

            try
            {
                attaMs = new MemoryStream(btArr);
                attaBr = new BinaryReader(attaMs);
                // The leading count gives the number of descriptors; 12 bytes then separate it
                // from the descriptor list.
                ushort NumberOfColumns = ReverseBytes((ushort)attaBr.ReadInt16());
                tableObject = new ArrayList((int)NumberOfColumns);
                attaBr.BaseStream.Position += 12;
                RecordInfo objRecordInfomation;
                for (int i = 0; i < NumberOfColumns; i++)
                {
                    // Descriptors use the 8-byte layout of the main file: type, identifier, 4-byte
                    // size, 2-byte separator.
                    objRecordInfomation = new RecordInfo();
                    objRecordInfomation.DataType = attaBr.ReadByte();
                    objRecordInfomation.Indentifier = attaBr.ReadByte();
                    int size = attaBr.ReadInt32();
                    objRecordInfomation.Size = (int)ReverseBytes((uint)size);
                    tableObject.Insert(count++, objRecordInfomation);
                    attaBr.BaseStream.Position += 2;//FFH
                }

                attaBr.BaseStream.Position -= 2;//to take care of last FFH of Record block

                for (int j = 0; j < tableObject.Count; j++)
                {
                    string ColumnValue = string.Empty;

                    byte[] byteArr = null;
                    RecordInfo objRecInfo = (RecordInfo)tableObject[j];

                    string strColumnName = this.getAttColumnName(objRecInfo);

                    if (!String.IsNullOrEmpty(strColumnName))
                    {
                        int Switch = objRecInfo.DataType;
                        switch (Switch)
                        {
                            // Unicode and ASCII values are both appended after a comma, so each
                            // attachment adds one comma-prefixed entry to its column.
                            case 0x1F:
                                try
                                {
                                    byteArr = readBoundedBytes(attaBr, objRecInfo.Size);
                                    ColumnValue = System.Text.Encoding.BigEndianUnicode.GetString(byteArr, 0, byteArr.Length);
                                    if (!p_objDataTable.Columns.Contains(strColumnName))
                                    {
                                        p_objDataTable.Columns.Add(strColumnName);
                                    }
                                    string existingValue = f_Row[strColumnName].ToString();
                                    f_Row[strColumnName] = existingValue + "," + ColumnValue;
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }

                            case 0x1E:
                                try
                                {
                                    byteArr = readBoundedBytes(attaBr, objRecInfo.Size);
                                    ColumnValue = System.Text.Encoding.ASCII.GetString(byteArr, 0, byteArr.Length);
                                    if (!p_objDataTable.Columns.Contains(strColumnName))
                                    {
                                        p_objDataTable.Columns.Add(strColumnName);
                                    }
                                    string existingValue = f_Row[strColumnName].ToString();
                                    f_Row[strColumnName] = existingValue + "," + ColumnValue;
                                    break;
                                }
                                catch (Exception)
                                {
                                    break;
                                }
                            default:
                                // Other types are skipped by their declared size to keep later
                                // values aligned.
                                attaBr.BaseStream.Position += objRecInfo.Size;
                                break;
                        }
                    }
                    else
                    {
                        // Records with no column name are skipped the same way.
                        attaBr.BaseStream.Position += objRecInfo.Size;
                    }
                }
            }
            catch (Exception excep)
            {

                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
            finally
            {
                if (attaMs != null)
                {
                    attaMs.Dispose();
                    attaMs = null;
                }
                if (attaBr != null)
                {
                    attaBr = null;
                }
                if (tableObject != null)
                {
                    tableObject.Clear();
                    tableObject = null;
                }
            }
        }
        /// <summary>
        /// To read the compund type data
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readEmbeededValue(byte[] bt, ref DataRow f_Row, string p_colName)
        {
            MemoryStream stream = null;
            BinaryReader reader = null;
            byte[] tempByteArr = null;
            string concatStr = string.Empty;
            try
            {
                stream = new MemoryStream(bt);
                reader = new BinaryReader(stream);

                // A 4-byte item count is followed by one byte that is skipped; items begin at
                // offset 5.
                uint nCount = (ReverseBytes((uint)reader.ReadInt32()));
                reader.ReadByte();//FF
                for (int i = 0; i < nCount; i++)
                {
                    // Each item is a 2-byte size followed by that many bytes. Array.Copy throws
                    // when a size runs past the end of bt, and the cell is then left untouched.
                    ushort nSize = (ReverseBytes((ushort)reader.ReadInt16()));
                    tempByteArr = new byte[(int)nSize];
                    Array.Copy(bt, reader.BaseStream.Position, tempByteArr, 0, nSize);
                    reader.BaseStream.Position += nSize;
                    // Every item's text from readSingleItem is followed by a semicolon, so two
                    // items "a" and "b" give "a;b;".
                    concatStr = concatStr + readSingleItem(tempByteArr) + ";";
                    tempByteArr = null;
                }

                // The joined text is written only into an empty cell, and only after every item
                // was read, so a failure midway writes nothing.
                if (String.IsNullOrEmpty(f_Row[p_colName].ToString()))
                {
                    f_Row[p_colName] = concatStr;
                }
            }
            catch (Exception excep)
            {

                m_objLogger.Error(excep.Message);
                m_objLogger.Error(excep.StackTrace.ToString());
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
                if (reader != null)
                {
                    reader = null;
                }
                if (tempByteArr != null)
                {
                    tempByteArr = null;
                }
            }
        }
    }
}
