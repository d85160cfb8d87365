/*
 * Builds a one-row DataTable from a calendar item file of tagged binary values, adding each column
 * the first time a value for it is read. readOlk14Calender reads a header with a tag count and a
 * list of descriptors (type byte, identifier byte, 4-byte size), then walks the value area in
 * descriptor order, reading or skipping each value in turn so the stream stays aligned. Some
 * binary values go to ReadTimeZone or readRecurrencePropertyForEvent, which parse a nested
 * descriptor table from the value's own bytes. The recurrence parser picks a pattern from a 2-byte
 * code and fills a Recurrence through a pattern setter sharing its reader; the setters map
 * integers to enums through setWeekValue, setDayValue and setMonthValue.
 */
using System;
using System.Data;
using System.IO;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using log4net;
using System.Collections;
using TORTEZA.SysMessagingItems;
using Attachment = TORTEZA.SysMessagingItems.Attachment;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using Exception = System.Exception;
using OLKFileReader;
namespace OLKFileReader
{
    /// <summary>
    /// This class will read OLK11 format (Outlook 2008 for Mac).
    /// </summary>
    public partial class OLKReader11 : IOLKReader, IReader2
    {
        /// <summary>
        /// Method of processing the Calender
        /// </summary>
        /// <param name="p_StringFilePath">Calender Item file Path</param>
        /// <returns>DataTable</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private System.Data.DataTable readOlk14Calender(string p_StringFilePath)
        {
            // All locals are declared before the try so the finally block can release whatever was
            // created even if opening the file throws. A failure outside the per-type try blocks
            // is logged, and the table built so far is returned, possibly without its row.
            System.Data.DataTable objDataTable = null;
            ArrayList objArrayList = null;
            System.IO.FileStream objStream = null;
            System.IO.BinaryReader objBinaryReader = null;
            try
            {
                //Read The File Stream
                objStream = new System.IO.FileStream(p_StringFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                //Open The Binary Reader
                objBinaryReader = new System.IO.BinaryReader(objStream);
                //Set the position to 20th index.
                objBinaryReader.BaseStream.Position = 20;

                RecordInfo objRecInfo;
                int i = 0;
                //Creates data table
                objDataTable = new DataTable();
                // One row collects every value of the item and is only added to the table after
                // the last descriptor has been handled.
                System.Data.DataRow objDataRow = objDataTable.NewRow();
                // Descriptors are kept in file order; the second loop depends on that order
                // because the values follow in the same sequence.
                objArrayList = new ArrayList();
                // Tag count in the file in Reverse bytes
                ushort iCount = ReverseBytes((ushort)objBinaryReader.ReadInt16());

                //Skip 2 Bytes
                objBinaryReader.BaseStream.Position = objBinaryReader.BaseStream.Position + 2;
                // Skip PRS table 
                uint iPrsSize = ReverseBytes((uint)objBinaryReader.ReadInt32()); //PRS table size
                //Skip 6 Bytes
                objBinaryReader.BaseStream.Position = objBinaryReader.BaseStream.Position + 6;

                // Each descriptor takes 8 bytes: type, identifier, 4-byte size, then 2 bytes that
                // are skipped. With iCount 3 the descriptors occupy offsets 34 to 57; with iCount
                // 0 the loop does nothing and a row with no columns is returned.
                for (int tagIterator = 0; tagIterator < iCount; tagIterator++)
                {
                    objRecInfo = new RecordInfo();
                    objRecInfo.DataType = (int)objBinaryReader.ReadByte();
                    objRecInfo.Indentifier = (int)objBinaryReader.ReadByte();
                    int iTempSize = (int)objBinaryReader.ReadInt32();
                    // The size counts bytes of the value and decides how far a skipped or fully
                    // read value moves the stream.
                    objRecInfo.Size = (int)ReverseBytes((uint)(iTempSize));
                    objArrayList.Insert(i++, objRecInfo);

                    objBinaryReader.BaseStream.Position = objBinaryReader.BaseStream.Position + 2;
                }
                // The value area starts 2 bytes before where the descriptor loop stops, at the
                // last descriptor's trailing pair; with 3 descriptors the first value is read from
                // offset 56. Without stepping back, every value would be read 2 bytes late.
                objBinaryReader.BaseStream.Position = objBinaryReader.BaseStream.Position - 2;

                // Values are consumed strictly in descriptor order, so each branch must move the
                // stream by exactly what it reads or skips; j can also be advanced inside the body
                // for identifier 0x13.
                for (int j = 0; j < objArrayList.Count; j++)
                {
                    string strValue = string.Empty;
                    byte[] objByteArray = null;
                    RecordInfo objRec = (RecordInfo)objArrayList[j];
                    string strColumnName = string.Empty;

                    // Column names come from getColumnNameForEvent only when the path contains
                    // ".olk14Event"; for any other path strColumnName stays empty, every value is
                    // skipped, and the result is one row with no columns.
                    if (p_StringFilePath.Contains(".olk14Event"))
                    {
                        strColumnName = getColumnNameForEvent(objRec);
                    }
                    // An empty column name means the value is not wanted and is skipped by its
                    // size in the else branch.
                    if (!string.IsNullOrEmpty(strColumnName))
                    {
                        switch (objRec.DataType)
                        {
                            //Case for I4 DataType
                            case 0x3:
                                // Each type branch has its own try, so a failed read or conversion
                                // drops only that value; the stream stays wherever the read
                                // stopped and processing moves on to the next descriptor.
                                try
                                {
                                    // These identifiers are stored as unsigned decimal text, e.g.
                                    // a 4-byte value of 30 becomes "30" in a string column.
                                    if (objRec.Indentifier == 0x7 || objRec.Indentifier == 0x3 || objRec.Indentifier == 0x1 || objRec.Indentifier == 0x6)
                                    {
                                        uint iTempValue = ReverseBytes((uint)objBinaryReader.ReadInt32());
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            objDataTable.Columns.Add(strColumnName);
                                        }
                                        objDataRow[strColumnName] = ((uint)iTempValue).ToString();
                                    }
                                    else if (objRec.Indentifier == 0x17 || objRec.Indentifier == 0x18)
                                    {
                                        ////Date time Conversion
                                        System.DateTime minDate = new System.DateTime(1601, 1, 1);
                                        // The 4-byte value counts minutes from 1601-01-01, so 90
                                        // gives 1601-01-01 01:30. When this branch creates the
                                        // column it is typed DateTime.
                                        uint triggerTime = ReverseBytes((uint)objBinaryReader.ReadInt32());
                                        //Adding value as minutes to the min date.
                                        minDate = minDate.AddMinutes(triggerTime);

                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            System.Data.DataColumn objDataColumn = new System.Data.DataColumn(strColumnName, typeof(System.DateTime));
                                            objDataTable.Columns.Add(objDataColumn);
                                        }
                                        objDataRow[strColumnName] = (System.DateTime)(minDate);
                                    }
                                    else if (objRec.Indentifier == 0x1d)
                                    {
                                        // The duration is stored as decimal text with no unit
                                        // conversion.
                                        uint uiEventDuration = ReverseBytes((uint)objBinaryReader.ReadInt32());
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            objDataTable.Columns.Add(strColumnName);
                                        }
                                        objDataRow[strColumnName] = uiEventDuration.ToString();
                                    }
                                    else if (objRec.Indentifier == 0x13) //Reminder interval, stores the reminder timing in minutes
                                    {
                                        // This identifier consumes two 4-byte values, its own and
                                        // the one belonging to the following descriptor. The
                                        // stored interval is the second minus the first, e.g. 1000
                                        // and 1015 give "15"; the subtraction is unsigned, so a
                                        // first value larger than the second wraps to a large
                                        // number.
                                        uint uiTriggerTime = ReverseBytes((uint)objBinaryReader.ReadInt32());
                                        uint uiMeetingStartTime = ReverseBytes((uint)objBinaryReader.ReadInt32());
                                        var uiReminderInterval = uiMeetingStartTime - uiTriggerTime; //Reminder Time in minutes
                                        // With a single row the column is new the first time
                                        // through, so the value is written then; a later 0x13
                                        // descriptor mapping to the same column name reads its
                                        // bytes but leaves the first value in place.
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            objDataTable.Columns.Add(strColumnName);
                                            objDataRow[strColumnName] = uiReminderInterval.ToString();
                                        }
                                        // Without this step the next descriptor would be processed
                                        // against bytes that belong to the value after it,
                                        // shifting every remaining value.
                                        j++; //Already used it, can be ignored from further processing
                                    }
                                    else
                                    {
                                        // Any other identifier of this type is skipped by its
                                        // declared size so the next value starts in the right
                                        // place.
                                        objBinaryReader.BaseStream.Position = objBinaryReader.BaseStream.Position + objRec.Size; //This block was ignored
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            //Case for Bool
                            case 0xB:
                                try
                                {
                                    // One byte is read for a bool, whatever the declared size; 0
                                    // maps to false and any other byte to true, in a bool-typed
                                    // column.
                                    byte tempValue = objBinaryReader.ReadByte();
                                    if (!objDataTable.Columns.Contains(strColumnName))
                                    {
                                        objDataTable.Columns.Add(strColumnName, typeof(bool));
                                    }
                                    if ((byte)tempValue == 0)
                                    {
                                        objDataRow[strColumnName] = false;
                                    }
                                    else
                                    {
                                        objDataRow[strColumnName] = true;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            //Case for String
                            case 0x1F:
                                try
                                {
                                    // Size counts bytes and the text is UTF-16 big-endian, e.g.
                                    // the 4 bytes 00 48 00 69 give "Hi".
                                    objByteArray = objBinaryReader.ReadBytes(objRec.Size);
                                    strValue = System.Text.Encoding.BigEndianUnicode.GetString(objByteArray, 0, objByteArray.Length);
                                    if (!objDataTable.Columns.Contains(strColumnName))
                                    {
                                        objDataTable.Columns.Add(strColumnName);
                                    }
                                    objDataRow[strColumnName] = strValue;

                                }
                                catch (Exception)
                                {
                                }
                                break;
                            case 0x1E:
                                try
                                {
                                    objByteArray = objBinaryReader.ReadBytes(objRec.Size);
                                    // The single-byte text variant is decoded as ASCII, so any
                                    // byte above 0x7F comes out as '?'.
                                    strValue = System.Text.Encoding.ASCII.GetString(objByteArray, 0, objByteArray.Length);
                                    if (!objDataTable.Columns.Contains(strColumnName))
                                    {
                                        objDataTable.Columns.Add(strColumnName);
                                    }
                                    // An unset cell holds DBNull, whose ToString is empty, so only
                                    // the first non-empty text for a column is kept; a value
                                    // already stored there, from either text type, is not
                                    // overwritten.
                                    if (string.IsNullOrEmpty(objDataRow[strColumnName].ToString()))
                                    {
                                        objDataRow[strColumnName] = strValue;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            //Case for Binary
                            case 0xD:
                                try
                                {
                                    // The whole value is read first, so the stream is already past
                                    // it whatever the identifier; the helpers below work only on
                                    // the copied bytes.
                                    objByteArray = objBinaryReader.ReadBytes(objRec.Size);

                                    if (objRec.Indentifier == 0x9)
                                    {
                                        // ReadTimeZone parses the bytes as a nested descriptor
                                        // table and adds its own column if needed.
                                        ReadTimeZone(objByteArray, ref objDataRow, strColumnName, ref objDataTable);
                                    }
                                    else if (objRec.Indentifier == 0x2)
                                    {
                                        // readRecurrencePropertyForEvent stores a Recurrence
                                        // object in the cell, or nothing if the pattern code is
                                        // not recognised.
                                        readRecurrencePropertyForEvent(objByteArray, ref objDataRow, strColumnName, ref objDataTable);
                                    }
                                    else if (objRec.Indentifier == 0x80)
                                    {
                                        // The value is a list of 4-byte entries, so a Size of 12
                                        // gives 3 entries; bytes beyond a multiple of 4 are
                                        // ignored, and the count is cast to byte, so it wraps past
                                        // 255 entries.
                                        byte totalChar = (byte)(objRec.Size / 4);
                                        int[] cat = new int[totalChar];
                                        for (int j1 = 0; j1 < totalChar; j1++)
                                        {
                                            // BitConverter reads each entry in the machine's byte
                                            // order and ReverseBytes then flips it, the same way
                                            // as the BinaryReader fields.
                                            int temp1 = BitConverter.ToInt32(objByteArray, j1 * 4);
                                            uint temp2 = ReverseBytes((uint)temp1);
                                            cat[j1] = (int)temp2;
                                        }
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            objDataTable.Columns.Add(strColumnName);
                                        }
                                        // The column is ensured here before
                                        // readCategoriesForDataTable receives the entry count and
                                        // the converted entries.
                                        readCategoriesForDataTable(totalChar, cat, ref objDataRow, strColumnName, ref objDataTable);
                                    }
                                    else if (objRec.Indentifier == 0x82)
                                    {
                                        // Attachments also receive the file path alongside the
                                        // value bytes.
                                        readAttachmentPropertyForEvent(p_StringFilePath, objByteArray, ref objDataRow, strColumnName, ref objDataTable);
                                    }
                                    else if (!objDataTable.Columns.Contains(strColumnName))
                                    {
                                        objDataTable.Columns.Add(strColumnName);
                                        readEmbeededValueForEvent(objByteArray, ref objDataRow, strColumnName);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;

                            //DateTime Value
                            case 0x7:
                                try
                                {
                                    objByteArray = objBinaryReader.ReadBytes(objRec.Size);
                                    // Identifier 0x5 has its bytes read past but nothing stored.
                                    if (objRec.Indentifier != 0x5)
                                    {
                                        // The number from ReverseBytesForEvent is used as seconds
                                        // from 1904-01-01, so 86400 gives 1904-01-02 in a
                                        // DateTime-typed column.
                                        double temp = ReverseBytesForEvent(objByteArray);
                                        System.DateTime dtTemp = new System.DateTime(1904, 1, 1).AddSeconds((double)temp);
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            System.Data.DataColumn objDataColumn = new System.Data.DataColumn(strColumnName, typeof(System.DateTime));
                                            objDataTable.Columns.Add(objDataColumn);
                                        }
                                        objDataRow[strColumnName] = (System.DateTime)(dtTemp);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            //Case for I2 DataType
                            case 0x2:
                                try
                                {
                                    // Two bytes are read for every I2 value whatever its
                                    // identifier, but only identifier 0x80 is stored.
                                    UInt16 iTempValue = (UInt16)objBinaryReader.ReadInt16();
                                    iTempValue = ReverseBytes(iTempValue);
                                    if (objRec.Indentifier == 0x80)
                                    {
                                        if (!objDataTable.Columns.Contains(strColumnName))
                                        {
                                            objDataTable.Columns.Add(strColumnName, typeof(bool));
                                        }
                                        // Only the value 2 maps to true; 0, 1 and every other
                                        // value map to false.
                                        if ((UInt16)iTempValue == 0x2)
                                        {
                                            objDataRow[strColumnName] = true;
                                        }
                                        else
                                        {
                                            objDataRow[strColumnName] = false;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            case 0x20:
                                try
                                {
                                    // Type 0x20 is read as a 4-byte unsigned number and stored as
                                    // decimal text, whatever its declared size.
                                    uint iTempValue = ReverseBytes((uint)objBinaryReader.ReadInt32());
                                    if (!objDataTable.Columns.Contains(strColumnName))
                                    {
                                        objDataTable.Columns.Add(strColumnName);
                                    }
                                    objDataRow[strColumnName] = ((uint)iTempValue).ToString();

                                }
                                catch (Exception)
                                {
                                }
                                break;

                            default:
                                // Unknown types are skipped by their declared size, so later known
                                // values still line up.
                                objBinaryReader.BaseStream.Position = objBinaryReader.BaseStream.Position + objRec.Size;
                                break;
                        }
                    }
                    else
                    {
                        // Values without a column name are skipped by their declared size, which
                        // keeps later descriptors aligned with their bytes.
                        objBinaryReader.BaseStream.Position = objBinaryReader.BaseStream.Position + objRec.Size;
                    }
                }
                // The row is added only after every descriptor is handled; if an exception reaches
                // the outer catch first, the returned table has its columns but no row.
                objDataTable.Rows.Add(objDataRow);
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (objStream != null)
                {
                    // The BinaryReader is only dropped below; the FileStream it wraps is the one
                    // disposed here.
                    objStream.Dispose();
                    objStream = null;
                }
                if (objBinaryReader != null)
                {
                    objBinaryReader = null;
                }
                if (objArrayList != null)
                {
                    objArrayList.Clear();
                    objArrayList = null;
                }
            }
            return objDataTable;
        }

        /// <summary>
        /// Reading Time Zone Property
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadTimeZone(byte[] TimeZone, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            // Parses the time zone value as its own small descriptor table: a 2-byte count at
            // offset 0, 12 skipped bytes, 8-byte descriptors from offset 14, then values in
            // descriptor order starting 2 bytes before the end of the descriptors.
            MemoryStream objMemoryStream = null;
            BinaryReader f_BinaryReader = null;
            byte[] objByteArray = null;
            string strTimeZone = string.Empty;
            ArrayList objArrayList = new ArrayList();
            RecordInfo objRecInfo;

            try
            {
                objMemoryStream = new MemoryStream(TimeZone);
                f_BinaryReader = new BinaryReader(objMemoryStream);
                ushort iCount = ReverseBytes((ushort)f_BinaryReader.ReadInt16());
                f_BinaryReader.BaseStream.Position = f_BinaryReader.BaseStream.Position + 12;
                for (int i = 0; i < iCount; i++)
                {
                    objRecInfo = new RecordInfo();
                    objRecInfo.DataType = f_BinaryReader.ReadByte();
                    objRecInfo.Indentifier = f_BinaryReader.ReadByte();

                    uint iTempSize = ReverseBytes((uint)f_BinaryReader.ReadInt32());

                    objRecInfo.Size = (int)iTempSize;
                    f_BinaryReader.BaseStream.Position = f_BinaryReader.BaseStream.Position + 2;
                    objArrayList.Insert(i, objRecInfo);
                }
                // Same 2-byte step back as in readOlk14Calender, so the first value starts at the
                // last descriptor's trailing pair.
                f_BinaryReader.BaseStream.Position = f_BinaryReader.BaseStream.Position - 2;
                for (int i = 0; i < objArrayList.Count; i++)
                {
                    RecordInfo objRec = (RecordInfo)objArrayList[i];
                    int iValue = objRec.Size;
                    // Only these two type/identifier pairs carry text for the result; every other
                    // entry is skipped by its size so later entries stay aligned.
                    if ((objRec.DataType == 0x74 && objRec.Indentifier == 0x7A) || (objRec.DataType == 0x6D && objRec.Indentifier == 0x65))
                    {
                        objByteArray = new byte[iValue];
                        // Bytes are copied straight from the input array at the reader's position,
                        // and the position is then advanced by hand because nothing is read
                        // through the reader here.
                        Array.Copy(TimeZone, f_BinaryReader.BaseStream.Position, objByteArray, 0, iValue);
                        f_BinaryReader.BaseStream.Position = f_BinaryReader.BaseStream.Position + iValue;
                        // Each piece is appended with a trailing space, so pieces "A" and "B" give
                        // "A B "; with no matching entries the cell gets an empty string.
                        strTimeZone += Encoding.ASCII.GetString(objByteArray) + " ";
                    }
                    else
                    {
                        f_BinaryReader.BaseStream.Position = f_BinaryReader.BaseStream.Position + iValue;
                    }
                }

                // The column is created by the first row that needs it; every row gets its value.
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }
                f_Row[f_strColumnName] = strTimeZone;
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the cell is left as it was, possibly without
                // its column.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (objMemoryStream != null)
                {
                    objMemoryStream.Dispose();
                    objMemoryStream = null;
                }
                if (f_BinaryReader != null)
                {
                    f_BinaryReader = null;
                }
                if (objByteArray != null)
                {
                    objByteArray = null;
                }
            }
        }

        /// <summary>
        /// Reading Recurrence Property
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readRecurrencePropertyForEvent(byte[] p_ByteValue, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            // The stream and reader are created before the try, on the value bytes only, so the
            // finally can close them whatever happens.
            MemoryStream objMemoryStream = new MemoryStream(p_ByteValue);
            BinaryReader f_BinaryReader = new BinaryReader(objMemoryStream);
            ArrayList objArrayList = new ArrayList();

            try
            {
                int i = 0;
                ushort iCount = ReverseBytes((ushort)f_BinaryReader.ReadInt16());
                // Offset 14 is set directly, the same point ReadTimeZone reaches by skipping 12
                // bytes after the count.
                f_BinaryReader.BaseStream.Position = 14;
                for (int j = 0; j < iCount; j++)
                {
                    RecordInfo objRecInfo;
                    objRecInfo = new RecordInfo();
                    objRecInfo.DataType = f_BinaryReader.ReadByte();
                    objRecInfo.Indentifier = f_BinaryReader.ReadByte();

                    int iTempSize = (int)f_BinaryReader.ReadInt32();

                    objRecInfo.Size = (int)ReverseBytes((uint)iTempSize);
                    objArrayList.Insert(i++, objRecInfo);
                    f_BinaryReader.BaseStream.Position = f_BinaryReader.BaseStream.Position + 2;
                }
                Recurrence objRecurrence = new Recurrence();
                // Stepping back 2 bytes puts the reader on the pattern code, which is the first
                // value.
                f_BinaryReader.BaseStream.Position = f_BinaryReader.BaseStream.Position - 2;

                // The first descriptor belongs to the 2-byte pattern code read next, which is why
                // the pattern setters start from index 1. With a zero count this indexing throws,
                // the catch logs it, and the row is left unchanged.
                RecordInfo objRec = (RecordInfo)objArrayList[0];
                ushort ixCount = ReverseBytes((ushort)f_BinaryReader.ReadInt16());
                // The code selects the pattern: 0x200A daily, 0x200B weekly, 0x200C monthly,
                // 0x200D yearly; any other code writes nothing to the row.
                switch (ixCount)
                {
                    case 0x200A:
                        Daily objDaily = new Daily();
                        setDailyRec(f_BinaryReader, objArrayList, ref objDaily, ref objRecurrence);
                        objRecurrence.DailyRecurrence = objDaily;
                        objRecurrence.RecurrencePattern = RecType.DAILY;
                        if (!m_objDataTable.Columns.Contains(f_strColumnName))
                        {
                            // The column is typed Object so the cell can hold the Recurrence
                            // instance itself; all four cases create it the same way.
                            System.Data.DataColumn objDataColumn = new System.Data.DataColumn(f_strColumnName, typeof(System.Object));
                            m_objDataTable.Columns.Add(objDataColumn);
                        }
                        f_Row[f_strColumnName] = ((Recurrence)(objRecurrence));
                        break;
                    case 0x200B:
                        Weekly objWeekly = new Weekly();
                        // The setter continues from the reader's position just past the code,
                        // walks descriptors 1 onward, and writes start and end dates into the
                        // shared Recurrence.
                        setWeeklyRec(f_BinaryReader, objArrayList, ref objWeekly, ref objRecurrence);
                        objRecurrence.WeeklyRecurrence = objWeekly;
                        objRecurrence.RecurrencePattern = RecType.WEEKLY;
                        if (!m_objDataTable.Columns.Contains(f_strColumnName))
                        {
                            System.Data.DataColumn objDataColumn = new System.Data.DataColumn(f_strColumnName, typeof(System.Object));
                            m_objDataTable.Columns.Add(objDataColumn);
                        }
                        f_Row[f_strColumnName] = ((Recurrence)(objRecurrence));
                        break;
                    case 0x200C:
                        Monthly objMonthly = new Monthly();
                        setMonthlyRec(f_BinaryReader, objArrayList, ref objMonthly, ref objRecurrence);
                        objRecurrence.MonthlyRecurrence = objMonthly;
                        objRecurrence.RecurrencePattern = RecType.MONTHLY;
                        if (!m_objDataTable.Columns.Contains(f_strColumnName))
                        {
                            System.Data.DataColumn objDataColumn = new System.Data.DataColumn(f_strColumnName, typeof(System.Object));
                            m_objDataTable.Columns.Add(objDataColumn);
                        }

                        f_Row[f_strColumnName] = ((Recurrence)(objRecurrence));
                        break;
                    case 0x200D:
                        Yearly objYearly = new Yearly();
                        setYearlyRec(f_BinaryReader, objArrayList, ref objYearly, ref objRecurrence);
                        objRecurrence.YearlyRecurrence = objYearly;
                        objRecurrence.RecurrencePattern = RecType.YEARLY;
                        if (!m_objDataTable.Columns.Contains(f_strColumnName))
                        {
                            System.Data.DataColumn objDataColumn = new System.Data.DataColumn(f_strColumnName, typeof(System.Object));
                            m_objDataTable.Columns.Add(objDataColumn);
                        }
                        f_Row[f_strColumnName] = ((Recurrence)(objRecurrence));
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                // Only the stack trace is logged; the row keeps whatever it held before this call.
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (objMemoryStream != null)
                {
                    objMemoryStream.Close();
                    objMemoryStream = null;
                }
                if (f_BinaryReader != null)
                {
                    f_BinaryReader.Close();
                    f_BinaryReader = null;
                }
                if (objArrayList != null)
                {
                    objArrayList.Clear();
                    objArrayList = null;
                }
            }
        }
        /// <summary>
        /// Fills a Yearly pattern by walking descriptors from index 1 and reading each matching
        /// value from the shared reader in order; only type 0x3 entries are read, always as 4
        /// bytes, and any other entry is skipped by its size. Some branches depend on fields set by
        /// earlier descriptors, so their order in the data matters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setYearlyRec(BinaryReader br, ArrayList f_objArrayList, ref Yearly f_oYearly, ref Recurrence f_rec)
        {
            try
            {
                RecordInfo it;
                for (int j = 1; j < f_objArrayList.Count; j++)
                {
                    it = (RecordInfo)f_objArrayList[j];
                    // The subtype code maps 2 to YEARLY and 3 to MONTHLY; any other value leaves
                    // the subtype as it was.
                    if (it.DataType == 0x3 && it.Indentifier == 0x1)
                    {
                        uint interval = ReverseBytes((uint)br.ReadInt32());
                        if (interval == 0x2)
                        {
                            f_oYearly.RecSubType = RecSubType.YEARLY;
                        }
                        else if (interval == 0x3)
                        {
                            f_oYearly.RecSubType = RecSubType.MONTHLY;
                        }
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x6) //Interval
                    {
                        uint interval = ReverseBytes((uint)br.ReadInt32());
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x3)
                    {
                        // End kinds: 8227 sets no end date, 8226 end after a count, 8225 end by a
                        // date; none of these flags is reset here, so repeated descriptors can set
                        // more than one.
                        int typeValue = (int)ReverseBytes((uint)br.ReadInt32());
                        if (typeValue == 8227)
                        {
                            f_oYearly.NoEndDate = true;
                        }
                        else if (typeValue == 8226)
                        {
                            f_oYearly.EndAfter = true;
                        }
                        else if (typeValue == 8225)
                        {
                            f_oYearly.EndBy = true;
                        }
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x4)
                    {
                        int occ = (int)ReverseBytes((uint)br.ReadInt32());
                        f_oYearly.Occurrence = occ;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x2)
                    {
                        uint occInterval = ReverseBytes((uint)br.ReadInt32());
                        // Integer division by 12, so 24 gives 2 and 18 gives 1.
                        f_oYearly.Interval = ((int)occInterval / 12);
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x8 && f_oYearly.RecSubType == RecSubType.YEARLY)
                    {
                        // This branch matches only after an earlier 0x1 descriptor set the subtype
                        // to YEARLY; otherwise the entry falls through to the size skip. The same
                        // number goes to both RepeatforUnit and DayOfMonth.
                        uint iD = ReverseBytes((uint)br.ReadInt32());
                        f_oYearly.RepeatforUnit = Convert.ToString(iD);
                        f_oYearly.DayOfMonth = Convert.ToString(iD);
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0xA)
                    {
                        uint iE = ReverseBytes((uint)br.ReadInt32());
                        int iVal = (int)iE;
                        // Weeks.ERR stays when setWeekValue gets a value outside 1 to 5;
                        // RepeatforUnit then holds the enum name, e.g. 2 gives "SECOND".
                        Weeks weeks = Weeks.ERR;
                        setWeekValue(iVal, ref weeks);
                        f_oYearly.WeekEnum = weeks;

                        f_oYearly.RepeatforUnit = f_oYearly.WeekEnum.ToString();
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x9)
                    {
                        uint iF = ReverseBytes((uint)br.ReadInt32());
                        // The day mask is mapped by setDayValue; an unrecognised mask leaves
                        // default(WeekDays).
                        WeekDays week_days = default(WeekDays);
                        setDayValue((int)iF, ref week_days);
                        f_oYearly.WeekDaysEnum = week_days;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0xF)
                    {
                        // The value is divided by 1440 with integer division and added as whole
                        // days to 1601-01-01, so 2880 gives 1601-01-03 and any remainder below
                        // 1440 is dropped. The month of that date, always 1 to 12, then sets
                        // MonthOfYearEnum.
                        uint seconds = ReverseBytes((uint)br.ReadInt32());
                        System.DateTime minDate = new System.DateTime(1601, 1, 1);
                        minDate = minDate.AddDays(seconds / 1440);
                        f_rec.RecurrenceStartDate = minDate;

                        string str = minDate.Month.ToString();
                        Months messagingMonth = Months.ERR;
                        setMonthValue(str, ref messagingMonth);
                        f_oYearly.MonthOfYearEnum = messagingMonth;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x10 && (f_oYearly.EndAfter || f_oYearly.EndBy))
                    {
                        // Converted the same way as the start date, but only when an earlier
                        // end-kind descriptor chose end-after or end-by; otherwise this entry is
                        // skipped by its size.
                        uint seconds = ReverseBytes((uint)br.ReadInt32());
                        System.DateTime minDate = new System.DateTime(1601, 1, 1);
                        minDate = minDate.AddDays(seconds / 1440);
                        f_rec.RecurrenceEndDate = minDate;
                    }
                    else
                    {
                        br.BaseStream.Position += it.Size;
                    }
                }
            }
            catch (Exception ex)
            {
                // The pattern keeps what was set before the failure, and the caller still stores
                // it in the row.
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Maps an ordinal 1 to 5 to Weeks.FIRST through FIFTH; any other value leaves the caller's
        /// value, which the callers here set to Weeks.ERR first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setWeekValue(int p_iWeek, ref Weeks p_objWeek)
        {
            try
            {
                switch (p_iWeek)
                {
                    case 1:
                        p_objWeek = Weeks.FIRST;
                        break;
                    case 2:
                        p_objWeek = Weeks.SECOND;
                        break;
                    case 3:
                        p_objWeek = Weeks.THIRD;
                        break;
                    case 4:
                        p_objWeek = Weeks.FOURTH;
                        break;
                    case 5:
                        p_objWeek = Weeks.FIFTH;
                        break;
                }
            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Maps month numbers as text, "1" to "12", onto Months values; any other text, including
        /// "01", leaves the caller's value, Months.ERR in setYearlyRec.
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
                            f_ObjMonthName = Months.JAN;
                            break;
                        case "2":
                            f_ObjMonthName = Months.FEB;
                            break;
                        case "3":
                            f_ObjMonthName = Months.MAR;
                            break;
                        case "4":
                            f_ObjMonthName = Months.APR;
                            break;
                        case "5":
                            f_ObjMonthName = Months.MAY;
                            break;
                        case "6":
                            f_ObjMonthName = Months.JUN;
                            break;
                        case "7":
                            f_ObjMonthName = Months.JUL;
                            break;
                        case "8":
                            f_ObjMonthName = Months.AUG;
                            break;
                        case "9":
                            f_ObjMonthName = Months.SEP;
                            break;
                        case "10":
                            f_ObjMonthName = Months.OCT;
                            break;
                        case "11":
                            f_ObjMonthName = Months.NOV;
                            break;
                        case "12":
                            f_ObjMonthName = Months.DEC;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogger.Error(ex.StackTrace.ToString());
                }
            }
            catch (Exception ex2)
            {
                m_objLogger.Error(ex2.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Maps a day bit mask to a WeekDays value, with Sunday as 1 and each following day
        /// doubling up to Saturday at 64. Three combined masks are recognised: 62 (Monday to
        /// Friday, 2+4+8+16+32), 65 (Sunday plus Saturday) and 127 (all seven). Any other mix, such
        /// as 6 for Monday and Tuesday, leaves the caller's value, default(WeekDays) in both
        /// callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setDayValue(int p_iDay, ref WeekDays f_WeekDaysEnum)
        {
            try
            {
                switch (p_iDay)
                {
                    case 1:
                        f_WeekDaysEnum = WeekDays.SUNDAY;
                        break;
                    case 2:
                        f_WeekDaysEnum = WeekDays.MONDAY;
                        break;
                    case 4:
                        f_WeekDaysEnum = WeekDays.TUESDAY;
                        break;
                    case 8:
                        f_WeekDaysEnum = WeekDays.WEDNESDAY;
                        break;
                    case 16:
                        f_WeekDaysEnum = WeekDays.THURSDAY;
                        break;
                    case 32:
                        f_WeekDaysEnum = WeekDays.FRIDAY;
                        break;
                    case 64:
                        f_WeekDaysEnum = WeekDays.SATURDAY;
                        break;
                    case 62:
                        f_WeekDaysEnum = WeekDays.WEEKDAY;
                        break;
                    case 65:
                        f_WeekDaysEnum = WeekDays.WEEKENDDAY;
                        break;
                    case 127:
                        f_WeekDaysEnum = WeekDays.DAY;
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Fills a Monthly pattern the same way as setYearlyRec, reading 4-byte type 0x3 values in
        /// descriptor order and skipping the rest by size. Unlike the yearly reader, any subtype
        /// code other than 2 selects MONTHLY, and the interval is stored as read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setMonthlyRec(BinaryReader br, ArrayList f_objArrayList, ref Monthly f_oMonthly, ref Recurrence f_rec)
        {
            try
            {
                RecordInfo it;
                for (int j = 1; j < f_objArrayList.Count; j++)
                {
                    it = (RecordInfo)f_objArrayList[j];
                    if (it.DataType == 0x3 && it.Indentifier == 0x1)
                    {
                        uint interval = ReverseBytes((uint)br.ReadInt32());
                        if (interval == 0x2)
                        {
                            f_oMonthly.RecSubType = RecSubType.YEARLY;
                        }
                        else
                        {
                            f_oMonthly.RecSubType = RecSubType.MONTHLY;
                        }
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0xA)
                    {
                        uint week = ReverseBytes((uint)br.ReadInt32());
                        // The raw ordinal goes to Week and its enum name to RepeatforUnit, so 3
                        // gives 3 and "THIRD", while 7 gives 7 and "ERR".
                        int iVal = (int)week;
                        Weeks weeks = Weeks.ERR;
                        setWeekValue(iVal, ref weeks);
                        f_oMonthly.Week = iVal;
                        f_oMonthly.RepeatforUnit = weeks.ToString();
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x2)
                    {
                        uint interval = ReverseBytes((uint)br.ReadInt32());
                        f_oMonthly.Interval = ((int)interval);
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x3)
                    {
                        int typeValue = (int)ReverseBytes((uint)br.ReadInt32());
                        if (typeValue == 8227)
                        {
                            f_oMonthly.NoEndDate = true;
                        }
                        else if (typeValue == 8226)
                        {
                            f_oMonthly.EndAfter = true;
                        }
                        else if (typeValue == 8225)
                        {
                            f_oMonthly.EndBy = true;
                        }
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x4)
                    {
                        int occ = (int)ReverseBytes((uint)br.ReadInt32());
                        f_oMonthly.Occurrence = occ;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x6)
                    {
                        int occInterval = (int)ReverseBytes((uint)br.ReadInt32());
                        int iOccInterval = occInterval / 44640;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x8 && f_oMonthly.RecSubType == RecSubType.YEARLY)
                    {
                        // Matches only after an earlier 0x1 descriptor set the subtype to YEARLY;
                        // otherwise the entry is skipped by its size.
                        uint iD = ReverseBytes((uint)br.ReadInt32());
                        f_oMonthly.DayOfMonth = Convert.ToString(iD);
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x9)
                    {
                        // The day is stored as the WeekDays name, e.g. mask 62 gives "WEEKDAY"; an
                        // unmapped mask gives the text of default(WeekDays).
                        uint iD = ReverseBytes((uint)br.ReadInt32());
                        int iVal = (int)iD;
                        WeekDays days = default(WeekDays);
                        setDayValue(iVal, ref days);
                        f_oMonthly.Week_Day = days.ToString();
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0xF)
                    {
                        // Same whole-day conversion from 1601-01-01 as in setYearlyRec, without a
                        // month lookup.
                        uint seconds = ReverseBytes((uint)br.ReadInt32());
                        System.DateTime minDate = new System.DateTime(1601, 1, 1);
                        minDate = minDate.AddDays(seconds / 1440);
                        f_rec.RecurrenceStartDate = minDate;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x10 && (f_oMonthly.EndAfter || f_oMonthly.EndBy))
                    {
                        // Read only when an earlier end-kind descriptor chose end-after or end-by;
                        // with no end date the entry is skipped by size.
                        uint seconds = ReverseBytes((uint)br.ReadInt32());
                        System.DateTime minDate = new System.DateTime(1601, 1, 1);
                        minDate = minDate.AddDays(seconds / 1440);
                        f_rec.RecurrenceEndDate = minDate;
                    }
                    else
                    {
                        br.BaseStream.Position += it.Size;
                    }
                }
            }
            catch (Exception ex)
            {
                // Fields set before the failure remain, and the caller still stores the pattern.
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Fills a Weekly pattern from descriptors 1 onward, reading 4-byte type 0x3 values in
        /// order and skipping others by their size. There is no subtype branch here, so an
        /// identifier 0x1 entry is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setWeeklyRec(BinaryReader br, ArrayList f_objArrayList, ref Weekly f_oWeekly, ref Recurrence f_rec)
        {
            try
            {
                RecordInfo it;
                for (int j = 1; j < f_objArrayList.Count; j++)
                {
                    it = (RecordInfo)f_objArrayList[j];
                    if (it.DataType == 0x3 && it.Indentifier == 0x2)
                    {
                        uint occInterval = ReverseBytes((uint)br.ReadInt32());
                        // The interval is stored as read, with no division.
                        f_oWeekly.Interval = (int)occInterval;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x3)
                    {
                        int typeValue = (int)ReverseBytes((uint)br.ReadInt32());
                        if (typeValue == 8227)
                        {
                            f_oWeekly.NoEndDate = true;
                        }
                        else if (typeValue == 8226)
                        {
                            f_oWeekly.EndAfter = true;
                        }
                        else if (typeValue == 8225)
                        {
                            f_oWeekly.EndBy = true;
                        }
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x4)
                    {
                        int occ = (int)ReverseBytes((uint)br.ReadInt32());
                        f_oWeekly.Occurrence = occ;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x6)
                    {
                        int occInterval = (int)ReverseBytes((uint)br.ReadInt32());
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x7)
                    {
                        // The day mask goes to the setDayValue overload that takes a string, and
                        // whatever it leaves in strOfWeek, still null if unassigned, is stored in
                        // WeekDays.
                        int uiDays = (int)ReverseBytes((uint)br.ReadInt32());
                        string strOfWeek = null;
                        setDayValue(uiDays, ref strOfWeek);
                        f_oWeekly.WeekDays = strOfWeek;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0xF)
                    {
                        uint seconds = ReverseBytes((uint)br.ReadInt32());
                        System.DateTime minDate = new System.DateTime(1601, 1, 1);
                        minDate = minDate.AddDays(seconds / 1440);
                        // Start date uses the same whole-day conversion from 1601-01-01 as the
                        // other pattern readers.
                        f_rec.RecurrenceStartDate = minDate;
                    }
                    else if (it.DataType == 0x3 && it.Indentifier == 0x10 && (f_oWeekly.EndAfter || f_oWeekly.EndBy))
                    {
                        // Read only when an earlier end-kind descriptor chose end-after or end-by,
                        // so the end-kind entry must come first in the data.
                        uint seconds = ReverseBytes((uint)br.ReadInt32());
                        System.DateTime minDate = new System.DateTime(1601, 1, 1);
                        minDate = minDate.AddDays(seconds / 1440);
                        f_rec.RecurrenceEndDate = minDate;
                    }
                    else
                    {
                        br.BaseStream.Position += it.Size;
                    }

                }
            }
            catch (Exception ex)
            {
                // Fields already set stay on the Weekly object, which the caller still stores.
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
    }
}
