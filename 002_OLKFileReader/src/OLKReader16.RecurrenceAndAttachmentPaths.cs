/*
 * Decodes parts of stored calendar and contact items for OLKReader16 (recurrence blocks, status
 * and category codes, attachment ids, attendee lists and property-to-column names) and writes the
 * decoded text into DataRow columns. The recurrence readers take a BinaryReader already positioned
 * at field data plus a list of RecordInfo headers. They consume the data in header order, so each
 * branch must read or skip exactly one record. The row writers add a column to the shared
 * DataTable the first time they need it. Attachment paths come from m_dicAllOlkFilePaths when that
 * dictionary holds anything; otherwise they are built under m_CalFolderPath. Each method catches
 * its own exceptions and most log them through m_objLogger, so a failure leaves a partial result
 * (null, zero or an unchanged row) instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TORTEZA.Reader;
using System.IO;
using TORTEZA.SysMessagingItems;
using System.Collections;
using System.Data;
using TORTEZA.Reader.Reader2;
using log4net;
using System.Runtime.CompilerServices;
using TimeZoneConverter;

namespace OLKFileReader
{
    partial class OLKReader16 : IOLKReader
    {
        #region Recurrence

        /// <summary>
        /// Set Monthly Recurrence
        /// </summary>
        /// <param name="br"></param>
        /// <param name="f_objArrayList"></param>
        /// <param name="f_oMonthly"></param>
        /// <param name="f_rec"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setMonthlyRec(BinaryReader br, ArrayList f_objArrayList, ref Monthly f_oMonthly, ref Recurrence f_rec)
        {
            // Walks the headers from index 1 onward, leaving entry 0 out. For each header it
            // either reads a four-byte value or advances the stream by record.Size, so the stream
            // position follows the header list one record at a time. The type-3 branches assume
            // their record holds exactly four bytes. Pattern values go into f_oMonthly, and start
            // and end dates go into f_rec.
            try
            {
                for (int i = 1; i < f_objArrayList.Count; i++)
                {
                    RecordInfo record = (RecordInfo)f_objArrayList[i];

                    if (record.DataType == 3 && record.Indentifier == 1) // To get RECURRENCE_TYPE
                    {
                        // Value 2 selects day-of-month and value 3 selects week-and-weekday. Any
                        // other value leaves RecSubType as it was, which later keeps identifier 8
                        // from being read.
                        UInt32 Recurrence_Type = (UInt32)br.ReadInt32();
                        if (Recurrence_Type == 2)
                        {
                            f_oMonthly.RecSubType = RecSubType.DayNthMonth; // For day `n`th month
                        }
                        else if (Recurrence_Type == 3)
                        {
                            f_oMonthly.RecSubType = RecSubType.WeekDaysMonth; // For `week` `week_day` month
                        }
                    }
                    else if (record.DataType == 3 && record.Indentifier == 10) // To get day of week-index
                    {
                        // Stores the raw week index in Week and its Weeks name in RepeatforUnit.
                        // setWeekValue leaves w at zero for values outside 1 to 5, so the name is
                        // then the ToString of the zero value.
                        UInt32 bt = (UInt32)br.ReadInt32();
                        Weeks w = 0;
                        setWeekValue((int)bt, ref w);
                        f_oMonthly.Week = (int)bt;
                        f_oMonthly.RepeatforUnit = w.ToString();
                        if (f_oMonthly.RepeatforUnit == "Fifth") // The fifth week is reported as the last week.
                        {
                            f_oMonthly.RepeatforUnit = "Last";
                        }
                    }
                    else if (record.DataType == 3 && record.Indentifier == 2) // To get Interval.
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        // The monthly interval is kept as the raw count, unlike the daily reader,
                        // which divides by 1440.
                        f_oMonthly.Interval = (int)bt;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 3) // To get recurrence end-type.
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        
                        // Only these three codes set a flag. Any other code leaves NoEndDate,
                        // EndAfter and EndBy all false, and the end-date record (identifier 16) is
                        // then skipped.
                        switch (bt)
                        {
                            
                            case 0x2023:
                                f_oMonthly.NoEndDate = true;
                                break;
                            case 0x2022:
                                f_oMonthly.EndAfter = true;
                                break;
                            case 0x2021:
                                f_oMonthly.EndBy = true;
                                break;
                            default:
                                break;
                        }
                    }
                    else if (record.DataType == 3 && record.Indentifier == 4)
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        f_oMonthly.Occurrence = (int)bt;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 6)
                    {
                        int Size = br.ReadInt32() / 44640;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 8 && f_oMonthly.RecSubType == RecSubType.DayNthMonth)
                    {
                        // This branch is reached only after identifier 1 has set DayNthMonth, so
                        // the subtype record must come earlier in the header list. Otherwise the
                        // day-of-month record falls to the final else and is skipped by its size.
                        UInt32 bt = (UInt32)br.ReadInt32();
                        f_oMonthly.DayOfMonth = bt.ToString();
                    }
                    else if (record.DataType == 3 && record.Indentifier == 9)
                    {
                        // Converts the value through setDayValue into a WeekDays value, whose name
                        // is stored in Week_Day.
                        UInt32 bt = (UInt32)br.ReadInt32();
                        WeekDays w = 0;
                        setDayValue((int)bt, ref w);
                        f_oMonthly.Week_Day = w.ToString();
                    }
                    else if (record.DataType == 3 && record.Indentifier == 15)
                    {
                        // The value counts minutes from 1 January 1601. Dividing by 1440 gives
                        // whole days and drops the time of day: 4320 minutes is 3 days, giving 4
                        // January 1601.
                        UInt32 bt = (UInt32)br.ReadInt32();
                        DateTime d = new DateTime(1601, 1, 1);
                        d = d.AddDays(bt / 1440);
                        f_rec.RecurrenceStartDate = d;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 16)
                    {
                        // The end date is read only when an earlier end-type record set EndAfter
                        // or EndBy. With no end date, or when the end-type record comes later in
                        // the list, the value is skipped by record.Size and RecurrenceEndDate is
                        // left unchanged.
                        if (f_oMonthly.EndAfter || f_oMonthly.EndBy)
                        {
                            UInt32 bt = (UInt32)br.ReadInt32();
                            DateTime d = new DateTime(1601, 1, 1);
                            d = d.AddDays(bt / 1440);
                            f_rec.RecurrenceEndDate = d;
                        }
                        else
                        {
                            br.BaseStream.Position = (br.BaseStream.Position + (record.Size));
                        }
                    }
                    else
                    {
                        // Headers with any other identifier or data type are skipped by their
                        // declared size, so the next header lines up with its data.
                        br.BaseStream.Position = (br.BaseStream.Position + (record.Size));
                    }
                }
            }
            catch (Exception e)
            {
                // A read past the end of the stream or a bad cast ends the whole loop here. Fields
                // set before the failure keep their values.
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Set Week Value
        /// </summary>
        /// <param name="p_iWeek"></param>
        /// <param name="p_objWeek"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setWeekValue(int p_iWeek, ref Weeks p_objWeek)
        {
            try
            {
                // Maps week ordinals 1 to 5 to the matching Weeks member. Any other input leaves
                // p_objWeek unchanged, so the caller's starting value stands.
                switch (p_iWeek)
                {
                    case 1:
                        p_objWeek = Weeks.First;
                        break;
                    case 2:
                        p_objWeek = Weeks.Second;
                        break;
                    case 3:
                        p_objWeek = Weeks.Third;
                        break;
                    case 4:
                        p_objWeek = Weeks.Fourth;
                        break;
                    case 5:
                        p_objWeek = Weeks.Fifth;
                        break;
                }
            }
            
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Set Weekly Recurrence
        /// </summary>
        /// <param name="br"></param>
        /// <param name="f_objArrayList"></param>
        /// <param name="f_oWeekly"></param>
        /// <param name="f_rec"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setWeeklyRec(BinaryReader br, ArrayList f_objArrayList, ref Weekly f_oWeekly, ref Recurrence f_rec)
        {
            try
            {
                // Same header walk as the monthly reader, with identifier 2 as the week interval
                // and identifier 7 as a day bitmask. Only the end-date record depends on an
                // earlier record here.
                for (int i = 1; i < f_objArrayList.Count; i++)
                {
                    RecordInfo record = (RecordInfo)f_objArrayList[i];

                    if (record.DataType == 3 && record.Indentifier == 2) // To get Interval.
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        f_oWeekly.Interval = (int)bt;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 3) // To get recurrence end-type.
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        
                        switch (bt)
                        {
                            
                            case 0x2023:
                                f_oWeekly.NoEndDate = true;
                                break;
                            case 0x2022:
                                f_oWeekly.EndAfter = true;
                                break;
                            case 0x2021:
                                f_oWeekly.EndBy = true;
                                break;
                            default:
                                break;
                        }
                    }
                    else if (record.DataType == 3 && record.Indentifier == 4)
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        f_oWeekly.Occurrence = (int)bt;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 6)
                    {
                        var bt = br.ReadInt32();
                    }
                    else if (record.DataType == 3 && record.Indentifier == 7) // To get day of weeks.
                    {
                        // The value is a set of day bits; setDayValue lists the positions of the
                        // set bits, so 0x2A (bits 1, 3 and 5) becomes "1;3;5". With no bit set,
                        // WeekDays ends up null.
                        UInt32 bt = (UInt32)br.ReadInt32();
                        string days = null;
                        setDayValue((int)bt, ref days);
                        f_oWeekly.WeekDays = days;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 15)
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        DateTime d = new DateTime(1601, 1, 1);
                        d = d.AddDays(bt / 1440);
                        f_rec.RecurrenceStartDate = d;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 16)
                    {
                        // As in the monthly reader, the end-type record must come before this one
                        // for the end date to be read.
                        if (f_oWeekly.EndAfter || f_oWeekly.EndBy)
                        {
                            UInt32 bt = (UInt32)br.ReadInt32();
                            DateTime d = new DateTime(1601, 1, 1);
                            d = d.AddDays(bt / 1440);
                            f_rec.RecurrenceEndDate = d;
                        }
                        else
                        {
                            br.BaseStream.Position = (br.BaseStream.Position + (record.Size));
                        }
                    }
                    else
                    {
                        br.BaseStream.Position = (br.BaseStream.Position + (record.Size));
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Set Day Value
        /// </summary>
        /// <param name="p_iDay"></param>
        /// <param name="f_StrWeekDays"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setDayValue(int p_iDay, ref string f_StrWeekDays)
        {
            try
            {
                // Builds a 32-character bit array for p_iDay and passes it to setWeek_day, which
                // appends to whatever f_StrWeekDays already holds.
                char[] array = GetIntBinaryString(p_iDay); // To convert Interger into binary String.
                setWeek_day(array, ref f_StrWeekDays);
                array = null;
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Allocate week_days value
        /// </summary>
        /// <param name="p_oArray"></param>
        /// <param name="p_sPattern"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setWeek_day(char[] p_oArray, ref string p_sPattern)
        {
            try
            {
                // Index i of the array is bit i of the original value, so each '1' appends its bit
                // number and a separator. A null starting pattern concatenates as empty.
                for (int i = 0; i < p_oArray.Length; i++)
                {
                    if (p_oArray[i] == '1')
                    {
                        p_sPattern = p_sPattern + i + ";";
                    }
                }
                // When no bit was set and the pattern started null, LastIndexOf throws, the error
                // is logged and the pattern stays null. A non-null pattern with no ';' gives -1,
                // Remove throws, and the pattern is left as it was.
                int chrposition = p_sPattern.LastIndexOf(";");
                p_sPattern = p_sPattern.Remove(chrposition); //removing the last ';' character

            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary> 
        /// Convert Int to Binary string.
        /// </summary> 
        /// <param name="p_iNum"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private char[] GetIntBinaryString(int p_iNum) // To convert into int binary
        {
            // Bit i is written at index 31 - i and the array is then reversed, so in the result
            // index i holds bit i, least significant first. For 5 the array starts '1','0','1'
            // followed by 29 zeros; a negative input sets index 31.
            char[] b = new char[32];
            int pos = 31;
            try
            {
                for (int i = 0; i < 32; i++)
                {
                    if ((p_iNum & (1 << i)) != 0)
                    {
                        b[pos] = '1';
                    }
                    else
                    {
                        b[pos] = '0';
                    }
                    pos--;
                }
                Array.Reverse(b);
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return b;
        }
        
        /// <summary>
        /// Set Daily Recurrence
        /// </summary>
        /// <param name="br"></param>
        /// <param name="f_objArrayList"></param>
        /// <param name="f_oDaily"></param>
        /// <param name="f_rec"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setDailyRec(BinaryReader br, ArrayList f_objArrayList, ref Daily f_oDaily, ref Recurrence f_rec)
        {
            // Same header walk for the daily pattern, which has no weekday or week records.
            try
            {
                for (int i = 1; i < f_objArrayList.Count; i++)
                {
                    RecordInfo record = (RecordInfo)f_objArrayList[i];

                    if (record.DataType == 3 && record.Indentifier == 2)   //To get getRecurrence_Interval
                    {
                        // The daily interval is stored in minutes and divided by 1440 into whole
                        // days. 2880 gives 2, and 2000 truncates to 1.
                        int iVal = br.ReadInt32();
                        f_oDaily.Interval = iVal / 1440;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 3)
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        
                        switch (bt)
                        {
                            
                            case 0x2023:
                                f_oDaily.NoEndDate = true;
                                break;
                            case 0x2022:
                                f_oDaily.EndAfter = true;
                                break;
                            case 0x2021:
                                f_oDaily.EndBy = true;
                                break;
                            default:
                                break;
                        }
                    }
                    else if (record.DataType == 3 && record.Indentifier == 4)
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        f_oDaily.Occurrence = (int)bt;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 15)
                    {
                        UInt32 bt = (UInt32)br.ReadInt32();
                        DateTime d = new DateTime(1601, 1, 1);
                        d = d.AddDays(bt / 1440);
                        f_rec.RecurrenceStartDate = d;
                    }
                    else if (record.DataType == 3 && record.Indentifier == 16)
                    {
                        if (f_oDaily.EndAfter || f_oDaily.EndBy)
                        {
                            UInt32 bt = (UInt32)br.ReadInt32();
                            DateTime d = new DateTime(1601, 1, 1);
                            d = d.AddDays(bt / 1440);
                            f_rec.RecurrenceEndDate = d;
                        }
                        else
                        {
                            br.BaseStream.Position = (br.BaseStream.Position + (record.Size));
                        }
                    }
                    else
                    {
                        br.BaseStream.Position = (br.BaseStream.Position + (record.Size));
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        #endregion

        #region Events 

        /// <summary>
        /// Read status property
        /// </summary>
        /// <param name="p_Status"></param>
        /// <param name="f_Row"></param>
        /// <param name="m_objDataTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readStatusPropertyForEvent(int p_Status, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            try
            {
                string Status = null;
                // Any code outside 0 to 3 leaves Status null, and that null is still assigned to
                // the row.
                switch (p_Status)
                {
                    case 0:                    
                        {
                            Status = "Busy";
                        }
                        break;
                    case 1:
                        {
                            Status = "Free";
                        }
                        break;
                    case 2:
                        {
                            Status = "Tentative";
                        }
                        break;
                    case 3:
                        {
                            Status = "Out Of Office";
                        }
                        break;
                }
                // The column is created by the first row that needs it; every row gets its value.
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }
                // The value is assigned on each call, so a later call for the same row and column
                // replaces the earlier one.
                f_Row[f_strColumnName] = Status;
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Read Categories Property For Contact
        /// </summary>
        /// <param name="bt"></param>
        /// <param name="f_Row"></param>
        /// <param name="f_strColumnName"></param>
        /// <param name="m_objDataTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readCategoriesPropertyForContact(byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            string strCur = null;
            try
            {
                // Entries are four bytes wide: the loop's i += 3 plus the i += 1 inside advance
                // four bytes each time, and only the first byte of each entry is read as the
                // category code. For bytes {8,0,0,0,3,0,0,0}, codes 8 and 3 append Travel and then
                // Personal. A trailing entry shorter than four bytes still has its first byte
                // read.
                for (int i = 0; i < bt.Length; i += 3)
                {
                    int p = bt[i];
                    i += 1;
                    // The Categories strings are joined with no separator added here; the TrimEnd
                    // at the end removes any trailing commas from the joined text.
                    switch (p)
                    {
                        case 28:
                            strCur += Categories.Holiday_Card;
                            break;
                        case 22:
                            strCur += Categories.Red_Categories;
                            break;
                        case 23:
                            strCur += Categories.Orange_Categories;
                            break;
                        case 8:
                            strCur += Categories.Travel;
                            break;
                        case 10:
                            strCur += Categories.Team;
                            break;
                        case 3:
                            strCur += Categories.Personal;
                            break;
                        case 7:
                            strCur += Categories.Networking;
                            break;
                        case 4:
                            strCur += Categories.Manager;
                            break;
                        case 1:
                            strCur += Categories.Junk;
                            break;
                        case 9:
                            strCur += Categories.Holiday;
                            break;
                        case 5:
                            strCur += Categories.Friends;
                            break;
                        case 6:
                            strCur += Categories.Family;
                            break;
                        case 11:
                            strCur += Categories.Category_Amrila;
                            break;
                        case 12:
                            strCur += Categories.Archive_CMW;
                            break;
                        case 21:
                            strCur += Categories.Blue_Categories;
                            break;
                    }
                }
                // Unknown codes add nothing. If no code is known, strCur is null, TrimEnd throws,
                // and the error is logged. As with status, the column is created by the first row
                // that needs it and every row gets its value.
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }
                f_Row[f_strColumnName] = strCur.TrimEnd(',');
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Read Categories Property For Event
        /// </summary>
        /// <param name="bt"></param>
        /// <param name="f_Row"></param>
        /// <param name="f_strColumnName"></param>
        /// <param name="m_objDataTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readCategoriesPropertyForEvent(byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            try
            {
                string strCur = null;
                // Decodes the same four-byte entries and codes as
                // readCategoriesPropertyForContact, with the same outcome when no code is known.
                for (int i = 0; i < bt.Length; i += 3)
                {
                    int p = bt[i];
                    i += 1;
                    switch (p)
                    {
                        case 28:
                            strCur += Categories.Holiday_Card;
                            break;
                        case 22:
                            strCur += Categories.Red_Categories;
                            break;
                        case 23:
                            strCur += Categories.Orange_Categories;
                            break;
                        case 8:
                            strCur += Categories.Travel;
                            break;
                        case 10:
                            strCur += Categories.Team;
                            break;
                        case 3:
                            strCur += Categories.Personal;
                            break;
                        case 7:
                            strCur += Categories.Networking;
                            break;
                        case 4:
                            strCur += Categories.Manager;
                            break;
                        case 1:
                            strCur += Categories.Junk;
                            break;
                        case 9:
                            strCur += Categories.Holiday;
                            break;
                        case 5:
                            strCur += Categories.Friends;
                            break;
                        case 6:
                            strCur += Categories.Family;
                            break;
                        case 11:
                            strCur += Categories.Category_Amrila;
                            break;
                        case 12:
                            strCur += Categories.Archive_CMW;
                            break;
                        case 21:
                            strCur += Categories.Blue_Categories;
                            break;
                    }
                }
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }
                f_Row[f_strColumnName] = strCur.TrimEnd(',');
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// GET ATTACHMENT LINK(SOURCE PATH) FOR EVENT/APPOINTMENT FROM DICTIONARY.
        /// </summary>
        /// <param name="hexValueOfFilePath"></param>
        /// <returns>Attachment path(source).</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getAttachmentSourceFilePathFromDictionary(string hexValueOfFilePath, string p_strFileExtension)
        {
            string sourceAttachmentFilePath = null;
            string strFileId = null;
            try
            {
                // BitConverter.ToString gives uppercase byte pairs joined by '-'. After the dashes
                // are removed, the four inserts rebuild an 8-4-4-4-12 grouping, each insert index
                // counting the dashes already added.
                strFileId = hexValueOfFilePath.Replace("-", "");

                // For example, bytes 00 11 22 … FF become 00112233-4455-6677-8899-AABBCCDDEEFF,
                // and the extension is appended to form the dictionary key.
                strFileId = strFileId.Insert(8, "-").Insert(13, "-").Insert(18, "-").Insert(23, "-") + p_strFileExtension;
                // A missing key throws KeyNotFoundException. The catch logs the key, and the
                // method returns null.
                sourceAttachmentFilePath = m_dicAllOlkFilePaths[strFileId];
            }            
            catch (Exception)
            {
                m_objLogger.Error(strFileId + " Not Found at OLKFileReader.OLKReader16.getAttachmentSourceFilePathFromDictionary  ");
            }            
            return sourceAttachmentFilePath;
        }
        
        /// <summary>
        /// Read Attachment Property for events.
        /// </summary>
        /// <param name="bt"></param>
        /// <param name="f_Row"></param>
        /// <param name="f_strColumnName"></param>
        /// <param name="m_objDataTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAttachmentPropertyForEvent(byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            try
            {
                // The 16 id bytes start at offset 4, so bt must hold at least 20 bytes. A shorter
                // array throws, and nothing is written to the row.
                string hexValueOfFilePath = BitConverter.ToString(bt, 4, 16); 
                string filePath = "";
                // A non-empty m_dicAllOlkFilePaths is the only source consulted. A key missing
                // from it yields null instead of falling back to the path built from
                // m_CalFolderPath.
                if (m_dicAllOlkFilePaths.Count != 0)
                {
                    filePath = getAttachmentSourceFilePathFromDictionary(hexValueOfFilePath, ".olk15CalAttachment");
                }
                else
                {
                    filePath = getCalenderAttachmentFilePath(hexValueOfFilePath);
                }
                
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }
                // filePath is null here when the lookup or path build failed and logged its error.
                f_Row[f_strColumnName] = filePath;
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Read Attachment image for contacts.
        /// </summary>
        /// <param name="bt"></param>
        /// <param name="f_Row"></param>
        /// <param name="f_strColumnName"></param>
        /// <param name="m_objDataTable"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAttachmentPath(byte[] bt, ref DataRow f_Row, string f_strColumnName, ref DataTable m_objDataTable)
        {
            try
            {                
                // Same id extraction and source choice as readAttachmentPropertyForEvent, but with
                // the .olk15Image extension and the contact path builder.
                string hexValueOfFilePath = BitConverter.ToString(bt, 4, 16);
                string filePath = "";
                if(m_dicAllOlkFilePaths.Count != 0)
                {
                    filePath = getAttachmentSourceFilePathFromDictionary(hexValueOfFilePath, ".olk15Image");
                }
                else
                {
                    filePath = getContactAttachmentFilePath(hexValueOfFilePath);
                }
                
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }
                f_Row[f_strColumnName] = filePath;
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Get attachment file path for contact.
        /// </summary>
        /// <param name="hexValueOfFilePath"></param>
        /// <returns>Attachment path.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getContactAttachmentFilePath(string hexValueOfFilePath)
        {
            string contactAttachmenFilePath = null;
            try
            {
                // The first byte of the id, taken from the first two hex characters, names the
                // subfolder in decimal: an id starting with AB goes under Images\171.
                int folderNameParseInt = int.Parse(hexValueOfFilePath.Substring(0, 2), NumberStyles.HexNumber);
                hexValueOfFilePath = hexValueOfFilePath.Replace("-", "");
                hexValueOfFilePath = hexValueOfFilePath.Insert(8, "-").Insert(13, "-").Insert(18, "-").Insert(23, "-");
                // The rest of the path is the same 8-4-4-4-12 id used as the dictionary key,
                // followed by .olk15Image.
                contactAttachmenFilePath = m_CalFolderPath + @"\Images\" + folderNameParseInt + Path.DirectorySeparatorChar + hexValueOfFilePath + ".olk15Image";
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return contactAttachmenFilePath;
        }

        /// <summary>
        /// GET CALENDER ATTACHMENT FILEPATH.
        /// </summary>
        /// <param name="hexValueOfFilePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getCalenderAttachmentFilePath(string hexValueOfFilePath)
        {
            string attachmenFilePath = null;

            try
            {
                // Same id rewrite and decimal subfolder as getContactAttachmentFilePath, but
                // placed under Calendar Attachments with the .olk15CalAttachment extension.
                int folderNameParseInt = int.Parse(hexValueOfFilePath.Substring(0, 2), NumberStyles.HexNumber);
                hexValueOfFilePath = hexValueOfFilePath.Replace("-", "");
                hexValueOfFilePath = hexValueOfFilePath.Insert(8, "-").Insert(13, "-").Insert(18, "-").Insert(23, "-");

                attachmenFilePath = m_CalFolderPath + @"\Calendar Attachments\" +
                folderNameParseInt + Path.DirectorySeparatorChar + hexValueOfFilePath +
                ".olk15CalAttachment";
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return attachmenFilePath;
        }

        /// <summary>
        /// GET ALL EVNTS COUNT
        /// </summary>
        /// <param name="f_Alldir"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Int16 getAllEventCount(DirectoryInfo[] f_Alldir)
        {
            Int16 iEventCount = 0;
            FileInfo[] allFiles = null;
            try
            {
                // Only the first directory in f_Alldir is examined. An empty array throws, the
                // error is logged, and the count returns 0.
                string strDir = f_Alldir[0].FullName;

                DirectoryInfo[] dirInfo = getDirectoryInfo(strDir);
                for (int i = 0; i < dirInfo.Length; i++)
                {
                    string strExt = "*." + "olk15Event";
                    // Sums the .olk15Event files in each directory returned by getDirectoryInfo.
                    // The total is held as Int16, whose largest value is 32767.
                    allFiles = getAllFiles(dirInfo[i].FullName, strExt);
                    iEventCount += (Int16)allFiles.Length;
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return iEventCount;
        }

        #endregion

        /// <summary>
        /// Splits an attendee-list blob into items and stores their decoded text in one row column.
        /// The layout is a four-byte item count, then one two-byte size per item, then the item
        /// bytes back to back. Each item is decoded by readSingleItemForEvent and followed by ';',
        /// so two items give "a;b;" with the trailing separator kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readEmbeededValueForEvent(byte[] bt, ref DataRow f_Row, string p_strColumnName)
        {
            MemoryStream m_objMemoryStream = null;
            BinaryReader m_objBinaryReader = null;
            byte[] btSingleItem = null;
            string strIndivisualProp = string.Empty;
            ArrayList itemList = new ArrayList();
            try
            {

                m_objMemoryStream = new MemoryStream(bt);
                m_objBinaryReader = new BinaryReader(m_objMemoryStream);

                uint f_NoOFRecord = (uint)m_objBinaryReader.ReadInt32();

                for (int i = 0; i < f_NoOFRecord; i++)
                {
                    RecordInfo temp = new RecordInfo();

                    // Sizes are read as Int16 and cast to ushort, so each item can be up to 65535
                    // bytes. Only sizes are filled into the RecordInfo entries here.
                    ushort size = (ushort)m_objBinaryReader.ReadInt16();
                    temp.Size = size;
                    itemList.Insert(i, temp);
                }

                // HERE WE WILL FILL ALL SINGLE ITEM IN ARRAY TO PROCESS THEM INDIVISUALLY
                for (int i = 0; i < itemList.Count; i++)
                {
                    int itemsize = ((RecordInfo)itemList[i]).Size;
                    btSingleItem = new byte[itemsize];
                    // Copies the item from bt at the reader's current position, then moves the
                    // reader past it, so the size table must match the data exactly. A size
                    // running past the end of bt makes Array.Copy throw, and no value is stored.
                    Array.Copy(bt, m_objBinaryReader.BaseStream.Position, btSingleItem, 0, itemsize);

                    m_objBinaryReader.BaseStream.Position = m_objBinaryReader.BaseStream.Position + itemsize;

                    // A null result from readSingleItemForEvent adds nothing before its ';', so an
                    // undecodable item leaves an empty slot.
                    strIndivisualProp = strIndivisualProp + readSingleItemForEvent(btSingleItem) + ";";

                }

                // An existing non-empty value in the column is kept, while a DBNull or empty cell
                // converts to an empty string and is replaced. The column must already exist;
                // otherwise the indexer throws and the error is logged.
                if (string.IsNullOrEmpty(f_Row[p_strColumnName].ToString()))
                {
                    f_Row[p_strColumnName] = strIndivisualProp;
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            finally
            {
                if (m_objMemoryStream != null)
                {
                    m_objMemoryStream.Dispose();
                    m_objMemoryStream = null;
                }
                if (m_objBinaryReader != null)
                {
                    m_objBinaryReader.Close();
                    m_objBinaryReader = null;
                }
                if (btSingleItem != null)
                {
                    btSingleItem = null;
                }
            }
        }

        /// <summary>
        /// Decodes one attendee item. Its layout is a two-byte record count, ten skipped bytes,
        /// then eight-byte headers (identifier byte, two skipped bytes, data-type byte, four-byte
        /// size), then the values in header order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string readSingleItemForEvent(byte[] btSingleItem)
        {
            string temp = string.Empty;
            MemoryStream m_objMemoryStream = null;
            BinaryReader m_objBinaryReader = null;
            string value2 = null;
            ArrayList itemarr = new ArrayList();
            string strWait = null;
            try
            {
                m_objMemoryStream = new MemoryStream(btSingleItem);
                m_objBinaryReader = new BinaryReader(m_objMemoryStream);

                ushort f_NoOFRecord = (ushort)m_objBinaryReader.ReadInt16();
                m_objBinaryReader.BaseStream.Position = m_objBinaryReader.BaseStream.Position + 10;

                //fill an array with the size of individual data
                for (int i = 0; i < f_NoOFRecord; i++)
                {
                    RecordInfo r = new RecordInfo();
                    r.Indentifier = m_objBinaryReader.ReadByte();
                    m_objBinaryReader.BaseStream.Position = m_objBinaryReader.BaseStream.Position + 2;
                    r.DataType = m_objBinaryReader.ReadByte();
                    r.Size = m_objBinaryReader.ReadInt32();
                    itemarr.Insert(i, r);
                }

                // process all records
                for (int i = 0; i < itemarr.Count; i++)
                {
                    RecordInfo record = ((RecordInfo)itemarr[i]);
                    int length = record.Size;

                    // The attendance type becomes a prefix with a trailing space, and codes other
                    // than 0 to 2 leave no prefix. This branch reads four bytes whatever the
                    // record's size.
                    if (record.DataType == 3 && record.Indentifier == 1) //for wait type (required, optional)
                    {
                        switch (m_objBinaryReader.ReadInt32())
                        {
                            case 0:
                                strWait = "required ";
                                break;
                            case 1:
                                strWait = "optional ";
                                break;
                            case 2:
                                strWait = "resource ";
                                break;
                            default:
                                break;
                        }
                    }
                    else if (record.DataType == 30 && record.Indentifier == 1) // for email address
                    {
                        // The email is decoded as UTF-8 and appended to temp, so several such
                        // records would be concatenated.
                        byte[] temp1 = m_objBinaryReader.ReadBytes(length);
                        temp += System.Text.Encoding.UTF8.GetString(temp1);
                    }
                    else if (record.DataType == 31 && record.Indentifier == 1) // for display name
                    {
                        // The result is composed only when the display-name record is reached,
                        // from the prefix and email read so far. For prefix "optional ", name N
                        // and email E it is "optional N<E>", and with an empty name it is just
                        // "optional E". A type or email record placed after it is not reflected,
                        // and an item with no display-name record returns null.
                        byte[] temp1 = m_objBinaryReader.ReadBytes(length);
                        string strdisplayName = System.Text.Encoding.Unicode.GetString(temp1);
                        if (string.IsNullOrEmpty(strdisplayName))
                        {
                            value2 = strWait + temp;
                        }
                        else
                        {
                            value2 = strWait + strdisplayName + "<" + temp + ">";
                        }
                    }
                    else
                    {
                        // Other records are skipped by their declared length to keep the values
                        // aligned with the header list.
                        m_objBinaryReader.BaseStream.Position = m_objBinaryReader.BaseStream.Position + length;
                    }

                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            finally
            {
                if (m_objMemoryStream != null)
                {
                    m_objMemoryStream.Dispose();
                    m_objMemoryStream = null;
                }
                if (m_objBinaryReader != null)
                {
                    m_objBinaryReader = null;
                }
            }
            return value2;
        }

        /// <summary>
        /// Reads one attendee from br without building a header table. It skips the eight-byte
        /// headers of all but the last two of f_NoOFRecord records, then takes the size field (the
        /// last four bytes) of each of those two headers as the email and display-name lengths.
        /// After ten more bytes it reads the ASCII email and the UTF-16 name that follows,
        /// returning name&lt;email&gt; and leaving br just past the name. A count below 2 skips no
        /// headers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string readSingleItem(BinaryReader br, int f_NoOFRecord)
        {
            string value2 = null;
            try
            {
                //fill an array with the size of individual data
                for (int i = 0; i < f_NoOFRecord - 2; i++)
                {
                    br.BaseStream.Position = br.BaseStream.Position + 8;
                }

                br.BaseStream.Position = br.BaseStream.Position + 4;
                int emailLength = br.ReadInt32();

                br.BaseStream.Position = br.BaseStream.Position + 4;
                int dislFilenameLength = br.ReadInt32();

                br.BaseStream.Position = br.BaseStream.Position + 10;

                byte[] temp1 = br.ReadBytes(emailLength);
                string email = System.Text.Encoding.ASCII.GetString(temp1);

                temp1 = br.ReadBytes(dislFilenameLength);
                value2 = System.Text.Encoding.Unicode.GetString(temp1) + "<" + email + ">";
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return value2;
        }

        /// <summary>
        /// Maps a record's DataType and identifier to an appointment or email column name. The
        /// checks run in order and the first match returns, so earlier pairs take precedence:
        /// DataType 13 with identifier 2 gives RecurrenceObject rather than Subject from the
        /// general block below. An unmatched record returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getColumnNameForEvent(RecordInfo p_record)
        {
            string strColumnName = string.Empty;
            try
            {
                if (p_record.DataType == 30 && p_record.Indentifier == 1)
                {
                    return strColumnName = AppointmentItemProp.Organizer;
                }
                else if (p_record.DataType == 13 && p_record.Indentifier == 9)
                {
                    return strColumnName = AppointmentItemProp.TimeZone;
                }
                else if (p_record.DataType == 2 && p_record.Indentifier == 128)
                {
                    return strColumnName = AppointmentItemProp.IsPrivate;
                }
                else if (p_record.DataType == 13 && p_record.Indentifier == 2)
                {
                    return strColumnName = AppointmentItemProp.RecurrenceObject;
                }
                else if (p_record.DataType == 3 && p_record.Indentifier == 29)
                {
                    return strColumnName = AppointmentItemProp.Status;
                }
                else if (p_record.DataType == 13 && p_record.Indentifier == 128)
                {
                    return strColumnName = AppointmentItemProp.Categories;
                }
                else if (p_record.DataType == 3 && p_record.Indentifier == 19)
                {
                    return strColumnName = AppointmentItemProp.Duration;
                }
                else if (p_record.DataType == 11 && p_record.Indentifier == 11)
                {
                    return strColumnName = AppointmentItemProp.ResponseStatus;
                }
                else if (p_record.DataType == 11 && p_record.Indentifier == 9)
                {
                    return strColumnName = AppointmentItemProp.ReminderSet;
                }
                else if (p_record.DataType == 11 && p_record.Indentifier == 3)
                {
                    return strColumnName = AppointmentItemProp.IsRecurring;
                }
                else if (p_record.DataType == 11 && p_record.Indentifier == 125)
                {
                    return strColumnName = AppointmentItemProp.Unread;
                }
                else if (p_record.DataType == 11 && p_record.Indentifier == 7)
                {
                    return strColumnName = AppointmentItemProp.AllDayEvent;
                }
                else if (p_record.DataType == 13 && p_record.Indentifier == 130)
                {
                    return strColumnName = AppointmentItemProp.AttachmentFilePath;
                }
                else if (p_record.DataType == 31 && p_record.Indentifier == 4)
                {
                    return strColumnName = AppointmentItemProp.Location;
                }
                else if (p_record.DataType == 3 && p_record.Indentifier == 0)
                {
                    return strColumnName = EmailProp.ItemId;
                }
                else if (p_record.DataType == 3 && p_record.Indentifier == 82)
                {
                    return strColumnName = EmailProp.ParentId;
                }
                else if (p_record.DataType == 3 && p_record.Indentifier == 6)
                {
                    return strColumnName = AppointmentItemProp.ReminderTime;
                }
                else if (p_record.DataType == 3 && p_record.Indentifier == 23)
                {
                    return strColumnName = AppointmentItemProp.StartDateTime;
                }
                else if (p_record.DataType == 3 && p_record.Indentifier == 24)
                {
                    return strColumnName = AppointmentItemProp.EndDateTime;
                }
                else if (p_record.DataType == 77 && p_record.Indentifier == 16)
                {
                    return strColumnName = AppointmentItemProp.LastModificationTime;
                }
                else if (p_record.DataType == 77 && p_record.Indentifier == 17)
                {
                    return strColumnName = AppointmentItemProp.CreationTime;
                }
                else if (p_record.DataType == 77 && p_record.Indentifier == 1)
                {
                    return strColumnName = EmailProp.SentTime;
                }
                else if (p_record.DataType == 77 && p_record.Indentifier == 2)
                {
                    return strColumnName = EmailProp.ReceivedTime;
                }             
                else if (p_record.DataType == 30 && p_record.Indentifier == 1)
                {
                    return strColumnName = AppointmentItemProp.From;
                }
                else if (p_record.DataType == 13 && p_record.Indentifier == 11)
                {
                    return strColumnName = AppointmentItemProp.To;
                }

                else if (p_record.DataType == 31 || p_record.DataType == 30 || p_record.DataType == 13 || p_record.DataType == 7 || (p_record.DataType == 3 && p_record.Indentifier == 7))
                {
                    // Records of DataType 31, 30, 13 or 7 not matched above, plus DataType 3 with
                    // identifier 7, are mapped here by identifier alone. Any other identifier
                    // falls through with an empty name.
                    switch (p_record.Indentifier)
                    {
                        case 1:
                            {
                                return strColumnName = AppointmentItemProp.Body;
                            }

                        case 2:
                            {
                                return strColumnName = AppointmentItemProp.Subject;
                            }
                        case 7:
                            {
                                return strColumnName = AppointmentItemProp.AllDayEvent;
                            }
                        case 33:
                            {
                                return strColumnName = AppointmentItemProp.AttachmentName;
                            }
                    }

                }

            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return strColumnName;
        }

        #region Update Methods
        /// <summary>
        /// Updates reader percentage
        /// </summary>
        /// <param name="iPercentage">current percentage</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void updateReaderPercent(Int16 iPercentage)
        {
            try
            {
                // Raises eGetPercentage with the value widened to Int32 when a handler is
                // attached, and records it in m_PreviousPercent whether or not anything listens. A
                // handler exception skips that update and is logged.
                if (eGetPercentage != null)
                {
                    eGetPercentage(Convert.ToInt32(iPercentage));
                }
                m_PreviousPercent = iPercentage;
            }
            catch (Exception e)
            {

                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }
        #endregion

    }
}
