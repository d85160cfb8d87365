/*
 * Reads one olk14Contact file into a one-row DataTable and copies a row of such a table into a
 * ContactsItem. readOlk14Contact reads a record count and a table of fixed-size descriptors (type,
 * identifier, size). It then decodes the values that follow in the same order, names columns
 * through getColumnNameForContact, and hands photo and category records to readPhotoForContact and
 * readCategoriesForDataTable. readDataTableForContact assigns each non-empty, known column of a
 * table's last row to the matching ContactsItem property as text. readCategoriesPropertyForContact
 * turns one-byte category codes into Categories text. Errors are logged through m_objLogger or
 * ignored rather than thrown to the caller.
 */
using log4net;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace OLKFileReader
{
    public partial class OLKReader11 : IOLKReader, TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader
    {

        /// <summary>
        /// This function will read values data for Contact (olk14Contact files only)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readDataTableForContact(DataTable f_objDataTable, ref ContactsItem ObjContact)
        {
            // Failures outside the per-column handling are caught here, logged, and leave
            // ObjContact as it was. Examples are a table with no rows, where Rows[Count - 1] asks
            // for index -1, or a null table.
            try
            {
                // Only the last row is read. A table built by readOlk14Contact holds at most one
                // row, so for such a table this is that row.
                DataRow objRow = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];
                foreach (DataColumn objCol in objRow.Table.Columns)
                {
                    // The per-column try lets one bad value be logged while the remaining columns
                    // are still copied.
                    try
                    {
                        // DBNull and empty-text columns are skipped, so a value already set on
                        // ObjContact is not replaced with a blank.
                        if (objRow[objCol.ColumnName] == DBNull.Value)
                        {
                            continue;
                        }
                        if ((objRow[objCol.ColumnName].ToString() == null ||
                            objRow[objCol.ColumnName].ToString() == string.Empty))
                        {
                            continue;
                        }

                        // Column names are matched exactly and case-sensitively, and columns with
                        // any other name are ignored. Every matched value is stored as its
                        // ToString() text, so a bool column gives "True" or "False" and a numeric
                        // column its decimal digits.
                        switch (objCol.ColumnName)
                        {
                            case "FirstName":
                                ObjContact.FirstName = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Age":
                                ObjContact.Age = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Anniversary":
                                ObjContact.Anniversary = objRow[objCol.ColumnName].ToString();
                                break;

                            case "AssistantTelephoneNumber":
                                ObjContact.AssistantTelephoneNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "AstrologicalSign":
                                ObjContact.AstrologicalSign = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Birthday":
                                ObjContact.Birthday = objRow[objCol.ColumnName].ToString();
                                break;

                            case "BloodType":
                                ObjContact.BloodType = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Business2TelephoneNumber":
                                ObjContact.Business2TelephoneNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "BusinessAddressCity":
                                ObjContact.BusinessAddressCity = objRow[objCol.ColumnName].ToString();
                                break;

                            case "BusinessAddressCountry":
                                ObjContact.BusinessAddressCountry = objRow[objCol.ColumnName].ToString();
                                break;

                            case "BusinessAddressPostalCode":
                                ObjContact.BusinessAddressPostalCode = objRow[objCol.ColumnName].ToString();
                                break;

                            case "BusinessAddressState":
                                ObjContact.BusinessAddressState = objRow[objCol.ColumnName].ToString();
                                break;

                            case "BusinessAddressStreet":
                                ObjContact.BusinessAddressStreet = objRow[objCol.ColumnName].ToString();
                                break;

                            case "BusinessFaxNumber":
                                ObjContact.BusinessFaxNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "BusinessTelephoneNumber":
                                ObjContact.BusinessTelephoneNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Categories":
                                ObjContact.Categories = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Children":
                                ObjContact.Children = objRow[objCol.ColumnName].ToString();
                                break;

                            case "CompanyName":
                                ObjContact.CompanyName = objRow[objCol.ColumnName].ToString();
                                break;

                            case "ContactNotesBody":
                                ObjContact.ContactNotesBody = objRow[objCol.ColumnName].ToString();
                                break;

                            case "ItemId":
                                ObjContact.ItemId = objRow[objCol.ColumnName].ToString();
                                break;

                            case "ParentId":
                                ObjContact.ParentId = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Custom1":
                                ObjContact.Custom1 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Custom2":
                                ObjContact.Custom2 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Custom3":
                                ObjContact.Custom3 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Custom4":
                                ObjContact.Custom4 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Custom5":
                                ObjContact.Custom5 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Custom6":
                                ObjContact.Custom6 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Custom7":
                                ObjContact.Custom7 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Custom8":
                                ObjContact.Custom8 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Date1":
                                ObjContact.Date1 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Date2":
                                ObjContact.Date2 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Department":
                                ObjContact.Department = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Home2TelephoneNumber":
                                ObjContact.Home2TelephoneNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "HomeAddressCity":
                                ObjContact.HomeAddressCity = objRow[objCol.ColumnName].ToString();
                                break;

                            case "HomeAddressCountry":
                                ObjContact.HomeAddressCountry = objRow[objCol.ColumnName].ToString();
                                break;

                            case "HomeAddressPostalCode":
                                ObjContact.HomeAddressPostalCode = objRow[objCol.ColumnName].ToString();
                                break;

                            case "HomeAddressState":
                                ObjContact.HomeAddressState = objRow[objCol.ColumnName].ToString();
                                break;

                            case "HomeAddressStreet":
                                ObjContact.HomeAddressStreet = objRow[objCol.ColumnName].ToString();
                                break;

                            case "HomeEmail":
                                ObjContact.HomeEmail = objRow[objCol.ColumnName].ToString();
                                break;

                            case "HomeFaxNumber":
                                ObjContact.HomeFaxNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "HomeTelephoneNumber":
                                ObjContact.HomeTelephoneNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "HomeWebAddress":
                                ObjContact.HomeWebAddress = objRow[objCol.ColumnName].ToString();
                                break;

                            case "IMAddress":
                                ObjContact.IMAddress = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Interests":
                                ObjContact.Interests = objRow[objCol.ColumnName].ToString();
                                break;

                            case "JobTitle":
                                ObjContact.JobTitle = objRow[objCol.ColumnName].ToString();
                                break;

                            case "LastName":
                                ObjContact.LastName = objRow[objCol.ColumnName].ToString();
                                break;

                            case "MiddleName":
                                ObjContact.MiddleName = objRow[objCol.ColumnName].ToString();
                                break;

                            case "MobileTelephoneNumber":
                                ObjContact.MobileTelephoneNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "NickName":
                                ObjContact.NickName = objRow[objCol.ColumnName].ToString();
                                break;

                            case "OfficeLocation":
                                ObjContact.OfficeLocation = objRow[objCol.ColumnName].ToString();
                                break;

                            case "OtherEmail":
                                ObjContact.OtherEmail = objRow[objCol.ColumnName].ToString();
                                break;

                            case "OtherPhone1":
                                ObjContact.OtherPhone1 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "OtherPhone2":
                                ObjContact.OtherPhone2 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "OtherPhone3":
                                ObjContact.OtherPhone3 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "OtherPhone4":
                                ObjContact.OtherPhone4 = objRow[objCol.ColumnName].ToString();
                                break;

                            case "PagerNumber":
                                ObjContact.PagerNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "PrimaryTelephoneNumber":
                                ObjContact.PrimaryTelephoneNumber = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Spouse":
                                ObjContact.Spouse = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Suffix":
                                ObjContact.Suffix = objRow[objCol.ColumnName].ToString();
                                break;

                            case "Title":
                                ObjContact.Title = objRow[objCol.ColumnName].ToString();
                                break;

                            // Copied as text like every other field; no file is opened or read
                            // here.
                            case "UserPhotoSourceFilePath":
                                ObjContact.UserPhotoSourceFilePath = objRow[objCol.ColumnName].ToString();
                                break;

                            case "WorkEmail":
                                ObjContact.WorkEmail = objRow[objCol.ColumnName].ToString();
                                break;

                            case "WorkWebAddress":
                                ObjContact.WorkWebAddress = objRow[objCol.ColumnName].ToString();
                                break;

                        }
                    }
                    catch (Exception ex)
                    {
                        // After logging, the loop moves on to the next column, so later fields are
                        // still assigned.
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
        /// This function will read contact from olk14Contact file.
        /// </summary>
        /// <param name="p_StringFilePath">Provide a full file path in the string format.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private System.Data.DataTable readOlk14Contact(string p_StringFilePath)
        {
            // The stream is declared outside the try so the finally block can dispose it even when
            // parsing stops partway.
            FileStream objFStream = null;
            BinaryReader objBinaryReader = null;
            // Stays null if opening the file throws, so the caller can receive null rather than an
            // empty table.
            var objDataTable = default(System.Data.DataTable);
            ArrayList objRecords = null;
            string strFilePath = p_StringFilePath;

            try
            {
                objFStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
                objBinaryReader = new BinaryReader(objFStream);
                // Parsing starts at fixed offset 20; the bytes before it are never read.
                objBinaryReader.BaseStream.Position = 20;

                RecordInfo objRecordInfo;
                int intArrayListCount = 0;
                objDataTable = new System.Data.DataTable();
                // A single row collects every value. Columns are added to the table as record
                // names are first met, and the row is attached to the table only after all records
                // are processed.
                var objRow = objDataTable.NewRow();

                objRecords = new ArrayList();

                // The 16-bit record count, like every multi-byte number read from this file, is
                // passed through ReverseBytes before use.
                ushort uintRecordsCount = ReverseBytes((ushort)objBinaryReader.ReadInt16());
                // After the count come 2 skipped bytes, a 4-byte value that is read and discarded,
                // and 6 more skipped bytes. The descriptor table therefore starts at offset 34.
                objBinaryReader.BaseStream.Position += 2;

                ReverseBytes((uint)objBinaryReader.ReadInt32());
                objBinaryReader.BaseStream.Position += 6;

                // Each descriptor takes 8 bytes: a type byte, an identifier byte, a 4-byte size
                // and 2 skipped bytes.
                for (int i = 0; i < uintRecordsCount; i++)
                {
                    objRecordInfo = new RecordInfo();
                    // DataType picks the decoder in the switch below; Indentifier narrows the
                    // choice further for types 3 and 13.
                    objRecordInfo.DataType = objBinaryReader.ReadByte();
                    objRecordInfo.Indentifier = objBinaryReader.ReadByte();

                    int intSize = objBinaryReader.ReadInt32();
                    objRecordInfo.Size = (int)ReverseBytes((uint)intSize);

                    // Inserting at the running count appends, keeping descriptors in file order,
                    // which is also the order in which their values are read.
                    objRecords.Insert(intArrayListCount++, objRecordInfo);
                    objBinaryReader.BaseStream.Position += 2;

                }

                // Stepping back 2 makes the values start right after the last descriptor's size
                // field instead of after its trailing 2 bytes. For example, with 3 records the
                // descriptors span offsets 34 to 57 and the first value is read from offset 56.
                objBinaryReader.BaseStream.Position -= 2;
                // Values lie back to back with no per-record offset. The stream position left by
                // each branch therefore decides where the next record's value is read from.
                for (int i = 0; i < objRecords.Count; i++)
                {
                    string strValue = string.Empty;
                    byte[] btValue = null;

                    var objCurrectRecord = (RecordInfo)objRecords[i];
                    string strColumnName = string.Empty;

                    // Names are looked up only when the path contains ".olk14Contact"
                    // (case-sensitive). For any other path every record is skipped by its size,
                    // and the returned row has no columns.
                    if (strFilePath.Contains(".olk14Contact"))
                    {
                        strColumnName = getColumnNameForContact(objCurrectRecord);
                    }

                    // A record whose descriptor maps to no column name is skipped by its Size
                    // bytes.
                    if (!string.IsNullOrEmpty(strColumnName))
                    {
                        switch (objCurrectRecord.DataType)
                        {
                            // For integer number
                            case 3:
                                {
                                    try
                                    {
                                        // Only identifiers 1, 3, 6 and 7 are read as numbers.
                                        // Exactly 4 bytes are consumed for them, whatever the
                                        // descriptor's Size says.
                                        if (objCurrectRecord.Indentifier == 1 || objCurrectRecord.Indentifier == 3 || objCurrectRecord.Indentifier == 7 || objCurrectRecord.Indentifier == 6)
                                        {
                                            uint intValue = ReverseBytes((uint)objBinaryReader.ReadInt32());

                                            if (!objDataTable.Columns.Contains(strColumnName))
                                            {
                                                objDataTable.Columns.Add(strColumnName);
                                            }

                                            // Stored as the decimal text of the unsigned value in
                                            // a string-typed column.
                                            objRow[strColumnName] = intValue.ToString();
                                        }
                                        else if (objCurrectRecord.Indentifier == 232)
                                        {
                                            //Below code is to read Contact Photo attachment
                                            btValue = objBinaryReader.ReadBytes(objCurrectRecord.Size);
                                            // The whole record goes to readPhotoForContact, which
                                            // stores an attachment path in the row, not the image
                                            // bytes.
                                            readPhotoForContact(strFilePath, btValue, ref objRow, strColumnName, ref objDataTable);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // Any failure in this branch is swallowed without logging, and
                                    // the loop continues from wherever the stream stopped.
                                    break;
                                }
                            // For Boolean values
                            case 11:
                                {
                                    try
                                    {
                                        // A boolean consumes a single byte regardless of Size: 0
                                        // becomes false and any other value becomes true.
                                        byte bytValue = objBinaryReader.ReadByte();
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            // This is the only column created with an explicit
                                            // type; every other Columns.Add call here gives the
                                            // default string type.
                                            objDataTable.Columns.Add(strColumnName, typeof(bool));
                                        }

                                        if (bytValue == 0)
                                        {
                                            objRow[strColumnName] = false;
                                        }
                                        else
                                        {
                                            objRow[strColumnName] = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;
                                }
                            // For String
                            case 31:
                                {
                                    try
                                    {
                                        btValue = objBinaryReader.ReadBytes(objCurrectRecord.Size);
                                        // The Size bytes are decoded as UTF-16 big-endian, so a
                                        // Size of 10 yields 5 characters.
                                        strValue = Encoding.BigEndianUnicode.GetString(btValue, 0, btValue.Length);
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            objDataTable.Columns.Add(strColumnName);
                                        }

                                        // A later string record with the same column name
                                        // overwrites this value.
                                        objRow[strColumnName] = strValue;
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;
                                }
                            // For Binary
                            case 13:
                                {
                                    try
                                    {
                                        btValue = objBinaryReader.ReadBytes(objCurrectRecord.Size);
                                        // Only identifier 128 is decoded. Other binary records
                                        // still have their bytes consumed, so the stream stays
                                        // aligned, but they produce no column.
                                        if (objCurrectRecord.Indentifier == 128)
                                        {
                                            // Each category entry is 4 bytes, so a Size of 12
                                            // gives 3 entries; the count is held in a byte.
                                            byte bytCNTCategroyCount = (byte)(objCurrectRecord.Size / 4);
                                            int[] arrCategroyValue = new int[bytCNTCategroyCount];
                                            for (int j = 0; j < bytCNTCategroyCount; j++)
                                            {
                                                // BitConverter reads each 4-byte slice at offset j *
                                                // 4 in machine byte order, and ReverseBytes is
                                                // applied afterwards, as for the other numbers.
                                                uint intCNTCategroyValue = ReverseBytes((uint)BitConverter.ToInt32(btValue, j * 4));
                                                arrCategroyValue[j] = (int)intCNTCategroyValue;
                                            }

                                            if (!objDataTable.Columns.Contains(strColumnName))
                                            {
                                                objDataTable.Columns.Add(strColumnName);
                                            }

                                            // The decoded codes, the row and the table are passed
                                            // by ref to readCategoriesForDataTable, which receives
                                            // the column name as well.
                                            readCategoriesForDataTable(bytCNTCategroyCount, arrCategroyValue, ref objRow, strColumnName, ref objDataTable);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;
                                }
                            case 32:
                                {
                                    try
                                    {
                                        // Type 32 always consumes 4 bytes and stores the unsigned
                                        // value as decimal text, the same way as the numeric
                                        // identifiers of type 3.
                                        uint intValue = ReverseBytes((uint)objBinaryReader.ReadInt32());
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            objDataTable.Columns.Add(strColumnName);
                                        }

                                        objRow[strColumnName] = intValue.ToString();
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;
                                }
                            // For Text
                            case 29:
                                {
                                    try
                                    {
                                        btValue = objBinaryReader.ReadBytes(objCurrectRecord.Size);
                                        // ASCII decoding turns any byte above 127 into '?'.
                                        strValue = Encoding.ASCII.GetString(btValue, 0, btValue.Length);
                                        // Repeated names accumulate here. The first record with a
                                        // name sets the value, and each later one is appended
                                        // after a comma, so "a" followed by "b" gives "a,b".
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            objDataTable.Columns.Add(strColumnName);
                                            objRow[strColumnName] = strValue;
                                        }
                                        else
                                        {
                                            objRow[strColumnName] += "," + strValue;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    break;
                                }
                            default:
                                {
                                    // Unrecognised data types are skipped by their Size so that
                                    // the next record starts in the right place.
                                    objBinaryReader.BaseStream.Position += objCurrectRecord.Size;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Skipped because no column name was found for this record.
                        objBinaryReader.BaseStream.Position += objCurrectRecord.Size;
                    }
                }

                // The row joins the table only here. If anything above throws first, the table is
                // returned with whatever columns it gained but with no row.
                objDataTable.Rows.Add(objRow);

            }
            catch (Exception ex)
            {
                // The exception is only logged; the method still returns whatever table exists at
                // this point.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (objFStream != null)
                {
                    // Disposing the FileStream releases the file; the BinaryReader wraps that same
                    // stream and is simply dropped.
                    objFStream.Dispose();
                    objFStream = null;
                }
                if (objBinaryReader != null)
                {
                    objBinaryReader = null;
                }
                if (objRecords != null)
                {
                    // The descriptor list is cleared and released once parsing ends, whether
                    // parsing succeeded or not.
                    objRecords.Clear();
                    objRecords = null;
                }
            }

            // Returns null if the file could not be opened, a table without rows if parsing failed
            // midway, and otherwise a table with one row.
            return objDataTable;
        }

        /// <summary>
        /// This function will Read the attached photo for contact (olk14Contact files only)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readPhotoForContact(string p_strFilePath, byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            try
            {
                // Bytes 2 and 3 of the record are read as a big-endian 16-bit number through their
                // hex text. For example, 0x01 0x2C becomes "01-2C", then "012C", then 300, and is
                // stored as "300". An array shorter than 4 bytes throws and lands in the catch.
                string strWhich = Convert.ToString(Int32.Parse(BitConverter.ToString(bt, 2, 2).Replace("-", ""), System.Globalization.NumberStyles.HexNumber));
                string strAttchSourceFilePath;

                // An empty m_dicAllOlkFilePaths selects getAttachmentSourceFilePath; otherwise the
                // dictionary-based lookup is used. Both receive the contact file path and the
                // number above.
                if (m_dicAllOlkFilePaths.Count == 0)
                {
                    strAttchSourceFilePath = this.getAttachmentSourceFilePath(p_strFilePath, strWhich);
                }
                else
                {
                    strAttchSourceFilePath = this.getAttachmentSourceFilePathFromDictionary(p_strFilePath, strWhich);
                }

                // The column is added only if missing, so repeated photo records reuse it and the
                // last path wins.
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }

                // The row receives the resolved path text, not the photo bytes.
                f_Row[f_strColumnName] = strAttchSourceFilePath;

            }
            catch (Exception ex)
            {
                // Only the stack trace is logged here, and neither the column nor the value is set
                // when the failure comes before them.
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// This function will read Categories (olk14Contact only)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readCategoriesPropertyForContact(byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            string strCateg = null;
            try
            {
                // i starts at 3 and rises by 1 in the body plus 3 in the loop header, so codes are
                // read at indices 3, 7, 11 and so on, one per 4-byte entry. An array of 3 bytes or
                // fewer yields no codes.
                for (int i = 3; i < bt.Length; i += 3)
                {
                    int strWhich = bt[i];
                    i++;
                    // Each code appends one Categories value in array order; codes not listed
                    // below add nothing.
                    switch (strWhich)
                    {
                        case 28:
                            strCateg += Categories.Holiday_Card;
                            break;

                        case 22:
                            strCateg += Categories.Red_Categories;
                            break;

                        case 23:
                            strCateg += Categories.Orange_Categories;
                            break;

                        case 21:
                            strCateg += Categories.Blue_Categories;
                            break;
                        case 8:
                            strCateg += Categories.Travel;
                            break;
                        case 10:
                            strCateg += Categories.Team;
                            break;
                        case 3:
                            strCateg += Categories.Personal;
                            break;
                        case 7:
                            strCateg += Categories.Networking;
                            break;
                        case 4:
                            strCateg += Categories.Manager;
                            break;
                        case 1:
                            strCateg += Categories.Junk;
                            break;
                        case 9:
                            strCateg += Categories.Holiday;
                            break;
                        case 5:
                            strCateg += Categories.Friends;
                            break;
                        case 6:
                            strCateg += Categories.Family;
                            break;
                        case 11:
                            strCateg += Categories.Category_Amrila;
                            break;
                        case 12:
                            strCateg += Categories.Archive_CMW;
                            break;
                    }
                }

                // A value is written only when this call creates the column; if the column already
                // exists, the row is left untouched.
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                    // Trailing commas are trimmed. If no code matched, strCateg is still null, so
                    // this call throws and the catch below runs, leaving the newly added column
                    // empty.
                    f_Row[f_strColumnName] = strCateg.TrimEnd(',');
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged; the exception does not reach the caller.
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
    }
}
