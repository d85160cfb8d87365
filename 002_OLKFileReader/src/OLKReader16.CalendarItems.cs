/*
 * Turns parsed calendar events (CalItem) into AppointmentItem objects and announces them to
 * listeners. ProcessSingleCalender builds the appointment ID from the event's folder type and
 * fills the item through SysMapAppointmentItemProp. While a scan is running it records the item
 * under its parent folder, applies an email filter if one is set, and then calls
 * raiseCalenderFoundEvent. That method resolves the parent folder, or creates and announces a
 * numbered "Recovered Folder(n)" when the parent is unknown, before it raises the calendar event.
 * Mapping converts start and end times from an IANA zone to local time, decides whether the body
 * is RTF, HTML or text, and splits attendees by role. It also cuts a separate attachment file into
 * parts at a fixed four-byte marker and decodes each part's filename and content. State shared
 * between these steps lives in m_objHshTable, m_objOlkFolders, m_dicMappingFlderToMail and
 * f_RecoveredFolderCnt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using log4net;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MessagingHelper;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using Chilkat;
using System.Runtime.CompilerServices;
using TimeZoneConverter;

namespace OLKFileReader
{
    internal partial class OLKReader16 : IOLKReader, IReader2, IReader
    {
        #region To Process a Calender Item
        /// <summary>
        /// Returns true only when the calendar event step completed; it returns false when the
        /// filter rejects the item, when raising fails, or when any step throws (the error is
        /// logged). objEvent is passed by ref because mapping rewrites its StartDateTime and
        /// EndDateTime to local time, so the caller's event holds the converted values afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean ProcessSingleCalender(ref CalItem objEvent, UInt32 p_EventCount, GetParams p_objGetParams)
        {
            Boolean l_blReturn = false;

            AppointmentItem sysAppointmentItem = null;
            AppointmentID sysAppointmentItem_ID = null;
            // Set by the shared filter helper when the item passes the filter; it is only read
            // when an email filter is active.
            bool blisCalenderFound = false;
            // Receives the existing per-folder map when the parent folder already has an entry in
            // m_dicMappingFlderToMail.
            Dictionary<object, string> l_dicADetails = null;
            try
            {
                sysAppointmentItem = new AppointmentItem();

                ///Setting the AppointmentID of this appointment (an email inside a calender folder)...
                if (objEvent.FolderType == TORTEZA.SysMessagingItems.ItemTypes.FOLDER_TYPE_HOLIDAYS)
                {
                    // Holiday and Calendar folder types both get a calendar-typed ID, while IPM
                    // items use the constructor without a folder type; for any other folder type
                    // the ID stays null.
                    sysAppointmentItem_ID = new AppointmentID(m_strReaderID, m_strMailBoxID, objEvent.ParentId, objEvent.ItemId, FolderType.FOLDER_TYPE_CALENDAR);
                }
                else if (objEvent.FolderType == TORTEZA.SysMessagingItems.ItemTypes.FOLDER_TYPE_CALENDAR)
                {
                    sysAppointmentItem_ID = new AppointmentID(m_strReaderID, m_strMailBoxID, objEvent.ParentId, objEvent.ItemId, FolderType.FOLDER_TYPE_CALENDAR);
                }
                else if (objEvent.FolderType == TORTEZA.SysMessagingItems.ItemTypes.FOLDER_TYPE_IPM)
                {
                    sysAppointmentItem_ID = new AppointmentID(m_strReaderID, m_strMailBoxID, objEvent.ParentId, objEvent.ItemId);
                }

                // Must be set before mapping, because attachment processing reads the folder ID
                // and calendar ID from this object.
                sysAppointmentItem.Appointment_ID = sysAppointmentItem_ID;



                ///Setting the AppointmentItem's properties using objEvent's values.
                SysMapAppointmentItemProp(ref sysAppointmentItem, ref objEvent);
                // While scanning, each appointment ID is stored with its source file path under
                // its parent folder ID. The first item for a folder creates the inner dictionary
                // and later items are added to it, so a folder's calendar files can be looked up
                // from m_dicMappingFlderToMail.
                if (m_blScanningIsInProgress)
                {
                    if (!m_dicMappingFlderToMail.ContainsKey(objEvent.ParentId))
                    {
                        Dictionary<object, string> l_dicAEPDetails = new Dictionary<object, string>();
                        l_dicAEPDetails.Add(sysAppointmentItem_ID, objEvent.CalFilePath);
                        m_dicMappingFlderToMail.Add(objEvent.ParentId, l_dicAEPDetails);
                    }
                    else
                    {
                        // TryGetValue cannot miss here, because ContainsKey was checked just
                        // above.
                        m_dicMappingFlderToMail.TryGetValue(objEvent.ParentId, out l_dicADetails);
                        l_dicADetails.Add(sysAppointmentItem_ID, objEvent.CalFilePath);
                    }
                }

                // With an email filter, the event is raised only when applyFilter sets
                // blisCalenderFound. With null params, a null filter or the email-filter flag off,
                // every mapped item is raised.
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                {
                    #region Apply filters here...
                    new SysReader2CommanMethods().applyFilter(ref blisCalenderFound, p_objGetParams, sysAppointmentItem, MailItemType.APPOINTMENT_ITEM);
                    if (blisCalenderFound)
                    {
                        if (raiseCalenderFoundEvent(ref sysAppointmentItem, ref objEvent, p_EventCount))
                        {
                            l_blReturn = true;
                        }
                    }
                    #endregion
                }
                else if (raiseCalenderFoundEvent(ref sysAppointmentItem, ref objEvent, p_EventCount))
                {
                    l_blReturn = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from ID construction, folder bookkeeping or filtering is logged
                // and becomes false; exceptions inside raiseCalenderFoundEvent are already caught
                // there.
                l_blReturn = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Only the local variables are cleared here.
                if (sysAppointmentItem != null)
                {
                    sysAppointmentItem = null;
                }

                if (sysAppointmentItem_ID != null)
                {
                    sysAppointmentItem_ID = null;
                }
            }
            return l_blReturn;

        }
        #endregion

        #region To Raise the Calendar Event
        /// <summary>
        /// Forces the appointment's folder type to Calendar and then resolves its folder. If
        /// m_objHshTable knows the parent ID, the folder path is built from that table and, while
        /// scanning, the folder's item count in m_objOlkFolders is increased. Otherwise a recovered
        /// calendar folder is created under the mailbox root, registered in both tables with an
        /// item count of 1 and announced through eGetFolder. Returns true once the calendar event
        /// step runs without an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean raiseCalenderFoundEvent(ref AppointmentItem p_sysAppointmentItem, ref CalItem p_objEvent, UInt32 p_EventCount)
        {
            Boolean l_blReturn = false;
            try
            {
                // From here on, Holiday and IPM items are reported as calendar items, whichever ID
                // constructor was used.
                p_sysAppointmentItem.Appointment_ID.m_objFolderID.m_FolderType = TORTEZA.SysMessagingItems.ItemTypes.FOLDER_TYPE_CALENDAR;

                #region  Raise Calander Found Event and Add Parent Folder to Hash Table.
                // If the folder is not in the hash/list, then it is a recovered calendar. 
                // Recovered Calendar Folder objects need to be created and issue folder found event...

                if (m_objHshTable.ContainsKey(p_objEvent.ParentId))
                {
                    // Example: if getFolderPath returns "\Calendar" for mailbox "Box", the item's
                    // path becomes "\Box\Calendar\".
                    p_sysAppointmentItem.FolderPath = @"\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, p_objEvent.ParentId) + @"\";
                    #region Folder Count..
                    if (m_blScanningIsInProgress)
                    {
                        // Folder Count..
                        try
                        {
                            // The folder is read, its count increased and written back. If the
                            // lookup does not give a usable Folder, the step throws and the empty
                            // catch leaves the count unchanged.
                            Folder l_objFolder = (Folder)m_objOlkFolders[p_objEvent.ParentId];
                            l_objFolder.FolderItemCount++;
                            m_objOlkFolders[p_objEvent.ParentId] = l_objFolder;
                        }
                        catch { }

                    }

                    #endregion
                }
                #region Creating Recovered Calendar Folder
                else
                {

                    // The counter is per reader instance, so the first unknown parent becomes
                    // "Recovered Folder(1)" and the next one "Recovered Folder(2)". Because the
                    // new folder is added to m_objHshTable, later events with the same parent take
                    // the known-folder branch and no second folder is created.
                    f_RecoveredFolderCnt++;

                    FolderObj folder = new FolderObj();
                    folder.FolderId = p_objEvent.ParentId;
                    // The parent is the mailbox ID, so the recovered folder sits directly under
                    // the mailbox root.
                    folder.ParentFolderId = m_strMailBoxID;
                    folder.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    folder.FolderType = FolderType.FOLDER_TYPE_CALENDAR.ToString();
                    // Must be registered before getFolderPath is called below, because the path is
                    // computed from this table.
                    m_objHshTable[folder.FolderId] = folder;

                    #region raisefolderfound
                    Folder l_objFolder = new Folder(new FolderID(m_strReaderID, m_strMailBoxID, folder.FolderId), m_strMailBoxName, m_strMailBoxID, folder.strFolderName);
                    l_objFolder.m_folderPath = getFolderPath(ref m_objHshTable, ref folder);
                    l_objFolder.m_FolderType = FolderType.FOLDER_TYPE_CALENDAR;

                    #region Folder Count..
                    // Starts at 1 to count the current appointment; later items in this folder
                    // raise it in the known-folder branch, but only while scanning.
                    l_objFolder.FolderItemCount = 1;
                    #endregion

                    // Replaces the path computed above with the mailbox-prefixed form that has a
                    // backslash on both ends, the same form used for appointment paths.
                    l_objFolder.m_folderPath = @"\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, p_objEvent.ParentId) + @"\";
                    // Uses the same folder ID key as m_objHshTable, so the known-folder branch can
                    // find this entry later to count items.
                    m_objOlkFolders[l_objFolder.m_objFolderID.m_strFolderID] = l_objFolder;

                    //issue folder found for recovered folder...
                    if (eGetFolder != null)
                    {
                        // The folder event is raised before the calendar event below, so listeners
                        // see the recovered folder before its first appointment.
                        eGetFolder(l_objFolder);
                    }
                    #endregion
                }

                #endregion Calendar Event
                #endregion

                // Calendar Found Event...
                if (eventCalendarFound != null)
                {
                    // Raised in both branches; having no handler attached still counts as success.
                    eventCalendarFound(p_sysAppointmentItem);
                }
                l_blReturn = true;
            }
            catch (Exception ex)
            {
                l_blReturn = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_blReturn;
        }

        #endregion

        #region: TimeZone Conversion

        /// <summary>
        /// Treats f_CalenderDate as wall-clock time in the named IANA zone, converts it to UTC and
        /// then to this machine's local time. It first maps the IANA name to a Windows ID. If that
        /// fails it retries with the IANA name itself, and if both fail it logs the error and
        /// returns the input unchanged. Example: 09:00 in America/New_York during daylight time is
        /// 13:00 UTC, which shows as 14:00 on a machine at UTC+1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetLocalTimeFromIanaTZ(DateTime f_CalenderDate, string p_strIanaTimeZone)
        {
            DateTime l_datTimeResult = f_CalenderDate;
            try
            {
                // Only spaces are trimmed. A null zone throws here and passes through both catch
                // paths, so the input is returned unchanged.
                p_strIanaTimeZone = p_strIanaTimeZone.Trim(' ');
                // TZConvert maps an IANA name such as "Europe/Berlin" to its Windows ID; an
                // unknown name throws and sends control to the retry.
                var l_objTimeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(TZConvert.IanaToWindows(p_strIanaTimeZone));
                // ConvertTimeToUtc throws for a time that does not exist in the source zone, such
                // as one inside a spring-forward gap, and for a DateTime whose Kind conflicts with
                // the zone; the retry then hits the same error and returns the input.
                DateTime datetimeWhileUTC = TimeZoneInfo.ConvertTimeToUtc(f_CalenderDate, l_objTimeZoneInfo);
                l_datTimeResult = datetimeWhileUTC.ToLocalTime();
            }
            catch (Exception)
            {
                try
                {

                    // Retries with the raw name, which works where the system time zone database
                    // uses IANA IDs.
                    TimeZoneInfo l_objTimeZoneInfoLinux = TimeZoneInfo.FindSystemTimeZoneById(p_strIanaTimeZone);
                    l_datTimeResult = TimeZoneInfo.ConvertTimeToUtc(f_CalenderDate, l_objTimeZoneInfoLinux).ToLocalTime();
                }
                catch (Exception ex2)
                {
                    m_objLogger.Error(ex2.Message);
                    m_objLogger.Error(ex2.StackTrace.ToString());
                    l_datTimeResult = f_CalenderDate;
                }
            }
            return l_datTimeResult;
        }
        #endregion: TimeZone Conversion

        #region To Map the AppointmentItem Properties

        /// <summary>
        /// Copies CalItem fields onto the AppointmentItem and converts string fields to typed
        /// values. Most sections first check for an empty string or DateTime.MinValue, so a missing
        /// field leaves the item's default. An exception in a section without its own try is logged
        /// by the outer catch, and every later section is skipped, leaving the item partly filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SysMapAppointmentItemProp(ref AppointmentItem sysAppointmentItem, ref CalItem objEvent)
        {
            try
            {
                #region Reading Required Values in Event

                #region Subject
                sysAppointmentItem.Subject = objEvent.Subject;
                #endregion

                #region Location
                sysAppointmentItem.Location = objEvent.Location;
                #endregion

                sysAppointmentItem.SourceFilePath = objEvent.CalFilePath;
                sysAppointmentItem.m_objIPMClassType = IPMClassType.IPM_CLASS_APPOINTMENT;

                #region BusyStatus
                // Only these four exact, case-sensitive strings set a status; any other value
                // leaves BusyStatus unchanged.
                if (!String.IsNullOrEmpty(objEvent.Status))
                {
                    switch (objEvent.Status)
                    {
                        case "Busy":
                            sysAppointmentItem.BusyStatus = (Byte)BusyStatusTypes.pencilBusy;
                            break;
                        case "Free":
                            sysAppointmentItem.BusyStatus = (Byte)BusyStatusTypes.pencilFree;
                            break;
                        case "Tentative":
                            sysAppointmentItem.BusyStatus = (Byte)BusyStatusTypes.pencilTentative;
                            break;
                        case "Out Of Office":
                            sysAppointmentItem.BusyStatus = (Byte)BusyStatusTypes.pencilOOF;
                            break;
                        default:
                            break;
                    }
                }
                #endregion

                #region StartTime
                // MinValue marks a missing start. The converted local start is written back into
                // objEvent because the reminder section below reuses it.
                if (objEvent.StartDateTime != DateTime.MinValue)
                {
                    try
                    {
                        objEvent.StartDateTime = GetLocalTimeFromIanaTZ(objEvent.StartDateTime, objEvent.TimeZone);
                        sysAppointmentItem.Start = (objEvent.StartDateTime);
                    }
                    catch (Exception)
                    {//if value exception occurs, dont do anything
                    }
                }
                #endregion

                #region Duration
                // The end time is converted only when a duration is present. A non-numeric
                // duration makes Convert.ToInt32 throw before Duration and End are set, so both
                // stay unset. The number is stored as given, with no unit conversion here.
                if (!String.IsNullOrEmpty(objEvent.Duration))
                {
                    try
                    {
                        Int32 l_iDuration = Convert.ToInt32(objEvent.Duration);
                        sysAppointmentItem.Duration = (l_iDuration);
                        objEvent.EndDateTime = GetLocalTimeFromIanaTZ(objEvent.EndDateTime, objEvent.TimeZone);
                        sysAppointmentItem.End = (objEvent.EndDateTime);
                    }
                    catch (Exception)
                    {//if value exception occurs, dont do anything
                    }
                }
                #endregion

                #region Created Time
                if (objEvent.CreationTime != DateTime.MinValue)
                {
                    sysAppointmentItem.CreationTime = (objEvent.CreationTime);
                }
                #endregion

                #region LastModificationTime
                if (objEvent.LastModificationTime != DateTime.MinValue)
                {
                    sysAppointmentItem.LastModificationTime = (objEvent.LastModificationTime);
                }
                #endregion

                #region ReminderSet
                sysAppointmentItem.ReminderSet = objEvent.ReminderSet;
                #endregion

                #region ReminderTime
                // ReminderTime is stored as minutes before start, and the reminder moment is set
                // to the already converted start. A non-numeric value throws here and the outer
                // catch skips the remaining sections.
                if (!String.IsNullOrEmpty(objEvent.ReminderTime))
                {
                    sysAppointmentItem.ReminderTime = objEvent.StartDateTime;
                    Int32 Remindertime = Convert.ToInt32(objEvent.ReminderTime);
                    sysAppointmentItem.ReminderMinutesBeforeStart = Remindertime;
                }
                #endregion

                #region TimeZone
                if (!String.IsNullOrEmpty(objEvent.TimeZone))
                {
                    sysAppointmentItem.TimeZone = objEvent.TimeZone;
                }
                #endregion

                #region Categories
                if (!String.IsNullOrEmpty(objEvent.Categories))
                {
                    // Example: "Work;Personal;" becomes "Work;Personal".
                    sysAppointmentItem.Categories = objEvent.Categories.TrimEnd(';');
                }
                #endregion

                #region File Size
                // Size starts as the byte length of the event's source file, and the attachment
                // file's length is added later. A file longer than Int32.MaxValue bytes makes
                // Convert.ToInt32 overflow.
                if (!String.IsNullOrEmpty(sysAppointmentItem.SourceFilePath))
                {
                    FileInfo l_objFileInfo = new FileInfo(sysAppointmentItem.SourceFilePath);
                    sysAppointmentItem.Size = Convert.ToInt32(l_objFileInfo.Length);
                }
                #endregion

                #region bodyformat
                // The format is chosen from the content, ignoring case. Any "{\rtf" makes it RTF.
                // Otherwise any "html", "</font>", "</div>" or "</span>" makes it HTML. Everything
                // else is stored as plain text, including an empty or null body.
                if (!String.IsNullOrEmpty(objEvent.Body) && objEvent.Body.ToUpper().Contains("{\\RTF"))
                {
                    sysAppointmentItem.BodyFormat = (Byte)TORTEZA.SysMessagingItems.BodyFormat.RTF;
                    sysAppointmentItem.RTFBody = objEvent.Body;
                }
                else
                {
                    if (!String.IsNullOrEmpty(objEvent.Body) && (objEvent.Body.ToUpper().Contains("HTML") || objEvent.Body.ToUpper().Contains("</FONT>") || objEvent.Body.ToUpper().Contains("</DIV>") || objEvent.Body.ToUpper().Contains("</SPAN>")))
                    {
                        sysAppointmentItem.BodyFormat = (Byte)TORTEZA.SysMessagingItems.BodyFormat.HTML;
                        sysAppointmentItem.HTMLBody = objEvent.Body;
                    }
                    else
                    {
                        sysAppointmentItem.BodyFormat = (Byte)TORTEZA.SysMessagingItems.BodyFormat.Text;
                        sysAppointmentItem.Body = objEvent.Body;
                    }
                }
                #endregion bodyformat

                #region Recurring
                // Any value other than "true" in any letter case, for example "1" or "yes",
                // becomes false; an empty value leaves the flag unset.
                if (!String.IsNullOrEmpty(objEvent.IsRecurring))
                {
                    if (String.Equals(objEvent.IsRecurring.ToLower(), "true"))
                    {
                        sysAppointmentItem.IsRecurring = (true);
                    }
                    else
                    {
                        sysAppointmentItem.IsRecurring = (false);
                    }
                }
                #endregion
                #region All Day Event
                if (!String.IsNullOrEmpty(objEvent.AllDayEvent))
                {
                    if (String.Equals(objEvent.AllDayEvent.ToLower(), "true"))
                    {
                        sysAppointmentItem.AllDayEvent = (true);
                    }
                    else
                    {
                        sysAppointmentItem.AllDayEvent = (false);
                    }
                }
                #endregion

                #region IsPrivate
                sysAppointmentItem.IsPrivate = objEvent.IsPrivate;
                #endregion

                #region attachment processing for event
                // Attachment data is kept in a separate file. Its length is added to Size and the
                // file is parsed into Attachment objects, and any failure here is swallowed so
                // mapping continues.
                if (!String.IsNullOrEmpty(objEvent.AttachmentFilePath) && File.Exists(objEvent.AttachmentFilePath))
                {
                    try
                    {
                        FileInfo l_objFileInfo = new FileInfo(objEvent.AttachmentFilePath);
                        // The same length is passed on, but processAttachmentForEvent reads the
                        // file again itself.
                        sysAppointmentItem.Size += Convert.ToInt32(l_objFileInfo.Length);
                        Int32 FileSize = Convert.ToInt32(l_objFileInfo.Length);
                        processAttachmentForEvent(FileSize, sysAppointmentItem, objEvent.AttachmentFilePath);
                    }
                    catch { }
                }
                #endregion attachment processing for event

                #region Recurrence
                // Checks the recurring flag a second time, this time to copy the recurrence object
                // onto the item before MailManipulator builds its recurrence string.
                if (!String.IsNullOrEmpty(objEvent.IsRecurring) && String.Equals(objEvent.IsRecurring.ToLower(), "true"))
                {
                    sysAppointmentItem.IsRecurring = (true);
                    sysAppointmentItem.RecurrenceObject = (TORTEZA.SysMessagingItems.Recurrence)objEvent.RecurrenceObject;
                    new MailManipulator().SetRecurrenceString(ref sysAppointmentItem);
                }
                #endregion Recurrence

                #region To
                if (!String.IsNullOrEmpty(objEvent.To))
                {
                    string[] Recepients = objEvent.To.Split(';');
                    foreach (String Recepient in Recepients)
                    {
                        if (Recepient.Contains("required"))
                        {
                            sysAppointmentItem.RequiredAttendees += Recepient.Replace("required", "") + ";";
                        }
                        else if (Recepient.Contains("optional"))
                        {
                            sysAppointmentItem.OptionalAttendees += Recepient.Replace("optional", "") + ";";
                        }
                        else if (Recepient.Contains("resource"))
                        {
                            sysAppointmentItem.Resources += Recepient.Replace("resource", "") + ";";

                        }
                    }
                }
                #endregion
                #region From
                //Add Sender cn,email Id.           
                string[] l_strAddressArr = null;
                if (!String.IsNullOrEmpty(objEvent.From))
                {
                    l_strAddressArr = objEvent.From.Split('<');
                    if (!String.IsNullOrEmpty(l_strAddressArr[0]))
                    {
                        sysAppointmentItem.SenderName = (l_strAddressArr[0]);
                    }
                    if (l_strAddressArr.Length == 2 && !String.IsNullOrEmpty(l_strAddressArr[1]))
                    {
                        sysAppointmentItem.SenderEmailAddress = (l_strAddressArr[1].Replace(">", ""));
                        sysAppointmentItem.SenderEmailAddress = sysAppointmentItem.SenderEmailAddress.TrimEnd(';');
                    }
                }
                #endregion

                #region Required Attendees
                if (!String.IsNullOrEmpty(sysAppointmentItem.RequiredAttendees))
                {
                    sysAppointmentItem.RequiredAttendees = sysAppointmentItem.RequiredAttendees.Replace("<", " <");
                    sysAppointmentItem.RequiredAttendees = sysAppointmentItem.RequiredAttendees.TrimEnd(';');
                    sysAppointmentItem.To = (sysAppointmentItem.RequiredAttendees);
                }
                #endregion
                #region Optional Attendees
                if (!String.IsNullOrEmpty(sysAppointmentItem.OptionalAttendees))
                {
                    sysAppointmentItem.OptionalAttendees = sysAppointmentItem.OptionalAttendees.Replace("<", " <");
                    sysAppointmentItem.OptionalAttendees = sysAppointmentItem.OptionalAttendees.TrimEnd(';');
                    sysAppointmentItem.CC = (sysAppointmentItem.OptionalAttendees);
                }
                #endregion

                #region Resources
                if (!String.IsNullOrEmpty(sysAppointmentItem.Resources))
                {
                    sysAppointmentItem.Resources = sysAppointmentItem.Resources.Replace("<", " <");
                    sysAppointmentItem.Resources = sysAppointmentItem.Resources.TrimEnd(';');
                    sysAppointmentItem.BCC = (sysAppointmentItem.Resources);
                }
                #endregion

                #region Organizer
                // Uses the same '<' spacing and trailing ';' trimming as the attendee lists.
                if (!String.IsNullOrEmpty(objEvent.Organizer))
                {
                    sysAppointmentItem.Organizer = (objEvent.Organizer.Replace("<", " <"));
                    sysAppointmentItem.Organizer = sysAppointmentItem.Organizer.TrimEnd(';');
                }
                #endregion Organizer

                #region ResponseStatus
                // Only "true" (in any letter case) sets the reply-received flag; any other value
                // leaves ResponseStatus as it is.
                if (!String.IsNullOrEmpty(objEvent.ResponseStatus) && String.Equals(objEvent.ResponseStatus.ToLower(), "true"))
                {
                    sysAppointmentItem.ResponseStatus = (Byte)ResponseFlags.ReplyReceived;
                }
                #endregion ResponseStatus

                #endregion
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());

            }
        }
        /// <summary>
        /// Compares the four bytes starting at p_iIndex with fixed values. The caller must keep
        /// p_iIndex + 3 inside the array, which processAttachmentForEvent does by stopping when i +
        /// 4 reaches the length. The index is passed by ref but never changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean IsPKMarkerFound(ref Byte[] p_bytMailData, ref Int32 p_iIndex)
        {
            if (p_bytMailData[p_iIndex] == 45 && p_bytMailData[p_iIndex + 1] == 45 && p_bytMailData[p_iIndex + 2] == 66 && p_bytMailData[p_iIndex + 3] == 95)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the attachment file and records the offsets of the marker. The whole file is
        /// treated as one attachment when no valid offsets remain or the first 105 bytes contain
        /// "content-type: message/rfc822"; otherwise it is cut into parts between consecutive valid
        /// offsets. For each part it measures the filename span, removes the text up to "filename"
        /// plus 10 characters and passes the rest to readAttachment. Attachments are numbered from
        /// 0, counting only those that parse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processAttachmentForEvent(Int32 p_FileSize, AppointmentItem sysAppointmentItem, String p_AttachmentFilePath)
        {
            Attachment l_sysAttachment = null;
            String l_strSearchChar = "filename";
            Int32 l_iEndCharOfBoundary = 0;
            Boolean l_isEmbededAttach = false;
            Int32 l_iFileSize = 0, l_CharCounter = 0;
            Byte[] l_bData = null;
            Int64 l_i64Counter = 0;
            Int64 l_i64ChildCounter = 0;
            List<Int64> l_ltTemPosOfAttachments = new List<Int64>();
            List<Int64> validPosOfAttachments;
            string l_strDataBuffer = null;
            int l_iAttCnt = 0;


            try
            {
                l_bData = File.ReadAllBytes(p_AttachmentFilePath);

                String l_Temp;

                // l_CharCounter goes up once per byte, so it equals i when a marker is tested. A
                // position is kept only if it is greater than the previous marker's, so a marker
                // at offset 0 is never recorded. Example: markers at 0, 120 and 480 record 120 and
                // 480.
                for (int i = 0; i < l_bData.Length; i++)
                {

                    // Stops four bytes before the end so IsPKMarkerFound never reads past the
                    // array.
                    if (i + 4 >= l_bData.Length)
                    {
                        l_CharCounter += 4;
                        break;
                    }

                    if (IsPKMarkerFound(ref l_bData, ref i))
                    {
                        l_i64ChildCounter = l_CharCounter;
                        if (l_i64Counter < l_i64ChildCounter)
                        {

                            l_ltTemPosOfAttachments.Add(l_i64ChildCounter);
                        }
                        l_i64Counter = l_CharCounter;
                        l_i64ChildCounter = 0;


                    }
                    l_CharCounter++;
                }
                // Reads the first 105 bytes to check the header for an rfc822 content type. A file
                // shorter than 105 bytes throws here, the outer catch logs it, and Attachments
                // stays unset.
                l_Temp = System.Text.Encoding.UTF8.GetString(l_bData, 0, 105);
                // Keeps only offsets whose leading bytes match those of the first offset.
                validPosOfAttachments = validate_Position_Of_Attachments(l_ltTemPosOfAttachments, l_bData);
                sysAppointmentItem.Attachments = new System.Collections.ArrayList();
                var l_folderID = sysAppointmentItem.Appointment_ID.m_objFolderID.m_strFolderID;
                var l_strcalid = sysAppointmentItem.Appointment_ID.strCalendarID;
                if (validPosOfAttachments.Count == 0 || l_Temp.Contains("content-type: message/rfc822"))
                {
                    // Whole-file path. Header names are matched in lower case and are
                    // case-sensitive, both here and in the part loop.
                    byte[] l_bDatabuffer = System.IO.File.ReadAllBytes(p_AttachmentFilePath);
                    l_strDataBuffer = System.Text.Encoding.UTF8.GetString(l_bDatabuffer, 0, l_bDatabuffer.Length);
                    // "+ 6" skips the word "name" plus two more characters to reach the start of
                    // the filename span.
                    int l_iStartIndexOfFilename = l_strDataBuffer.IndexOf("name") + 6;
                    if (l_strDataBuffer.Substring(0, l_iStartIndexOfFilename).Contains("content-type: message/rfc822"))
                    {
                        // The filename span ends two characters before the next header:
                        // "content-disposition" for an embedded message and
                        // "content-transfer-encoding" otherwise. The flag makes readAttachment
                        // keep the content as UTF-8 text instead of base64-decoding it.
                        l_iEndCharOfBoundary = l_strDataBuffer.IndexOf("content-disposition") - 2;
                        l_isEmbededAttach = true;
                    }
                    else
                    {
                        l_iEndCharOfBoundary = l_strDataBuffer.IndexOf("content-transfer-encoding") - 2;
                    }
                    Int32 filenameLen = l_iEndCharOfBoundary - l_iStartIndexOfFilename;
                    // Removes everything up to the first "filename" plus 10 more characters;
                    // readAttachment then measures its offsets from this point using filenameLen.
                    l_strDataBuffer = l_strDataBuffer.Remove(0, l_strDataBuffer.IndexOf(l_strSearchChar) + 10);
                    var l_strFile = l_strDataBuffer.Length;
                    // A substring over the full length is the whole remaining buffer.
                    var data = l_strDataBuffer.Substring(0, l_strFile);
                    l_sysAttachment = readAttachment(ref l_isEmbededAttach, filenameLen, data, l_iAttCnt, l_folderID, l_strcalid);
                    if (l_sysAttachment != null)
                    {
                        sysAppointmentItem.Attachments.Add(l_sysAttachment);
                        l_iAttCnt++;
                    }

                    l_sysAttachment = null;
                }
                else
                {

                    using (FileStream fs = File.OpenRead(p_AttachmentFilePath))
                    {
                        // Each part runs from one valid offset up to the next, so the last offset
                        // only ends the previous part. Example: offsets 120 and 480 give a single
                        // 360-byte part starting at 120, and a single valid offset gives no parts.
                        for (int i = 0; i < validPosOfAttachments.Count - 1; i++)
                        {
                            Int64 l_iCurrentPos = validPosOfAttachments[i];
                            fs.Position = (int)l_iCurrentPos;
                            Int64 l_iAttSize = validPosOfAttachments[i + 1] - l_iCurrentPos;
                            l_bData = new byte[l_iAttSize];
                            if (fs.Read(l_bData, 0, (int)(l_iAttSize)) > 0)
                            {
                                l_strDataBuffer = System.Text.Encoding.UTF8.GetString(l_bData, 0, (int)l_iAttSize);
                            }
                            // Same filename-span arithmetic as the whole-file path, applied to
                            // this part alone.
                            Int32 l_iStartIndexOfFilename = l_strDataBuffer.IndexOf("name") + 6;
                            // Unlike the whole-file path, the rfc822 check searches the whole part
                            // here. readAttachment resets the flag after using it, so it does not
                            // carry over to the next part.
                            if (l_strDataBuffer.Contains("content-type: message/rfc822"))
                            {
                                l_iEndCharOfBoundary = l_strDataBuffer.IndexOf("content-disposition") - 2;
                                l_isEmbededAttach = true;
                            }
                            else
                            {
                                l_iEndCharOfBoundary = l_strDataBuffer.IndexOf("content-transfer-encoding") - 2;

                            }
                            Int32 filenameLen = l_iEndCharOfBoundary - l_iStartIndexOfFilename;
                            // Same cut as the whole-file path: everything up to "filename" plus 10
                            // characters is removed before the part is handed to readAttachment.
                            l_strDataBuffer = l_strDataBuffer.Remove(0, l_strDataBuffer.IndexOf(l_strSearchChar) + 10);
                            l_sysAttachment = readAttachment(ref l_isEmbededAttach, filenameLen, l_strDataBuffer, l_iAttCnt, l_folderID, l_strcalid);
                            if (l_sysAttachment != null)
                            {
                                sysAppointmentItem.Attachments.Add(l_sysAttachment);
                                l_iAttCnt++;
                            }

                            l_sysAttachment = null;
                            l_strDataBuffer = null;

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());

            }

        }

        /// <summary>
        /// Keeps the first offset, then only the offsets whose next 24 bytes, read as ASCII, equal
        /// those at the first offset, so every kept part begins with the same marker line. If
        /// reading 24 bytes would run past the buffer, the exception is logged and the offsets
        /// collected so far are returned. An empty input gives an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<Int64> validate_Position_Of_Attachments(List<Int64> f_TemPosOfAttachments, Byte[] f_bytDataBuffer)
        {
            List<Int64> f_ValidPosition = new List<Int64>();
            String f_FilenameStream = null;
            try
            {
                for (int i = 0; i < f_TemPosOfAttachments.Count; i++)
                {

                    // ASCII decoding maps each byte to a single character, so equal strings mean
                    // equal bytes for plain ASCII data.
                    String f_Filename_Stream = System.Text.Encoding.ASCII.GetString(f_bytDataBuffer, (int)f_TemPosOfAttachments[i], 24);

                    if (i == 0)
                    {
                        f_ValidPosition.Add(f_TemPosOfAttachments[i]);
                        f_FilenameStream = f_Filename_Stream;
                    }

                    else
                    {
                        if (String.Compare(f_FilenameStream, f_Filename_Stream) == 0)
                        {
                            f_ValidPosition.Add(f_TemPosOfAttachments[i]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return f_ValidPosition;
        }

        /// <summary>
        /// Takes the filename from index 9 of p_AttachmentData with length f_FilenameLen - 12. It
        /// decodes the name either as a series of "=?UTF-8?B?...?=" encoded words, joined together,
        /// or as a single bare base64 string. A decoding failure is logged and f_Filename keeps the
        /// value it had at that point. Content starts after f_FilenameLen + 1 characters. Any later
        /// exception is logged and returns null, and callers skip null results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Attachment readAttachment(ref Boolean p_isEmbededAttach, Int32 f_FilenameLen, String p_AttachmentData, int p_AttCnt, string p_FolderID, string p_AppointmentID)
        {
            Attachment f_sysAttachment = null;
            String f_Filename = null;
            String f_FilenameSplitted = null;
            Byte[] f_Filename_Buff = null;
            String[] f_Filename_Utf8s = null;
            String f_QuopriSpecialCase = "=?";
            Byte[] f_bytAttachmentData = null;
            try
            {
                try
                {
                    f_Filename = p_AttachmentData.Substring(9, f_FilenameLen - 12);

                    if (f_Filename.Contains(f_QuopriSpecialCase))
                    {
                        f_FilenameSplitted = null;
                        // Example: "=?UTF-8?B?QQ==?==?UTF-8?B?Qg==?=" splits on "?=" into
                        // "=?UTF-8?B?QQ==", "=?UTF-8?B?Qg==" and an empty string, which decode to
                        // "A", "B" and nothing, giving "AB". Pieces that are not valid base64 are
                        // skipped.
                        f_Filename_Utf8s = f_Filename.Split(new String[] { "?=" }, StringSplitOptions.None);
                        foreach (String f_Filename_Utf8 in f_Filename_Utf8s)
                        {
                            f_Filename_Buff = null;
                            f_Filename = f_Filename_Utf8;
                            try
                            {
                                if (f_Filename.Contains("=?UTF-8?B?"))
                                {
                                    f_Filename = f_Filename.Replace("=?UTF-8?B?", "");
                                }
                                f_Filename_Buff = Convert.FromBase64String(f_Filename);
                                f_FilenameSplitted += System.Text.Encoding.UTF8.GetString(f_Filename_Buff);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        f_Filename = f_FilenameSplitted;
                    }
                    else
                    {
                        f_Filename_Buff = Convert.FromBase64String(f_Filename);
                        f_Filename = System.Text.Encoding.UTF8.GetString(f_Filename_Buff);
                    }
                }
                catch (Exception ex)
                {
                    m_objLogger.Error(ex.StackTrace.ToString());
                }
                // Skips the filename span plus one more character to reach the content.
                p_AttachmentData = p_AttachmentData.Remove(0, f_FilenameLen + 1);
                if (p_isEmbededAttach)
                {
                    // Reset so that the next part reusing this flag is base64-decoded unless that
                    // part is flagged too.
                    p_isEmbededAttach = false;
                    f_bytAttachmentData = System.Text.Encoding.UTF8.GetBytes(p_AttachmentData);
                }
                else { f_bytAttachmentData = Convert.FromBase64String(p_AttachmentData); }
                f_sysAttachment = new Attachment();
                // The ID places the attachment under the appointment's folder and calendar ID,
                // numbered by p_AttCnt.
                f_sysAttachment.Attachment_ID = new AttachmentID(m_strReaderID, m_strMailBoxID, p_FolderID, p_AppointmentID, (p_AttCnt.ToString()), IPMClassType.IPM_CLASS_APPOINTMENT);
                f_sysAttachment.Attachment_ID.m_strAttachmentID = p_AttCnt.ToString();
                f_sysAttachment.FileSize = (f_bytAttachmentData.Length);
                f_sysAttachment.Hidden = false;
                f_sysAttachment.PathName = (f_Filename);
                f_sysAttachment.FileName = f_Filename;
                f_sysAttachment.DisplayName = (f_Filename);
                f_sysAttachment.Attachment_Path = (f_Filename);
                f_sysAttachment.AsArray = f_bytAttachmentData;
                // The extension keeps the dot, so "report.pdf" gives ".pdf". A name without '.'
                // makes Remove throw, and null is returned for this attachment.
                f_sysAttachment.Extension = (f_Filename.Remove(0, f_Filename.LastIndexOf('.')));

                // For ".eml" in any letter case, the bytes are written to a uniquely named
                // temporary file in m_strDestFolderPath and parsed by MailManipulator, and the
                // file is then deleted. If parsing produces no mail object, EmbeddedMessage stays
                // unset.
                if (f_sysAttachment.Extension.ToLower() == ".eml")
                {
                    f_sysAttachment.IsEmbeded = true;
                    if (f_sysAttachment.IsEmbeded)
                    {
                        string l_strdPath;
                        l_strdPath = m_strDestFolderPath + System.IO.Path.DirectorySeparatorChar + Guid.NewGuid().ToString() + ".eml";
                        System.IO.File.WriteAllBytes(l_strdPath, f_sysAttachment.AsArray);
                        MailManipulator l_objMailManipulator = new MailManipulator();
                        l_objMailManipulator.MailHeaderPropertiesMappingUsingChilkat(l_strdPath, m_strDestFolderPath, m_strDestFolderPath);

                        if (l_objMailManipulator.m_objMail != null)
                        {
                            f_sysAttachment.EmbeddedMessage = l_objMailManipulator.m_objMail;
                        }

                        if (System.IO.File.Exists(l_strdPath))
                        {
                            System.IO.File.Delete(l_strdPath);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }

            return f_sysAttachment;
        }
        #endregion To Map the AppointmentItem Properties

    }
}
