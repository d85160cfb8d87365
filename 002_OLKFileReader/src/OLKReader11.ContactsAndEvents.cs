using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader;
using System.IO;
using log4net;
using TORTEZA.Reader.Reader2;
using System.Data;
using System.Runtime.CompilerServices;
using TORTEZA.MessagingHelper;
using TORTEZA.SysReader2Helper;

namespace OLKFileReader
{
    public partial class OLKReader11 : IOLKReader, IReader2

    {
        #region Methods

        //Maps a contact record to its column name
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getColumnNameForContact(RecordInfo p_objRecord)
        {
            // Returns null when no (DataType, Indentifier) pair below matches, so callers must
            // treat null as an unmapped record. The pairs are checked in independent if blocks,
            // but a record has one DataType, so at most one block can assign a name.
            string strColumnName = null;
            try
            {
                // ItemId and Categories return at once; every other match falls through to the
                // single return at the end, which gives the same result.
                if (p_objRecord.DataType == 32 && p_objRecord.Indentifier == 0)
                {
                    return strColumnName = ContactsItemProp.ItemId;
                }

                if (p_objRecord.DataType == 13 && p_objRecord.Indentifier == 128)
                {
                    return strColumnName = ContactsItemProp.Categories;
                }

                // DataType 3 covers two identifiers; any other identifier under this type leaves
                // the result null.
                if (p_objRecord.DataType == 3)
                {
                    switch (p_objRecord.Indentifier)
                    {
                        case 0x00000001:
                            strColumnName = ContactsItemProp.ParentId;
                            break;

                        case 0x000000E8:
                            strColumnName = ContactsItemProp.UserPhotoSourceFilePath;
                            break;

                        default:
                            break;
                    }
                }
                // Identifiers 0x66 and 0x67 both map to WorkEmail, so a contact carrying both
                // yields two records aimed at the same column.
                if (p_objRecord.DataType == 29)
                {
                    switch (p_objRecord.Indentifier)
                    {
                        case 0x00000066:
                            strColumnName = ContactsItemProp.WorkEmail;
                            break;

                        case 0x00000067:
                            strColumnName = ContactsItemProp.WorkEmail;
                            break;

                        case 0x00000068:
                            strColumnName = ContactsItemProp.HomeEmail;
                            break;

                        case 0x00000069:
                            strColumnName = ContactsItemProp.OtherEmail;
                            break;

                        case 0x00000078:
                            strColumnName = ContactsItemProp.IMAddress;
                            break;

                        default:
                            break;
                    }
                }

                // DataType 31 carries most contact fields: names, home and business addresses,
                // phone numbers, dates and the Custom1 to Custom8 slots. Case order has no effect
                // because the switch matches exact values, so 0xD6 (Age) listed before 0xD5
                // (AstrologicalSign) changes nothing.
                if (p_objRecord.DataType == 31)
                {
                    switch (p_objRecord.Indentifier)
                    {
                        case 0x00000001:
                            strColumnName = ContactsItemProp.FirstName;
                            break;
                        case 0x00000002:
                            strColumnName = ContactsItemProp.LastName;
                            break;
                        case 0x00000004:
                            strColumnName = ContactsItemProp.ContactNotesBody;
                            break;
                        case 0x00000006:
                            strColumnName = ContactsItemProp.HomeAddressStreet;
                            break;
                        case 0x00000007:
                            strColumnName = ContactsItemProp.HomeAddressCity;
                            break;
                        case 0x00000008:
                            strColumnName = ContactsItemProp.HomeAddressState;
                            break;
                        case 0x00000009:
                            strColumnName = ContactsItemProp.HomeAddressPostalCode;
                            break;
                        case 0x0000000A:
                            strColumnName = ContactsItemProp.HomeAddressCountry;
                            break;
                        case 0x0000000B:
                            strColumnName = ContactsItemProp.HomeTelephoneNumber;
                            break;
                        case 0x0000000C:
                            strColumnName = ContactsItemProp.HomeFaxNumber;
                            break;
                        case 0x0000000E:
                            strColumnName = ContactsItemProp.HomeWebAddress;
                            break;
                        case 0x0000000F:
                            strColumnName = ContactsItemProp.Home2TelephoneNumber;
                            break;
                        case 0x00000014:
                            strColumnName = ContactsItemProp.CompanyName;
                            break;
                        case 0x00000015:
                            strColumnName = ContactsItemProp.JobTitle;
                            break;
                        case 0x00000016:
                            strColumnName = ContactsItemProp.BusinessAddressStreet;
                            break;
                        case 0x00000017:
                            strColumnName = ContactsItemProp.BusinessAddressCity;
                            break;
                        case 0x00000018:
                            strColumnName = ContactsItemProp.BusinessAddressState;
                            break;
                        case 0x00000019:
                            strColumnName = ContactsItemProp.BusinessAddressPostalCode;
                            break;
                        case 0x0000001A:
                            strColumnName = ContactsItemProp.BusinessAddressCountry;
                            break;
                        case 0x0000001B:
                            strColumnName = ContactsItemProp.Department;
                            break;
                        case 0x0000001C:
                            strColumnName = ContactsItemProp.OfficeLocation;
                            break;
                        case 0x0000001D:
                            strColumnName = ContactsItemProp.BusinessTelephoneNumber;
                            break;
                        case 0x0000001E:
                            strColumnName = ContactsItemProp.BusinessFaxNumber;
                            break;
                        case 0x0000001F:
                            strColumnName = ContactsItemProp.PagerNumber;
                            break;
                        case 0x00000020:
                            strColumnName = ContactsItemProp.WorkWebAddress;
                            break;
                        case 0x00000021:
                            strColumnName = ContactsItemProp.MobileTelephoneNumber;
                            break;
                        case 0x00000022:
                            strColumnName = ContactsItemProp.Business2TelephoneNumber;
                            break;
                        case 0x00000023:
                            strColumnName = ContactsItemProp.PrimaryTelephoneNumber;
                            break;
                        case 0x00000025:
                            strColumnName = ContactsItemProp.AssistantTelephoneNumber;
                            break;
                        case 0x0000003E:
                            strColumnName = ContactsItemProp.NickName;
                            break;
                        case 0x0000003F:
                            strColumnName = ContactsItemProp.Title;
                            break;
                        case 0x0000004B:
                            strColumnName = ContactsItemProp.Birthday;
                            break;
                        case 0x0000004C:
                            strColumnName = ContactsItemProp.Anniversary;
                            break;
                        case 0x0000005A:
                            strColumnName = ContactsItemProp.OtherPhone1;
                            break;
                        case 0x0000005B:
                            strColumnName = ContactsItemProp.OtherPhone2;
                            break;
                        case 0x0000005C:
                            strColumnName = ContactsItemProp.OtherPhone3;
                            break;
                        case 0x0000005D:
                            strColumnName = ContactsItemProp.OtherPhone4;
                            break;
                        case 0x0000006A:
                            strColumnName = ContactsItemProp.MiddleName;
                            break;
                        case 0x000000C8:
                            strColumnName = ContactsItemProp.Spouse;
                            break;
                        case 0x000000C9:
                            strColumnName = ContactsItemProp.Children;
                            break;
                        case 0x000000D6:
                            strColumnName = ContactsItemProp.Age;
                            break;
                        case 0x000000D5:
                            strColumnName = ContactsItemProp.AstrologicalSign;
                            break;
                        case 0x000000E5:
                            strColumnName = ContactsItemProp.BloodType;
                            break;
                        case 0x000000E6:
                            strColumnName = ContactsItemProp.Interests;
                            break;
                        case 0x00000040:
                            strColumnName = ContactsItemProp.Suffix;
                            break;
                        case 0x00000041:
                            strColumnName = ContactsItemProp.Custom1;
                            break;
                        case 0x00000042:
                            strColumnName = ContactsItemProp.Custom2;
                            break;
                        case 0x00000043:
                            strColumnName = ContactsItemProp.Custom3;
                            break;
                        case 0x00000044:
                            strColumnName = ContactsItemProp.Custom4;
                            break;
                        case 0x00000045:
                            strColumnName = ContactsItemProp.Custom5;
                            break;
                        case 0x00000046:
                            strColumnName = ContactsItemProp.Custom6;
                            break;
                        case 0x00000047:
                            strColumnName = ContactsItemProp.Custom7;
                            break;
                        case 0x00000048:
                            strColumnName = ContactsItemProp.Custom8;
                            break;
                        case 0x00000049:
                            strColumnName = ContactsItemProp.Date1;
                            break;
                        case 0x0000004A:
                            strColumnName = ContactsItemProp.Date2;
                            break;
                        // An unlisted identifier, such as 0x24 between PrimaryTelephoneNumber and
                        // AssistantTelephoneNumber, leaves strColumnName null.
                        default:

                            break;
                    }
                }

            }
            catch (Exception logex)
            {
                // A null p_objRecord ends up here and is logged with its stack trace; the method
                // then returns null.
                m_objLogger.Error(logex.Message);
                m_objLogger.Error(logex.StackTrace.ToString());
            }
            return strColumnName;
        }

