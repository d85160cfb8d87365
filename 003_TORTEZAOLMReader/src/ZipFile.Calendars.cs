/*
 * Turns calendar appointments stored as XML inside an OLM archive into AppointmentItem objects.
 * readCalendarProperties parses a whole appointments document and gives each appointment a
 * GUID-based AppointmentID. It records each appointment's 1-based position in a hashtable and
 * hands each item to the m_evtCalendarFound callback. CreateCalendarOnDemand later opens the
 * archive at FileName, reads one entry's byte range, and ReadCalendarPropertiesOnDemand rebuilds a
 * single appointment from a stored position. Both paths fill the item through
 * addCalendartoPSTExec, and SetRecurrenceString then turns any recurrence into readable text; the
 * field m_strTimeToReturn carries the parsed time zone offset into the start and end date reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using TORTEZA.SysMessagingItems;
using Logger;

using TORTEZA.MailExaminerCommon;
using System.Runtime.InteropServices;


namespace TORTEZA.OLMReader
{
    public partial class ZipFile
    {
        #region CreateCalendarOnDemand

        /// <summary>
        /// This function creates the calendar object.
        /// </summary>
        /// <param name="p_objZipEntry">The zip entry holding the offsets of the calendar XML data.</param>
        /// <param name="p_objAppointmentId">An AppointmentId type object referring to the required appointment's index.</param>
        /// <param name="p_objAppointment">The AppointmentItem type object pointer for the required appointment.</param>
        /// <param name="p_objmode">Process mode.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateCalendarOnDemand(ZipFileObjectEntry p_objZipEntry, AppointmentID p_objAppointmentId, ref AppointmentItem p_objAppointment, TORTEZA.MailExaminerCommon.Mode p_objmode)
        {
            string strMethodName = "CreateCalendarOnDemand";           
            FileStream objFile = null;
            string strJunk = null;

            try
            {
                // A set m_bStopProcess flag ends the call before the file is opened, leaving the
                // appointment untouched.
                if (m_bStopProcess)
                {
                    return;
                }

                // Opens the archive file read-only on every call; the finally block closes it
                // whether the read succeeds, returns early or throws.
                objFile = new FileStream(this.FileName, FileMode.Open, FileAccess.Read);
                // readData returns the text between the entry's start and end offsets; null or
                // empty text means there is nothing to parse, so the appointment is left as it
                // was.
                strJunk = readData(objFile, p_objZipEntry.m_objZipOffsetEntry.StartOffset, p_objZipEntry.m_objZipOffsetEntry.EndOffset);
                if(string.IsNullOrEmpty(strJunk))
                {
                    return;
                }

                // Every "]>" in the text becomes "]/>" before parsing, so the XML is loaded only
                // after this rewrite.
                strJunk = strJunk.Replace("]>", "]/>");

                string strpathfolder = p_objZipEntry.m_objZipOffsetEntry.FileName;
                // Takes the folder part of the entry name, e.g. "Local/Calendar/item.xml" gives
                // "Local/Calendar", possibly with backslashes that the next step turns back into
                // slashes.
                string strPathFolderLocal = Path.GetDirectoryName(strpathfolder);
                if (strPathFolderLocal.Contains("\\"))
                {
                    strPathFolderLocal = strPathFolderLocal.Replace("\\", "/");
                }
                // Both prefix checks compare in lower case, and when one matches, the stored path
                // also becomes lower case. Replace removes every occurrence, not only the leading
                // one, and Trim drops the space left in its place: "Local/Calendar" becomes
                // "calendar", and "Accounts/Work/Calendar" becomes "work/calendar".
                if (strPathFolderLocal.ToLower().StartsWith("local/"))
                {
                    strPathFolderLocal = strPathFolderLocal.ToLower().Replace("local/", " ").Trim();
                }
                if (strPathFolderLocal.ToLower().StartsWith("accounts/"))
                {
                    strPathFolderLocal = strPathFolderLocal.ToLower().Replace("accounts/", " ").Trim();
                }
                // The ID is set before parsing, so the item carries it even if parsing fails;
                // ReadCalendarPropertiesOnDemand uses the same ID to look up the appointment's
                // index.
                p_objAppointment.Appointment_ID = p_objAppointmentId;
                ReadCalendarPropertiesOnDemand(strJunk, p_objAppointmentId, ref p_objAppointment, p_objmode, strPathFolderLocal, p_objZipEntry);
                return;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing file or a null folder name from
                // GetDirectoryName reaching Contains, is logged, and the appointment is left only
                // partly filled.
                m_objLogFile.LogError(CLASS_NAME, strMethodName, "Zipreader class -> CreateCalendars() : " + ex.Message);
            }
            finally
            {
                if (objFile != null)
                {
                    objFile.Close();
                }
                objFile = null;
                
            }
        }

        #endregion

        #region readCalendarProperties

        /// <summary>
        /// Parses XML data into Calendar Object 
        /// </summary>
        /// <param name="xmlData">XML stream parsed from OLM</param>
        /// <param name="p_objFolderID">Folder ID</param>
        /// <param name="p_objIDList">AppointmentID list</param>
        /// <param name="p_strFolderPath">Folder path</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readCalendarProperties(string xmlData, FolderID p_objFolderID, ref Hashtable p_objIDList, string p_strFolderPath)
        {
            string methodName = "readCalendarProperties";
            
            AppointmentID objAppID;
            AppointmentItem objAppItem;
            XmlDocument oDoc;
            XmlNodeList eventsArray;

            try
            {              
                oDoc = new XmlDocument();
                try
                {
                    // If loading fails, the error is logged and the empty document yields no
                    // appointment nodes, so the loop below does nothing.
                    oDoc.LoadXml(xmlData);
                }
                catch (Exception Load)
                {
                    m_objLogFile.LogError(CLASS_NAME, methodName + "[Load Xml]", Load);
                }

                // Only appointment elements directly under a root named appointments are selected;
                // their document order fixes the indexes stored below.
                eventsArray = oDoc.SelectNodes("appointments/appointment");
                int i = 0;
                string strFolderPath = p_strFolderPath;
                // Builds a UNC-style display path from the mailbox name and the folder: mailbox
                // "Box" with folder "calendar/work" gives "\\Box\calendar\work\".
                if (strFolderPath.Contains("/"))
                {
                    strFolderPath = strFolderPath.Replace("/", "\\");
                }
                strFolderPath = "\\\\" + m_objMailbox.m_strMailboxName + "\\" + strFolderPath + "\\";
                //Add Calendars
                foreach (XmlNode anode in eventsArray)
                {
                    try
                    {
                        // The stop flag is checked per appointment; items already raised through
                        // the callback stay raised.
                        if (m_bStopProcess)
                        {
                            break;
                        }

                        XmlElement oCalendarElement = (XmlElement)anode;
                        // i is the 1-based position of this element in eventsArray. It is
                        // increased before any step that can fail, so a failed item still uses up
                        // its number and later items keep their XML positions.
                        i++;
                        string strCalID = m_objCalendarXML.FileName + "_" + i;
                        // A new GUID is made on each pass, so the same appointment gets a
                        // different AppointmentID each time the document is enumerated.
                        string strUniqueIdentifier = Guid.NewGuid().ToString();
                        objAppID = new AppointmentID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, p_objFolderID.m_strFolderID, strUniqueIdentifier);
                        strUniqueIdentifier = null;
                        objAppItem = new AppointmentItem();
                        objAppItem.m_objIPMClassType = IPMClassType.OL_Calendar;

                        objAppItem.Appointment_ID = objAppID;
                        
                        objAppItem.FolderPath = strFolderPath;

                        // Fills the item using the scan mode in m_objScanParams rather than a
                        // caller-given mode. The raw folder path is passed, not the display path
                        // built above.
                        addCalendartoPSTExec(oCalendarElement, ref objAppItem, m_objScanParams.m_objMode, p_strFolderPath);

                        if (objAppItem.IsRecurring)
                        {
                            // IsRecurring is set inside addCalendartoPSTExec when the element
                            // marks a recurring event, so the text is built only after the fields
                            // it reads are filled.
                            SetRecurrenceString(ref objAppItem);
                        }
                        oCalendarElement = null;

                        string strUniqueid = objAppID.GetUniqueID();
                        // Maps unique ID to position, e.g. the third appointment maps to 3, and
                        // the on-demand reader later takes eventsArray[i - 1]. Hashtable.Add
                        // throws on a duplicate key; the catch logs it, and that item is then not
                        // raised through the callback.
                        p_objIDList.Add(strUniqueid, i);

                        // The callback runs only for items whose ID was stored, so each raised
                        // item can be looked up again by its index.
                        if (m_evtCalendarFound != null)
                        {
                            // Invoke the external callback function. 
                            m_evtCalendarFound(objAppItem);
                        }
                    }
                    catch (Exception creationException3)
                    {
                        // A failing appointment is logged and the loop moves on to the next one.
                        m_objLogFile.LogError(CLASS_NAME, methodName + "[Error at iterating calendars::]", creationException3);
                    }
                }
                strFolderPath = null;
                return;
            }
            catch (Exception oei)
            {
                m_objLogFile.LogError(CLASS_NAME, methodName + "[Error outside for loop] ::", oei);
            }
            finally
            {
                objAppID = null;
                objAppItem = null;
                oDoc = null;
                eventsArray = null;
                methodName = null;
            }
        }

        #endregion

        #region SetRecurrenceString

        /// <summary>
        /// Sets recurrence string for recurring appointments
        /// </summary>
        /// <param name="p_objAppointmentItem">Reference to appointment item object </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRecurrenceString(ref AppointmentItem p_objAppointmentItem)
        {
            string strMethodName = "readCalendarProperties";
            Recurrence objRec;
            string strRecurrenceString = null;
            DateTime dtStart, dtEnd;
            Daily objDaily = null;
            Monthly objMonthly = null;
            Yearly objYearly = null;
            string strTimeText = null;

            try
            {
                if (p_objAppointmentItem.IsRecurring)
                {
                    // Tail shared by every sentence, e.g. "9:00 AM to 10:00 AM"; ToShortTimeString
                    // and ToShortDateString follow the current culture's formats.
                    strTimeText = p_objAppointmentItem.Start.ToShortTimeString() + " to " + p_objAppointmentItem.End.ToShortTimeString();
                    objRec = p_objAppointmentItem.RecurrenceObject;
                    dtStart = objRec.RecurrenceStartDate;
                    if (objRec != null)
                    {
                        // The pattern enum is compared by its lower-case name. Only daily, weekly,
                        // monthly and yearly build text; any other value leaves the string null,
                        // and that null is still written to RecurrenceString.
                        string recurrencePattern = objRec.RecurrencePattern.ToString();
                        if (recurrencePattern.ToLower().Equals("daily"))
                        {
                            objDaily = objRec.DailyRecurrence;
                            // Each pattern has an open-ended form ending in "from ..." and a
                            // bounded form that adds "until" with RecurrenceEndDate. The end date
                            // is read only in the bounded branch.
                            if (objDaily.NoEndDate)
                            {
                                if (objDaily.EveryWeekDay)
                                {
                                    strRecurrenceString = "Occurs every weekday effective " + dtStart.ToShortDateString() + " from " + strTimeText;
                                }
                                else
                                {
                                    // An interval above 1 puts the count into the text; an
                                    // interval of 1 or less gives the every-day wording.
                                    int intInterval = objDaily.Interval;
                                    if (intInterval > 1)
                                    {
                                        strRecurrenceString = "Occurs everey " + intInterval.ToString() + "days effective " + dtStart.ToShortDateString() + " from " + strTimeText;
                                    }
                                    else
                                    {
                                        strRecurrenceString = "Occurs everey day effective " + dtStart.ToShortDateString() + " from " + strTimeText;
                                    }
                                }
                            }
                            else
                            {
                                dtEnd = objRec.RecurrenceEndDate;
                                if (objDaily.EveryWeekDay)
                                {
                                    strRecurrenceString = "Occurs every weekday effective " + dtStart.ToShortDateString() + " until " + dtEnd.ToShortDateString() + " from " + strTimeText;
                                }
                                else
                                {
                                    int intInterval = objDaily.Interval;
                                    if (intInterval > 1)
                                    {
                                        strRecurrenceString = "Occurs everey " + intInterval.ToString() + "days effective " + dtStart.ToShortDateString() + " until " + dtEnd.ToShortDateString() + " from " + strTimeText;
                                    }
                                    else
                                    {
                                        strRecurrenceString = "Occurs everey day effective " + dtStart.ToShortDateString() + " until " + dtEnd.ToShortDateString() + " from " + strTimeText;
                                    }
                                }
                            }

                        }

                        //Weekly recurrence
                        else if (recurrencePattern.ToLower().Equals("weekly"))
                        {
                            // WeekDays holds day numbers separated by semicolons; MapWeekDays
                            // rewrites them into names, e.g. "1;3" becomes "Monday,Wednesday".
                            Weekly objWeekly = objRec.WeeklyRecurrence;
                            int intInterval = objWeekly.Interval;
                            string strWeekDays = objWeekly.WeekDays;
                            MapWeekDays(ref strWeekDays);

                            if (objWeekly.NoEndDate)
                            {
                                if (intInterval > 1)
                                {
                                    // With interval 2 this reads "Occurs every 2 weeks on
                                    // Monday,Wednesday effective <start date> from <times>". With
                                    // interval 1 the count is dropped, giving "Occurs every
                                    // Monday,Wednesday effective ...".
                                    strRecurrenceString = "Occurs every " + intInterval.ToString() + " weeks on " + strWeekDays + " effective " + dtStart.ToShortDateString() + " from " + strTimeText;
                                }
                                else
                                {
                                    strRecurrenceString = "Occurs every " + strWeekDays + " effective " + dtStart.ToShortDateString() + " from " + strTimeText;
                                }

                            }
                            else
                            {
                                dtEnd = objRec.RecurrenceEndDate;
                                if (intInterval > 1)
                                {
                                    strRecurrenceString = "Occurs every " + intInterval.ToString() + " weeks on " + strWeekDays + " effective " + dtStart.ToShortDateString() + " until " + dtEnd.ToShortDateString() + " from " + strTimeText;
                                }
                                else
                                {
                                    strRecurrenceString = "Occurs every " + strWeekDays + " effective " + dtStart.ToShortDateString() + " until " + dtEnd.ToShortDateString() + " from " + strTimeText;
                                }
                            }
                        }
                        //Monthly recurrence
                        else if (recurrencePattern.ToLower().Equals("monthly"))
                        {
                            objMonthly = objRec.MonthlyRecurrence;
                            // The monthly text depends on the subtype set by
                            // setAbsoluteMonthlyRecurrence or setRelativeMonthlyRecurrence:
                            // AbsMonth names the day number and RelMonth names RepeatforUnit. Any
                            // other subtype leaves the string null. Unlike daily and weekly, the
                            // interval is always written, so interval 1 reads "every 1 months".
                            RecSubType recSubType = objMonthly.RecSubType;
                            int intInterval = objMonthly.Interval;
                            if (objMonthly.NoEndDate)
                            {
                                if (recSubType == RecSubType.AbsMonth)
                                {
                                    strRecurrenceString = "Occurs day " + objMonthly.DayOfMonth + " of every " + intInterval.ToString() + " months effective " + dtStart.ToShortDateString() + " from " + strTimeText;
                                }
                                else if (recSubType == RecSubType.RelMonth)
                                {
                                    strRecurrenceString = "Occurs the " + objMonthly.RepeatforUnit + " of every " + intInterval.ToString() + " months effective " + dtStart.ToShortDateString() + " from " + strTimeText;
                                }

                            }
                            else
                            {
                                dtEnd = objRec.RecurrenceEndDate;
                                if (recSubType == RecSubType.AbsMonth)
                                {
                                    strRecurrenceString = "Occurs day " + objMonthly.DayOfMonth + " of every " + intInterval.ToString() + " months effective " + dtStart.ToShortDateString() + " until " + dtEnd.ToShortDateString() + " from " + strTimeText;
                                }
                                else if (recSubType == RecSubType.RelMonth)
                                {
                                    strRecurrenceString = "Occurs the " + objMonthly.RepeatforUnit + " of every " + intInterval.ToString() + " months effective " + dtStart.ToShortDateString() + " until " + dtEnd.ToShortDateString() + " from " + strTimeText;
                                }

                            }

                        }
                        //Yearly recurrence
                        else if (recurrencePattern.ToLower().Equals("yearly"))
                        {
                            // The yearly text uses the month and weekday enum names. Any subtype
                            // other than AbsMonth takes the relative wording "Occurs the
                            // <RepeatforUnit> <weekday> of <month> ...".
                            objYearly = objRec.YearlyRecurrence;
                            RecSubType recSubType = objYearly.RecSubType;
                            if (objYearly.NoEndDate)
                            {
                                if (recSubType == RecSubType.AbsMonth)
                                {
                                    strRecurrenceString = "Occurs every " + objYearly.MonthOfYearEnum.ToString() + " " + objYearly.DayOfMonth + " effective " + dtStart.ToShortDateString() + " from " + strTimeText;
                                }
                                else
                                {
                                    strRecurrenceString = "Occurs the " + objYearly.RepeatforUnit + " " + objYearly.WeekDaysEnum.ToString() + " of " + objYearly.MonthOfYearEnum.ToString() + " effective " + dtStart.ToShortDateString() + " from " + strTimeText;
                                }

                            }
                            else
                            {
                                dtEnd = objRec.RecurrenceEndDate;
                                if (recSubType == RecSubType.AbsMonth)
                                {
                                    strRecurrenceString = "Occurs every " + objYearly.MonthOfYearEnum.ToString() + " " + objYearly.DayOfMonth + " effective " + dtStart.ToShortDateString() + " until " + dtEnd.ToShortDateString() + " from " + strTimeText;
                                }
                                else
                                {
                                    strRecurrenceString = "Occurs the " + objYearly.RepeatforUnit + " " + objYearly.WeekDaysEnum.ToString() + " of " + objYearly.MonthOfYearEnum.ToString() + " effective " + dtStart.ToShortDateString() + " until " + dtEnd.ToShortDateString() + " from " + strTimeText;
                                }
                            }
                        }
                    }
                    // The result is stored even when it is null, replacing any earlier text.
                    p_objAppointmentItem.RecurrenceString = strRecurrenceString;
                }
                return;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
            }
            finally
            {
                objRec = null;
                strRecurrenceString = null;
                objDaily = null;
                objMonthly = null;
                objYearly = null;
                strTimeText = null;
            }
        }

        #endregion

        #region MapWeekDays

        /// <summary>
        /// Maps weekdas for recurring appointments
        /// </summary>
        /// <param name="p_weekDays">Reference to week string</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MapWeekDays(ref string p_weekDays)
        {
            string strMethodName = "MapWeekDays";
            string strWeekDay = string.Empty;

            try
            {
                // Only the whole string is trimmed, so a token with its own inner space, such as "
                // 1", matches no day. A null input throws here, is logged, and stays null.
                p_weekDays = p_weekDays.Trim();

                string[] arrWeekdays = p_weekDays.Split(';');

                foreach (string tempString in arrWeekdays)
                {
                    // Digits 0 to 6 map to Sunday through Saturday. Every token, recognised or
                    // not, adds a comma, so an unknown token leaves an empty slot: "1;9;3" gives
                    // "Monday,,Wednesday".
                    if (tempString.Equals("0"))
                    {
                        strWeekDay += "Sunday";
                    }
                    else if (tempString.Equals("1"))
                    {
                        strWeekDay += "Monday";
                    }
                    else if (tempString.Equals("2"))
                    {
                        strWeekDay += "Tuesday";
                    }
                    else if (tempString.Equals("3"))
                    {
                        strWeekDay += "Wednesday";
                    }
                    else if (tempString.Equals("4"))
                    {
                        strWeekDay += "Thursday";
                    }
                    else if (tempString.Equals("5"))
                    {
                        strWeekDay += "Friday";
                    }
                    else if (tempString.Equals("6"))
                    {
                        strWeekDay += "Saturday";
                    }
                    strWeekDay += ",";
                }
                // Trim removes commas only at the ends, such as the one after the last day. If an
                // exception occurs, the caller's string is left unchanged.
                strWeekDay = strWeekDay.Trim(',');
                p_weekDays = strWeekDay;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
            }
        }

        #endregion

        #region ReadCalendarPropertiesOnDemand

        /// <summary>
        /// Reads Calendars Properties
        /// </summary>
        /// <param name="xmlData">Stream of calendars</param>
        /// <param name="p_objID">AppointmentID</param>
        /// <param name="p_objAppointment">Appointment object</param>
        /// <param name="p_objMode">Process mode</param>
        /// <param name="p_strFolderPath">Folder path</param>
        /// <param name="p_oZipEntry">Zip file entry</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadCalendarPropertiesOnDemand(string xmlData, AppointmentID p_objID, ref AppointmentItem p_objAppointment, TORTEZA.MailExaminerCommon.Mode p_objMode, string p_strFolderPath, ZipFileObjectEntry p_oZipEntry)
        {
            string strMethodName = "ReadCalendarPropertiesOnDemand";
            XmlDocument oDoc = null;
            XmlNodeList eventsArray = null;

            try
            {
                // A set stop flag returns before any parsing, leaving the appointment as the
                // caller passed it.
                if (m_bStopProcess)
                {
                    return;
                }
                oDoc = new XmlDocument();
                try
                {
                    // A load failure is logged, and the empty document gives no nodes, so the
                    // index step below fails and is logged by the inner catch.
                    oDoc.LoadXml(xmlData);
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError(CLASS_NAME, strMethodName + "[Read Xml]", e);
                }
                eventsArray = oDoc.SelectNodes("appointments/appointment");


                // Builds the same display path as readCalendarProperties: the mailbox name and
                // folder joined with backslashes, with a leading double backslash and a trailing
                // single one.
                string strFolderPath = p_strFolderPath;
                if (strFolderPath.Contains("/"))
                {
                    strFolderPath = strFolderPath.Replace("/", "\\");
                }
                strFolderPath = "\\\\" + m_objMailbox.m_strMailboxName + "\\" + strFolderPath + "\\";
                

                try
                {
                    string p_objUniqueId = p_objID.GetUniqueID();
                    // The entry's m_objIdList maps the ID's unique string to the 1-based position
                    // stored when the document was first enumerated. A missing key yields null,
                    // and the unboxing cast then throws, which the inner catch logs.
                    int i = (int)p_oZipEntry.m_objIdList[p_objUniqueId];
                    p_objUniqueId = null;

                    // Position 1 is eventsArray[0]; the stored number is converted back to a
                    // zero-based index here.
                    XmlElement oCalendarElement = (XmlElement)eventsArray[i - 1];

                    p_objAppointment.m_objIPMClassType = IPMClassType.OL_Calendar;

                    addCalendartoPSTExec(oCalendarElement, ref p_objAppointment, p_objMode, p_strFolderPath);
                    if (p_objAppointment.IsRecurring)
                    {
                        SetRecurrenceString(ref p_objAppointment);
                    }
                    // Unlike the batch path, FolderPath is set only after the fill, and it stays
                    // unset if the lookup or the fill throws.
                    p_objAppointment.FolderPath = strFolderPath;
                    strFolderPath = null;
                }
                catch (Exception creationException3)
                {
                    m_objLogFile.LogError(CLASS_NAME, strMethodName, creationException3);
                }
            }
            catch (Exception oei)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName + "[Error outside for loop ::]", oei);
            }
            finally
            {
                oDoc = null;
                eventsArray = null;
                strMethodName = null;
            }
        }

        #endregion

        #region addCalendartoPSTExec

        /// <summary>
        /// Fills one AppointmentItem in a fixed order. Time zone and offset come first because the
        /// start and end reads take the offset. Then come subject, body, location, categories,
        /// organizer, sensitivity, reminder, the all-day flag, attendees, busy status, recurrence
        /// and category names. One outer catch covers everything after the time zone block, so a
        /// failing step skips the remaining properties. A second block then prepares the save
        /// directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addCalendartoPSTExec(XmlElement oCalendarElement, ref AppointmentItem p_objAppointmentItem, TORTEZA.MailExaminerCommon.Mode p_objMode, string p_strFolderPath)
        {
            // Entry, time zone and exit traces are written through LogError with an empty third
            // argument.
            m_objLogFile.LogError(CLASS_NAME, " === IN addCalendartoPSTExec " , "");
            if (m_bStopProcess)
            {
                return;
            }
            string methodName = "addCalendartoPSTExec";

            string f_StrDateTimeTemp;
            string EndTime;
            string AppMailTo;
            string AppMailCC;
            string AppMailBcc;
            string AppRecepientType;
            string AppMeettingStatus;
            string Category;
            string recepient;
            string digitalSignature;

            // Starting from the DateTime.MinValue text makes the check before the start-time read
            // true, so the start time is read from the element.
            f_StrDateTimeTemp = DateTime.MinValue.ToString();
            recepient = null;

            try
            {
                try
                {
                    // m_strTimeToReturn is a field, not a local. It is reset here for every
                    // appointment and then passed into readHeaderDateValues for both times.
                    m_strTimeToReturn = "+00.00";
                    m_strZone = RetrieveProperties("OPFCalendarEventCopyTimeZone", oCalendarElement);
                    try
                    {
                        int strOpen = -1;
                        // recepient becomes the text after the closing parenthesis, with its
                        // leading space kept: "(UTC-05:00) Eastern Time" gives " Eastern Time".
                        // Without both parentheses it stays null, and all three time zone
                        // properties are set to null.
                        strOpen = m_strZone.IndexOf("(");
                        int strClose = m_strZone.IndexOf(")");
                        if (strOpen != -1 && strClose != -1)
                        {
                            recepient = m_strZone.Substring(strClose+ 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, methodName + "[While getting TimeZone string]", ex);
                    }

                    m_objLogFile.LogError(CLASS_NAME, " === Timezhone is ---- " + recepient, "");

                    p_objAppointmentItem.TimeZone = recepient;
                    p_objAppointmentItem.EndTimeZone = recepient;
                    p_objAppointmentItem.StartTimeZone = recepient;

                    // Only the literal "(UTC)" counts as zero offset; every other zone takes the
                    // offset from fixed character positions.
                    if (m_strZone.Contains("(UTC)"))
                    {
                        
                        m_strTimeToReturn = "+00:00";
                        m_objLogFile.LogError(CLASS_NAME, " === contains UTC so  m_strTimeToReturn is +00:00.", "");
                    }
                    else
                    {
                        // For a zone such as "(UTC-05:00) Eastern Time", characters 4 to 9 give
                        // "-05:00". A string shorter than ten characters throws here.
                        // In that case m_strTimeToReturn keeps the UTC value set above, and the
                        // start and end times below are read with that offset.
                        m_strTimeToReturn = m_strZone.Substring(4, 6);

                        m_objLogFile.LogError(CLASS_NAME, " === m_strTimeToReturn is :- " + m_strTimeToReturn, "");
                    }

                    

                    // The offset is kept with a dot for the date reads and without any separator
                    // for the offset properties: "-05:00" gives "-05.00" and "-0500", and the UTC
                    // case gives "+00.00" and "+0000".
                    m_strTimeToReturn = m_strTimeToReturn.Replace(':', '.');
                    digitalSignature = m_strTimeToReturn.Replace(".", "");
                    p_objAppointmentItem.StartTimeZoneOffset = digitalSignature;
                    p_objAppointmentItem.EndTimeZoneOffset = digitalSignature;
                }
                catch (Exception ex)
                {
                    // A failure here is logged, and processing continues with whatever value
                    // m_strTimeToReturn held at that point.
                    m_objLogFile.LogError(CLASS_NAME, methodName + "addCalendartoPSTExec(TimeZoneString) ::" + m_strZone, ex);
                }

                if (((f_StrDateTimeTemp != null) && f_StrDateTimeTemp == DateTime.MinValue.ToString()))
                {
                    f_StrDateTimeTemp = readHeaderDateValues("OPFCalendarEventCopyStartTime", oCalendarElement, m_strTimeToReturn);
                }
                m_objLogFile.LogError(CLASS_NAME, " === IN  f_StrDateTimeTemp 1 is :- " + f_StrDateTimeTemp, "");
                // Convert.ToDateTime throws on text it cannot parse, which jumps to the outer
                // catch and leaves every later property unset.
                p_objAppointmentItem.Start = System.Convert.ToDateTime(f_StrDateTimeTemp);
                EndTime = readHeaderDateValues("OPFCalendarEventCopyEndTime", oCalendarElement, m_strTimeToReturn);
                m_objLogFile.LogError(CLASS_NAME, " === IN  EndTime 1 is :- " + EndTime, "");
                p_objAppointmentItem.End = System.Convert.ToDateTime(EndTime);
                p_objAppointmentItem.Subject = RetrieveProperties("OPFCalendarEventCopySummary", oCalendarElement);
                p_objAppointmentItem.Body = RetrieveProperties("OPFCalendarEventCopyDescriptionPlain", oCalendarElement);
                p_objAppointmentItem.Location = RetrieveProperties("OPFCalendarEventCopyLocation", oCalendarElement);
                p_objAppointmentItem.Categories = RetrieveProperties("OPFCalendarEventCopyCategoryList", oCalendarElement);
                // Single is the default type; the all-day branch below overrides it.
                p_objAppointmentItem.AppoinmentType = TORTEZA.SysMessagingItems.AppoinmentType.Single;


                p_objAppointmentItem.Organizer = RetrieveProperties("OPFCalendarEventCopyOrganizer", oCalendarElement);

                // Convert.ToInt32 returns 0 for a null string but throws on empty or non-numeric
                // text, which ends the fill through the outer catch.
                p_objAppointmentItem.Sensitivity = Convert.ToInt32(RetrieveProperties("OPFCalendarEventGetIsPrivate", oCalendarElement));

                AppMeettingStatus = RetrieveProperties("OPFCalendarEventGetHasReminder", oCalendarElement);

                // Only "1" and "0" change ReminderSet; any other value leaves it as it was.
                if (AppMeettingStatus == "1")
                {
                    AppMeettingStatus = null;

                    p_objAppointmentItem.ReminderSet = true;
                    string msgCLassType = RetrieveProperties("OPFCalendarEventCopyReminderDelta", oCalendarElement);

                    if (msgCLassType != null && msgCLassType != "")
                    {
                        // The delta is treated as seconds. Integer division truncates toward zero
                        // and Math.Abs drops the sign, so "-900" gives 15 minutes and "-90" gives
                        // 1.
                        p_objAppointmentItem.ReminderMinutesBeforeStart = Math.Abs(Convert.ToInt32(msgCLassType) / 60);
                        msgCLassType = null;
                    }
                }
                else if (AppMeettingStatus == "0")
                {
                    AppMeettingStatus = null;
                    p_objAppointmentItem.ReminderSet = false;
                }

                Category = RetrieveProperties("OPFCalendarEventGetIsAllDayEvent", oCalendarElement);

                // Only "0" and "1" change AllDayEvent. The value "1" also switches the appointment
                // type from Single to AllDayEvent.
                if (Category == "0")
                {
                    Category = null;
                    p_objAppointmentItem.AllDayEvent = false;
                }
                else if (Category == "1")
                {
                    Category = null;
                    p_objAppointmentItem.AllDayEvent = true;
                    p_objAppointmentItem.AppoinmentType = TORTEZA.SysMessagingItems.AppoinmentType.AllDayEvent;
                }



                // Attendee nodes are selected with a descendant search on a copy of the element,
                // so the element itself is not changed.
                XmlNodeList objAppointmentAttendee = oCalendarElement.Clone().SelectNodes("//OPFCalendarEventCopyAttendeeList//appointmentAttendee");
                AppMailTo = "";
                AppMailCC = "";
                AppRecepientType = "";
                AppMeettingStatus = "";

                // Each attendee with an address attribute appends its address and a semicolon, so
                // two attendees A and B give "A;B" once the trailing semicolon is cut.
                // MeetingStatus is overwritten for each attendee, so the last one with a status
                // attribute sets it.
                foreach (XmlNode childNode in objAppointmentAttendee)
                {
                    //REUSABLE APPMAILTO VARIABLE TO GET ADDRESS OF ATTENDEE
                    if (childNode.Attributes["OPFCalendarAttendeeAddress"] != null)
                    {
                        AppMailTo = AppMailTo + RetrieveAttendee("OPFCalendarAttendeeAddress", childNode) + ";";
                    }
                    //REUSABLE APPMAILCC VARIABLE TO GET NAME OF ATTENDEE
                    if (childNode.Attributes["OPFCalendarAttendeeName"] != null)
                    {
                        AppMailCC = AppMailCC + RetrieveAttendee("OPFCalendarAttendeeName", childNode) + ",";
                    }
                    //REUSABLE APPRECEPIENTTYPE VARIABLE TO GET ATTENDEE TYPE LIKE REQUIRED OR OPTIONAL
                    if (childNode.Attributes["OPFCalendarAttendeeType"] != null)
                    {
                        AppRecepientType = AppRecepientType + RetrieveAttendee("OPFCalendarAttendeeType", childNode) + ",";
                    }
                    //REUSABLE APPMEETTINGSTATUS VARIABLE TO GET ATTENDEE STATUS
                    if (childNode.Attributes["OPFCalendarAttendeeStatus"] != null)
                    {
                        AppMeettingStatus = RetrieveAttendee("OPFCalendarAttendeeStatus", childNode);
                        p_objAppointmentItem.MeetingStatus = Convert.ToInt32(AppMeettingStatus);
                    }
                }

                AppMailTo = AppMailTo.TrimEnd(';');
                AppMailCC = AppMailCC.TrimEnd(',');
                AppRecepientType = AppRecepientType.TrimEnd(',');
                // Only the joined addresses are stored on the item, as its To value.
                p_objAppointmentItem.To = AppMailTo;
                AppMailTo = null;
                AppMailCC = null;
                AppRecepientType = null;

                // As with sensitivity, a null value gives 0, while empty or non-numeric text
                // throws into the outer catch.
                p_objAppointmentItem.BusyStatus = Convert.ToInt32(RetrieveProperties("OPFCalendarEventCopyFreeBusyStatus", oCalendarElement));

                string f_strIsRecurringEvent = string.Empty;
                // XmlNodeList returns null for an index past its end, so a missing recurrence tag
                // leaves the flag empty and the event is treated as non-recurring.
                if (oCalendarElement.GetElementsByTagName("OPFCalendarEventIsRecurring")[0] != null)
                {
                    f_strIsRecurringEvent = RetrieveProperties("OPFCalendarEventIsRecurring", oCalendarElement);
                }

                if (f_strIsRecurringEvent == "1")
                {
                    f_strIsRecurringEvent = null;

                    Recurrence mailItemRecurrence = new Recurrence();
                    p_objAppointmentItem.IsRecurring = true;
                    RecProperties objRecProp = new RecProperties();
                    // Each known pattern name picks the RecType and RecPattern. getRecurrence then
                    // fills objRecProp from the element, and the matching set method copies those
                    // values into a typed daily, weekly, monthly or yearly object. An unknown or
                    // empty name sets no typed object, but the start date and duration below are
                    // still read from objRecProp.
                    string f_strRecurrence = RetrieveProperties("OPFRecurrencePatternType", oCalendarElement);
                    mailItemRecurrence.MoveRecurrence = TORTEZA.SysMessagingItems.MoveRecurrence.NORMAL;
                    if (!string.IsNullOrEmpty(f_strRecurrence) && f_strRecurrence != null)
                    {
                        switch (f_strRecurrence)
                        {
                            case "OPFRecurrencePatternAbsoluteYearly":
                                mailItemRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Yearly;
                                getRecurrence(oCalendarElement, ref objRecProp, RecPattern.AbsoluteYearly);
                                Yearly objYearRecAbs = new Yearly();
                                setAbsoluteYearlyRecurrence(objRecProp, ref objYearRecAbs);
                                mailItemRecurrence.YearlyRecurrence = objYearRecAbs;
                                objYearRecAbs = null;
                                break;

                            case "OPFRecurrencePatternRelativeYearly":
                                mailItemRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Yearly;
                                getRecurrence(oCalendarElement, ref objRecProp, RecPattern.RelativeYearly);
                                Yearly objYearRecRel = new Yearly();
                                setRelativeYearlyRecurrence(objRecProp, ref objYearRecRel);
                                mailItemRecurrence.YearlyRecurrence = objYearRecRel;
                                objYearRecRel = null;
                                break;

                            case "OPFRecurrencePatternDaily":
                                mailItemRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Daily;
                                getRecurrence(oCalendarElement, ref objRecProp, RecPattern.Daily);
                                Daily objDailyRec = new Daily();
                                setDailyRecurrence(objRecProp, ref objDailyRec);
                                mailItemRecurrence.DailyRecurrence = objDailyRec;
                                objDailyRec = null;
                                break;

                            case "OPFRecurrencePatternAbsoluteMonthly":
                                mailItemRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Monthly;
                                getRecurrence(oCalendarElement, ref objRecProp, RecPattern.AbsoluteMonthly);
                                Monthly objMonthRecAbs = new Monthly();
                                setAbsoluteMonthlyRecurrence(objRecProp, ref objMonthRecAbs);
                                mailItemRecurrence.MonthlyRecurrence = objMonthRecAbs;
                                objMonthRecAbs = null;
                                break;

                            case "OPFRecurrencePatternRelativeMonthly":
                                mailItemRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Monthly;
                                getRecurrence(oCalendarElement, ref objRecProp, RecPattern.RelativeMonthly);
                                Monthly objMonthRecRel = new Monthly();
                                setRelativeMonthlyRecurrence(objRecProp, ref objMonthRecRel);
                                mailItemRecurrence.MonthlyRecurrence = objMonthRecRel;
                                objMonthRecRel = null;
                                break;

                            case "OPFRecurrencePatternWeekly":
                                mailItemRecurrence.RecurrencePattern = TORTEZA.SysMessagingItems.RecType.Weekly;
                                getRecurrence(oCalendarElement, ref objRecProp, RecPattern.Weekly);
                                Weekly objWeeklyRec = new Weekly();
                                setWeeklyRecurrence(objRecProp, ref objWeeklyRec);
                                mailItemRecurrence.WeeklyRecurrence = objWeeklyRec;
                                objWeeklyRec = null;
                                break;
                        }
                    }
                    f_strRecurrence = null;
                    mailItemRecurrence.RecurrenceStartDate = DateTime.Parse(objRecProp.StrStartDate);
                    // An end date is parsed only when the pattern is bounded and its text is not
                    // the "No End Date" marker; otherwise RecurrenceEndDate keeps the Recurrence
                    // object's default.
                    if (!objRecProp.BNoEndDate && !objRecProp.StrEndDate.Equals("No End Date"))
                    {
                        mailItemRecurrence.RecurrenceEndDate = DateTime.Parse(objRecProp.StrEndDate);
                    }
                    mailItemRecurrence.Duration = objRecProp.IntDuration;

                    // The recurrence is attached last, so callers that run SetRecurrenceString see
                    // it only with its dates already filled.
                    p_objAppointmentItem.RecurrenceObject = mailItemRecurrence;
                    mailItemRecurrence = null;
                }

                f_strIsRecurringEvent = null;

                Category = "";
                // The category text read earlier is replaced by names from OPFCategoryCopyName
                // attributes when any exist, e.g. Work and Travel give "Work,Travel". When there
                // are none, the earlier value stays.
                XmlNode objCategoryList = oCalendarElement.Clone().SelectSingleNode("//OPFCalendarEventCopyCategoryList");

                if (objCategoryList != null)
                {
                    foreach (XmlNode childNode in objCategoryList)
                    {
                        if (childNode.Attributes["OPFCategoryCopyName"] != null)
                        {
                            Category = Category + childNode.Attributes["OPFCategoryCopyName"].Value + ",";
                        }
                    }
                }
                if (!string.IsNullOrEmpty(Category))
                {
                    p_objAppointmentItem.Categories = Category.TrimEnd(',');
                    Category = null;
                }
            }
            catch (Exception creationException3)
            {
                m_objLogFile.LogError(CLASS_NAME, methodName, "addCalendartoPSTExec -> Error at iterating calendars::" + creationException3.Message + creationException3.StackTrace);
            }

            try
            {
                // A stop request after the fill skips the directory step; the item keeps its
                // filled properties.
                if (m_bStopProcess)
                {
                    return;
                }
                string pathName = null;
                if (p_strFolderPath.Contains("/"))
                {
                    p_strFolderPath = p_strFolderPath.Replace("/", "\\");
                }
                // The folder argument is overwritten with m_sPathToSave, so the directory checked
                // and created here is the save location. The parameter is passed by value, so the
                // caller's path is not changed.
                p_strFolderPath = m_sPathToSave;
                if (!Directory.Exists(p_strFolderPath))
                {
                    Directory.CreateDirectory(p_strFolderPath);
                }

                // Exceptions in this block are logged under their own tag and do not undo the
                // properties set above.
                if (Mode.Calendar.Equals(p_objMode))
                {
                    File.Delete(pathName);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, methodName + "[Generate ICS File]", ex);
            }
            m_objLogFile.LogError(CLASS_NAME, " === OUT addCalendartoPSTExec ", "");
        }

        #endregion

        #region setWeeklyRecurrence

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setWeeklyRecurrence(RecProperties p_objRecProp, ref Weekly p_objWeekly)
        {
            string strMethodName = "setWeeklyRecurrence";
            try
            {
                // Interval and NoEndDate are copied before the weekday text is touched, so they
                // survive a failure there.
                p_objWeekly.Interval = p_objRecProp.IntInterval;
                p_objWeekly.NoEndDate = p_objRecProp.BNoEndDate;
                if (!string.IsNullOrEmpty(p_objRecProp.strWeekDaysNum))
                {
                    // Removes the last semicolon, so "1;3;5;" becomes "1;3;5", the form that
                    // MapWeekDays splits. Text without a semicolon makes LastIndexOf return -1 and
                    // Remove throw; the outer catch logs it, and WeekDays and Occurrence stay
                    // unset.
                    int count = p_objRecProp.strWeekDaysNum.LastIndexOf(";");
                    p_objRecProp.strWeekDaysNum = p_objRecProp.strWeekDaysNum.Remove(count, 1);
                    p_objWeekly.WeekDays = p_objRecProp.strWeekDaysNum;
                }
                try
                {
                    // Occurrence is parsed in its own try, so a non-numeric count is logged
                    // without losing the values above; empty text leaves Occurrence unset.
                    if (!string.IsNullOrEmpty(p_objRecProp.StrOccurrences))
                    {
                        p_objWeekly.Occurrence = int.Parse(p_objRecProp.StrOccurrences);
                    }
                }
                catch (Exception oee)
                {
                    m_objLogFile.LogError(CLASS_NAME, strMethodName + "[Set Occurrence]", oee);
                }

            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, e);
            }
            strMethodName = null;
        }

        #endregion

        #region setDailyRecurrence

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setDailyRecurrence(RecProperties p_objRecProp, ref Daily p_objDaily)
        {
            string strMethodName = "setDailyRecurrence";
            try
            {
                // Only interval, end flag and occurrence count are copied; SetRecurrenceString
                // reads Interval and NoEndDate from this object.
                p_objDaily.Interval = p_objRecProp.IntInterval;
                p_objDaily.NoEndDate = p_objRecProp.BNoEndDate;
                try
                {
                    if (!string.IsNullOrEmpty(p_objRecProp.StrOccurrences))
                    {
                        p_objDaily.Occurrence = int.Parse(p_objRecProp.StrOccurrences);
                    }
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError(CLASS_NAME, strMethodName, e);
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, e);
            }
            strMethodName = null;
        }

        #endregion

        #region setRelativeMonthlyRecurrence

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setRelativeMonthlyRecurrence(RecProperties p_objRecProp, ref Monthly p_objMonthly)
        {
            string strMethodName = "setRelativeMonthlyRecurrence";
            try
            {
                // The subtype is set first; SetRecurrenceString uses RelMonth to choose the
                // RepeatforUnit wording.
                p_objMonthly.RecSubType = TORTEZA.SysMessagingItems.RecSubType.RelMonth;
                p_objMonthly.Interval = p_objRecProp.IntInterval;
                p_objMonthly.NoEndDate = p_objRecProp.BNoEndDate;
                if (!string.IsNullOrEmpty(p_objRecProp.strWeek_day))
                {
                    // Drops the final semicolon in the same way as the weekly case, so text with
                    // no semicolon throws and leaves Week_Day and Occurrence unset.
                    int count = p_objRecProp.strWeek_day.LastIndexOf(";");
                    p_objRecProp.strWeek_day = p_objRecProp.strWeek_day.Remove(count, 1);
                    p_objMonthly.Week_Day = p_objRecProp.strWeek_day;
                }
                try
                {
                    if (!string.IsNullOrEmpty(p_objRecProp.StrOccurrences))
                    {
                        p_objMonthly.Occurrence = int.Parse(p_objRecProp.StrOccurrences);
                    }
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError(CLASS_NAME, strMethodName, e);
                }

            }
            catch (Exception oee)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, oee);
            }
            strMethodName = null;
        }

        #endregion

        #region setAbsoluteMonthlyRecurrence

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setAbsoluteMonthlyRecurrence(RecProperties p_objRecProp, ref Monthly p_objMonthly)
        {
            string strMethodName = "setAbsoluteMonthlyRecurrence";
            try
            {
                // AbsMonth makes SetRecurrenceString use DayOfMonth, which is copied as text
                // without being parsed.
                p_objMonthly.RecSubType = RecSubType.AbsMonth;
                p_objMonthly.DayOfMonth = p_objRecProp.StrDayOfMonth;
                p_objMonthly.Interval = p_objRecProp.IntInterval;
                p_objMonthly.NoEndDate = p_objRecProp.BNoEndDate;
                try
                {
                    if (!string.IsNullOrEmpty(p_objRecProp.StrOccurrences))
                    {
                        p_objMonthly.Occurrence = int.Parse(p_objRecProp.StrOccurrences);
                    }
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError(CLASS_NAME, strMethodName + "[While parsing Occurrence]", e);
                }

            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName + "[Main Method]", e);
            }
            strMethodName = null;
        }



        #endregion


    }
}
