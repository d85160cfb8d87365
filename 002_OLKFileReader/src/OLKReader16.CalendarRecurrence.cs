/*
 * Parses a binary calendar-event file into a one-row DataTable, then copies that row onto a
 * CalItem by column name. The file and its nested blobs share one layout: a record count, a table
 * of 8-byte record headers (identifier, data type, size), then the values in header order. Reads
 * stay aligned only while each value's bytes are consumed or skipped by its size.
 * readOlk15Calender walks the values and names columns through getColumnNameForEvent. It hands
 * blobs to helpers such as ReadTimeZone and readRecurrencePropertyForEvent, which add their own
 * column to the same table and row through ref parameters. Recurrence blobs go by pattern id to
 * set*Rec helpers that read from the shared BinaryReader, with setMonthValue and setDayValue
 * turning numbers into enums, and errors are logged to m_objLogger and swallowed.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using log4net;
using TORTEZA.SysMessagingItems;
using System.IO;
using System.Runtime.CompilerServices;


namespace OLKFileReader
{
    partial class OLKReader16 : IOLKReader, TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader
    {
        /// <summary>
        /// Function to read a DataTable for a event. 
        /// </summary>
        /// <param name="f_objDataTable"></param>
        /// <param name="objEvent"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readDataTableForEvent(DataTable f_objDataTable, ref CalItem objEvent)
        {
            // A null table or one with no rows makes the next line throw. The outer catch logs it
            // and objEvent is left unchanged.
            try
            {
                // Only the last row is read. readOlk15Calender produces at most one row, so in
                // that flow it is the only row.
                DataRow rw = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];
                // Columns are matched by exact name, and any column without a case below is
                // ignored. A new column added in readOlk15Calender therefore needs a case here
                // before it reaches the CalItem.
                foreach (DataColumn dc in rw.Table.Columns)
                {
                    // The per-column try lets one failed cast be logged, for example text in a
                    // DateTime column, while the remaining columns are still copied.
                    try
                    {
                        // DBNull and empty-string cells are skipped, so the matching CalItem
                        // property keeps whatever value it had before the call.
                        if (rw[dc.ColumnName] != DBNull.Value && rw[dc.ColumnName].ToString() != null && rw[dc.ColumnName].ToString() != string.Empty)
                        {
                            switch (dc.ColumnName)
                            {
                                case "ItemId":
                                    objEvent.ItemId = rw[dc.ColumnName].ToString();
                                    break;
                                case "ParentId":
                                    objEvent.ParentId = rw[dc.ColumnName].ToString();
                                    break;
                                case "From":
                                    objEvent.From = rw[dc.ColumnName].ToString();
                                    break;
                                case "To":
                                    objEvent.To = rw[dc.ColumnName].ToString();
                                    break;
                                case "Body":
                                    objEvent.Body = rw[dc.ColumnName].ToString();
                                    break;
                                case "Subject":
                                    objEvent.Subject = rw[dc.ColumnName].ToString();
                                    break;
                                case "AllDayEvent":
                                    objEvent.AllDayEvent = rw[dc.ColumnName].ToString();
                                    break;
                                case "StartDateTime":
                                    // The direct casts here and for the other DateTime and bool
                                    // columns need the cell to already hold that type. Text in
                                    // such a column throws InvalidCastException, which the
                                    // per-column catch logs.
                                    objEvent.StartDateTime = (DateTime)rw[dc.ColumnName];
                                    break;
                                case "EndDateTime":
                                    objEvent.EndDateTime = (DateTime)rw[dc.ColumnName];
                                    break;
                                case "Status":
                                    objEvent.Status = rw[dc.ColumnName].ToString();
                                    break;
                                case "Location":
                                    objEvent.Location = rw[dc.ColumnName].ToString();
                                    break;
                                case "Duration":
                                    objEvent.Duration = rw[dc.ColumnName].ToString();
                                    break;
                                case "ReminderTime":
                                    objEvent.ReminderTime = rw[dc.ColumnName].ToString();
                                    break;
                                case "IsRecurring":
                                    objEvent.IsRecurring = rw[dc.ColumnName].ToString();
                                    break;
                                case "RecurrenceObject":
                                    // The cell is copied as an object, so the Recurrence instance
                                    // stored by readRecurrencePropertyForEvent is passed on
                                    // without conversion.
                                    objEvent.RecurrenceObject = rw[dc.ColumnName];
                                    break;
                                case "Categories":
                                    objEvent.Categories = rw[dc.ColumnName].ToString();
                                    break;
                                case "IsPrivate":
                                    // The boxed bool comes from the type 0x0B branch or from type
                                    // 0x02 with identifier 128 in readOlk15Calender.
                                    objEvent.IsPrivate = (bool)rw[dc.ColumnName];
                                    break;
                                case "TimeZone":
                                    objEvent.TimeZone = rw[dc.ColumnName].ToString();
                                    break;
                                case "AttachmentFilePath":
                                    objEvent.AttachmentFilePath = rw[dc.ColumnName].ToString();
                                    break;
                                case "CreationTime":
                                    objEvent.CreationTime = (DateTime)rw[dc.ColumnName];
                                    break;
                                case "LastModificationTime":
                                    objEvent.LastModificationTime = (DateTime)rw[dc.ColumnName];
                                    break;
                                case "ResponseStatus":
                                    objEvent.ResponseStatus = rw[dc.ColumnName].ToString();
                                    break;
                                case "Organizer":
                                    objEvent.Organizer = rw[dc.ColumnName].ToString();
                                    break;
                                case "ReminderSet":
                                    objEvent.ReminderSet = (bool)rw[dc.ColumnName];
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
        /// Function to read a calendar event file of OLK15.
        /// It reads the file and stores the event properties in a DataTable.
        /// </summary>
        /// <param name="p_StringFilePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable readOlk15Calender(string p_StringFilePath)
        {
            FileStream fs = null;
            BinaryReader br = null;
            DataTable m_objDataTable = null;
            ArrayList f_objArrayList = null;
            try
            {

                // FileMode.Open requires an existing file. If opening fails, the outer catch logs
                // it and the method returns null, because the table has not been created yet.
                fs = new FileStream(p_StringFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                br = new BinaryReader(fs);



                // The table starts with no columns, and each branch adds its column on first use.
                // All values go into the single row f_Row, which is attached to the table only
                // after the loop.
                m_objDataTable = new DataTable();

                RecordInfo f_objRecordInfo;
                DataRow f_Row = m_objDataTable.NewRow();


                // The first 40 bytes are not interpreted; the record count is read from offset 40.
                br.BaseStream.Position = 40;




                int i = 0; uint rCount;

                f_objArrayList = new ArrayList();



                // After the 4-byte count, 8 bytes are passed over: the ReadInt32 result is
                // discarded and the position moves 4 more. The first record header therefore
                // starts at offset 52.
                rCount = br.ReadUInt32();

                br.ReadInt32();
                br.BaseStream.Position += 4;



                // Each header is 8 bytes: identifier byte, 2 skipped bytes, data type byte and a
                // 4-byte size. With rCount 3 the headers fill offsets 52 to 75 and the first value
                // starts at 76.
                for (int y = 0; y < rCount; y++)
                {
                    f_objRecordInfo = new RecordInfo();
                    f_objRecordInfo.Indentifier = br.ReadByte();
                    br.BaseStream.Position += 2;
                    f_objRecordInfo.DataType = br.ReadByte();
                    f_objRecordInfo.Size = br.ReadInt32();

                    // Headers are kept in file order because the values follow in that same order
                    // and are read back to back.
                    f_objArrayList.Insert(i++, f_objRecordInfo);
                }


                // Each value is read from wherever the previous one ended. A branch that reads
                // more or fewer bytes than the header's Size shifts every later value.
                for (int row = 0; row < f_objArrayList.Count; row++)
                {
                    string stringValue = string.Empty;
                    byte[] bytearray = null;

                    f_objRecordInfo = (RecordInfo)f_objArrayList[row];
                    string columnName = string.Empty;
                    // Column names are looked up only for paths containing ".olk15Event". For any
                    // other path columnName stays empty, every record is skipped by its size, and
                    // the row ends up with no columns.
                    if (p_StringFilePath.Contains(".olk15Event"))
                    {
                        columnName = getColumnNameForEvent(f_objRecordInfo);
                    }


                    if (!string.IsNullOrEmpty(columnName))
                    {
                        switch (f_objRecordInfo.DataType)
                        {
                            case 0x02:                             // data type == 0x02 => Signed 16 Bits.
                                try
                                {
                                    // Exactly 2 bytes are read, whatever Size says. For identifier
                                    // 128 the number is a flag: 2 becomes true and any other
                                    // value, such as 0 or 1, becomes false; other identifiers
                                    // store the number as text.
                                    short shortValue = br.ReadInt16();
                                    if (f_objRecordInfo.Indentifier == 128)
                                    {
                                        if (!m_objDataTable.Columns.Contains(columnName))
                                        {
                                            m_objDataTable.Columns.Add(columnName, typeof(bool));
                                        }
                                        if (shortValue == 2)
                                        {
                                            f_Row[columnName] = true;
                                        }
                                        else
                                        {
                                            f_Row[columnName] = false;
                                        }
                                    }
                                    else
                                    {
                                        if (!m_objDataTable.Columns.Contains(columnName))
                                        {
                                            m_objDataTable.Columns.Add(columnName);
                                        }

                                        f_Row[columnName] = shortValue.ToString();
                                    }
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    // A failed read is swallowed and the loop moves to the next
                                    // record. The stream position stays wherever the failed read
                                    // left it, and this column gets no value.
                                    continue;
                                }


                            case 0x0B:
                                try
                                {
                                    // One byte is read: 0 gives false and any nonzero value gives
                                    // true.
                                    byte byt = br.ReadByte();
                                    if (!m_objDataTable.Columns.Contains(columnName))
                                    {
                                        m_objDataTable.Columns.Add(columnName, typeof(Boolean));
                                    }
                                    if (byt == 0)
                                    {
                                        f_Row[columnName] = false;
                                    }
                                    else
                                    {
                                        f_Row[columnName] = true;
                                    }
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    continue;
                                }
                            case 0x03:      // data type == 0x03 => Signed or Unsigned 32 Bits.
                                try
                                {
                                    if (f_objRecordInfo.Indentifier == 7)
                                    {
                                        // Identifier 7 reads Size bytes and stores the string that
                                        // getMessageSourceFolderAndFileName builds from them.
                                        byte[] intValue = br.ReadBytes(f_objRecordInfo.Size);

                                        string strrecp = getMessageSourceFolderAndFileName(intValue);
                                        if (!m_objDataTable.Columns.Contains(columnName))
                                        {
                                            m_objDataTable.Columns.Add(columnName);
                                        }

                                        f_Row[columnName] = strrecp;
                                    }
                                    else if (f_objRecordInfo.Indentifier == 0x17 || f_objRecordInfo.Indentifier == 0x18)
                                    {
                                        // Identifiers 0x17 and 0x18 hold a count of minutes added
                                        // to the code's 1601 UTC epoch. For example, 1440 adds one
                                        // day and 90 adds one hour thirty minutes.
                                        DateTime retDate = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                        // The 4 bytes are reinterpreted as unsigned, so values
                                        // above Int32.MaxValue add minutes instead of subtracting
                                        // them.
                                        UInt32 Mins = (UInt32)br.ReadInt32();
                                        retDate = retDate.AddMinutes(Mins);
                                        if (!m_objDataTable.Columns.Contains(columnName))
                                        {
                                            DataColumn dcm = new DataColumn(columnName, typeof(DateTime));
                                            m_objDataTable.Columns.Add(dcm);
                                        }
                                        f_Row[columnName] = retDate;

                                    }

                                    else if (f_objRecordInfo.Indentifier == 0x13)        // Duration
                                    {
                                        // Identifier 0x13 reads two Int32 values and stores end
                                        // minus start as text: start 100 and end 160 give "60".
                                        int start = br.ReadInt32();
                                        int end = br.ReadInt32();
                                        int duration = end - start;
                                        // The value is written only when the column is newly
                                        // added. A second record that maps to the same column
                                        // leaves the first value in place.
                                        if (!m_objDataTable.Columns.Contains(columnName))
                                        {
                                            m_objDataTable.Columns.Add(columnName);
                                            f_Row[columnName] = duration.ToString();
                                        }
                                        // row++ passes over the next header without reading from
                                        // the stream. The second Int32 read above is taken as that
                                        // record's bytes.
                                        row++;
                                    }
                                    else if (f_objRecordInfo.Indentifier == 0x1D)       // status property
                                    {
                                        // Identifier 0x1D reads an Int32 and passes it to
                                        // readStatusPropertyForEvent, which fills its column in
                                        // the same table and row through the ref parameters.
                                        int skipvalue = 0;
                                        skipvalue = br.ReadInt32();
                                        readStatusPropertyForEvent(skipvalue, ref f_Row, columnName, ref m_objDataTable);
                                    }

                                    else
                                    {
                                        // Any other 32-bit record is stored as decimal text, again
                                        // only when its column is new.
                                        int intValue = br.ReadInt32();
                                        if (!m_objDataTable.Columns.Contains(columnName))
                                        {
                                            m_objDataTable.Columns.Add(columnName);
                                            f_Row[columnName] = intValue.ToString();
                                        }

                                    }
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    continue;
                                }
                            case 0x1F:      // data type == 0x1F => reading as Unicode
                                try
                                {
                                    // Size bytes are decoded as UTF-16 little-endian, the encoding
                                    // of Encoding.Unicode.
                                    bytearray = br.ReadBytes(f_objRecordInfo.Size);

                                    stringValue = Encoding.Unicode.GetString(bytearray, 0, bytearray.Length);
                                    if (string.IsNullOrEmpty(stringValue))
                                    {

                                        if (p_StringFilePath.Contains(".olk15Folder"))
                                        {
                                            // recovered folder - because Olk15Folder folder in goutput is empty for this scenario
                                            stringValue = "Recovered Folder";
                                        }
                                    }
                                    // The "Placeholder_" marker is removed and everything from the
                                    // last remaining underscore onward is cut, so
                                    // "Placeholder_abc_12" becomes "abc". With no underscore left,
                                    // Substring(0, -1) throws and the catch moves on without
                                    // setting the column.
                                    if (!string.IsNullOrEmpty(stringValue) && stringValue.Contains("Placeholder_"))
                                    {
                                        stringValue = stringValue.Replace("Placeholder_", "");
                                        stringValue = stringValue.Substring(0, stringValue.LastIndexOf('_'));
                                    }

                                    if (!m_objDataTable.Columns.Contains(columnName))
                                    {
                                        m_objDataTable.Columns.Add(columnName);
                                    }

                                    f_Row[columnName] = stringValue;
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    continue;
                                }


                            case 0x1E:      // data type == 0x1E => reading as Ascii
                                try
                                {
                                    bytearray = br.ReadBytes(f_objRecordInfo.Size);

                                    // Encoding.ASCII turns bytes above 127 into '?'.
                                    stringValue = Encoding.ASCII.GetString(bytearray, 0, bytearray.Length);

                                    if (!m_objDataTable.Columns.Contains(columnName))
                                    {
                                        m_objDataTable.Columns.Add(columnName);
                                    }

                                    f_Row[columnName] = stringValue;
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    continue;
                                }
                            case 0x0D:
                                try
                                {
                                    // Type 0x0D values are blobs. All Size bytes are read first,
                                    // so the outer stream moves past the record whichever parser
                                    // the identifier chooses below.
                                    bytearray = br.ReadBytes(f_objRecordInfo.Size);
                                    if (f_objRecordInfo.Indentifier == 0x09)               // time zone
                                    {
                                        ReadTimeZone(bytearray, ref f_Row, columnName, ref m_objDataTable);
                                    }
                                    else if (f_objRecordInfo.Indentifier == 0x02)         // recurrence value 
                                    {
                                        readRecurrencePropertyForEvent(bytearray, ref f_Row, columnName, ref m_objDataTable);
                                    }
                                    else if (f_objRecordInfo.Indentifier == 0x80)
                                    {
                                        // The categories blob is a list of 4-byte ids: Size 12
                                        // gives 3 ids read at offsets 0, 4 and 8. The count is
                                        // cast to byte, so only its low 8 bits are kept.
                                        byte catbyt = (byte)(f_objRecordInfo.Size / 4);
                                        int[] catArray = new int[catbyt];
                                        for (int c = 0; c < catbyt; c++)
                                        {
                                            int tempi = BitConverter.ToInt32(bytearray, c * 4);
                                            catArray[c] = tempi;
                                        }
                                        if (!m_objDataTable.Columns.Contains(columnName))
                                        {
                                            m_objDataTable.Columns.Add(columnName);
                                        }
                                        // readCategoriesForDataTable receives the ids and writes
                                        // the column value itself.
                                        readCategoriesForDataTable(catbyt, catArray, ref f_Row, columnName, ref m_objDataTable);
                                    }
                                    else if (f_objRecordInfo.Indentifier == 0x82)
                                    {
                                        readAttachmentPropertyForEvent(bytearray, ref f_Row, columnName, ref m_objDataTable);
                                    }
                                    else
                                    {
                                        // Blob identifiers not matched above are passed to
                                        // readEmbeededValueForEvent, but only when the column is
                                        // first created.
                                        if (!m_objDataTable.Columns.Contains(columnName))
                                        {
                                            m_objDataTable.Columns.Add(columnName);
                                            readEmbeededValueForEvent(bytearray, ref f_Row, columnName);
                                        }
                                    }
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    continue;
                                }
                            case 0x4D:        // data type == 0x4D => reading datetime
                                try
                                {
                                    bytearray = br.ReadBytes(f_objRecordInfo.Size);

                                    // The 8 bytes are read as a double and given to FromUnixTime.
                                    // ToLocalTime then makes the stored value depend on the
                                    // machine's time zone.
                                    DateTime valu = FromUnixTime(BitConverter.ToDouble(bytearray, 0));
                                    valu = valu.ToLocalTime();

                                    if (!m_objDataTable.Columns.Contains(columnName))
                                    {
                                        DataColumn dc = new DataColumn(columnName, typeof(DateTime));
                                        m_objDataTable.Columns.Add(dc);
                                    }

                                    f_Row[columnName] = valu;
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    continue;
                                }
                            case 0x20:
                                try
                                {
                                    // The position steps back one byte before a 4-byte read, so
                                    // the read starts at the last byte before this value.
                                    // ReverseBytes flips the byte order before the number is
                                    // stored. Size is not used to advance the stream here.
                                    br.BaseStream.Position -= 1;
                                    UInt32 intValue = ReverseBytes(br.ReadUInt32());
                                    if (!m_objDataTable.Columns.Contains(columnName))
                                    {
                                        m_objDataTable.Columns.Add(columnName);
                                    }
                                    f_Row[columnName] = intValue.ToString();
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    continue;
                                }
                            default:
                                // Unknown data types are skipped by Size so later values stay
                                // aligned.
                                br.BaseStream.Position += f_objRecordInfo.Size;
                                break;
                        }
                    }
                    else
                        br.BaseStream.Position += f_objRecordInfo.Size;
                }
                // The row is added only when the loop finishes. An exception outside the per-case
                // catches leaves the table with no rows, which readDataTableForEvent then logs as
                // an error.
                m_objDataTable.Rows.Add(f_Row);
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());               
            }
            finally
            {
                // Disposing the FileStream closes the file; the BinaryReader reference is only
                // cleared.
                if (fs != null)
                {
                    fs.Dispose();
                    fs = null;
                }
                if (br != null)
                {
                    br = null;
                }
                if (f_objArrayList != null)
                {
                    f_objArrayList.Clear();
                    f_objArrayList = null;
                }
            }

            // Returns null only when the table was never created; otherwise it returns a table
            // with zero or one rows.
            return m_objDataTable;

        }
        /// <summary>
        /// Function to read time zone value.
        /// </summary>
        /// <param name="bt"></param>
        /// <param name="f_Row"></param>
        /// <param name="f_strColumnName"></param>
        /// <param name="m_objDataTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadTimeZone(byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {

            MemoryStream st = null;
            BinaryReader brr = null;
            byte[] name = null;
            string timeZone = string.Empty;
            ArrayList MainArrayL = new ArrayList();
            try
            {
                // The blob uses the file's layout on a small scale: a 4-byte count, 8 skipped
                // bytes, then 8-byte headers from offset 12.
                st = new MemoryStream(bt);
                brr = new BinaryReader(st);

                uint Count = (uint)brr.ReadInt32();
                brr.BaseStream.Position += 8;
                RecordInfo record;

                for (int i = 0; i < Count; i++)
                {
                    record = new RecordInfo();
                    record.Indentifier = brr.ReadByte();
                    brr.BaseStream.Position += 2;
                    record.DataType = brr.ReadByte();
                    record.Size = brr.ReadInt32();
                    MainArrayL.Insert(i, record);

                }

                // Values follow the headers in order. Only records with type 0x43 and identifier
                // 0x7A are decoded; all others are skipped by their size.
                for (int j = 0; j < MainArrayL.Count; j++)
                {
                    RecordInfo val = (RecordInfo)MainArrayL[j];
                    int size = val.Size;


                    if (val.DataType == 0x43 && val.Indentifier == 0x7A)
                    {
                        name = new byte[size];
                        // Array.Copy reads straight from bt at the reader's current position, so
                        // the position is then moved past the copied bytes by hand.
                        Array.Copy(bt, brr.BaseStream.Position, name, 0, size);
                        brr.BaseStream.Position += size;
                        // Each matched name is followed by a space, so names "A" and "B" give "A B
                        // ". With no match the empty string is still stored below.
                        timeZone += Encoding.ASCII.GetString(name, 0, name.Length) + " ";

                    }

                    else
                    {
                        brr.BaseStream.Position += size;
                    }
                }
                // The column is created by the first row that needs it; every row gets its value.
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }
                f_Row[f_strColumnName] = timeZone;


            }
            catch (Exception ex)
            {
                // An error such as a Size running past the end of bt is logged, and the column
                // gets no value for this row.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());              
            }
            finally
            {
                if (st != null)
                {
                    st.Dispose();
                    st = null;
                }
                if (brr != null)
                {
                    brr = null;
                }
                if (name != null)
                {
                    name = null;
                }
            }

        }
        /// <summary>
        /// Function to read recurrence values from olk16 event
        /// </summary>
        /// <param name="bt"></param>
        /// <param name="f_Row"></param>
        /// <param name="f_strColumnName"></param>
        /// <param name="m_objDataTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readRecurrencePropertyForEvent(byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            // The stream and reader are created before the try so the finally block can close
            // them.
            MemoryStream st = new MemoryStream(bt);
            BinaryReader br = new BinaryReader(st);
            ArrayList MainArrayL = new ArrayList();
            try
            {
                int mainArrayL = 0;
                // A 4-byte count sits at offset 0, the position then jumps to 12, and 8-byte
                // headers follow, with the values after them in header order.
                uint Count = br.ReadUInt32();
                br.BaseStream.Position = 12;
                RecordInfo record;

                for (int i = 0; i < Count; i++)
                {
                    record = new RecordInfo();
                    record = new RecordInfo();
                    record.Indentifier = br.ReadByte();
                    br.BaseStream.Position += 2;
                    record.DataType = br.ReadByte();
                    record.Size = br.ReadInt32();
                    MainArrayL.Insert(mainArrayL++, record);
                }
                Recurrence rec = new Recurrence();
                RecordInfo val = (RecordInfo)MainArrayL[0];
                // The first value is read as a 2-byte pattern id. The set*Rec helpers start from
                // header index 1 because entry 0 was consumed here.
                ushort recid = (ushort)br.ReadInt16();

                // Ids 0x200A to 0x200D select daily, weekly, monthly and yearly. Any other id sets
                // nothing, so the column is neither created nor filled.
                switch (recid)
                {

                    case 0x200A:     // daily option
                        Daily daily = new Daily();
                        // Each helper keeps reading from the same reader, so it must consume the
                        // remaining values in header order.
                        setDailyRec(br, MainArrayL, ref daily, ref rec);
                        rec.DailyRecurrence = daily;
                        rec.RecurrencePattern = RecType.Daily;
                        if (!m_objDataTable.Columns.Contains(f_strColumnName))
                        {
                            // The column is typed object so it can hold the Recurrence instance
                            // itself, which readDataTableForEvent later copies to
                            // RecurrenceObject.
                            DataColumn dclm = new DataColumn(f_strColumnName, typeof(object));
                            m_objDataTable.Columns.Add(dclm);
                        }
                        f_Row[f_strColumnName] = rec;
                        break;


                    case 0x200B:       // weekly option
                        Weekly weekly = new Weekly();
                        setWeeklyRec(br, MainArrayL, ref weekly, ref rec);
                        rec.WeeklyRecurrence = weekly;
                        rec.RecurrencePattern = RecType.Weekly;
                        if (!m_objDataTable.Columns.Contains(f_strColumnName))
                        {
                            DataColumn dclm = new DataColumn(f_strColumnName, typeof(object));
                            m_objDataTable.Columns.Add(dclm);
                        }
                        f_Row[f_strColumnName] = rec;
                        break;


                    case 0x200C:     // monthly option
                        Monthly monthly = new Monthly();
                        setMonthlyRec(br, MainArrayL, ref monthly, ref rec);
                        rec.MonthlyRecurrence = monthly;
                        rec.RecurrencePattern = RecType.Monthly;
                        if (!m_objDataTable.Columns.Contains(f_strColumnName))
                        {
                            DataColumn dclm = new DataColumn(f_strColumnName, typeof(object));
                            m_objDataTable.Columns.Add(dclm);
                        }

                        f_Row[f_strColumnName] = rec;
                        break;


                    case 0x200D:        // Yearly option
                        Yearly year = new Yearly();
                        setYearlyRec(br, MainArrayL, ref year, ref rec);
                        rec.YearlyRecurrence = year;
                        rec.RecurrencePattern = RecType.Yearly;
                        if (!m_objDataTable.Columns.Contains(f_strColumnName))
                        {
                            DataColumn dclm = new DataColumn(f_strColumnName, typeof(object));
                            m_objDataTable.Columns.Add(dclm);
                        }
                        f_Row[f_strColumnName] = rec;
                        break;

                }

            }
            catch (Exception e)
            {
                // Only the stack trace is logged here, not the message, and no value is stored for
                // the row.
                m_objLogger.Error(e.StackTrace.ToString());
            }
            finally
            {
                if (st != null)
                {
                    st.Close();
                    st = null;
                }
                if (br != null)
                {
                    // The reader's Close also closes st, which is already closed; closing a
                    // MemoryStream a second time has no effect.
                    br.Close();
                    br = null;
                }
                if (MainArrayL != null)
                {
                    MainArrayL.Clear();
                    MainArrayL = null;
                }
            }
        }
        /// <summary>
        /// Fills a Yearly pattern from header entries 1 onward, reading each value from br in
        /// order; each handled type 0x03 record consumes 4 bytes. Identifier 0x8 is read only after
        /// identifier 1 has set Regeneration, and 0x10 only after identifier 3 has set EndAfter or
        /// EndBy. Otherwise they go to the skip branch at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setYearlyRec(BinaryReader br, ArrayList f_objArrayList, ref Yearly f_oYearly, ref Recurrence f_rec)
        {
            try
            {
                for (int rc = 1; rc < f_objArrayList.Count; rc++)
                {
                    RecordInfo rcInfo = (RecordInfo)f_objArrayList[rc];
                    if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == 0x01)       // type  --recurrence 
                    {
                        // A value of 2 gives Regeneration and 3 gives Recurring; any other value
                        // leaves RecSubType unchanged.
                        uint intVal = (uint)br.ReadInt32();
                        if (intVal == 0x02)
                        {
                            f_oYearly.RecSubType = RecSubType.Regeneration;
                        }
                        else if (intVal == 0x03)
                        {
                            f_oYearly.RecSubType = RecSubType.Recurring;
                        }
                    }

                    else if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == (int)0x6)          // long term id
                    {
                        // The value is read and discarded only to keep the position aligned.
                        br.ReadInt32();
                    }
                    else if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == (int)0x03)
                    {
                        // The end rule sets one flag: 0x2023 no end date, 0x2022 end after a
                        // count, 0x2021 end by a date. Other values set none, which also keeps
                        // identifier 0x10 from being read below.
                        switch ((uint)br.ReadInt32())                                         // Reruldate 
                        {
                            case 0x2023:
                                {
                                    f_oYearly.NoEndDate = true;
                                    break;
                                }
                            case 0x2022:
                                {
                                    f_oYearly.EndAfter = true;
                                    break;
                                }
                            case 0x2021:
                                {
                                    f_oYearly.EndBy = true;
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                    }

                    else if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == 0x04)
                    {
                        uint no = (uint)br.ReadInt32();                               // occurences
                        f_oYearly.Occurrence = (int)no;
                    }

                    else if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == 0x2)
                    {
                        uint no = (uint)br.ReadInt32();
                        // The interval is divided by 12 using integer division: 24 gives 2 and 18
                        // gives 1.
                        f_oYearly.Interval = (int)no / 12;
                    }

                    else if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == 0x8 && f_oYearly.RecSubType == RecSubType.Regeneration)
                    {
                        // The same number is stored both as RepeatforUnit and as DayOfMonth.
                        uint no = (uint)br.ReadInt32();                            // Regeneration rec
                        f_oYearly.RepeatforUnit = no.ToString();
                        f_oYearly.DayOfMonth = no.ToString();
                    }

                    else if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == (int)0xA)              // the X instace day of the month....
                    {
                        // setWeekValue turns the number into a Weeks value.
                        uint weekNum = (uint)br.ReadInt32();
                        Weeks weeks = new Weeks();
                        setWeekValue((int)weekNum, ref weeks);
                        f_oYearly.WeekEnum = weeks;
                    }

                    else if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == 0x9)                // Week days
                    {
                        // The day value is a bitmask decoded by setDayValue. The local starts as
                        // Monday and stays Monday when setDayValue has no case for the mask.
                        uint dayNum = (uint)br.ReadInt32();
                        f_oYearly.RepeatforUnit = dayNum.ToString();
                        WeekDays wkDays = WeekDays.Monday;
                        setDayValue((int)dayNum, ref wkDays);
                        f_oYearly.WeekDaysEnum = wkDays;
                    }

                    else if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == (int)0xF)                // month value
                    {
                        // Minutes from the 1601 epoch are turned into whole days with integer
                        // division, dropping any time of day. For example, 525600 minutes is 365
                        // days, one year past the epoch's start, so the month text is "1" and
                        // January is chosen. The same date also becomes the recurrence start date.
                        uint monthval = (uint)br.ReadInt32();
                        DateTime date = new DateTime(1601, 01, 01);
                        date = date.AddDays(monthval / 1440);
                        f_rec.RecurrenceStartDate = date;
                        string month = date.Month.ToString();
                        Months months = new Months();
                        setMonthValue(month, ref months);
                        f_oYearly.MonthOfYearEnum = months;

                    }

                    else if (rcInfo.DataType == 0x03 && rcInfo.Indentifier == (int)0x10 && (f_oYearly.EndAfter || f_oYearly.EndBy))             // rule End Date
                    {
                        // Same minutes-to-days conversion as the start date: 1440 and 2000 minutes
                        // both add exactly one day, because the remainder is dropped.
                        uint ruleEnddate = (uint)br.ReadInt32();
                        DateTime ruleEnd = new DateTime(1601, 01, 01);
                        ruleEnd = ruleEnd.AddDays(ruleEnddate / 1440);
                        f_rec.RecurrenceEndDate = ruleEnd;
                    }
                    else
                    {
                        // Skipping by Size keeps later values aligned for every record not handled
                        // above, including identifiers 0x8 and 0x10 when their conditions are not
                        // met.
                        br.BaseStream.Position += rcInfo.Size;
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Maps month text "1" to "12" to Months. Any other string, such as "01" or "13", leaves
        /// f_ObjMonthName as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setMonthValue(string f_strMonthName, ref Months f_ObjMonthName)
        {
            try
            {
                try
                {
                    switch (f_strMonthName)
                    {
                        case "1":

                            f_ObjMonthName = Months.January;
                            break;

                        case "2":

                            f_ObjMonthName = Months.February;
                            break;

                        case "3":

                            f_ObjMonthName = Months.March;
                            break;

                        case "4":

                            f_ObjMonthName = Months.April;
                            break;

                        case "5":

                            f_ObjMonthName = Months.May;
                            break;

                        case "6":

                            f_ObjMonthName = Months.June;
                            break;

                        case "7":

                            f_ObjMonthName = Months.July;
                            break;

                        case "8":

                            f_ObjMonthName = Months.August;
                            break;

                        case "9":

                            f_ObjMonthName = Months.September;
                            break;

                        case "10":

                            f_ObjMonthName = Months.October;
                            break;

                        case "11":

                            f_ObjMonthName = Months.November;
                            break;

                        case "12":

                            f_ObjMonthName = Months.December;
                            break;

                    }
                }
                catch (Exception ex)
                {
                    m_objLogger.Error(ex.StackTrace.ToString());
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Decodes a day bitmask with bit 0 for Sunday through bit 6 for Saturday (0x1 to 0x40). It
        /// also accepts three combined masks: 0x3E, which is 2+4+8+16+32 or Monday to Friday, gives
        /// Weekdays; 0x41, which is 1+64 or Sunday and Saturday, gives Weekenddays; and 0x7F, all
        /// seven bits, gives EveryDay. Any other combination, such as 0x6 for Monday and Tuesday,
        /// leaves f_WeekDaysEnum unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setDayValue(int p_iDay, ref WeekDays f_WeekDaysEnum)
        {
            try
            {
                switch (p_iDay)
                {
                    case 0x1:
                        f_WeekDaysEnum = WeekDays.Sunday;
                        break;
                    case 0x2:
                        f_WeekDaysEnum = WeekDays.Monday;
                        break;

                    case 0x4:
                        f_WeekDaysEnum = WeekDays.Tuesday;
                        break;

                    case 0x8:
                        f_WeekDaysEnum = WeekDays.Wednesday;
                        break;

                    case 0x10:
                        f_WeekDaysEnum = WeekDays.Thursday;
                        break;

                    case 0x20:
                        f_WeekDaysEnum = WeekDays.Friday;
                        break;

                    case 0x40:
                        f_WeekDaysEnum = WeekDays.Saturday;
                        break;

                    case 0x3E:
                        f_WeekDaysEnum = WeekDays.Weekdays;
                        break;

                    case 0x41:
                        f_WeekDaysEnum = WeekDays.Weekenddays;
                        break;

                    case 0x7F:
                        f_WeekDaysEnum = WeekDays.EveryDay;
                        break;
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

    }
}