        //Find the total ContactCount
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Int16 getAllContactCount(DirectoryInfo[] p_Alldir)
        {
            // Int16 caps the total at 32767. In an unchecked build, larger totals wrap to negative
            // values. In a checked build, the OverflowException is caught below and the partial
            // count is returned.
            Int16 rtnContactCount = 0;

            FileInfo[] allFilesInFolder = null;

            DirectoryInfo[] AllDir = p_Alldir;
            try
            {
                // Only the first entry of p_Alldir is used as the root, and other entries are
                // ignored. An empty array throws IndexOutOfRangeException, which is logged, and 0
                // is returned.
                string TrillionPath = AllDir[0].FullName;

                // Four nested levels of getDirectoryInfo results are walked, and files are counted
                // only in the fourth level, so files at shallower levels do not add to the total.
                // getAllEventCount and readAllEvent use the same four-level shape.
                DirectoryInfo[] TrillionFolder = getDirectoryInfo(TrillionPath);

                for (int TrillionFolderCnt = 0; TrillionFolderCnt < TrillionFolder.Length; TrillionFolderCnt++)
                {
                    string BillionPath = TrillionFolder[TrillionFolderCnt].FullName;

                    DirectoryInfo[] BillionFolder = getDirectoryInfo(BillionPath);

                    for (int BillionCnt = 0; BillionCnt < BillionFolder.Length; BillionCnt++)
                    {
                        string MillonPath = BillionFolder[BillionCnt].FullName;

                        DirectoryInfo[] MillonFolders = getDirectoryInfo(MillonPath);

                        foreach (DirectoryInfo MillonFolder in MillonFolders)
                        {
                            string ThoudnadPath = MillonFolder.FullName;

                            DirectoryInfo[] ThoudnadsLevelDirectories = getDirectoryInfo(ThoudnadPath);


                            for (int ThoudnandFolderCnt = 0; ThoudnandFolderCnt < ThoudnadsLevelDirectories.Length; ThoudnandFolderCnt++)
                            {
                                // Only files matching *.olk14Contact in the fourth-level
                                // directories are counted.
                                string searchPattern = "*.olk14Contact";
                                allFilesInFolder = getAllFiles(ThoudnadsLevelDirectories[ThoudnandFolderCnt].FullName, searchPattern);
                                rtnContactCount += (Int16)allFilesInFolder.Length;
                            }
                        }
                    }


                }

            }
            catch (Exception LogException)
            {
                // Any exception stops the whole walk, because there is only this one handler. The
                // count built up to that point is returned rather than 0.
                m_objLogger.Error(LogException.Message);
                m_objLogger.Error(LogException.StackTrace.ToString());

            }

            return rtnContactCount;
        }

