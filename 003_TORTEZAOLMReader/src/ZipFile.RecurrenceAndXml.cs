/*
 * Reads calendar, task and note data out of XML elements into reader objects, and turns recurrence
 * strings into the enum values of a yearly pattern. getRecurrence (calendar) and getTaskRecurrence
 * (task) copy start, end, interval, duration, month, week and day flags from an element into a
 * RecProperties; setRelativeYearlyRecurrence and setAbsoluteYearlyRecurrence then read StrMonth,
 * StrWeek, StrWeekDays, StrDayOfMonth and StrOccurrences from such an object and map them through
 * setMonthValue, setWeekValue and setDayValue. RetrieveProperties is the shared lookup that turns
 * a missing tag into "". SplittingXMLContent cuts contact XML text into one string per record, and
 * processSingleNote fills a NoteItem. Each method catches its own exceptions and logs them through
 * m_objLogFile instead of throwing, so a failure leaves its output only partly filled.
 */
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using System;
using System.Xml;
using System.Collections;
using System.Xml.Schema;
using System.Resources;
using System.Collections.Generic;
using TORTEZA.OLMReader.Reader;
using TORTEZA.MailExaminerCommon;
using System.Text.RegularExpressions;


namespace TORTEZA.OLMReader
{
    public partial class ZipFile
    {
        #region Function Headers
        /// <summary>
        /// Fills a "ThePattern" yearly recurrence, such as the second Tuesday of March, from string
        /// fields of RecProperties. For example StrMonth "3", StrWeek "2" and StrWeekDays "Tuesday"
        /// give March, Second and Tuesday; setDayValue lowercases "Tuesday" before matching.
        /// </summary>
        void setRelativeYearlyRecurrence(RecProperties p_objRecProp, ref Yearly p_objYearly)
        {
           string FUNCTION_NAME = "setRelativeYearlyRecurrence";
            try
            {
                // These locals are what gets stored whenever a helper below matches no case,
                // because the helpers write their ref argument only on a match.
                Months   objMonth = new Months();
                Weeks    objweek = new Weeks();
                WeekDays objWeekDays = new WeekDays();

                p_objYearly.RecSubType = RecSubType.ThePattern;
                setMonthValue(p_objRecProp.StrMonth, ref objMonth);
                p_objYearly.MonthOfYearEnum = objMonth;
                setWeekValue(p_objRecProp.StrWeek, ref objweek);
                p_objYearly.WeekEnum = objweek;
                setDayValue(p_objRecProp.StrWeekDays, ref objWeekDays);
                p_objYearly.WeekDaysEnum = objWeekDays;
                p_objYearly.Interval = p_objRecProp.IntInterval;
                p_objYearly.NoEndDate = p_objRecProp.BNoEndDate;

                // A separate try means a bad occurrence count, such as "abc", only skips
                // Occurrence; the month, week, day, interval and end flag set above are kept.
                try
                {
                    // Null or empty means no count was read, and Occurrence keeps whatever value
                    // it already had.
                    if (!string.IsNullOrEmpty(p_objRecProp.StrOccurrences))
                        p_objYearly.Occurrence = Int32.Parse(p_objRecProp.StrOccurrences);
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[While parsing Occurrence]", ex);
                }
            }
            catch(Exception ex)
            {
                // Any other failure, for example setDayValue being handed null, is logged here,
                // and the fields assigned before it stay set.
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[Main Method]", ex);
            }
            finally
            {
                FUNCTION_NAME = null;
            }
        }

        /// <summary>
        /// Fills a "TheDay" yearly recurrence, a fixed day in a fixed month, such as StrMonth "12"
        /// with StrDayOfMonth "25". Only the month goes through a lookup; the day of month is
        /// copied as a string without parsing.
        /// </summary>
        void setAbsoluteYearlyRecurrence(RecProperties p_objRecProp, ref Yearly p_objYearly)
        { 
             string FUNCTION_NAME = "setAbsoluteYearlyRecurrence";
            try
            {
                p_objYearly.RecSubType = RecSubType.TheDay; // Absolute type
                Months objMonth = new Months();
                setMonthValue(p_objRecProp.StrMonth, ref objMonth);
                p_objYearly.MonthOfYearEnum = objMonth;
                p_objYearly.DayOfMonth = p_objRecProp.StrDayOfMonth;
                p_objYearly.Interval = p_objRecProp.IntInterval;
                p_objYearly.NoEndDate = p_objRecProp.BNoEndDate;

                try
                {
                    if (!string.IsNullOrEmpty(p_objRecProp.StrOccurrences))
                        p_objYearly.Occurrence = Int32.Parse(p_objRecProp.StrOccurrences);
                }
                catch (Exception ex)
                {
                    // Only the exception message is passed to the log here, where the relative
                    // version passes the whole exception.
                    m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[While parsing Occurrence]", ex.Message);
                }
            }
            catch(Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "Main Method", ex.Message);
            }
            finally
            {
                FUNCTION_NAME = null;
            }
        }

