/*
 * Walks a fixed-depth folder tree for *.olk14Message files and parses each one into a DataTable.
 * It copies that table's last row into an EmailItem, maps the item to a Mail, and publishes it
 * through the eGetMail event, optionally writing an EML file first. The files are counted before
 * the walk so that progress can be reported from 10 to 100 percent through eGetPercentage, and
 * m_PreviousPercent keeps those reports rising. Publishing a mail also updates shared folder
 * state: m_objHshTable and m_objOlkFolders gain a numbered recovered folder for any unknown
 * parent, and during a scan m_dicMappingFlderToMail records each mail's source file. The other
 * methods decode calendar event data: recurrence bit masks into day index lists, daily recurrence
 * records read from a stream, category codes, attachment file numbers, and (data type, identifier)
 * pairs into column names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using log4net;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysReader2Helper;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader;

namespace OLKFileReader
{
    public partial class OLKReader11 : IOLKReader
    {
        /// <summary>
        /// Appends the index of every set entry of a binary array to the recurrence pattern
        /// </summary>
        /// <param name="p_oArray">A binary array </param>
        /// <param name="p_sPattern">Type of recurrence </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void setWeek_day(char[] p_oArray, ref string p_sPattern)
        {
            try
            {
                // Each '1' at index i appends "i;", so the pattern lists the set positions in
                // ascending order. With an array from GetIntBinaryString, index i is bit i of the
                // source integer.
                for (int i = 0; i < p_oArray.Length; i++)
                {
                    if (p_oArray[i]=='1') {
                        p_sPattern = p_sPattern + i.ToString() + ";";
                    }
                }
                // The last ';' is cut off. If no entry is '1' and the incoming pattern holds no
                // ';', LastIndexOf returns -1 and Remove throws. The catch below then logs it, and
                // p_sPattern keeps the value it came in with.
                int index = p_sPattern.LastIndexOf(";");
                p_sPattern = p_sPattern.Remove(index);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers get no signal that the pattern was
                // not changed.
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// This function converts an integer to binary array
        /// </summary>
        /// <param name="p_iNum">Integer to be converted</param>
        /// <returns>Return character array </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        char[] GetIntBinaryString(int p_iNum)
        {
            // Bit i is first written at position 31 - i, so the most significant bit comes first.
            // The Array.Reverse below flips this so that b[i] ends up holding bit i.
            char[] b = new char[32];
            int pos = 31;
            int i = 0;
            try {
                while (i < 32)
                {
                    // When i is 31, 1 << 31 is the sign bit, so any negative input sets b[31] to
                    // '1'.
                    if ((p_iNum & (1 << i)) != 0)
                    {
                        b[pos] = '1';
                    }
                    else
                    {
                        b[pos] = '0';
                    }
                    pos--;
                    i++;
                }
                // Example: for 5 (bits 0 and 2) the array ends in "101" before reversing.
                // Afterwards b[0] and b[2] are '1' and the other 30 entries are '0'.
                Array.Reverse(b);
            }
            catch (Exception)
            {
            }
            // The array is always 32 entries long, whatever the input.
            return b;
        }
        /// <summary>
        /// This function converts an integer to binary array and add weekdays to recurrence pattern
        /// </summary>
        /// <param name="p_iDay">An integer to be converted</param>
        /// <param name="f_StrWeekDays">String variable to store Weekdays for weekly type recurrence </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void setDayValue(int p_iDay, ref string f_StrWeekDays)
        {
            try {
                // Example: p_iDay = 0x0A (bits 1 and 3) with an empty f_StrWeekDays yields "1;3".
                // With no bits set, the trim in setWeek_day fails and the string stays as it was
                // passed in.
                char[] c = GetIntBinaryString(p_iDay);
                setWeek_day(c, ref f_StrWeekDays);
                c = null;
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Function used to Read Daily Recurrence Property Stored in Binary File.
        /// </summary>
        /// <param name="br">An instance to the Binary Reader</param>
        /// <param name="f_objArrayList">An ArrayList of Record Info structure </param>
        /// <param name="f_oDaily">A Daily Instance </param>
        /// <param name="f_rec">Recurrence to store the start and end dates</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void setDailyRec(BinaryReader br, ArrayList f_objArrayList, 
                                                               ref Daily f_oDaily, ref Recurrence f_rec)
        {
            try
            {
                // Record 0 of the list is skipped. The reader must already be positioned at the
                // value of record 1, because values are then consumed strictly in list order.
                // Matched records are read as 4 bytes, so those records need a Size of 4 for the
                // following records to line up.
                for (int x = 1; x < f_objArrayList.Count; x++)
                {
                    RecordInfo p_objRecordInfo = (RecordInfo)f_objArrayList[x];
                    if (p_objRecordInfo.DataType == 0x03 && p_objRecordInfo.Indentifier == 0x02)
                    {
                        // The value read is passed through ReverseBytes and then divided by 1440
                        // (minutes per day) to get the interval in days. For example, 2880 gives
                        // 2, and any remainder is dropped.
                        int p_iValue = (int)ReverseBytes(br.ReadUInt32());
                        f_oDaily.Interval = p_iValue / 1440;                  
                    }
                    else if (p_objRecordInfo.DataType == 0x03 && p_objRecordInfo.Indentifier == 0x03)
                    {
                        uint p_iValue = ReverseBytes(br.ReadUInt32());
                        // Each of the three known codes sets one end-type flag, and any other
                        // value sets none. Flags already set on f_oDaily are not cleared here.
                        switch (p_iValue)
                        {
                            case 0x2023:
                                f_oDaily.NoEndDate = true;                       
                                break;

                            case 0x2022:
                                 f_oDaily.EndAfter= true;                             
                                break;

                            case 0x2021:
                                 f_oDaily.EndBy= true;                             
                                break;
                        }
                    }
                    else if (p_objRecordInfo.DataType == 0x03 &&
                                            p_objRecordInfo.Indentifier == 0x04)  //Occurs
                    {
                        uint p_iValue = ReverseBytes(br.ReadUInt32());
                        f_oDaily.Occurrence = (int)p_iValue;                        
                    }
                    else if (p_objRecordInfo.DataType == 0x03 &&
                                            p_objRecordInfo.Indentifier == 0x0F) //Check StartDate
                    {
                        uint p_iValue = (uint)ReverseBytes(br.ReadUInt32());
                        DateTime StartDate = new DateTime(1601, 1, 1);
                        // Integer division by 1440 drops any part of a day, so only whole days are
                        // added to the base date. For example, a value of 1440 * 3 + 100 lands
                        // exactly three days after it.
                        StartDate = StartDate.AddDays(p_iValue / 1440);                        
                        f_rec.RecurrenceStartDate = StartDate;                       
                    }
                    else if (p_objRecordInfo.DataType == 0x03 &&
                            p_objRecordInfo.Indentifier == 0x10 && (f_oDaily.EndAfter||f_oDaily.EndBy))
                    {
                        //Check EndDate
                        uint p_iValue = (uint)ReverseBytes(br.ReadUInt32());
                            // This branch runs only when an earlier record has already set
                            // EndAfter or EndBy, so the end-type record must come before this one
                            // in the list. Otherwise this record falls through to the else and is
                            // skipped by its Size.
                            DateTime EndDate= new DateTime(1601, 1, 1);
                            EndDate = EndDate.AddDays(p_iValue / 1440);
                            f_rec.RecurrenceEndDate = EndDate;
                    }
                    else
                    {
                        // Unrecognised records, and any that fail the guards above, are skipped by
                        // advancing the stream by their Size.
                        br.BaseStream.Position = br.BaseStream.Position + p_objRecordInfo.Size;
                    }        
               }
            }
            catch (Exception exp)
            {
                // An exception, such as reading past the end of the stream, stops the loop. Fields
                // already set on f_oDaily and f_rec keep their values.
                m_objLogger.Error(exp.StackTrace.ToString());
            }
        }
        /// <summary>
        /// This function is used to read Categories property for calendar events.
        /// </summary>
        /// <param name="bt">returned byte array from the database </param>
        /// <param name="f_Row">Data Row to which the data will be added</param>
        /// <param name="f_strColumnName">Column name to be added to the data table</param>
        /// <param name="m_objDataTable">Data table with result set</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void readCategoriesPropertyForEvent(byte[] bt, ref DataRow f_Row, String f_strColumnName,
                                                                                    ref DataTable m_objDataTable)
        {
            try
            {
                string p_strCategories = null;
                // Codes sit every fourth byte, starting at offset 3. The loop reads bt[i], and the
                // i++ below plus the i = i + 3 step add 4 in all, so a 12-byte array is read at
                // offsets 3, 7 and 11.
                for (int i = 3; i < bt.Length; i=i+3)
                {
                    int iPicker = (int)bt[i];                  
                    i++;
                    // A code with no case adds nothing, and a repeated code appends the same name
                    // again.
                    switch (iPicker)
                    {
                        case 0x1C:
                            p_strCategories += Categories.Holiday_Card; break;
                        case 0x16:
                            p_strCategories += Categories.Red_Categories; break;
                        case 0x17:
                            p_strCategories += Categories.Orange_Categories; break;
                        case 0x08:
                            p_strCategories += Categories.Travel; break;
                        case 0x0A:
                            p_strCategories += Categories.Team; break;
                        case 0x03:
                            p_strCategories += Categories.Personal; break;
                        case 0x07:
                            p_strCategories += Categories.Networking; break;
                        case 0x04:
                            p_strCategories += Categories.Manager; break;
                        case 0x01:
                            p_strCategories += Categories.Junk; break;
                        case 0x09:
                            p_strCategories += Categories.Holiday; break;
                        case 0x05:
                            p_strCategories += Categories.Friends; break;
                        case 0x06:
                            p_strCategories += Categories.Family; break;
                        case 0x0B:
                            p_strCategories += Categories.Category_Amrila; break;
                        case 0x0C:
                            p_strCategories += Categories.Archive_CMW; break;
                        case 0x15:
                            p_strCategories += Categories.Blue_Categories; break;
                    }

                }
                // The column is created by the first row that needs it; every row gets its value.
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }
                // If no known code was found, p_strCategories is still null and TrimEnd throws.
                // The catch then logs it, so the column may exist while this row's cell is left
                // unset.
                f_Row[f_strColumnName] = p_strCategories.TrimEnd(',');
            }
            catch (Exception exp)
            {              
                m_objLogger.Error(exp.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Function used to reverse the bytes.
        /// </summary>
        /// <param name="p_byteValue">Byte array which has to be reversed</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private double ReverseBytesForEvent(byte[] p_byteValue)
        {
            double p_ReturnDouble = 0;
            Byte[] p_ReverseArray = null;

            try
            {
                int p_iCnt = 0;
                p_ReverseArray = new byte[p_byteValue.Length];
                // The bytes are copied into a new array in reverse order, and the caller's array
                // is not modified.
                for (int i = p_byteValue.Length - 1; i >= 0; i--)
                {
                    p_ReverseArray[p_iCnt] = p_byteValue[i];
                    p_iCnt++;
                }
                // BitConverter reads the first 8 reversed bytes in the machine's byte order, and
                // the Int64 is widened to double. Example on a little-endian machine:
                // {0,0,0,0,0,0,1,0} reverses to {0,1,0,0,0,0,0,0}, which reads as 256. Fewer than
                // 8 bytes throw, and 0 is returned; with more than 8, only the original last 8
                // count.
                p_ReturnDouble = BitConverter.ToInt64(p_ReverseArray, 0);
                p_ReverseArray = null;
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            return p_ReturnDouble;
        }
        /// <summary>
        /// Function used to get the Attachment file path.
        /// </summary>
        /// <param name="hexValueOfFilePath">Attachment file no</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private String getCalenderAttachmentFilePath(String hexValueOfFilePath)
        {
            String p_strAttachmentFile = null;
            try {
                // Only the first two characters are used. They are parsed as hex, and the folder
                // name is their decimal form, so "0A..." selects folder 10.
                int p_iFileNo = Int32.Parse(hexValueOfFilePath.Substring(0, 2),System.Globalization.NumberStyles.HexNumber);
                 String[] p_strArrfilenames =  Directory.GetFiles(m_CalFolderPath + "\\Calendar Attachments\\" + p_iFileNo);
                 // The first path that Directory.GetFiles returns is taken. An empty or missing
                 // folder throws, and null is returned after logging.
                 p_strAttachmentFile = p_strArrfilenames[0];
            }
            catch (Exception exp)
            {
             m_objLogger.Error(exp.StackTrace.ToString());
           }
            return p_strAttachmentFile;
        }
        /// <summary>
        /// Function used to Read Attachment Property Stored in Binary File.
        /// </summary>
        /// <param name="p_StringFilePath">Path of the message file</param>
        /// <param name="bt">Byte array holding the attachment file number</param>
        /// <param name="f_Row">A Data Row instance </param>
        /// <param name="f_strColumnName">Column name to be added to the data table</param>
        /// <param name="m_objDataTable">Data table with result set</param>
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       private void readAttachmentPropertyForEvent(string p_StringFilePath, byte[] bt, ref DataRow f_Row, 
                                       String f_strColumnName, ref DataTable m_objDataTable)
        {            
            try {
                // Bytes 2 and 3 are read as a big-endian number and rendered as a decimal string.
                // For example, 0x01, 0x2C gives "01-2C", then "012C", then "300". An array shorter
                // than 4 bytes throws and leaves the row untouched.
                String hexValueOfFilePath = Convert.ToString( Int32.Parse(BitConverter.ToString(bt, 2, 2).Replace("-",""),System.Globalization.NumberStyles.HexNumber));
                String strAttachmentFile = "";
                // The lookup used depends on whether m_dicAllOlkFilePaths has entries. Both
                // lookups receive the message path and the decimal number string.
                if (m_dicAllOlkFilePaths.Count == 0)
                {
                    strAttachmentFile = getAttachmentSourceFilePath(p_StringFilePath, hexValueOfFilePath);
                }
                else
                {
                    strAttachmentFile = getAttachmentSourceFilePathFromDictionary(p_StringFilePath, hexValueOfFilePath);
                }
                if (!m_objDataTable.Columns.Contains(f_strColumnName))
                {
                    m_objDataTable.Columns.Add(f_strColumnName);
                }
                // Whatever string the chosen lookup returned is stored as is.
                f_Row[f_strColumnName] = strAttachmentFile;
            }
                catch (Exception exp)
            {
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            
        }
        /// <summary>
        /// Function used to get the Column Name.
        /// </summary>
        /// <param name="p_record">RecordInfo structure</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string getColumnNameForEvent(RecordInfo p_record)
        {
            string name = string.Empty;
            try
            {
                // A record matches only on both DataType and Indentifier. Pairs are tested in
                // order and the first match returns, so an earlier test shadows any later test of
                // the same pair.
                if (p_record.DataType == 0x0B && p_record.Indentifier == 0x0B)
                {
                    name = AppointmentItemProp.ResponseStatus;
                    return name;
                }
                else if (p_record.DataType == 0x1E && p_record.Indentifier == 0x01)
                {
                    name = AppointmentItemProp.Organizer;
                    return name;
                }
                else if (p_record.DataType == 0x0d && p_record.Indentifier == 0x09)
                {
                    name = AppointmentItemProp.TimeZone;
                    return name;
                }
                else if (p_record.DataType == 0x1f && p_record.Indentifier == 0x01)
                {
                    name = AppointmentItemProp.Body;
                    return name;
                }
                else if (p_record.DataType == 0x02 && p_record.Indentifier == 0x80)
                {
                    name = AppointmentItemProp.IsPrivate;
                    return name;
                }
                else if (p_record.DataType == 0x0b && p_record.Indentifier == 0x07)
                {
                    name = AppointmentItemProp.AllDayEvent;
                    return name;
                }
                else if (p_record.DataType == 0x03 && p_record.Indentifier == 0x06)
                {
                    name = AppointmentItemProp.ReminderTime;
                    return name;
                }
                else if (p_record.DataType == 0x03 && p_record.Indentifier == 0x17)
                {
                    name = AppointmentItemProp.StartDateTime;
                    return name;
                }
                else if (p_record.DataType == 0x03 && p_record.Indentifier == 0x18)
                {
                    name = AppointmentItemProp.EndDateTime;
                    return name;
                }
                else if (p_record.DataType == 0x07 && p_record.Indentifier == 0x80)
                {
                    name = AppointmentItemProp.LastModificationTime;
                    return name;
                }
                else if (p_record.DataType == 0x07 && p_record.Indentifier == 0x03)
                {
                    name = AppointmentItemProp.CreationTime;
                    return name;
                }
                else if (p_record.DataType == 0x0d && p_record.Indentifier == 0x02)
                {
                    name = AppointmentItemProp.RecurrenceObject;
                    return name;
                }
                else if (p_record.DataType == 0x03 && p_record.Indentifier == 0x1D)
                {
                    name = AppointmentItemProp.Status;
                    return name;
                }
                else if (p_record.DataType == 0x0d && p_record.Indentifier == 0x80)
                {
                    name = AppointmentItemProp.Categories;
                    return name;
                }
                else if (p_record.DataType == 0x03 && p_record.Indentifier == 0x01)
                {
                    name = AppointmentItemProp.ParentId;
                    return name;
                }
                else if (p_record.DataType == 0x20 && p_record.Indentifier == 0x00)
                {
                    name = AppointmentItemProp.ItemId;
                    return name;
                }
                else if (p_record.DataType == 0x03 && p_record.Indentifier == 0x13)
                {
                    name = AppointmentItemProp.Duration;
                    return name;
                }
                else if (p_record.DataType == 0x0b && p_record.Indentifier == 0x03)
                {
                    name = AppointmentItemProp.IsRecurring;
                    return name;
                }
                else if (p_record.DataType == 0x0b && p_record.Indentifier == 0x09)
                {
                    name = AppointmentItemProp.ReminderSet;
                    return name;
                }
                else if (p_record.DataType == 0x0d && p_record.Indentifier == 0x82)
                {
                    name = AppointmentItemProp.AttachmentFilePath;
                    return name;
                }
                else if (p_record.DataType == 0x1f && p_record.Indentifier == 0x02)
                {
                    name = AppointmentItemProp.Subject;
                    return name;
                }
                else if (p_record.DataType == 0x1E && p_record.Indentifier == 0x01)
                {
                    name = AppointmentItemProp.From;
                    return name;
                }
                else if (p_record.DataType == 0x1F && p_record.Indentifier == 0x04)
                {
                    name = AppointmentItemProp.Location;
                    return name;
                }
                else if (p_record.DataType == 0x0d && p_record.Indentifier == 0x0b)
                {
                    name = AppointmentItemProp.To;
                    return name;
                }
                else if (p_record.DataType == 0x1f ||
                    p_record.DataType == 0x1E ||
                    p_record.DataType == 0x0D ||
                    p_record.DataType == 0x07 ||
                    p_record.DataType == 0x0B ||
                    (p_record.DataType == 0x03 && p_record.Indentifier == 0x07))
                {
                    switch (p_record.Indentifier)
                    {
                        case 0x21:
                            name = AppointmentItemProp.AttachmentName;
                            break;
                        case 0x7D:
                            name = AppointmentItemProp.Unread;
                            break;
                    }
                }               
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            // string.Empty is returned for any pair not mapped above and after a logged exception.
            return name;
        }
        /// <summary>
        /// This function reports the percentage of work completed.
        /// </summary>
        /// <param name="iPercentage">integer value</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void updateReaderPercent(short iPercentage)
        {
            try
            {
                // The event is raised only when a handler is attached. m_PreviousPercent is
                // updated either way, so the increase check in readAllMessages still advances.
                if (eGetPercentage != null)
                {
                    eGetPercentage(Convert.ToInt32(iPercentage));
                }
                m_PreviousPercent = iPercentage;
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
        }
        /// <summary>
        /// This function reads all the subfolder's messages....
        /// </summary>
        /// <param name="f_Alldir">Alldir contains all folder collection...like( Local Folders, Deleted Items)</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void readAllMessages(DirectoryInfo[] f_Alldir)
        {          
            DataTable objDataTable = null;   // and its to used to hold the query results.
            uint p_iMessageIndex = 0;
            int p_iTotalMsgCnt = 0;
            short p_iPercentDone = 0;
            try
            {
                // The total comes from getAllMessageCount, whose walk mirrors the one below. Any
                // change to the folder walk here must be made there too, or the reported
                // percentage drifts.
                p_iTotalMsgCnt = getAllMessageCount(f_Alldir);
                // Only the first entry of f_Alldir is walked. Message files are read from the
                // dirArr folders, four directory levels below it: WindowsLiveHotmail,
                // privateFolder, ost, then dirArr.
                string strMailbox = f_Alldir[0].FullName;
                DirectoryInfo[] WindowsLiveHotmail = getDirectoryInfo(strMailbox);
                for (int i = 0; i < WindowsLiveHotmail.Length; i++)
                {
                    // The stop flag is checked only at the top three levels. Once it is set, all
                    // messages of the current ost folder are still processed before the loops
                    // exit.
                    if (m_blStopScanning == true)
                    {
                        break;
                    }
                    string strStore = WindowsLiveHotmail[i].FullName;
                    DirectoryInfo[] privateFolder = getDirectoryInfo(strStore);
                    for (int j = 0; j < privateFolder.Length; j++)
                    {
                        if (m_blStopScanning == true)
                        {
                            break;
                        }
                        string strPrivateFolder = privateFolder[j].FullName;
                        DirectoryInfo[] ost = getDirectoryInfo(strPrivateFolder);
                        for (int k = 0; k < ost.Length; k++)
                        {
                            if (m_blStopScanning == true)
                            {
                                break;
                            }
                            string strOST = ost[k].FullName;
                            DirectoryInfo[] dirArr = getDirectoryInfo(strOST);
                            for (int l = 0; l < dirArr.Length; l++)
                            {
                                String filterString = "*.olk14Message";
                                FileInfo[] arrayFiles = getAllFiles(dirArr[l].FullName, filterString);
                                foreach (FileInfo mail in arrayFiles)
                                {
                                    // Each file is parsed into a DataTable, and readDataTable
                                    // copies its last row into a fresh EmailItem that carries the
                                    // file's path. ProcessSingleMail then maps and publishes that
                                    // item with no filter.
                                    objDataTable = readOlk14File(mail.FullName);
                                    EmailItem p_objEmailItem = new EmailItem();
                                    p_objEmailItem.olkFilePath = mail.FullName;
                                    readDataTable(objDataTable, ref p_objEmailItem);
                                    ProcessSingleMail(ref p_objEmailItem, p_iMessageIndex, null);
                                    p_iMessageIndex++;
                                    // Progress runs from 10 to 100 using integer division. With
                                    // 200 messages in total, the 50th gives 50 * 90 / 200 = 22,
                                    // plus 10, which is 32.
                                    p_iPercentDone = (short)((((UInt32)p_iMessageIndex * 90) / p_iTotalMsgCnt) + 10);
                                    // Only values above the last reported one raise the event, so
                                    // within this loop each percentage is reported at most once.
                                    if (p_iPercentDone > m_PreviousPercent)
                                    {
                                        updateReaderPercent(p_iPercentDone);
                                    }
                                    objDataTable = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception ends the whole walk, and messages already published stay
                // published.
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
        }
        /// <summary>
        /// This function gets the email count .
        /// </summary>
        /// <param name="f_Alldir">contains the entire folders present in the pst file</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int getAllMessageCount(DirectoryInfo[] f_Alldir)
        {
            // Counts *.olk14Message files using the same four-level walk as readAllMessages, but
            // without the stop checks. An exception returns the count reached so far.
            int p_iMessageIndex = 0;
            FileInfo[] arrayOfFileInfo = null;
            try
            {
                string strMailbox = f_Alldir[0].FullName;
                DirectoryInfo[] diWindowsLiveHotmail = getDirectoryInfo(strMailbox);

                for (int i = 0; i < diWindowsLiveHotmail.Length; i++)
                {
                    string strStore = diWindowsLiveHotmail[i].FullName;
                    DirectoryInfo[] diPrivateFolder = getDirectoryInfo(strStore);
                    for (int all = 0; all < diPrivateFolder.Length; all++)
                    {
                        string strPrivateFolder = diPrivateFolder[all].FullName;
                        DirectoryInfo[] diOst = getDirectoryInfo(strPrivateFolder);
                        foreach (DirectoryInfo dirAll in diOst)
                        {
                            String strOST = dirAll.FullName;
                            DirectoryInfo[] dirArr = getDirectoryInfo(strOST);
                            for (int j = 0; j < dirArr.Length; j++)
                            {
                                String filterString = "*.olk14Message";
                                arrayOfFileInfo = getAllFiles(dirArr[j].FullName, filterString);                  
                               
                                p_iMessageIndex+= arrayOfFileInfo.Length;
                            }
                       
                        }
                  }
                
                }
               
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            return p_iMessageIndex;
        }
        /// <summary>
        /// A method to read a Record...
        /// </summary>
        /// <param name="f_objDataTable">DataTable object contains the DB records in datatable format</param>
        /// <param name="objEmail">This structure is to hold the .olkMessage details</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void readDataTable(DataTable f_objDataTable, ref EmailItem objEmail)
        {         
            try
            {
                // Only the last row is read. An empty table makes the index -1, which throws and
                // is logged by the outer catch, leaving objEmail unchanged.
                DataRow l_objDataRow = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];
                foreach(DataColumn item in l_objDataRow.Table.Columns)
                {
                    // Each column has its own try, so a failed cast on one column (such as a
                    // non-DateTime value in SentTime) is logged and the other columns are still
                    // copied.
                    try
                    {
                        // DBNull values and values whose text is empty are skipped, so those
                        // fields keep whatever the EmailItem already held.
                        if (l_objDataRow[item.ColumnName] == DBNull.Value ||
                        l_objDataRow[item.ColumnName].ToString() == null || l_objDataRow[item.ColumnName].ToString() == string.Empty)
                        {
                            continue;
                        }
                        // Column names not listed below are ignored. The date and boolean cases
                        // cast the cell directly, so they need the column to hold exactly that
                        // type.
                        switch(item.ColumnName){
                            case "Importance":
                                objEmail.Importance = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "Subject":
                                objEmail.Subject = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "ConversationTopic":
                                objEmail.ConversationTopic = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "To":
                                objEmail.To = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "SentOnBehalfOfEmailAddress":
                                objEmail.SentOnBehalfOfEmailAddress = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "CC":
                                objEmail.CC = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "Bcc": 
                                objEmail.Bcc = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "From":
                                objEmail.From = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "HeaderInfo":
                                objEmail.HeaderInfo = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "Body":
                                objEmail.Body = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "MessageId":
                                objEmail.MessageId = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "SentTime":
                                objEmail.SentTime = Convert.ToDateTime((DateTime)l_objDataRow[item.ColumnName]);
                                break;
                            case "ReceivedTime":
                                objEmail.ReceivedTime = Convert.ToDateTime((DateTime)l_objDataRow[item.ColumnName]);
                                break;
                            case "LastModificationTime":
                                objEmail.LastModificationTime = Convert.ToDateTime((DateTime)l_objDataRow[item.ColumnName]);
                                break;
                            case "FlagStartBy":
                                // FlagStartBy is cast to a nullable DateTime, while the other date
                                // fields pass through Convert.ToDateTime.
                                objEmail.FlagStartBy = (DateTime?)(DateTime)l_objDataRow[item.ColumnName];
                                break;
                            case "FlagDueBy":
                                objEmail.FlagDueBy = Convert.ToDateTime((DateTime)l_objDataRow[item.ColumnName]);
                                break;
                            case "ReminderTime":
                                objEmail.ReminderTime = Convert.ToDateTime((DateTime)l_objDataRow[item.ColumnName]);
                                break;
                            case "CompletedTime":
                                objEmail.CompletedTime = Convert.ToDateTime((DateTime)l_objDataRow[item.ColumnName]);
                                break;
                            case "ReminderSet":
                                objEmail.ReminderSet = (bool)l_objDataRow[item.ColumnName];
                                break;
                            case "ItemId":
                                objEmail.ItemId = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "ParentId":
                                objEmail.ParentId = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "MessageSourceFileName":
                                objEmail.MessageSourceFileName = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "AttachmentName":
                                objEmail.AttachmentName = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "AttachmentSourceFileNo":
                                objEmail.AttachmentSourceFileNo = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "AttachmentCount":
                                objEmail.AttachmentCount = l_objDataRow[item.ColumnName].ToString();
                                break;
                            case "Unread":
                                objEmail.Unread = (bool)l_objDataRow[item.ColumnName];
                                break;
                            case "Categories":
                                objEmail.Categories = l_objDataRow[item.ColumnName].ToString();
                                break;
                        }
                    }
                    catch (Exception exp)
                    {
                        m_objLogger.Error(exp.Message);
                        m_objLogger.Error(exp.StackTrace.ToString());
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
        }
        /// <summary>
        /// This function copies the email properties to sys email properties.
        /// </summary>
        /// <param name="f_objEmailItem">filled structure </param>
        /// <param name="p_msgCount">Sequence no of the processed mail</param>
        /// <param name="p_objGetParams">Optional filter parameters</param>
        /// <returns>True if the mail was processed successfully</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ProcessSingleMail(ref EmailItem f_objEmailItem, UInt32 p_msgCount, GetParams p_objGetParams = null)
        {
            bool p_blResult = false;
            Dictionary<object, string> p_dicMailIDFilePath = null;
            Mail sysEmail = null;
            MailID p_objMailID = null;
           
            try
            {
                //Creating sys object
                sysEmail = new Mail();
                // The mail's identity combines the reader ID, the mailbox ID, and the parent and
                // item IDs from the parsed row, and is typed as an email.
                p_objMailID = new MailID(m_strReaderID, m_strMailBoxID, f_objEmailItem.ParentId,
                    f_objEmailItem.ItemId,FolderType.Email);

                sysEmail.m_objMailID = p_objMailID;
                // Properties are copied into sysEmail before any filtering, so the filter below
                // sees the mapped values.
                SysMapEmailProperties(ref sysEmail, ref f_objEmailItem);

                // During a scan, each mail's ID and source file are recorded under its parent
                // folder in m_dicMappingFlderToMail. The inner dictionary is created for the first
                // mail of a folder and reused for later ones.
                if (m_blScanningIsInProgress)
                {
                    if (!m_dicMappingFlderToMail.ContainsKey(f_objEmailItem.ParentId))
                    {
                        p_dicMailIDFilePath = new Dictionary<object, string>();
                        p_dicMailIDFilePath.Add(p_objMailID, f_objEmailItem.olkFilePath);
                        m_dicMappingFlderToMail.Add(f_objEmailItem.ParentId, p_dicMailIDFilePath);
                    }
                    else
                    {
                        m_dicMappingFlderToMail.TryGetValue(f_objEmailItem.ParentId, out p_dicMailIDFilePath);
                        // Dictionary.Add throws on a key it already holds. The catch then returns
                        // false, and no event is raised for this mail.
                        p_dicMailIDFilePath.Add(p_objMailID, f_objEmailItem.olkFilePath);
                    }
                }

                // The filter applies only when parameters carrying an email filter are passed.
                // readAllMessages passes null, so each mail it reads goes straight to
                // raiseEmailFoundEvent.
                if ((p_objGetParams != null) && (p_objGetParams.ObjectFilter != null) &&
                            (p_objGetParams.ObjectFilter.bIsEmailFilter))
                {
                    SysReader2CommanMethods l_objSys = new SysReader2CommanMethods();
                    bool blCanExtract = false;
                    // applyFilter sets blCanExtract through ref. The event is raised only when it
                    // comes back true; otherwise the result stays false.
                    l_objSys.applyFilter(ref blCanExtract, p_objGetParams, sysEmail,
                        MailItemType.OLKScan);                    

                    if (blCanExtract && raiseEmailFoundEvent(ref sysEmail, ref f_objEmailItem, p_msgCount))
                    {
                        p_blResult = true;
                    }
                }
                else if (raiseEmailFoundEvent(ref sysEmail, ref f_objEmailItem,p_msgCount))
                {
                    p_blResult = true;
                }
            }
            catch (Exception exp)
            {
                p_blResult = false;
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            finally {
                if (sysEmail != null)
                {
                    sysEmail = null;
                }
                if (p_objMailID != null)
                {
                    p_objMailID = null;
                }
            }            
            // The result is true only when raiseEmailFoundEvent returned true, and any exception
            // here gives false.
            return p_blResult;
        }
        /// <summary>
        /// This function initiates the event mailfound and foderfound..
        /// </summary>
        /// <param name="sysEmail">Mapped mail object</param>
        /// <param name="f_objEmailItem">filled structure </param>
        /// <param name="p_msgCount">Sequence no of the processed mail</param>
        /// <returns>sets the variables and returns success signal</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool raiseEmailFoundEvent(ref Mail sysEmail, ref EmailItem f_objEmailItem, UInt32 p_msgCount)
        {
            bool p_returnBool = false;
            try
            {
                // The folder type on the mail's folder ID is set to Email before the parent folder
                // is looked up.
                sysEmail.m_objMailID.m_objFolderID.m_FolderType = (int)FolderType.Email;
                // For a parent already in m_objHshTable, the path is a backslash, the mailbox
                // name, the result of getFolderPath, then a closing backslash.
                if (m_objHshTable.ContainsKey(f_objEmailItem.ParentId))
                {
                    sysEmail.FolderPath = "\\" + m_strMailBoxName + getFolderPath(ref m_objHshTable,
                                                f_objEmailItem.ParentId) + "\\";
                    // During a scan, the known folder's item count is raised by one. Any failure
                    // here is swallowed, and the count is left as it was.
                    if (m_blScanningIsInProgress)
                    {
                        try
                        {
                            Folder objSysFolder = (Folder)m_objOlkFolders[f_objEmailItem.ParentId];
                            objSysFolder.FolderItemCount = objSysFolder.FolderItemCount + 1;
                            m_objOlkFolders[f_objEmailItem.ParentId] = objSysFolder;
                        }
                        catch
                        {
                        }
                    }                              
                }
                else 
                {
                    // An unknown parent becomes a new folder under the mailbox named Recovered
                    // Folder(n), where n counts such folders. For example, the third unknown
                    // parent gives Recovered Folder(3).
                    f_RecoveredFolderCnt++;
                    FolderObj objFolder = new FolderObj();
                    objFolder.FolderId = f_objEmailItem.ParentId;
                    objFolder.ParentFolderId = m_strMailBoxID;
                    objFolder.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    objFolder.FolderType = FolderType.Email.ToString();
                    // Registering the folder here under the parent ID sends later mails with the
                    // same parent through the first branch. Each unknown parent therefore gets one
                    // folder, and the counter moves once per parent.
                    m_objHshTable[objFolder.FolderId] = objFolder;

                    Folder sysFolder = new Folder(new FolderID(m_strReaderID,
                                                            m_strMailBoxID,
                                                            objFolder.FolderId),
                                                    m_strMailBoxName,
                                                     m_strMailBoxID,
                                                    objFolder.strFolderName);
                    sysFolder.m_folderPath = getFolderPath(ref m_objHshTable, objFolder.FolderId);
                    sysFolder.m_folderPath = "\\" + m_strMailBoxName + sysFolder.m_folderPath + "\\";
                    sysEmail.FolderPath = sysFolder.m_folderPath;
                    sysFolder.m_FolderType = FolderType.Email;
                    // The new folder starts with a count of 1 for this mail and is announced
                    // through eGetFolder before the mail itself.
                    sysFolder.FolderItemCount = 1;
                    m_objOlkFolders[sysFolder.m_objFolderID.m_strFolderID] = sysFolder;
                    if (eGetFolder != null)
                    {
                        eGetFolder(sysFolder);
                    }
                }

                // The EML is written before eGetMail fires, so handlers can read m_strEMLFilePath
                // whenever creation succeeded.
                if (blIscreateEml)
                {
                    createEml(sysEmail, p_msgCount);
                }
                if (eGetMail != null)
                {
                    eGetMail(sysEmail);
                }
                // The result is true once the handlers have run; a handler that throws makes it
                // false.
                p_returnBool = true;
            }
            catch (Exception exp)
            {
                p_returnBool = false;
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            return p_returnBool;
        }
        /// <summary>
        /// This function converts the sysEmail to EML..
        /// </summary>
        /// <param name="sysEmail">filled structure </param>
        /// <param name="p_MsgCount">Sequence no of the processed mail to create EML in Destination folder</param>        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void createEml(Mail sysEmail, UInt32 p_MsgCount)
        {
            try {
                // The file is placed in m_strDestFolderPath under a name built by
                // getGenericEMLName from the mail ID and message index.
                String emlFilePath = getGenericEMLName(sysEmail.m_objMailID, p_MsgCount);
                String strFilePath = Path.Combine(m_strDestFolderPath, emlFilePath);              
                MailManipulator p_objMailManipulator = new MailManipulator();
                p_objMailManipulator.convertEmailItemToEml(ref sysEmail, strFilePath, m_strTempFolderPath);
                // The path is recorded only after the conversion returns. If the conversion
                // throws, the catch logs it and m_strEMLFilePath keeps its earlier value.
                sysEmail.m_strEMLFilePath = strFilePath;
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            
        }
        /// <summary>
        /// This function gives a valid name to a eml file..
        /// </summary>
        /// <param name="p_objMailID">email ID </param>
        /// <param name="p_iMessageIndex">Sequence no of the processed mail to create EML in Destination folder</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private String getGenericEMLName(MailID p_objMailID, UInt32 p_iMessageIndex)
        {
            // Names take the form readerID_folderID_index.eml, so reader R1, folder F7 and index
            // 12 give R1_F7_12.eml. Mails in the same folder get distinct names as long as their
            // indices differ.
            StringBuilder p_Buffer = new StringBuilder(m_strReaderID);
            String strDelimiter = "_";
            try
            {
                // With a null MailID, only the reader ID is returned, with no .eml extension.
                if (p_objMailID != null)
                {
                    p_Buffer.Append(strDelimiter);
                    p_Buffer.Append(p_objMailID.m_objFolderID.m_strFolderID);
                    p_Buffer.Append(strDelimiter);
                    p_Buffer.Append(p_iMessageIndex.ToString());
                    p_Buffer.Append(".eml");
                }
            }
            catch (Exception exp)
            {
                m_objLogger.Error(exp.Message);
                m_objLogger.Error(exp.StackTrace.ToString());
            }
            return p_Buffer.ToString();
        }
    }
}