        //Logic the iterate through the file system
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllEvent(DirectoryInfo[] f_Alldir)
        {
            // dwFileCounter counts files that got through ProcessSingleCalender, and
            // totalFilesFound is the progress denominator. Both must describe the same directory
            // walk for the percentage to end at 100.
            DataTable dtCOntact = null;
            UInt32 dwFileCounter = 0;
            Int16 totalFilesFound = 0;
            Int16 Percent = 0;

            try
            {

                // The count is taken before any file is processed so progress can be scaled. Files
                // added or removed during the scan make the percentage drift from the real
                // position. getAllEventCount catches its own errors, so a failed count returns a
                // short or zero total instead of landing in this method's handler.
                totalFilesFound = getAllEventCount(f_Alldir);


                // Only f_Alldir[0] is walked; an empty array throws here and ends the method at
                // the outer handler with no files processed.
                string ParentPath = f_Alldir[0].FullName;
                // m_CalFolderPath is the directory containing the root and is set once, before the
                // walk starts. For a drive root, Path.GetDirectoryName returns null.
                m_CalFolderPath = Path.GetDirectoryName(ParentPath);

                // The walk mirrors getAllEventCount: four levels of getDirectoryInfo results, with
                // event files searched only at the fourth level.
                DirectoryInfo[] ParentChild = getDirectoryInfo(ParentPath);

                for (int ChildCnt = 0; ChildCnt < ParentChild.Length; ChildCnt++)
                {
                    try
                    {
                        // break leaves only the innermost loop, so m_blStopScanning is checked
                        // again at every level. Each outer loop then breaks on its next pass, and
                        // the walk unwinds without opening new directories.
                        if (m_blStopScanning)
                            break;

                        string BillionPath = ParentChild[ChildCnt].FullName;

                        DirectoryInfo[] BillionPathChild = getDirectoryInfo(BillionPath);

                        for (int BillionPathChildCnt = 0; BillionPathChildCnt < BillionPathChild.Length; BillionPathChildCnt++)
                        {
                            if (m_blStopScanning)
                                break;

                            string MillionPath = BillionPathChild[BillionPathChildCnt].FullName;

                            // This level has no try of its own. An exception from this call is
                            // caught by the per-child handler, so the remaining entries of the
                            // current top-level child are skipped.
                            DirectoryInfo[] MillionPathChild = getDirectoryInfo(MillionPath);

                            for (int MillionPathChildCnt = 0; MillionPathChildCnt < MillionPathChild.Length; MillionPathChildCnt++)
                            {
                                // Each nested try lets one failing directory or file be logged and
                                // skipped while its siblings are still processed.
                                try
                                {
                                    if (m_blStopScanning)
                                        break;

                                    string ThoudnadPath = MillionPathChild[MillionPathChildCnt].FullName;

                                    DirectoryInfo[] ThoudandsLevelDirectories = getDirectoryInfo(ThoudnadPath);


                                    for (int ThoudnandFolderCnt = 0; ThoudnandFolderCnt < ThoudandsLevelDirectories.Length; ThoudnandFolderCnt++)
                                    {
                                        try
                                        {
                                            if (m_blStopScanning)
                                                break;

                                            string searchPattern = "*.olk14Event";
                                            // Only *.olk14Event files in fourth-level directories
                                            // are read, matching what getAllEventCount counted.
                                            FileInfo[] ItemFiles = getAllFiles(ThoudandsLevelDirectories[ThoudnandFolderCnt].FullName, searchPattern);

                                            CalItem objCal;

                                            foreach (FileInfo FoundItemFile in ItemFiles)
                                            {
                                                try
                                                {
                                                    if (m_blStopScanning)
                                                        break;

                                                    // Each file goes through three steps in order.
                                                    // readOlk14Calender parses it into a DataTable,
                                                    // readDataTableForEvent fills a fresh CalItem from
                                                    // that table, and ProcessSingleCalender receives the
                                                    // item with the zero-based file index.
                                                    dtCOntact = readOlk14Calender(FoundItemFile.FullName);

                                                    // A fresh CalItem for each file keeps fields from
                                                    // the previous event out of the next one.
                                                    objCal = new CalItem();

                                                    // CalFilePath becomes SourceFilePath in
                                                    // SysMapAppointmentItemProp, which reads the event
                                                    // file's length from it.
                                                    objCal.CalFilePath = FoundItemFile.FullName;

                                                    readDataTableForEvent(dtCOntact, ref objCal);

                                                    ProcessSingleCalender(ref objCal, dwFileCounter, null);


                                                    // The counter advances only after
                                                    // ProcessSingleCalender returns, so a file that
                                                    // throws earlier is not counted toward progress.
                                                    dwFileCounter++;


                                                    // Progress runs from 10 to 100, with the walk owning
                                                    // the last 90 points. With 200 files, after the 50th
                                                    // file, 50*90 = 4500; integer division by 200 gives
                                                    // 22, plus 10 gives 32. A zero total throws
                                                    // DivideByZeroException here, after the file was
                                                    // already processed, and the per-file handler logs
                                                    // it.
                                                    Percent = (Int16)(((dwFileCounter * 90) / totalFilesFound) + 10);
                                                    // Only a value above m_PreviousPercent is reported,
                                                    // so repeated values produced by integer division
                                                    // are not sent again.
                                                    if (Percent > m_PreviousPercent)
                                                    {
                                                        updateReaderPercent(Percent);
                                                    }


                                                    // Clears this method's reference to the parsed table
                                                    // before the next file is read.
                                                    dtCOntact = null;

                                                }
                                                catch (Exception LogException)
                                                {
                                                    // A failing file is logged, and the loop moves on to
                                                    // the next file in the same directory.
                                                    m_objLogger.Error(" --> " + System.Reflection.MethodBase.GetCurrentMethod().Name +":Iterate in f_ThousandLevelDir file loop :  " + LogException.Message);
                                                    m_objLogger.Error(LogException.StackTrace.ToString());
                                                }


                                            }


                                        }
                                        catch (Exception LogException)
                                        {
                                            m_objLogger.Error(" --> " + System.Reflection.MethodBase.GetCurrentMethod().Name +":Iterate in f_MillionLevelDir file loop :  " + LogException.Message);
                                            m_objLogger.Error(LogException.StackTrace.ToString());
                                        }

                                    }

                                }
                                catch (Exception LogException)
                                {
                                    m_objLogger.Error(" --> " + System.Reflection.MethodBase.GetCurrentMethod().Name +":Iterate in f_BillionLevelDir file loop :  " + LogException.Message);
                                    m_objLogger.Error(LogException.StackTrace.ToString());

                                }


                            }


                        }
                    }
                    catch (Exception LogException)
                    {
                        m_objLogger.Error(" --> " + System.Reflection.MethodBase.GetCurrentMethod().Name +":Iterate in f_TrillionLevelDir file loop :  " + LogException.Message);
                        m_objLogger.Error(LogException.StackTrace.ToString());

                    }
                }

            }
            catch (Exception logex)
            {
                // Reached when the root lookup fails, for example when f_Alldir is empty or its
                // first directory cannot be listed.
                m_objLogger.Error(logex.Message);
                m_objLogger.Error(logex.StackTrace.ToString());
            }


            return;
        }

