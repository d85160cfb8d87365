/*
 * Reads binary property records from .olk15Contact files into DataTables and copies them onto
 * contact objects, and walks folders of .olk15Event files so that each event goes into calendar
 * processing with progress updates. readOlk15Contact reads a record count, then a directory of
 * 8-byte entries, then the packed values that follow, asking getColumnNameForContact for each
 * entry's column name and filling one DataRow. readDataTableForContact then copies the non-empty
 * values of that table's last row onto a ContactsItem by exact column name, so the column names
 * chosen in the first step decide which properties get filled. readAllEvent passes event files
 * through readOlk15Calender, readDataTableForEvent and ProcessSingleCalender in that order and
 * reports progress from 10 to 100 percent. Errors are logged through m_objLogger and not rethrown,
 * and the event scan ends early once m_blStopScanning is set.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using TORTEZA.Reader;
using log4net;
using System.Collections;
using TORTEZA.Reader.Reader2;
using System.Runtime.CompilerServices;
namespace OLKFileReader
{
    internal partial class OLKReader16 : IOLKReader, IReader2, IReader
    {
        #region Create Function For Read Contact
        /// <summary>
        /// Copies the last row of a table, as built by readOlk15Contact, into the string properties
        /// of ObjContact whose names match the column names. Every value is stored through
        /// ToString(), so integer columns arrive as decimal text, such as 1234 becoming "1234", and
        /// a Boolean column would arrive as "True" or "False". An empty table makes the row index
        /// Count - 1 equal -1, and a null table fails on Rows. Both are caught by the outer handler
        /// and logged, and the contact keeps whatever values it already had.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readDataTableForContact(DataTable f_objDataTable, ref ContactsItem ObjContact)
        {
            string strColumnName;
            DataRow objRow;
            try
            {
                // Only the last row is read. readOlk15Contact adds at most one row, so for its
                // tables this is the whole contact.
                objRow = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];
                // This for loop assigns the values present in the data
                // table into respective variables
                foreach (DataColumn col in objRow.Table.Columns)
                {
                    // The try is per column, so a failure on one property is logged and the loop
                    // moves on to the next column instead of abandoning the rest of the contact.
                    try
                    {
                        // DBNull values and empty strings are both skipped, so a column that is
                        // present but blank never clears a property that was set earlier.
                        if (objRow[col.ColumnName] != DBNull.Value && objRow[col.ColumnName].ToString() != null &&
                            objRow[col.ColumnName].ToString() != string.Empty)
                        {
                            strColumnName = col.ColumnName;
                            // The match is on exact, case-sensitive column names. A column whose
                            // name is not listed falls to the default branch and is ignored. A
                            // value only reaches a property if readOlk15Contact named its column
                            // with exactly this text.
                            switch (strColumnName)
                            {
                                case "FirstName":
                                    ObjContact.FirstName = objRow[col.ColumnName].ToString();
                                    break;
                                case "Age":
                                    ObjContact.Age = objRow[col.ColumnName].ToString();
                                    break;
                                case "Anniversary":
                                    ObjContact.Anniversary = objRow[col.ColumnName].ToString();
                                    break;
                                case "AssistantTelephoneNumber":
                                    ObjContact.AssistantTelephoneNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "AstrologicalSign":
                                    ObjContact.AstrologicalSign = objRow[col.ColumnName].ToString();
                                    break;
                                case "Birthday":
                                    ObjContact.Birthday = objRow[col.ColumnName].ToString();
                                    break;
                                case "BloodType":
                                    ObjContact.BloodType = objRow[col.ColumnName].ToString();
                                    break;
                                case "Business2TelephoneNumber":
                                    ObjContact.Business2TelephoneNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "BusinessAddressCity":
                                    ObjContact.BusinessAddressCity = objRow[col.ColumnName].ToString();
                                    break;
                                case "BusinessAddressCountry":
                                    ObjContact.BusinessAddressCountry = objRow[col.ColumnName].ToString();
                                    break;
                                case "BusinessAddressPostalCode":
                                    ObjContact.BusinessAddressPostalCode = objRow[col.ColumnName].ToString();
                                    break;
                                case "BusinessAddressState":
                                    ObjContact.BusinessAddressState = objRow[col.ColumnName].ToString();
                                    break;
                                case "BusinessAddressStreet":
                                    ObjContact.BusinessAddressStreet = objRow[col.ColumnName].ToString();
                                    break;
                                case "BusinessFaxNumber":
                                    ObjContact.BusinessFaxNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "BusinessTelephoneNumber":
                                    ObjContact.BusinessTelephoneNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "Categories":
                                    ObjContact.Categories = objRow[col.ColumnName].ToString();
                                    break;
                                case "Children":
                                    ObjContact.Children = objRow[col.ColumnName].ToString();
                                    break;
                                case "CompanyName":
                                    ObjContact.CompanyName = objRow[col.ColumnName].ToString();
                                    break;
                                case "ContactNotesBody":
                                    ObjContact.ContactNotesBody = objRow[col.ColumnName].ToString();
                                    break;
                                // ItemId and ParentId come from 4-byte integer records
                                // (identifiers 0 and 82 under type 0x03) and arrive here as
                                // decimal text.
                                case "ItemId":
                                    ObjContact.ItemId = objRow[col.ColumnName].ToString();
                                    break;
                                case "ParentId":
                                    ObjContact.ParentId = objRow[col.ColumnName].ToString();
                                    break;
                                case "Custom1":
                                    ObjContact.Custom1 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Custom2":
                                    ObjContact.Custom2 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Custom3":
                                    ObjContact.Custom3 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Custom4":
                                    ObjContact.Custom4 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Custom5":
                                    ObjContact.Custom5 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Custom6":
                                    ObjContact.Custom6 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Custom7":
                                    ObjContact.Custom7 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Custom8":
                                    ObjContact.Custom8 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Date1":
                                    ObjContact.Date1 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Date2":
                                    ObjContact.Date2 = objRow[col.ColumnName].ToString();
                                    break;
                                case "Department":
                                    ObjContact.Department = objRow[col.ColumnName].ToString();
                                    break;
                                case "Home2TelephoneNumber":
                                    ObjContact.Home2TelephoneNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "HomeAddressCity":
                                    ObjContact.HomeAddressCity = objRow[col.ColumnName].ToString();
                                    break;
                                case "HomeAddressCountry":
                                    ObjContact.HomeAddressCountry = objRow[col.ColumnName].ToString();
                                    break;
                                case "HomeAddressPostalCode":
                                    ObjContact.HomeAddressPostalCode = objRow[col.ColumnName].ToString();
                                    break;
                                case "HomeAddressState":
                                    ObjContact.HomeAddressState = objRow[col.ColumnName].ToString();
                                    break;
                                case "HomeAddressStreet":
                                    ObjContact.HomeAddressStreet = objRow[col.ColumnName].ToString();
                                    break;
                                case "HomeEmail":
                                    ObjContact.HomeEmail = objRow[col.ColumnName].ToString();
                                    break;
                                case "HomeFaxNumber":
                                    ObjContact.HomeFaxNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "HomeTelephoneNumber":
                                    ObjContact.HomeTelephoneNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "HomeWebAddress":
                                    ObjContact.HomeWebAddress = objRow[col.ColumnName].ToString();
                                    break;
                                case "IMAddress":
                                    ObjContact.IMAddress = objRow[col.ColumnName].ToString();
                                    break;
                                case "Interests":
                                    ObjContact.Interests = objRow[col.ColumnName].ToString();
                                    break;
                                case "JobTitle":
                                    ObjContact.JobTitle = objRow[col.ColumnName].ToString();
                                    break;
                                case "LastName":
                                    ObjContact.LastName = objRow[col.ColumnName].ToString();
                                    break;
                                case "MiddleName":
                                    ObjContact.MiddleName = objRow[col.ColumnName].ToString();
                                    break;
                                case "MobileTelephoneNumber":
                                    ObjContact.MobileTelephoneNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "NickName":
                                    ObjContact.NickName = objRow[col.ColumnName].ToString();
                                    break;
                                case "OfficeLocation":
                                    ObjContact.OfficeLocation = objRow[col.ColumnName].ToString();
                                    break;
                                case "OtherEmail":
                                    ObjContact.OtherEmail = objRow[col.ColumnName].ToString();
                                    break;
                                case "OtherPhone1":
                                    ObjContact.OtherPhone1 = objRow[col.ColumnName].ToString();
                                    break;
                                case "OtherPhone2":
                                    ObjContact.OtherPhone2 = objRow[col.ColumnName].ToString();
                                    break;
                                case "OtherPhone3":
                                    ObjContact.OtherPhone3 = objRow[col.ColumnName].ToString();
                                    break;
                                case "OtherPhone4":
                                    ObjContact.OtherPhone4 = objRow[col.ColumnName].ToString();
                                    break;
                                case "PagerNumber":
                                    ObjContact.PagerNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "PrimaryTelephoneNumber":
                                    ObjContact.PrimaryTelephoneNumber = objRow[col.ColumnName].ToString();
                                    break;
                                case "Spouse":
                                    ObjContact.Spouse = objRow[col.ColumnName].ToString();
                                    break;
                                case "Suffix":
                                    ObjContact.Suffix = objRow[col.ColumnName].ToString();
                                    break;
                                case "Title":
                                    ObjContact.Title = objRow[col.ColumnName].ToString();
                                    break;
                                // This column comes from identifier 232. readOlk15Contact fills it
                                // through readAttachmentPath, not through the generic integer
                                // reader.
                                case "UserPhotoSourceFilePath":
                                    ObjContact.UserPhotoSourceFilePath = objRow[col.ColumnName].ToString();
                                    break;
                                case "WorkEmail":
                                    ObjContact.WorkEmail = objRow[col.ColumnName].ToString();
                                    break;
                                case "WorkWebAddress":
                                    ObjContact.WorkWebAddress = objRow[col.ColumnName].ToString();
                                    break;
                                // Columns with no matching case are dropped silently, with nothing
                                // logged.
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The log entry carries only the exception message and stack trace, not
                        // the name of the column that failed.
                        m_objLogger.Error("" + ex.Message);
                        m_objLogger.Error("" + ex.StackTrace.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty or null table lands here. Nothing is rethrown, so the caller receives
                // no sign that the contact was left unfilled.
                m_objLogger.Error("" + ex.Message);
                m_objLogger.Error("" + ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Created to read contact database
        /// This function will read olk database and return data table populated with property values
        /// </summary>
        /// <param name="p_strFilePath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable readOlk15Contact(string p_strFilePath)
        {
            // Reads one contact file into a DataTable that has at most one row. The layout the
            // code reads is: a 32-bit record count at offset 40, then 8 bytes passed over, then a
            // directory of 8-byte entries, then the record values packed back to back in directory
            // order. For example, with 3 records the directory spans offsets 52 to 75 and the
            // first value starts at 76. If the file cannot be opened, null is returned. If reading
            // fails after the table exists, the table is returned without its row.
            System.IO.FileStream olkfilestream = null;
            BinaryReader objSReader = null;
            DataTable objTable = null;
            DataRow dr = null;
            int irecordcntr;
            RecordInfo oRInfo;
            // Holds one RecordInfo per directory entry, in file order. The value loop depends on
            // this order, because the values carry no headers of their own and are located only by
            // the running stream position.
            ArrayList arrRecordInfo = null;

            string stroutlookpath = p_strFilePath;
            arrRecordInfo = new ArrayList();

            try
            {
                uint recordtotalcount;
                // The file is opened read-only with FileMode.Open, so a missing file throws. That
                // throw reaches the outer catch while objTable is still null, and the method then
                // returns null.
                olkfilestream = new System.IO.FileStream(stroutlookpath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                objSReader = new System.IO.BinaryReader(olkfilestream);
                objTable = new System.Data.DataTable();
                // The single row is created before any column exists and is filled as columns are
                // added. It is attached to the table only after every record has been read.
                dr = objTable.NewRow();
                // The first 40 bytes are not read at all; parsing starts directly at the record
                // count.
                objSReader.BaseStream.Position = 40;
                irecordcntr = 0;

                // The count is read as a signed Int32 and cast to uint. A value of 0 leaves both
                // loops empty, so the result is one row with no columns.
                recordtotalcount = (uint)objSReader.ReadInt32();
                // This second Int32 is read only to move past it.
                objSReader.ReadInt32();
                // Skipping 4 more bytes leaves the stream at offset 52, where the first directory
                // entry starts.
                objSReader.BaseStream.Position = objSReader.BaseStream.Position + 4;

                // Getting records information to retrive the column name and the value
                for (int irecordlistcount = 0; irecordlistcount < recordtotalcount; irecordlistcount++)
                {
                    // Each directory entry is 8 bytes: a 1-byte identifier, 2 bytes skipped, a
                    // 1-byte data type, and a 4-byte little-endian size of the value in bytes.
                    oRInfo = new RecordInfo();
                    oRInfo.Indentifier = objSReader.ReadByte();
                    objSReader.BaseStream.Position = objSReader.BaseStream.Position + 2;
                    oRInfo.DataType = (byte)objSReader.ReadByte();
                    oRInfo.Size = objSReader.ReadInt32();
                    // Inserting at irecordcntr works as an append, because the counter always
                    // equals the list's current Count.
                    arrRecordInfo.Insert(irecordcntr++, oRInfo);
                }
                // The stream now sits on the first value. Every branch below must leave it at the
                // start of the next value, or all later records are read from the wrong offset.
                for (int rcnt = 0; rcnt < arrRecordInfo.Count; rcnt++)
                {
                    string propValue = string.Empty;
                    byte[] TextBytes = null;
                    RecordInfo recordInfo = (RecordInfo)arrRecordInfo[rcnt];
                    string strcolumnName = string.Empty;
                    // Retrive the column name
                    if (p_strFilePath.Contains(".olk15Contact"))
                    {
                        strcolumnName = getColumnNameForContact(recordInfo);
                    }
                    
                    // Both a null name from getColumnNameForContact and an empty name mean the
                    // record is unknown. Unknown records are stepped over by their size in the
                    // else branch.
                    if (!string.IsNullOrEmpty(strcolumnName))
                    {
                        switch (recordInfo.DataType)
                        {
                            // Retrive the boolean value and bind it with the column name
                            case 0x0B:
                                // Reads a single byte as the flag: zero gives false and anything
                                // else gives true. This is the only column created with an
                                // explicit Boolean type; the others are added untyped, which makes
                                // them string columns.
                                try
                                {
                                    Byte bitValue = objSReader.ReadByte();
                                    if (!objTable.Columns.Contains(strcolumnName))
                                    {
                                        objTable.Columns.Add(strcolumnName, System.Type.GetType("System.Boolean"));
                                    }
                                    if (bitValue == 0)
                                    {
                                        dr[strcolumnName] = false;
                                    }
                                    else
                                    {
                                        dr[strcolumnName] = true;
                                    }
                                }
                                catch (Exception )
                                {

                                }
                                break;

                            //Retrive the integer value and bind it with the column name 
                            case 0x03:
                                try
                                {
                                    // Identifier 232 under type 0x03 is the user photo path. It is
                                    // read as Size raw bytes rather than as an integer, and
                                    // readAttachmentPath receives the bytes together with the row
                                    // and table so that it can add the column and value itself.
                                    if (recordInfo.Indentifier == 232)
                                    {
                                        TextBytes = objSReader.ReadBytes(recordInfo.Size);
                                        readAttachmentPath(TextBytes, ref dr, strcolumnName, ref objTable);
                                    }
                                    else
                                    {
                                        // Other type 0x03 records are read as a 4-byte
                                        // little-endian int. The Convert call passes the value
                                        // through unchanged.
                                        int intValue = Convert.ToInt32(objSReader.ReadInt32());
                                        // The value is written only when the column is new. For a
                                        // repeated identifier the first occurrence is kept, and
                                        // later ones are read and discarded.
                                        if (!objTable.Columns.Contains(strcolumnName))
                                        {
                                            objTable.Columns.Add(strcolumnName);
                                            dr[strcolumnName] = intValue.ToString();
                                        }
                                    }
                                  
                                }
                                catch (Exception)
                                {

                                }
                                break;

                            // Retrive the string value and bind it with the column name
                            case 0x1F:
                                try
                                {
                                    // Size counts bytes, and Encoding.Unicode is UTF-16
                                    // little-endian with 2 bytes per character, so a Size of 10
                                    // yields 5 characters.
                                    TextBytes = objSReader.ReadBytes(recordInfo.Size);
                                    propValue = Encoding.Unicode.GetString(TextBytes, 0, TextBytes.Length);
                                    if (!objTable.Columns.Contains(strcolumnName))
                                    {
                                        objTable.Columns.Add(strcolumnName);
                                    }
                                    // Unlike the integer case, the value is written even when the
                                    // column already exists, so for a repeated identifier the last
                                    // occurrence wins.
                                    dr[strcolumnName] = propValue;
                                }
                                catch (Exception )
                                {
                                }
                                break;
                            case 0x1E:
                                try
                                {
                                    TextBytes = objSReader.ReadBytes(recordInfo.Size);
                                    // This branch decodes one byte per character as ASCII. Bytes
                                    // above 0x7F become '?' under the default ASCII fallback.
                                    propValue = Encoding.ASCII.GetString(TextBytes, 0, TextBytes.Length);
                                    if (!objTable.Columns.Contains(strcolumnName))
                                    {
                                        objTable.Columns.Add(strcolumnName);
                                    }
                                    dr[strcolumnName] = propValue;
                                }
                                catch (Exception )
                                {
                                }
                                break;

                            // Retrive the bytes Category values and bind it with the column name
                            case 0x0D:
                                try
                                {
                                    // The whole value is consumed before the identifier is
                                    // checked, so the stream moves on to the next record even when
                                    // the identifier does not match 0x80.
                                    TextBytes = objSReader.ReadBytes(recordInfo.Size);
                                    if (recordInfo.Indentifier == 0x80)
                                    {
                                        // The value is read as consecutive 4-byte integer ids. For
                                        // example, a Size of 12 gives 3 ids taken from offsets 0,
                                        // 4 and 8 of TextBytes, read with BitConverter in platform
                                        // byte order.
                                        byte varsize = (byte)(recordInfo.Size / 4);
                                        int[] id = new int[varsize];
                                        for (int j = 0; j < varsize; j++)
                                        {
                                            int num = BitConverter.ToInt32(TextBytes, j * 4);

                                            id[j] = num;
                                        }

                                        if (!objTable.Columns.Contains(strcolumnName))
                                        {
                                            objTable.Columns.Add(strcolumnName);
                                        }
                                        // readCategoriesForDataTable receives the id count and the
                                        // ids and writes the column's value into the row.
                                        readCategoriesForDataTable(varsize, id, ref dr, strcolumnName, ref objTable);
                                    }
                                }
                                catch (Exception )
                                {

                                }
                                break;

                            // Retrive the decimal value and bind it with the column name
                            case 0x20:
                                try
                                {
                                    // The 4-byte read starts one byte before the current position.
                                    // The raw 32-bit value then goes through ReverseBytes before
                                    // being stored as decimal text.
                                    objSReader.BaseStream.Position = objSReader.BaseStream.Position - 1;
                                    uint intValue = ReverseBytes(Convert.ToUInt32(objSReader.ReadInt32()));
                                    if (!objTable.Columns.Contains(strcolumnName))
                                    {
                                        objTable.Columns.Add(strcolumnName);
                                    }
                                    dr[strcolumnName] = intValue.ToString();
                                }
                                catch (Exception )
                                {

                                }
                                break;

                            default:
                                // A named record of an unhandled type is stepped over by its size,
                                // which keeps the stream aligned with the directory.
                                objSReader.BaseStream.Position = objSReader.BaseStream.Position + recordInfo.Size;
                                break;
                        }
                    }
                    else
                    {
                        // The same size-based skip applies to records with no column name.
                        objSReader.BaseStream.Position = objSReader.BaseStream.Position + recordInfo.Size;
                    }

                }
                // The row is added exactly once, after all records. It is added even if no column
                // received a value.
                if(objTable != null)
                    objTable.Rows.Add(dr);
            }
            catch (Exception ex)
            {
                // Any failure that a case's own handler does not catch ends parsing here. The
                // caller then receives either null or a table without rows, depending on how far
                // the method got.
                m_objLogger.Error("" + ex.Message);
                m_objLogger.Error("" + ex.StackTrace.ToString());
            }
            finally
            {
                // Disposing the FileStream releases the file handle. The BinaryReader wraps this
                // same stream and is simply dropped.
                if (olkfilestream != null)
                {
                    olkfilestream.Dispose();
                    olkfilestream = null;
                }

                if (objSReader != null)
                {
                    objSReader = null;
                }
                if (arrRecordInfo != null)
                {
                    // The directory list is local to this call; clearing it leaves no state behind
                    // between files.
                    arrRecordInfo.Clear();
                    arrRecordInfo = null;
                }
            }
            return objTable;
        }

        /// <summary>
        /// Return the column name which is required for the contact's properties.
        /// </summary>
        /// <param name="p_record"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getColumnNameForContact(RecordInfo p_record)
        {
            // Maps a directory entry's data type and identifier to a column name from
            // ContactsItemProp. Only types 0x03 and 0x1F produce names. Any other type, and any
            // identifier not listed, returns null, which readOlk15Contact treats as a record to
            // step over. The same identifier can mean different things under different types: for
            // example, 232 is named only under 0x03.
            string strColName = null;
            try
            {
                if (p_record.DataType == 0x03)
                {
                    // Integer-typed records: 82 is the parent id, 0 is the item id, and 232 is the
                    // photo path, whose bytes readOlk15Contact hands to readAttachmentPath.
                    switch (p_record.Indentifier)
                    {
                        case 82:
                            strColName = ContactsItemProp.ParentId;
                            break;
                        case 0:
                            strColName = ContactsItemProp.ItemId;
                            break;
                        case 232:
                            strColName = ContactsItemProp.UserPhotoSourceFilePath;
                            break;
                    }
                }
                else if (p_record.DataType == 0x1F)
                {
                    // Text-typed records. Identifier 128 is the same number tested as 0x80 in the
                    // 0x0D branch of readOlk15Contact, but here it names a UTF-16 text record.
                    switch (p_record.Indentifier)
                    {
                        case 128:
                            strColName = ContactsItemProp.Categories;
                            break;
                        case 1:
                            strColName = ContactsItemProp.FirstName;
                            break;
                        case 2:
                            strColName = ContactsItemProp.LastName;
                            break;
                        case 4:
                            strColName = ContactsItemProp.ContactNotesBody;
                            break;
                        case 6:
                            strColName = ContactsItemProp.HomeAddressStreet;
                            break;
                        case 7:
                            strColName = ContactsItemProp.HomeAddressCity;
                            break;
                        case 8:
                            strColName = ContactsItemProp.HomeAddressState;
                            break;
                        case 9:
                            strColName = ContactsItemProp.HomeAddressPostalCode;
                            break;
                        case 10:
                            strColName = ContactsItemProp.HomeAddressCountry;
                            break;
                        case 11:
                            strColName = ContactsItemProp.HomeTelephoneNumber;
                            break;
                        case 12:
                            strColName = ContactsItemProp.HomeFaxNumber;
                            break;
                        case 14:
                            strColName = ContactsItemProp.HomeWebAddress;
                            break;
                        case 15:
                            strColName = ContactsItemProp.Home2TelephoneNumber;
                            break;
                        case 20:
                            strColName = ContactsItemProp.CompanyName;
                            break;
                        case 21:
                            strColName = ContactsItemProp.JobTitle;
                            break;
                        // 0x16 and 0x17 are 22 and 23, so the business address ids run from 22 to
                        // 26, directly after JobTitle at 21.
                        case 0x16:
                            strColName = ContactsItemProp.BusinessAddressStreet;
                            break;
                        case 0x17:
                            strColName = ContactsItemProp.BusinessAddressCity;
                            break;
                        case 24:
                            strColName = ContactsItemProp.BusinessAddressState;
                            break;
                        case 25:
                            strColName = ContactsItemProp.BusinessAddressPostalCode;
                            break;
                        case 26:
                            strColName = ContactsItemProp.BusinessAddressCountry;
                            break;
                        case 27:
                            strColName = ContactsItemProp.Department;
                            break;
                        case 28:
                            strColName = ContactsItemProp.OfficeLocation;
                            break;
                        // 0x1D is 29, and the 0x1F case below is 31, so the business phone, fax,
                        // pager and web ids run from 29 to 32. This 0x1F is an identifier value,
                        // not the 0x1F data type tested above.
                        case 0x1D:
                            strColName = ContactsItemProp.BusinessTelephoneNumber;
                            break;
                        case 30:
                            strColName = ContactsItemProp.BusinessFaxNumber;
                            break;
                        case 0x1F:
                            strColName = ContactsItemProp.PagerNumber;
                            break;
                        case 32:
                            strColName = ContactsItemProp.WorkWebAddress;
                            break;
                        case 33:
                            strColName = ContactsItemProp.MobileTelephoneNumber;
                            break;
                        case 34:
                            strColName = ContactsItemProp.Business2TelephoneNumber;
                            break;
                        case 35:
                            strColName = ContactsItemProp.PrimaryTelephoneNumber;
                            break;
                        case 37:
                            strColName = ContactsItemProp.AssistantTelephoneNumber;
                            break;
                        case 62:
                            strColName = ContactsItemProp.NickName;
                            break;
                        case 63:
                            strColName = ContactsItemProp.Title;
                            break;
                        case 64:
                            strColName = ContactsItemProp.Suffix;
                            break;
                        case 65:
                            strColName = ContactsItemProp.Custom1;
                            break;
                        case 66:
                            strColName = ContactsItemProp.Custom2;
                            break;
                        case 67:
                            strColName = ContactsItemProp.Custom3;
                            break;
                        case 68:
                            strColName = ContactsItemProp.Custom4;
                            break;
                        case 69:
                            strColName = ContactsItemProp.Custom5;
                            break;
                        case 70:
                            strColName = ContactsItemProp.Custom6;
                            break;
                        case 71:
                            strColName = ContactsItemProp.Custom7;
                            break;
                        case 72:
                            strColName = ContactsItemProp.Custom8;
                            break;
                        case 73:
                            strColName = ContactsItemProp.Date1;
                            break;
                        case 74:
                            strColName = ContactsItemProp.Date2;
                            break;
                        case 75:
                            strColName = ContactsItemProp.Birthday;
                            break;
                        case 76:
                            strColName = ContactsItemProp.Anniversary;
                            break;
                        case 90:
                            strColName = ContactsItemProp.OtherPhone1;
                            break;
                        case 91:
                            strColName = ContactsItemProp.OtherPhone2;
                            break;
                        case 92:
                            strColName = ContactsItemProp.OtherPhone3;
                            break;
                        case 93:
                            strColName = ContactsItemProp.OtherPhone4;
                            break;
                        case 106:
                            strColName = ContactsItemProp.MiddleName;
                            break;
                        case 200:
                            strColName = ContactsItemProp.Spouse;
                            break;
                        case 201:
                            strColName = ContactsItemProp.Children;
                            break;
                        case 214:
                            strColName = ContactsItemProp.Age;
                            break;
                        case 229:
                            strColName = ContactsItemProp.BloodType;
                            break;
                        case 230:
                            strColName = ContactsItemProp.Interests;
                            break;
                        // Switch cases need not be in numeric order; 213 is matched no matter
                        // where it sits in the list.
                        case 213:
                            strColName = ContactsItemProp.AstrologicalSign;
                            break;


                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, and the method returns null, which the caller
                // treats as an unknown record.
                m_objLogger.Error("" + ex.StackTrace.ToString());
            }
            return strColName;
        }

        #endregion

        /// <summary>
        /// Processes every .olk15Event file under the subdirectories of the first directory passed
        /// in. For each file in turn, it reads a table, fills a new CalItem, hands the item to
        /// ProcessSingleCalender with a zero-based running index, and then updates progress. The
        /// stop flag is checked before each directory and before each file. Any exception ends the
        /// whole scan and is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllEvent(DirectoryInfo[] f_Alldir)
        {
            DataTable objTable = null;
            CalItem objCalItem = null;

            string strAllDirPath = "";
            uint intCounter = 0;
            short shrtCounter = 0;
            short shrtItemCount = 0;

            try
            {
                // The total from getAllEventCount is the divisor in the progress formula. It is
                // computed before scanning and is not adjusted if the files actually found differ
                // in number.
                shrtItemCount = getAllEventCount(f_Alldir);
                // Only the first array entry is used. An empty array throws here, and the catch
                // logs the error.
                strAllDirPath = f_Alldir[0].FullName;
                // The parent of the first directory is stored in the shared field m_CalFolderPath
                // before any event is processed.
                m_CalFolderPath = Path.GetDirectoryName(strAllDirPath);
                // The subdirectories of the first directory are listed, and each one is then
                // searched for .olk15Event files.
                DirectoryInfo[] dirEachDriectory = getDirectoryInfo(@strAllDirPath);
                for (int j = 0; j < dirEachDriectory.Length; j++)
                {
                    // The break here ends the directory loop. The inner check below ends only the
                    // file loop, so a stop raised during a file is honored by this check on the
                    // next directory.
                    if (m_blStopScanning)
                    {
                        break;
                    }
                    string strFileExe = "*.olk15Event";
                    System.IO.FileInfo[] FilesList = getAllFiles((@dirEachDriectory[j].FullName), strFileExe);
                    foreach (System.IO.FileInfo f in FilesList)
                    {
                        if (m_blStopScanning)
                        {
                            break;
                        }

                        // The order matters: readOlk15Calender builds the table,
                        // readDataTableForEvent copies it into a CalItem that already carries the
                        // file path, and then ProcessSingleCalender receives the item with the
                        // index of files processed so far.
                        objTable = readOlk15Calender(f.FullName);
                        objCalItem = new CalItem();
                        objCalItem.CalFilePath = f.FullName;
                        readDataTableForEvent(objTable, ref objCalItem);
                        ProcessSingleCalender(ref objCalItem, intCounter, null);
                        intCounter++;
                        // Maps progress onto 10 to 100 with integer division: 90 times the number
                        // processed divided by the total, plus 10. For example, 25 of 50 gives
                        // 2250 / 50 = 45, plus 10 = 55. A total of 0 divides by zero, and the
                        // catch handles that case.
                        shrtCounter = Convert.ToInt16((((intCounter * 90) / shrtItemCount) + 10));
                        // Progress is reported only when it is higher than m_PreviousPercent, so
                        // an unchanged percentage is not sent again.
                        if (shrtCounter > m_PreviousPercent)
                            updateReaderPercent(shrtCounter);
                        // The table reference is dropped after each file; nothing from one event's
                        // table carries over to the next.
                        objTable = null;
                    }
                }

            }
            catch (Exception ex)
            {
                // A zero count is logged separately because it is the divisor in the progress
                // formula and so explains a divide-by-zero failure.
                if (shrtItemCount == 0)
                {
                    m_objLogger.Error("Message Count :" + shrtItemCount);
                }
                m_objLogger.Error("" + ex.Message);
                m_objLogger.Error("" + ex.StackTrace.ToString());
            }
        }
    }
}