        /// <summary>
        /// Maps a day name to WeekDays without regard to case, so "Monday" and "MONDAY" both match.
        /// A value that matches no case, such as the concatenated "MondayFriday" that the weekly
        /// branch of getRecurrence builds, leaves p_objWeekDay unchanged. A null p_strDay throws at
        /// ToLower and is logged, also leaving the value unchanged.
        /// </summary>
        void setDayValue(string p_strDay, ref WeekDays  p_objWeekDay)
        {           
            string FUNCTION_NAME = "setDayValue";
            try
            {
                string strDay = p_strDay.ToLower();

                switch (strDay)
                {
                    case "monday":
                        p_objWeekDay = WeekDays.Monday;
                        break;
                    case "tuesday":
                        p_objWeekDay = WeekDays.Tuesday;
                        break;
                    case "wednesday":
                        p_objWeekDay = WeekDays.Wednesday;
                        break;
                    case "thursday":
                        p_objWeekDay = WeekDays.Thursday;
                        break;
                    case "friday":
                        p_objWeekDay = WeekDays.Friday;
                        break;
                    case "saturday":
                        p_objWeekDay = WeekDays.Saturday;
                        break;
                    case "sunday":
                        p_objWeekDay = WeekDays.Sunday;
                        break;
                    // Both spellings map to AllDay; the "allDays" value that getRecurrence stores
                    // becomes "alldays" after lowercasing and lands here.
                    case "allday":
                    case "alldays":
                        p_objWeekDay = WeekDays.AllDay;
                        break;
                    case "weekdays":
                        p_objWeekDay = WeekDays.WeekDay;
                        break;
                    case "weekenddays":
                        p_objWeekDay = WeekDays.WeekendDay;
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
            }
            finally
            {
                FUNCTION_NAME = null;
            }
        }

        /// <summary>
        /// Maps a week number string to Weeks by exact match, so " 1" or "01" match nothing.
        /// Switching on a null string matches no case and does not throw, so null leaves the value
        /// unchanged without logging.
        /// </summary>
        void setWeekValue(string p_strWeek, ref Weeks p_objWeek)
        {
            string FUNCTION_NAME = "setWeekValue";
            try
            {
                switch (p_strWeek)
                {
                    case "1":   
                        p_objWeek = Weeks.First;           
                        break;
                    case "2":
                        p_objWeek = Weeks.Second;
                        break;
                    case "3":
                        p_objWeek = Weeks.Third;
                        break;
                    case "4":
                        p_objWeek = Weeks.Fourth;
                        break;
                    // A fifth week is mapped to Last, so "5" and the last week of the month give
                    // the same result.
                    case "5":
                        p_objWeek = Weeks.Last;
                        break;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
            }
            finally
            {
                FUNCTION_NAME = null;
            }
        }

        /// <summary>
        /// Maps "1" to "12" onto Months by exact match. Lowercasing has no effect on digits, but a
        /// null p_strMonth throws there and is logged; "01" or "13" leave the value unchanged.
        /// </summary>
        void setMonthValue(string p_strMonth, ref Months p_objMonth)
        {
            string FUNCTION_NAME = "setMonthValue";
            try
            {
                string strMonth = p_strMonth.ToLower();

                switch (strMonth)
                {
                    case "1":
                        p_objMonth = Months.January;
                        break;
                    case "2":                   
                        p_objMonth = Months.February;
                        break;
                    case "3":                  
                        p_objMonth = Months.March;
                        break;
                    case "4":                   
                        p_objMonth = Months.April;
                        break;
                    case "5":                 
                        p_objMonth = Months.May;
                        break;
                    case "6":                  
                        p_objMonth = Months.June;
                        break;
                    case "7":                   
                        p_objMonth = Months.July;
                        break;
                    case "8":                  
                        p_objMonth = Months.August;
                        break;
                    case "9":                  
                        p_objMonth = Months.September;
                        break;
                    case "10":                   
                        p_objMonth = Months.October;
                        break;
                    case "11":                   
                        p_objMonth = Months.November;
                        break;
                    case "12":                  
                        p_objMonth = Months.December;
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
            }
            finally
            {
                FUNCTION_NAME = null;
            }
        }

        /// <summary>
        /// This function reads the xml element passed as argument and fills the RecProperties reference variable, for
        /// setting the Recurrence in a Task.
        /// </summary>
        /// <param name="p_objXMLElement">The object of the node which is to be read for recurrence properties</param>
        /// <param name="p_objCalProp">The object reference of type RecProperties for recurrence</param>
        /// <param name="p_strRecPattern">The recurrence pattern</param>
        void getTaskRecurrence(System.Xml.XmlElement p_objXMLElement, ref RecProperties p_objCalProp, string p_strRecPattern)
        {
            // Logs under the same name as the calendar method, so log entries from the two methods
            // carry the same label.
            string FUNCTION_NAME = "getRecurrence";
            #region Variables
            // TimeZone.ToLocalTime treats a DateTime whose Kind is not Local as UTC and shifts it
            // by the machine's offset; on a machine at UTC+2, a parsed 10:00 becomes 12:00. Only
            // this task version converts; getRecurrence keeps the parsed time as it is.
            TimeZone currentTimeZone = TimeZone.CurrentTimeZone;
            String sEndDateCAL = null;
            String sIntervalCAL = null;
            String sMonthCal = null;
            String sDayOfMonth = null;
            String sWeek = null;
            #endregion

            try
            {
                // If the date text cannot be converted, the exception goes to the outer catch and
                // every later field of p_objCalProp stays unset. ToString stores the date in the
                // current culture's format.
                p_objCalProp.StrStartDate = currentTimeZone.ToLocalTime(Convert.ToDateTime(this.readHeaderDateValues("OPFRecurrenceCopyStartDate", p_objXMLElement, this.m_strTimeToReturn))).ToString();
                // An OPFRecurrenceIsNoEnd value of "1" stores the literal "No End Date" and sets
                // BNoEndDate; in that case no occurrence count is read.
                if (RetrieveProperties("OPFRecurrenceIsNoEnd", p_objXMLElement).Equals("1"))
                {
                    p_objCalProp.StrEndDate = "No End Date";
                    p_objCalProp.BNoEndDate = true;
                }
                else
                {
                    // The occurrence count is kept as a string; setRelativeYearlyRecurrence and
                    // setAbsoluteYearlyRecurrence parse it into Occurrence later.
                    p_objCalProp.StrEndDate = currentTimeZone.ToLocalTime(Convert.ToDateTime(this.readHeaderDateValues("OPFRecurrenceCopyEndDate", p_objXMLElement, this.m_strTimeToReturn))).ToString();
                    sEndDateCAL = RetrieveProperties("OPFRecurrenceGetOccurenceCount", p_objXMLElement);
                    // RetrieveProperties returns "" rather than null for a missing tag, so calling
                    // Equals here does not throw.
                    if (!sEndDateCAL.Equals(""))
                    {
                        p_objCalProp.StrOccurrences = sEndDateCAL;
                    }
                }

                sIntervalCAL = RetrieveProperties("OPFRecurrencePatternInterval", p_objXMLElement);
                if (!sIntervalCAL.Equals(""))
                {
                    // For example "2" gives 2; a non-numeric value throws a FormatException, which
                    // skips everything below through the outer catch.
                    p_objCalProp.IntInterval = Convert.ToInt32(sIntervalCAL);
                }

                int calDuration = 0;
                DateTime calStartTime = DateTime.Now;
                // The task's duration runs from the event start time to the task due date, both
                // converted to local time.
                calStartTime = currentTimeZone.ToLocalTime(Convert.ToDateTime(this.readHeaderDateValues("OPFCalendarEventCopyStartTime", p_objXMLElement, this.m_strTimeToReturn)));
                DateTime calEndTime = DateTime.Now;
                calEndTime = currentTimeZone.ToLocalTime(Convert.ToDateTime(this.readHeaderDateValues("OPFTaskCopyDueDateTime", p_objXMLElement, this.m_strTimeToReturn)));

                // Returns the gap in minutes, with a negative gap turned into a time that wraps
                // past midnight.
                this.calculateTimeDuration(calStartTime, calEndTime, out calDuration);
                p_objCalProp.IntDuration = calDuration;

                // Month, day of month and week are stored as raw strings; the set*Value helpers
                // turn them into enums later. An empty value leaves the existing field untouched.
                sMonthCal = this.RetrieveProperties("OPFRecurrencePatternMonth", p_objXMLElement);
                if (!sMonthCal.Equals(""))
                {
                    p_objCalProp.StrMonth = sMonthCal;
                }

                sDayOfMonth = this.RetrieveProperties("OPFRecurrencePatternDayOfMonth", p_objXMLElement);
                if (!sDayOfMonth.Equals(""))
                {
                    p_objCalProp.StrDayOfMonth = sDayOfMonth;
                }

                sWeek = this.RetrieveProperties("OPFRecurrencePatternWeek", p_objXMLElement);
                if (!sWeek.Equals(""))
                {
                    p_objCalProp.StrWeek = sWeek;
                }

                #region Weekly
                // == on strings compares values. In the weekly case each flagged day is appended,
                // so Monday and Friday give StrWeekDays "MondayFriday" and strWeekDaysNum "1;5;".
                // Sunday is numbered 0 and checked last, so Monday with Sunday gives "1;0;". +=
                // appends to whatever the object already held; a null field simply becomes the new
                // text.
                if (p_strRecPattern == RecPattern.Weekly)
                {
                    if (RetrieveProperties("monday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays += DayOfWeek.Monday.ToString();
                        p_objCalProp.strWeekDaysNum += "1;";
                    }
                    if (RetrieveProperties("tuesday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays += DayOfWeek.Tuesday.ToString();
                        p_objCalProp.strWeekDaysNum += "2;";
                    }
                    if (RetrieveProperties("wednesday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays += DayOfWeek.Wednesday.ToString();
                        p_objCalProp.strWeekDaysNum += "3;";
                    }
                    if (RetrieveProperties("thursday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays += DayOfWeek.Thursday.ToString();
                        p_objCalProp.strWeekDaysNum += "4;";
                    }
                    if (RetrieveProperties("friday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays += DayOfWeek.Friday.ToString();
                        p_objCalProp.strWeekDaysNum += "5;";
                    }
                    if (RetrieveProperties("saturday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays += DayOfWeek.Saturday.ToString();
                        p_objCalProp.strWeekDaysNum += "6;";
                    }
                    if (RetrieveProperties("sunday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays += DayOfWeek.Sunday.ToString();
                        p_objCalProp.strWeekDaysNum += "0;";
                    }
                }
                #endregion

                #region Monthly and Yearly Relative
                else
                {
                    // For other patterns StrWeekDays is overwritten, so only the last flagged day
                    // remains, while strWeek_day collects "week.day;" pairs. With sWeek "2" and
                    // Tuesday and Thursday flagged, StrWeekDays is "Thursday" and strWeek_day is
                    // "2.2;2.4;"; an empty sWeek gives ".2;.4;".
                    if (RetrieveProperties("monday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays = DayOfWeek.Monday.ToString();
                        p_objCalProp.strWeek_day += sWeek + ".1;";
                    }
                    if (RetrieveProperties("tuesday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays = DayOfWeek.Tuesday.ToString();
                        p_objCalProp.strWeek_day += sWeek + ".2;";
                    }
                    if (RetrieveProperties("wednesday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays = DayOfWeek.Wednesday.ToString();
                        p_objCalProp.strWeek_day += sWeek + ".3;";
                    }
                    if (RetrieveProperties("thursday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays = DayOfWeek.Thursday.ToString();
                        p_objCalProp.strWeek_day += sWeek + ".4;";
                    }
                    if (RetrieveProperties("friday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays = DayOfWeek.Friday.ToString();
                        p_objCalProp.strWeek_day += sWeek + ".5;";
                    }
                    if (RetrieveProperties("saturday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays = DayOfWeek.Saturday.ToString();
                        p_objCalProp.strWeek_day += sWeek + ".6;";
                    }
                    if (RetrieveProperties("sunday", p_objXMLElement).Equals("1"))
                    {
                        p_objCalProp.StrWeekDays = DayOfWeek.Sunday.ToString();
                        p_objCalProp.strWeek_day += sWeek + ".0;";
                    }
                }
                #endregion

                // These group flags are checked after the single days and replace StrWeekDays.
                // Because of this order, allDays wins over weekenddays, which wins over weekdays,
                // when more than one is set. The tag names are matched case-sensitively.
                if (RetrieveProperties("weekdays", p_objXMLElement).Equals("1"))
                {
                    p_objCalProp.StrWeekDays = "weekdays";
                }
                if (RetrieveProperties("weekenddays", p_objXMLElement).Equals("1"))
                {
                    p_objCalProp.StrWeekDays = "weekenddays";
                }
                if (RetrieveProperties("allDays", p_objXMLElement).Equals("1"))
                {
                    p_objCalProp.StrWeekDays = "allDays";
                }
            }
            catch (System.Exception Ex)
            {
                // Any failure ends the filling at that step; the fields written before it keep
                // their values.
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, Ex);
            }
            finally
            {
                sEndDateCAL = null;
                sIntervalCAL = null;
                sMonthCal = null;
                sDayOfMonth = null;
                sWeek = null;
                FUNCTION_NAME = null;
            }
        }

        /// <summary>
        /// This function reads the xml element passed as argument and fills the RecProperties reference variable, for
        /// setting the Recurrence in a CALENDAR.
        /// </summary>
        /// <param name="p_objXMLElement">The object of the node which is to be read for recurrence properties</param>
        /// <param name="p_objCalProp">The object reference of type RecProperties for recurrence</param>
        /// <param name="p_strRecPattern">The recurrence pattern</param>
        void getRecurrence(System.Xml.XmlElement p_objXMLElement, ref RecProperties p_objCalProp, string p_strRecPattern)
        {
            // Calendar counterpart of getTaskRecurrence. It parses dates with DateTime.Parse and
            // no time zone shift, and it takes the duration's end from the event end time instead
            // of a task due date.
            string FUNCTION_NAME = "getRecurrence";
            #region Variables
            string sEndDateCAL = null;
            string sIntervalCAL = null;
            string sMonthCal = null;
            string sDayOfMonth = null;
            string sWeek = null;
            #endregion

            try
            {         
               // Parsing and then calling ToString re-formats the start date in the current
               // culture; a parse failure skips all the remaining fields.
               p_objCalProp.StrStartDate = System.DateTime.Parse(this.readHeaderDateValues("OPFRecurrenceCopyStartDate", p_objXMLElement, this.m_strTimeToReturn)).ToString();

                #region EndDate
                       // Same no-end handling as the task version: "1" stores "No End Date", and
                       // otherwise the end date and the occurrence count string are stored.
                       if (RetrieveProperties("OPFRecurrenceIsNoEnd", p_objXMLElement).Equals("1"))
                         {
                             p_objCalProp.StrEndDate = "No End Date";
                             p_objCalProp.BNoEndDate = true;
                         }
                         else
                         {
                              p_objCalProp.StrEndDate = System.DateTime.Parse(this.readHeaderDateValues("OPFRecurrenceCopyEndDate", p_objXMLElement, this.m_strTimeToReturn)).ToString();
                              sEndDateCAL = RetrieveProperties("OPFRecurrenceGetOccurenceCount", p_objXMLElement);
                                           if (!sEndDateCAL.Equals(""))
                                                {
                                                    p_objCalProp.StrOccurrences = sEndDateCAL;
                                                }
                         }
                #endregion

                sIntervalCAL = RetrieveProperties("OPFRecurrencePatternInterval", p_objXMLElement);
                            if (!sIntervalCAL.Equals(""))
                            {
                                // A non-numeric interval throws, and the outer catch then skips
                                // the duration, month, week and day fields.
                                p_objCalProp.IntInterval = System.Convert.ToInt32(sIntervalCAL);
                            }

                #region Duration
                                 // For example, an event from 09:00 to 10:30 gives an IntDuration
                                 // of 90 minutes.
                                 int calDuration = 0;
                                 System.DateTime calStartTime = System.DateTime.Now;
                                 calStartTime = System.DateTime.Parse(this.readHeaderDateValues("OPFCalendarEventCopyStartTime", p_objXMLElement, this.m_strTimeToReturn));
                              
                                 System.DateTime calEndTime = System.DateTime.Now;
                                 calEndTime = System.DateTime.Parse(this.readHeaderDateValues("OPFCalendarEventCopyEndTime", p_objXMLElement, this.m_strTimeToReturn));
                              
                                 this.calculateTimeDuration(calStartTime, calEndTime, out calDuration);
                                 p_objCalProp.IntDuration = calDuration;
                #endregion

                sMonthCal = RetrieveProperties("OPFRecurrencePatternMonth", p_objXMLElement);
                            if (!sMonthCal.Equals(""))
                            {
                                p_objCalProp.StrMonth = sMonthCal;
                            }

                sDayOfMonth = RetrieveProperties("OPFRecurrencePatternDayOfMonth", p_objXMLElement);
                            if (!sDayOfMonth.Equals(""))
                            {
                                p_objCalProp.StrDayOfMonth = sDayOfMonth;
                            }

                sWeek = RetrieveProperties("OPFRecurrencePatternWeek", p_objXMLElement);
                        if (!sWeek.Equals(""))
                        {
                            p_objCalProp.StrWeek = sWeek;
                        }

                #region Weekly
                        // Weekly days accumulate with the same rules as in getTaskRecurrence:
                        // names are concatenated with no separator, and numbers are separated by
                        // ";" with Sunday as 0.
                        if (p_strRecPattern == RecPattern.Weekly)
                        {
                            if (RetrieveProperties("monday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays += System.DayOfWeek.Monday.ToString();
                                p_objCalProp.strWeekDaysNum += "1;";
                            }
                            if (RetrieveProperties("tuesday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays += System.DayOfWeek.Tuesday.ToString();
                                p_objCalProp.strWeekDaysNum += "2;";
                            }
                            if (RetrieveProperties("wednesday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays += System.DayOfWeek.Wednesday.ToString();
                                p_objCalProp.strWeekDaysNum += "3;";
                            }
                               if (RetrieveProperties("thursday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays += System.DayOfWeek.Thursday.ToString();
                                p_objCalProp.strWeekDaysNum += "4;";
                            }
                            if (RetrieveProperties("friday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays += System.DayOfWeek.Friday.ToString();
                                p_objCalProp.strWeekDaysNum += "5;";
                            }
                            if (RetrieveProperties("saturday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays += System.DayOfWeek.Saturday.ToString();
                                p_objCalProp.strWeekDaysNum += "6;";
                            }
                            if (RetrieveProperties("sunday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays += System.DayOfWeek.Sunday.ToString();
                                p_objCalProp.strWeekDaysNum += "0;";
                            }
                        }
                #endregion

                #region Monthly and Yearly Relative
                        else
                        {
                            // For non-weekly patterns the last flagged day replaces StrWeekDays,
                            // and strWeek_day appends one "week.day;" pair per flagged day.
                            if (RetrieveProperties("monday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = System.DayOfWeek.Monday.ToString();
                                p_objCalProp.strWeek_day += sWeek + ".1;";
                            }
                            if (RetrieveProperties("tuesday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = System.DayOfWeek.Tuesday.ToString(); 
                                p_objCalProp.strWeek_day += sWeek + ".2;";
                            }
                            if (RetrieveProperties("wednesday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = System.DayOfWeek.Wednesday.ToString();
                                p_objCalProp.strWeek_day += sWeek + ".3;";
                            }
                            if (RetrieveProperties("thursday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = System.DayOfWeek.Thursday.ToString();
                                p_objCalProp.strWeek_day += sWeek + ".4;";
                            }
                            if (RetrieveProperties("friday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = System.DayOfWeek.Friday.ToString();
                                p_objCalProp.strWeek_day += sWeek + ".5;";
                            }
                            if (RetrieveProperties("saturday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = System.DayOfWeek.Saturday.ToString();
                                p_objCalProp.strWeek_day += sWeek + ".6;";
                            }
                            if (RetrieveProperties("sunday", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = System.DayOfWeek.Sunday.ToString();
                                p_objCalProp.strWeek_day += sWeek + ".0;";
                            }
                        }
                #endregion

                            // Checked last, so a set group flag replaces any single day name
                            // stored above.
                            if (RetrieveProperties("weekdays", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = "weekdays";
                            }
                            if (RetrieveProperties("weekenddays", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = "weekenddays";
                            }
                            if (RetrieveProperties("allDays", p_objXMLElement).Equals("1"))
                            {
                                p_objCalProp.StrWeekDays = "allDays";
                            }
            }
            catch (System.Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, Ex);
            }
            finally
            {
                          sEndDateCAL = null;
                          sIntervalCAL = null;
                          sMonthCal = null;
                          sDayOfMonth = null;
                          sWeek = null;
                          FUNCTION_NAME = null;
            }
        }

        /// <summary>
        /// This function calculates the duration of the calendar/task
        /// </summary>
        /// <param name="StartDate">To pass start date of calendar</param>
        /// <param name="EndDate">To pass end date of calendar</param>
        /// <param name="Duration">To get Duration of calendar</param>
        void calculateTimeDuration(DateTime StartDate, DateTime EndDate, out int Duration)
        {
            // Assigned before the try so that the out parameter is set even when the subtraction
            // or the conversion throws, in which case 0 is returned.
            Duration = 0;
            string FUNCTION_NAME = "calculateTimeDuration";

            try
            {
                TimeSpan Difference = EndDate.Subtract(StartDate);
                // Convert.ToInt32 rounds half to even, so 90.5 minutes gives 90 and 91.5 gives 92.
                // An overflow throws before Duration is assigned, leaving it at 0.
                Duration = (Convert.ToInt32(Difference.TotalMinutes));

                // A negative gap is read as an end that falls on the next day. Start 23:00 and end
                // 01:00 on the same date give -120, which becomes 1440 - 120 = 1320. A gap of more
                // than 1440 minutes, such as -1500, still gives a negative result (-60).
                if (Duration < 0)
                {
                    Duration = (Math.Abs(Duration));
                    Duration = 1440 - Duration;
                }
            }
            catch (System.Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, Ex);           
            }
            finally
            {               
                FUNCTION_NAME = null;
            }
        }


        /// <summary>
        /// This function is used for any property of any object, it reads the specified property and returns
        /// the obtained value
        /// </summary>
        /// <param name="p_PropertyName">The name of the property to be read</param>
        /// <param name="p_oCalendarElement">The object in which the node is present</param>
        /// <returns>The value of the property if found, or an empty string if not</returns>
         string RetrieveProperties(string p_PropertyName, System.Xml.XmlElement p_oCalendarElement)
        {
            // Starts as "" so that a missing tag and a failed lookup both return an empty string,
            // never null.
            string strReturnValue = "";
            try
            {
           
                // GetElementsByTagName searches all descendants, not only direct children, and
                // matches the exact, case-sensitive tag name. The XmlNodeList indexer returns null
                // when nothing matched, so the check covers an absent tag; a null element throws
                // and ends in the catch.
                if (p_oCalendarElement.GetElementsByTagName(p_PropertyName)[0] != null)
                {
                    // InnerText joins the text of the first match and all its descendants.
                    strReturnValue = p_oCalendarElement.GetElementsByTagName(p_PropertyName)[0].InnerText;
                }
           }
         catch (System.Exception)
            {
             // Callers cannot tell a lookup failure from a missing or empty tag, since both give
             // "".
             strReturnValue = "";
            }
            return strReturnValue;
        }


         /// <summary>
         /// This function is for reading any Attendee property attribute for outlook.
         /// </summary>
         /// <param name="p_PropertyName">This is the node name to be read</param>
         /// <param name="p_oNode">This is the object reference which is passed for reading the node for property specified</param>
         /// <returns>The property value for the property passed as argument</returns>
         string RetrieveAttendee(string p_PropertyName, System.Xml.XmlNode p_oNode)
         {
             // Returns "" when the attribute cannot be read.
             string strReturnValue = "";
             try
             {      
               // The Attributes indexer yields null for a missing attribute, and Attributes is
               // null for nodes that are not elements; either way .Value throws and the catch
               // returns "". Attribute names are matched case-sensitively.
               strReturnValue =   p_oNode.Attributes[p_PropertyName].Value;              
             }
             catch (System.Exception)
             {
                strReturnValue = "";
             }
             return strReturnValue;
         }

        /// <summary>
        /// Splits the XML data into single contact records
        /// </summary>
        /// <param name="p_strXmlData">Pass the data which is to be split</param>
        /// <param name="sContactNodes">This arraylist receives one entry per contact record</param>
         void SplittingXMLContent(string p_strXmlData, ref System.Collections.ArrayList sContactNodes)
        {
            // Splits contact XML text into one string per record, each starting with "<contact ".
            // The closing root tag is stripped first so that it is not appended to the last
            // record.
            String FUNCTION_NAME = "SplittingXMLContent";

            try
            {
                // This search is case-sensitive. If no "<contact " is found it returns -1,
                // Substring throws, and the outer catch logs it, leaving sContactNodes as the
                // caller passed it.
                int nIdentifyPosition = p_strXmlData.IndexOf("<contact ");

                p_strXmlData = p_strXmlData.Substring(nIdentifyPosition);
                // Removes the closing root tag in both casings so that only record text remains.
                p_strXmlData = p_strXmlData.Replace("</contacts>", "").Replace("</Contacts>", "");

                // The capturing group keeps each delimiter in the split result. Text "<contact
                // a>x</contact><contact b>y</contact>" splits into "", "<contact ",
                // "a>x</contact>", "<contact ", "b>y</contact>". IgnoreCase also splits on
                // "<Contact ", although the search above only matches lowercase.
                Regex RegEx = new Regex(@"(<contact )", RegexOptions.IgnoreCase);
                string[] splitCont = RegEx.Split(p_strXmlData);

                // blRecord alternates: when true, the next non-empty piece is a delimiter that
                // starts a new entry; when false, the piece is the rest of that record and is
                // appended to entry nCount.
                bool blRecord = true;
                // Replaced only after the split succeeds; because the list is passed by ref, the
                // caller sees this new list.
                sContactNodes = new ArrayList();
                int nCount = 0;
                foreach (string strVal in splitCont)
                {
                    try
                    {

                        // Empty pieces, such as the leading "" before the first delimiter, are
                        // skipped so that each delimiter still pairs with the body that follows
                        // it.
                        if (strVal == "" || strVal == string.Empty)
                            continue;
                        if (blRecord)
                        {
                            sContactNodes.Add(strVal);
                            blRecord = false;
                        }
                        else
                        {
                            // Joins the delimiter and the body into one record, for example
                            // "<contact " + "a>x</contact>", then moves on to the next entry.
                            sContactNodes[nCount] = sContactNodes[nCount]?.ToString() + strVal;
                            nCount++;
                            blRecord = true;
                        }
                    }
                    catch (System.Exception Ex)
                    {
                        // A failure on one piece is logged and the loop goes on with the next
                        // piece.
                        m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "Exception in modifying the XML:", Ex);
                    }
                }
            }
            catch (System.Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "Exception in modifying the XML:", Ex);
            }
            finally
            {

            }
        }

         /// <summary>
         /// Reads all the elements for <note> tag
         /// </summary>
         /// <param name="p_objNode">Pass the Xml node for note element</param>
         /// <param name="p_oNote">Pass NoteItem object by reference in which the details from node is to be updated</param>
         void processSingleNote(System.Xml.XmlNode p_objNode, ref NoteItem p_oNote)
         {
             // Logs under the label "createNote" rather than this method's own name.
             String FUNCTION_NAME = "createNote";
             XmlElement objXMLElement = null;
             XmlNodeList objNodList = null;

             try
             {
                 // If the node is not an XmlElement, the cast throws and the catch leaves the note
                 // unchanged.
                 objXMLElement = (XmlElement)p_objNode;

                 #region Note Creation Date
                 // The date is read only when the tag has text; this call uses
                 // readHeaderDateValues without the time-format argument that the recurrence
                 // methods pass.
                 if (RetrieveProperties("OPFNoteCopyCreationDate", objXMLElement) != "")
                 {
                     p_oNote.CreationTime = Convert.ToDateTime(this.readHeaderDateValues("OPFNoteCopyCreationDate", objXMLElement));
                 }
                 #endregion

                 #region Category
                 // Collects every category element below OPFNoteCopyCategoryList, at any depth,
                 // with the query run on a copy of the element.
                 objNodList = (XmlNodeList)objXMLElement.Clone().SelectNodes("//OPFNoteCopyCategoryList//category");
                 if (objNodList != null)
                 {
                     for (int i = 0; i < objNodList.Count; i++)
                     {
                         // A category without the OPFCategoryCopyName attribute throws here, and
                         // the outer catch then skips body, subject and HTML body.
                         if (objNodList[i].Attributes["OPFCategoryCopyName"].Value != null)
                         {
                             // Builds a comma-terminated list such as "Work,Home,", appended to
                             // any value Categories already had.
                             p_oNote.Categories += objNodList[i].Attributes["OPFCategoryCopyName"].Value;
                             p_oNote.Categories += ",";
                         }
                     }
                     if (p_oNote.Categories != null)
                     {
                         // Cuts from the last comma onward, so "Work,Home," becomes "Work,Home".
                         p_oNote.Categories = p_oNote.Categories.Remove(p_oNote.Categories.LastIndexOf(","));
                     }
                 }
                 #endregion

                 #region Body
                 // The plain-text body comes from OPFNoteCopyNonHTMLText; as in
                 // RetrieveProperties, the first matching descendant is used.
                 if (objXMLElement.GetElementsByTagName("OPFNoteCopyNonHTMLText")[0] != null)
                 {
                     p_oNote.Body = objXMLElement.GetElementsByTagName("OPFNoteCopyNonHTMLText")[0].InnerText;
                 }
                 #endregion

                 #region SUBJECT and HTMLBody
                 if (objXMLElement.GetElementsByTagName("OPFNoteCopyTitle")[0] != null)
                 {
                     p_oNote.Subject = objXMLElement.GetElementsByTagName("OPFNoteCopyTitle")[0].InnerText;
                 }
                 // The HTML body is read from OPFNoteCopyText, separately from the plain-text body
                 // above.
                 if (objXMLElement.GetElementsByTagName("OPFNoteCopyText")[0] != null)
                 {
                     p_oNote.HTMLBody = objXMLElement.GetElementsByTagName("OPFNoteCopyText")[0].InnerText;
                 }
                 #endregion
             }
             catch (System.Exception Ex)
             {
                 // Anything read before the failure stays on p_oNote.
                 m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, Ex);
             }
             finally
             {
                 objXMLElement = null;
                 objNodList = null;
             }
         }
        #endregion
    }
}