        //Find the total Event Count
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Int16 getAllEventCount(DirectoryInfo[] f_Alldir)
        {
            // Same walk as getAllContactCount, but counting *.olk14Event files. The result is the
            // progress denominator in readAllEvent, with the same Int16 limits.
            Int16 rtnContactCount = 0;

            FileInfo[] allFilesInFolder  =null;

            try
            {
                // An empty f_Alldir throws here; the handler logs it, and 0 is returned.
                string TrillionPath = f_Alldir[0].FullName;

                DirectoryInfo[] TrillionFolder = getDirectoryInfo(TrillionPath);

                for (int TrillionCnt = 0; TrillionCnt < TrillionFolder.Length; TrillionCnt++)
                {
                    string BillionPath = TrillionFolder[TrillionCnt].FullName;

                    DirectoryInfo[] BillionFolder = getDirectoryInfo(BillionPath);

                    for (int BillionFolderCnt = 0; BillionFolderCnt < BillionFolder.Length; BillionFolderCnt++)
                    {
                        string MillonPath = BillionFolder[BillionFolderCnt].FullName;

                        DirectoryInfo[] MillonFolders = getDirectoryInfo(MillonPath);

                        foreach (DirectoryInfo MillonFolder in MillonFolders)
                        {
                            string ThoudnadPath = MillonFolder.FullName;

                            DirectoryInfo[] ThoudnadsLevelDirectories = getDirectoryInfo(ThoudnadPath);


                            for (int ThoudnandFolderCnt = 0; ThoudnandFolderCnt < ThoudnadsLevelDirectories.Length; ThoudnandFolderCnt++)
                            {
                                string searchPattern = "*.olk14Event";
                                 allFilesInFolder = getAllFiles(ThoudnadsLevelDirectories[ThoudnandFolderCnt].FullName, searchPattern);
                                rtnContactCount += (Int16)allFilesInFolder.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception LogException)
            {
                // An error stops the count early. readAllEvent then divides by the partial total,
                // so its percentage can go past 100.
                m_objLogger.Error(LogException.Message);
                m_objLogger.Error(LogException.StackTrace.ToString());

            }

            return rtnContactCount;
        }

        /// <summary>
        /// Copies a CalItem onto an AppointmentItem group by group; fields whose source is empty or
        /// DateTime.MinValue keep their prior value. Appointment_ID must already be set, because
        /// the attachment step reads its folder and calendar IDs. A conversion failure, such as a
        /// non-numeric ReminderTime, jumps to the handler, and every later step, including
        /// attachments and recipients, is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SysMapAppointmentItemProp(ref AppointmentItem sysAppointmentItem, ref CalItem objEvent)
        {
            try
            {
                sysAppointmentItem.Subject = objEvent.Subject;
                sysAppointmentItem.Location = objEvent.Location;

                sysAppointmentItem.SourceFilePath = objEvent.CalFilePath;
                // The class type is fixed to IPM_APPOINTMENT whatever the source item was.
                sysAppointmentItem.m_objIPMClassType = IPMClassType.IPM_APPOINTMENT;

                // Status is a numeric string; any value outside "0" to "3", such as "4", leaves
                // BusyStatus unchanged.
                if (!string.IsNullOrEmpty(objEvent.Status))
                {
                    switch (objEvent.Status)
                    {
                        case "0":
                            sysAppointmentItem.BusyStatus = (int)OlBusyStatus.olBusy;
                            break;
                        case "1":
                            sysAppointmentItem.BusyStatus = (int)OlBusyStatus.olFree;
                            break;
                        case "2":
                            sysAppointmentItem.BusyStatus = (int)OlBusyStatus.olTentative;
                            break;
                        case "3":
                            sysAppointmentItem.BusyStatus = (int)OlBusyStatus.olOutOfOffice;
                            break;
                        default:
                            break;
                    }

                }

                if (!string.IsNullOrEmpty(objEvent.Categories))
                {
                    // Trailing separators are removed, so "Work;Home;" becomes "Work;Home".
                    sysAppointmentItem.Categories = objEvent.Categories.TrimEnd(';');
                }

                #region Size
                // Size starts as the event file's length, and the attachment file's length is
                // added later, so this must run first. Convert.ToInt32 throws for files above
                // Int32.MaxValue bytes, and FileInfo.Length throws for a missing file; either ends
                // the mapping at the handler.
                if (!string.IsNullOrEmpty(sysAppointmentItem.SourceFilePath))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(sysAppointmentItem.SourceFilePath);
                    sysAppointmentItem.Size = Convert.ToInt32(fi.Length);
                }
                #endregion

                #region Body
                // The format is chosen by content using case-insensitive checks. RTF is tested
                // first, so a body holding both "{\rtf" and "</div>" is treated as RTF. Any body
                // containing "html", even in ordinary prose, is treated as HTML.
                if (!string.IsNullOrEmpty(objEvent.Body) && objEvent.Body.ToUpper().Contains(@"{\RTF"))
                {
                    sysAppointmentItem.BodyFormat = (int)OlBodyFormat.olFormatRichText;
                    sysAppointmentItem.RTFBody = objEvent.Body;
                }
                else if (!string.IsNullOrEmpty(objEvent.Body)
                    && (objEvent.Body.ToUpper().Contains(@"HTML") || objEvent.Body.ToUpper().Contains(@"</FONT>")
                    || objEvent.Body.ToUpper().Contains(@"</DIV>") || objEvent.Body.ToUpper().Contains(@"</SPAN>")))
                {
                    sysAppointmentItem.BodyFormat = (int)OlBodyFormat.olFormatHTML;
                    sysAppointmentItem.HTMLBody = objEvent.Body;

                }
                else
                {
                    // A null or empty body also falls here and is stored as plain text unchanged.
                    sysAppointmentItem.BodyFormat = (int)OlBodyFormat.olFormatPlain;
                    sysAppointmentItem.Body = objEvent.Body;
                }

                #endregion //Body

                #region Dates
                // Only "true", in any letter case, sets AllDayEvent. Values such as "yes" or "1"
                // set it false, and an empty value leaves the property untouched.
                if (!string.IsNullOrEmpty(objEvent.AllDayEvent))
                {
                    if (String.Equals(objEvent.AllDayEvent.ToLower(), "true"))
                    {
                        sysAppointmentItem.AllDayEvent = true;
                    }
                    else
                    {
                        sysAppointmentItem.AllDayEvent = false;
                    }
                }
                //Private
                sysAppointmentItem.IsPrivate = objEvent.IsPrivate;


                // DateTime.MinValue is treated as an unset date, so such values are not copied.
                if (objEvent.CreationTime != DateTime.MinValue)
                {
                    sysAppointmentItem.CreationTime = objEvent.CreationTime;
                }

                if (objEvent.LastModificationTime != DateTime.MinValue)
                {
                    sysAppointmentItem.LastModificationTime = objEvent.LastModificationTime;
                }

                if (objEvent.StartDateTime != DateTime.MinValue)
                {
                    sysAppointmentItem.Start = objEvent.StartDateTime;
                }

                if (objEvent.EndDateTime != DateTime.MinValue)
                {
                    sysAppointmentItem.End = objEvent.EndDateTime;
                }



                //ReminderSet 
                sysAppointmentItem.ReminderSet = objEvent.ReminderSet;

                // ReminderTime is parsed as whole minutes before the start; a non-numeric string
                // throws FormatException and skips the rest of the mapping. The appointment's
                // ReminderTime is set to the start time itself.
                if (!string.IsNullOrEmpty(objEvent.ReminderTime))
                {

                    int reminder = Convert.ToInt32(objEvent.ReminderTime);
                    sysAppointmentItem.ReminderMinutesBeforeStart = reminder;

                    sysAppointmentItem.ReminderTime = objEvent.StartDateTime;
                }

                // Duration must be an integer string, and it fails the same way as ReminderTime.
                if (!string.IsNullOrEmpty(objEvent.Duration))
                {

                    int length = Convert.ToInt32(objEvent.Duration);
                    sysAppointmentItem.Duration = length;

                    sysAppointmentItem.End = objEvent.EndDateTime;
                }

                if (!string.IsNullOrEmpty(objEvent.TimeZone))
                {
                    sysAppointmentItem.TimeZone = objEvent.TimeZone;
                }

                #endregion //Dates

                #region Attachment
                //find the size of attachment

                // using attachment file path
                if (!string.IsNullOrEmpty(objEvent.AttachmentFilePath)
                    && File.Exists(objEvent.AttachmentFilePath))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(objEvent.AttachmentFilePath);
                    // The whole attachment file's length is added to Size before splitting, so
                    // Size covers both files regardless of how many attachments are extracted.
                    sysAppointmentItem.Size += Convert.ToInt32(fi.Length);
                    int attachmentFilesize = Convert.ToInt32(fi.Length);
                    processAttachmentForEvent(attachmentFilesize, sysAppointmentItem, objEvent.AttachmentFilePath); // Found in section Event - build attachment details and updated in sysAppointmentItem
                }




                #endregion //

                #region IsRecurring
                if (!string.IsNullOrEmpty(objEvent.IsRecurring)
                    && String.Equals(objEvent.IsRecurring.ToLower(), "true"))
                {
                    sysAppointmentItem.IsRecurring = true;
                    // RecurrenceObject is cast directly; a value of another type throws
                    // InvalidCastException, which skips the recurrence text and every step after
                    // it.
                    sysAppointmentItem.RecurrenceObject = (Recurrence)objEvent.RecurrenceObject;

                    MailManipulator objHelper = new MailManipulator();
                    // SetRecurrenceString runs only after IsRecurring and RecurrenceObject are
                    // set, since it receives the whole item by ref.
                    objHelper.SetRecurrenceString(ref sysAppointmentItem);
                }
                #endregion


                #region Recepients

                if (!string.IsNullOrEmpty(objEvent.To))
                {
                    // To holds ';'-separated tokens tagged with a role word. The checks run in the
                    // order required, optional, resource, so a token containing two role words
                    // goes to the first match. The word is removed everywhere in the token, and
                    // untagged tokens are dropped. For example, "Ann<addr>required" adds
                    // "Ann<addr>;". Appending to a null property works because string
                    // concatenation treats null as empty.
                    string[] AttendeesArray = objEvent.To.Split(';');

                    foreach (string i in AttendeesArray)
                    {
                        if (i.Contains("required"))
                        {
                            sysAppointmentItem.RequiredAttendees += i.Replace("required", "") + ";";
                        }
                        else if (i.Contains("optional"))
                        {
                            sysAppointmentItem.OptionalAttendees += i.Replace("optional", "") + ";";
                        }
                        else if (i.Contains("resource"))
                        {
                            sysAppointmentItem.Resources += i.Replace("resource", "") + ";";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(objEvent.From))
                {

                    // From is split at '<', so "Ann<addr>" gives SenderName "Ann" and
                    // SenderEmailAddress "addr". With no '<', only SenderName is set. With more
                    // than one '<', the length check fails and the address stays unset.
                    string[] From = objEvent.From.Split('<');

                    if (!string.IsNullOrEmpty(From[0]))
                    {
                        sysAppointmentItem.SenderName = From[0];
                    }

                    if (From.Length == 2 && !string.IsNullOrEmpty(From[1]))
                    {
                        sysAppointmentItem.SenderEmailAddress = From[1].Replace(">", "");
                        sysAppointmentItem.SenderEmailAddress = sysAppointmentItem.SenderEmailAddress.TrimEnd(';');
                    }


                }


                // These steps run after all tokens are gathered. A space is put before each '<'
                // and the trailing ';' from the appends is dropped, so "Ann<addr>;" becomes "Ann
                // <addr>". Required attendees also become To, optional ones CC, and resources BCC.
                if (!string.IsNullOrEmpty(sysAppointmentItem.RequiredAttendees))
                {
                    sysAppointmentItem.RequiredAttendees = sysAppointmentItem.RequiredAttendees.Replace("<", " <");
                    sysAppointmentItem.RequiredAttendees = sysAppointmentItem.RequiredAttendees.TrimEnd(';');
                    sysAppointmentItem.To = sysAppointmentItem.RequiredAttendees;
                }

                if (!string.IsNullOrEmpty(sysAppointmentItem.OptionalAttendees))
                {
                    sysAppointmentItem.OptionalAttendees = sysAppointmentItem.OptionalAttendees.Replace("<", " <");
                    sysAppointmentItem.OptionalAttendees = sysAppointmentItem.OptionalAttendees.TrimEnd(';');
                    sysAppointmentItem.CC = sysAppointmentItem.OptionalAttendees;
                }
                if (!string.IsNullOrEmpty(sysAppointmentItem.Resources))
                {
                    sysAppointmentItem.Resources = sysAppointmentItem.Resources.Replace("<", " <");
                    sysAppointmentItem.Resources = sysAppointmentItem.Resources.TrimEnd(';');
                    sysAppointmentItem.BCC = sysAppointmentItem.Resources;
                }

                if (!string.IsNullOrEmpty(objEvent.Organizer))
                {
                    // The organizer gets the same spacing and trailing-';' cleanup as the attendee
                    // lists.
                    sysAppointmentItem.Organizer = objEvent.Organizer.Replace("<", " <");
                    sysAppointmentItem.Organizer = sysAppointmentItem.Organizer.TrimEnd(';');
                }

                #endregion

                #region Response Status
                // Only "true", in any letter case, sets the organized state; other values leave
                // ResponseStatus unchanged.
                if (!string.IsNullOrEmpty(objEvent.ResponseStatus)
                    && String.Equals(objEvent.ResponseStatus.ToLower(), "true"))
                {
                    sysAppointmentItem.ResponseStatus = (int)OlResponseStatus.olResponseOrganized;
                }
                #endregion

            }
            catch (Exception LogException)
            {
                m_objLogger.Error(LogException.Message);
                m_objLogger.Error(LogException.StackTrace.ToString());
            }
        }


        //Verifies the bytes at the index are the '--B_' boundary marker
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsPKMarkerFound(ref byte[] p_bytMailData, ref int p_iIndex)
        {
            // Reads four bytes from p_iIndex with no bounds check, so the caller must keep
            // p_iIndex + 3 inside the array. processAttachmentForEvent does this by ending its
            // scan early. Neither ref argument is modified.
            if (p_bytMailData[p_iIndex] == 0x2D && p_bytMailData[p_iIndex + 1] == 0x2D
                && p_bytMailData[p_iIndex + 2] == 0x42 && p_bytMailData[p_iIndex + 3] == 0x5F)
            {
                return true;

            }
            return false;
        }

        #region Attachment - Event
        //Logice to seperate individual attachment
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processAttachmentForEvent(int p_FileSize, AppointmentItem sysAppointmentItem, string p_AttachmentFilePath)
        {
            // Splits one attachment file into Attachment objects stored in a new ArrayList on
            // sysAppointmentItem. A file with no kept boundary offsets, or whose first 105 bytes
            // mention an embedded message, becomes a single attachment. Otherwise each stretch
            // between consecutive kept boundaries is one attachment. attCnt numbers only the
            // attachments readAttachment actually returns.
            Attachment objAttachment = null;
            string strLink = "filename";
            int position = 0;
            bool p_isEmbededAttach = false;

            int intAttachmentCount = 0;
            byte[] PrimaryAttachmentBytes = null;
            long LastMarkeroffset = 0;
            long OldLastMarkeroffset = 0;

            List<long> lstPositionOfAttachments = new List<long>();
            List<long> lstPositionOfAttachments1 = null;
            string strAttachmentData = null;
            int attCnt = 0;
            byte[] bt;

            try
            {
                {
                    // Find all the atachment position by adding all the content found foe the 2--___
                    PrimaryAttachmentBytes = System.IO.File.ReadAllBytes(p_AttachmentFilePath);

                    // intAttachmentCount rises by one per iteration from 0, so while scanning it
                    // equals i, and a marker's offset is its byte index. An offset is kept only if
                    // it is greater than the previous marker's, so a marker at offset 0 is never
                    // recorded.
                    for (int i = 0; i < PrimaryAttachmentBytes.Length; i++)
                    {
                        // Stops once fewer than five bytes remain from i, which keeps
                        // IsPKMarkerFound's four-byte read inside the array.
                        if (i + 4 >= PrimaryAttachmentBytes.Length)
                        {
                            intAttachmentCount += 4;
                            break;
                        }
                        if (IsPKMarkerFound(ref PrimaryAttachmentBytes, ref i))
                        {
                            LastMarkeroffset = intAttachmentCount;
                            if (OldLastMarkeroffset < LastMarkeroffset)
                            {
                                lstPositionOfAttachments.Add(LastMarkeroffset);
                            }
                            OldLastMarkeroffset = intAttachmentCount;
                            LastMarkeroffset = 0;
                        }
                        intAttachmentCount += 1;
                    }
                }

                
                // To check the Condition for embeded attachment2.Eml
                string StrPositionOfAttachments;
                // Decoding 105 bytes throws for a shorter file. The handler logs it, and
                // Attachments is never assigned.
                StrPositionOfAttachments = Encoding.UTF8.GetString(PrimaryAttachmentBytes, 0, 105);

                // To Order the identified position of the attachment variable
                lstPositionOfAttachments1 = validate_Position_Of_Attachments(lstPositionOfAttachments, PrimaryAttachmentBytes);

                // Attachments is replaced, not appended to, so only this file's attachments remain
                // on the item.
                sysAppointmentItem.Attachments = new ArrayList();
                // Appointment_ID and its folder ID must be non-null here; otherwise the
                // NullReferenceException is logged and no attachments are built.
                String FolderID = sysAppointmentItem.Appointment_ID.m_objFolderID.m_strFolderID;
                String AppointmentID = sysAppointmentItem.Appointment_ID.strCalendarID;

                // The rfc822 test is case-sensitive and looks only at the first 105 bytes. When it
                // matches, the boundary list is ignored and the whole file becomes one attachment.
                if (lstPositionOfAttachments1.Count == 0 || StrPositionOfAttachments.Contains("content-type: message/rfc822"))
                {
                    // Found the content by reading the file and Extracting the
                    bt = System.IO.File.ReadAllBytes(p_AttachmentFilePath);
                    strAttachmentData = Encoding.UTF8.GetString(bt, 0, bt.Length);

                    // The name is taken to start six characters after the first "name" in the
                    // text. If "name" is missing, IndexOf returns -1 and the start is 5. The name
                    // ends two characters before the next header: content-disposition for an
                    // embedded message, content-transfer-encoding otherwise. FilenameLen is the
                    // distance between the two.
                    int p_iStartIndex = strAttachmentData.IndexOf("name") + 6;
                    // In this branch only the text before the name decides whether the attachment
                    // is an embedded message; the segment branch below searches its whole segment.
                    if (strAttachmentData.Substring(0, p_iStartIndex).Contains("content-type: message/rfc822"))
                    {
                        position = strAttachmentData.IndexOf("content-disposition") - 2;
                        p_isEmbededAttach = true;
                    }
                    else
                    {
                        position = strAttachmentData.IndexOf("content-transfer-encoding") - 2;
                    }

                    int FilenameLen = position - p_iStartIndex;
                    // Everything up to ten characters past the start of "filename" is removed.
                    // readAttachment then cuts the name and the content out of this remaining text
                    // using FilenameLen.
                    strAttachmentData = strAttachmentData.Remove(0, strAttachmentData.IndexOf(strLink) + 10);

                    int AttachmentDataLen = strAttachmentData.Length;
                    // The substring spans the whole remaining text, so AttachmentFileData is the
                    // same text as strAttachmentData.
                    string AttachmentFileData = strAttachmentData.Substring(0, AttachmentDataLen);
                    objAttachment = readAttachment(ref p_isEmbededAttach, FilenameLen, AttachmentFileData, attCnt, FolderID, AppointmentID);
                    // A null result, for content that could not be decoded, is not added and does
                    // not advance attCnt, so attachment numbers stay consecutive.
                    if (objAttachment is Attachment)
                    {
                        sysAppointmentItem.Attachments.Add(objAttachment);
                        attCnt++;
                    }
                    objAttachment = null;
                }
                else
                {
                    // Set the position as per positon of array and retrict the data to the particular position
                    using (FileStream fs = File.OpenRead(p_AttachmentFilePath))
                    {

                        // n kept boundaries give n-1 segments, each running from one boundary to
                        // the next, and the bytes after the last boundary are not read. With
                        // offsets 120, 900 and 1500, the segments are bytes 120 to 899 and 900 to
                        // 1499.
                        for (int i = 0; i < lstPositionOfAttachments1.Count - 1; i++)
                        {
                            long c = lstPositionOfAttachments1[i];

                            fs.Position = (int)c;
                            long filesize = lstPositionOfAttachments1[i + 1] - c;
                            // PrimaryAttachmentBytes is reused as the buffer for each segment,
                            // because the whole-file bytes are no longer needed once the offsets
                            // are known.
                            PrimaryAttachmentBytes = new byte[filesize];
                            // A short read is not retried. The string is built from all filesize
                            // bytes, so any unread tail decodes from zero-filled bytes.
                            if (fs.Read(PrimaryAttachmentBytes, 0, (int)filesize) > 0)
                            {
                                strAttachmentData = System.Text.Encoding.UTF8.GetString(PrimaryAttachmentBytes, 0, (int)filesize);
                            }


                            int p_iStartIndex = strAttachmentData.IndexOf("name") + 6;
                            // The whole segment is searched for the rfc822 header.
                            // p_isEmbededAttach is not cleared in this loop; readAttachment resets
                            // it through its ref parameter once it has used it, so the flag does
                            // not carry into the next segment.
                            if (strAttachmentData.Contains("content-type: message/rfc822"))
                            {
                                position = strAttachmentData.IndexOf("content-disposition") - 2;
                                p_isEmbededAttach = true;
                            }
                            else
                            {
                                position = strAttachmentData.IndexOf("content-transfer-encoding") - 2;
                            }

                            int FilenameLen = position - p_iStartIndex;
                            strAttachmentData = strAttachmentData.Remove(0, strAttachmentData.IndexOf(strLink) + 10);

                            objAttachment = readAttachment(ref p_isEmbededAttach, FilenameLen, strAttachmentData,attCnt, FolderID, AppointmentID);
                            if (objAttachment is Attachment)
                            {
                                sysAppointmentItem.Attachments.Add(objAttachment);
                                attCnt++;
                            }
                            objAttachment = null;
                            // Clearing the text means each segment is decoded fresh from its own
                            // read.
                            strAttachmentData = null;
                        }

                    }
                }

            }
            catch (Exception LogException)
            {
                m_objLogger.Error(LogException.StackTrace.ToString());
            }

        }

        //To Order the identified position in order
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<long> validate_Position_Of_Attachments(List<long> f_TemPosOfAttachments, byte[] f_bytDataBuffer)
        {
            // Keeps the positions whose first 24 bytes, read as ASCII, equal those at the first
            // position, in input order. The first position is always kept, and later markers
            // followed by different text are dropped. string.Compare here uses the current
            // culture.
            List<long> lstPosOfAttachments = new List<long>();
            string Reference1 = null;
            try
            {
                for (int i = 0; i < f_TemPosOfAttachments.Count; i++)
                {
                    // A position within 24 bytes of the end throws. The handler logs it and
                    // returns the positions kept so far, and later positions are not examined.
                    string strReference = Encoding.ASCII.GetString(f_bytDataBuffer, (int)f_TemPosOfAttachments[i], 24);
                    if (i == 0)
                    {
                        lstPosOfAttachments.Add(f_TemPosOfAttachments[i]);
                        Reference1 = strReference;
                    }
                    else
                    {
                        if (string.Compare(Reference1, strReference) == 0)
                        {
                            lstPosOfAttachments.Add(f_TemPosOfAttachments[i]);
                        }
                    }
                }
            }
            catch (Exception LogException)
            {
                m_objLogger.Error(LogException.StackTrace.ToString());
            }

            return lstPosOfAttachments;
        }
        //To read and build attachment
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TORTEZA.SysMessagingItems.Attachment readAttachment(ref bool p_isEmbededAttach ,int f_FilenameLen, string p_AttachmentData, int p_AttCnt,
            String p_FolderID, String p_AppointmentID)
        {
            // Builds one Attachment from text that starts just after the filename header, with
            // FilenameLen locating the encoded name and the start of the content. Returns null
            // when the content cannot be decoded, because that failure comes before the Attachment
            // is created; a failure after creation returns the partly filled object.
            // p_isEmbededAttach is cleared once used, which also clears the caller's flag.
            Attachment objAttachment = null;
            string strfileame = null;
            string strOutputFilePath = null;
            byte[] dataBuffer = null;
            string fileName = null;
            string temp1 = null;
            string strSyntax = "=?";

            byte[] p_bytData=null;
            
            try
            {
                // Extract the attachment file name and convert from base64 to name string

                try
                {
                    // The name is taken from index 9 with length FilenameLen - 12; for a
                    // FilenameLen of 40 that is characters 9 through 36. A negative length throws,
                    // and the inner handler logs it, leaving strfileame null.
                    strfileame = p_AttachmentData.Substring(9, f_FilenameLen - 12);

                    // Text containing "=?" is treated as encoded words. It is split on "?=", the
                    // "=?UTF-8?B?" prefix is stripped from each piece, and each piece is
                    // Base64-decoded and appended. Pieces that are not valid Base64 are skipped
                    // silently. The prefix match is case-sensitive, so a lower-case "=?utf-8?b?"
                    // piece fails to decode and is dropped.
                    if (strfileame.Contains(strSyntax))
                    {
                        temp1 = null;
                        foreach (string x in strfileame.Split(new string[] { "?=" }, StringSplitOptions.None))
                        {
                            fileName = x;
                            try
                            {
                                {
                                    if (fileName.Contains("=?UTF-8?B?"))
                                    {
                                        fileName = fileName.Replace("=?UTF-8?B?", "");
                                    }
                                    dataBuffer = Convert.FromBase64String(fileName);
                                    temp1 += Encoding.UTF8.GetString(dataBuffer);
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }
                        // If every piece failed, temp1 is still null and the name becomes null;
                        // the Extension step then throws after the Attachment already exists.
                        strfileame = temp1;
                    }
                    else
                    {
                        // A name without "=?" must itself be Base64. If it is not, the exception
                        // is logged and strfileame keeps the raw text.
                        dataBuffer = Convert.FromBase64String(strfileame);
                        strfileame = Encoding.UTF8.GetString(dataBuffer);
                    }
                }
                catch (Exception LogException)
                {
                    m_objLogger.Error(LogException.StackTrace.ToString());
                }

                // Skips FilenameLen + 1 characters to reach the attachment content.
                p_AttachmentData = p_AttachmentData.Remove(0, f_FilenameLen + 1);
                
                // An embedded message keeps its text and is stored as UTF-8 bytes; other content
                // is decoded from Base64. A Base64 failure happens before the Attachment is
                // created, so the method returns null and the caller skips it.
                if (p_isEmbededAttach)
                {
                    p_isEmbededAttach = false;
                    p_bytData = Encoding.UTF8.GetBytes(p_AttachmentData);
                }
                else
                {
                    p_bytData = Convert.FromBase64String(p_AttachmentData);
                }

                objAttachment = new Attachment();
                // The ID combines reader, mailbox, folder, appointment and attachment number; the
                // number is also written to m_strAttachmentID.
                objAttachment.Attachment_ID = new AttachmentID(m_strReaderID, m_strMailBoxID, p_FolderID, p_AppointmentID, p_AttCnt.ToString(), IPMClassType.IPM_APPOINTMENT);
                objAttachment.Attachment_ID.m_strAttachmentID = p_AttCnt.ToString();
                // FileSize is the decoded byte count, not the length of the encoded text.
                objAttachment.FileSize = p_bytData.Length;
                objAttachment.Hidden = false;
                objAttachment.PathName = strfileame;
                objAttachment.FileName = strfileame;
                objAttachment.DisplayName = strfileame;
                objAttachment.Attachment_Path = strfileame;
                objAttachment.AsArray = p_bytData;
                // Extension is everything from the last '.', so "report.final.pdf" gives ".pdf". A
                // name without '.' makes Remove throw, which leaves Extension unset and skips the
                // embedded-message step.
                objAttachment.Extension = strfileame.Remove(0, strfileame.LastIndexOf('.'));

                // To find the embedded messages using MailManipulator Function
                if (objAttachment.Extension.ToLower() == ".eml")
                {
                    // The ToLower comparison lets ".EML" and other letter cases reach this branch
                    // too.
                    objAttachment.IsEmbeded = true;
                    if (objAttachment.IsEmbeded)
                    {
                        // The embedded mail is written to a uniquely named temporary .eml so it
                        // can be parsed from a file path. The file is deleted afterwards whether
                        // or not parsing produced a Mail.
                        strOutputFilePath = m_strDestFolderPath + Path.DirectorySeparatorChar + Guid.NewGuid() + ".eml";
                        File.WriteAllBytes(strOutputFilePath, objAttachment.AsArray);
                        MailManipulator objManipulator = new MailManipulator();

                        // m_strDestFolderPath is passed for both folder arguments. EmbeddedMessage
                        // is set only when m_objMail is a Mail after parsing.
                        objManipulator.MailHeaderPropertiesMappingUsingChilkat(strOutputFilePath, m_strDestFolderPath, m_strDestFolderPath);
                        if (objManipulator.m_objMail is Mail)
                        {
                            objAttachment.EmbeddedMessage = objManipulator.m_objMail;
                        }

                        if (System.IO.File.Exists(strOutputFilePath))
                            System.IO.File.Delete(strOutputFilePath);
                    }
                }
            }
            catch (Exception LogException)
            {
                m_objLogger.Error(LogException.StackTrace.ToString());
            }

            return objAttachment;
        }

        
        /// <summary>
        /// Returns the text before the first "content-transfer-encoding" with carriage returns at
        /// the very end removed. "a.txt\r\r" becomes "a.txt", but "a.txt\r\n" is unchanged because
        /// it ends in '\n'. If the header is missing, Substring gets a length of -1 and throws. The
        /// catch rethrows, so unlike the other methods the caller sees the exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getFileNameData(string p_AttachmentData)
        {
            string data = null;

            try
            {
                int indexlen = p_AttachmentData.IndexOf("content-transfer-encoding");
                data = p_AttachmentData.Substring(0, indexlen);
                if (data.Contains("\r"))
                {
                    data = data.TrimEnd('\r');
                }
            }
            catch (Exception)
            {
                throw;
            }

            return data;
        }
        #endregion
        #endregion
    }
}
