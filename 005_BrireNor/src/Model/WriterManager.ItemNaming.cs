/*
 * Builds the base file name for an exported distribution list, appointment or mail item from a
 * naming-convention string and the item's fields. Each of the three item methods switches on the
 * exact convention text and joins a date, the sender and a title field with underscores, using
 * placeholder text when the title is empty. The three date helpers turn a day, month and year into
 * zero-padded, underscore-separated strings. The auto-increment conventions read the shared export
 * counters or advance UserInput.folderCounter, so the number produced depends on earlier calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BrireNor.Classes;
using System.IO;
using System.Runtime.CompilerServices;
using BrireNor.Model;

namespace BrireNor.Model
{
    public partial class WriterManager
    {
        /// <summary>
        /// Export counter shared by every caller of the class; this file only reads it, adding 1 to
        /// form the number for "AutoIncrement+OriginalFileName" when MessageClass.ISCatagorieWFldr
        /// is false.
        /// </summary>
        public static int ExportCnt = 0;
        /// <summary>
        /// Counter used in place of ExportCnt for "AutoIncrement+OriginalFileName" when
        /// MessageClass.ISCatagorieWFldr is true; also only read here, plus 1.
        /// </summary>
        public static int ExportCntforCatagories = 0;

        #region Distribution List
        /// <summary>
        /// Builds a distribution list's name: DLName takes the place of a subject, CreationTime
        /// supplies the date and SenderEmailAddress is the "From" part. A convention not listed,
        /// including "SourceFileName+AttachmentFileName", falls to default and returns an empty
        /// string, as does any exception caught below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string NamingConventionForDistLstItem(string p_NamConv, TORTEZA.SysMessagingItems.DistListItem f_objDistLstItem)
        {
            string strFile = string.Empty;
            string filepath = string.Empty;
            try
            {
                #region SwitchCaseforEML
                // Matching is exact and case-sensitive, so each convention must be spelled exactly
                // as a case label. Each "+OriginalFileName" label shares its case with the plain
                // form and gets the same string from this method.
                switch (p_NamConv)
                {
                    // An empty or null DLName gives "no name", so this case never returns an empty
                    // string.
                    case "Subject":
                    case "Subject+OriginalFileName":
                        if (!string.IsNullOrEmpty(f_objDistLstItem.DLName))
                            strFile = f_objDistLstItem.DLName;
                        else
                            strFile = "no name";
                        break;

                    // The date is added after the if/else and applies whether or not DLName was
                    // set: a list named "Team" created on 7 March 2019 gives "Team_07_03_2019".
                    case "Subject+Date(DD-MM-YYYY)":
                    case "Subject+Date(DD-MM-YYYY)+OriginalFileName":
                        if (!string.IsNullOrEmpty(f_objDistLstItem.DLName))
                            strFile = f_objDistLstItem.DLName;
                        else
                            strFile = "no name";

                            strFile = strFile + "_" + createDateTimeDD_MM_YYYY(f_objDistLstItem.CreationTime.Day, f_objDistLstItem.CreationTime.Month, f_objDistLstItem.CreationTime.Year);
                        
                        break;

                    // With no sender address, strFile is still empty when the underscore is added,
                    // so the name begins with "_", for example "_Team_2019_03_07".
                    case "From+Subject+Date(YYYY-MM-DD)":
                    case "From+Subject+Date(YYYY-MM-DD)+OriginalFileName":
                        if (!string.IsNullOrEmpty(f_objDistLstItem.SenderEmailAddress))
                            strFile = f_objDistLstItem.SenderEmailAddress;
                        if (!string.IsNullOrEmpty(f_objDistLstItem.DLName))
                            strFile = strFile + "_" + f_objDistLstItem.DLName;
                        else
                            strFile += "_no name";

                            strFile = strFile + "_" + createDateYYYY_MM_DD(f_objDistLstItem.CreationTime.Day, f_objDistLstItem.CreationTime.Month, f_objDistLstItem.CreationTime.Year);
                        
                        break;

                    // The date comes first and is always present; the sender part is skipped
                    // entirely when the address is empty, while the name part falls back to "_no
                    // name".
                    case "Date(DD-MM-YYYY)+From+Subject":
                    case "Date(DD-MM-YYYY)+From+Subject+OriginalFileName":
                            strFile = createDateTimeDD_MM_YYYY(f_objDistLstItem.CreationTime.Day, f_objDistLstItem.CreationTime.Month, f_objDistLstItem.CreationTime.Year);
                        
                        if (!string.IsNullOrEmpty(f_objDistLstItem.SenderEmailAddress))
                            strFile = strFile + "_" + f_objDistLstItem.SenderEmailAddress;
                        if (!string.IsNullOrEmpty(f_objDistLstItem.DLName))
                            strFile = strFile + "_" + f_objDistLstItem.DLName;
                        else
                            strFile += "_no name";
                        break;

                    // The order here is date, then DLName, then sender, the reverse of the other
                    // date-first cases.
                    case "Date(MM-DD-YYYY)+Subject+From":
                    case "Date(MM-DD-YYYY)+Subject+From+OriginalFileName":
                            strFile = createDateMM_DD_YYYY(f_objDistLstItem.CreationTime.Day, f_objDistLstItem.CreationTime.Month, f_objDistLstItem.CreationTime.Year);
                        
                        if (!string.IsNullOrEmpty(f_objDistLstItem.DLName))
                            strFile = strFile + "_" + f_objDistLstItem.DLName;
                        else
                            strFile += "_no name";
                        if (!string.IsNullOrEmpty(f_objDistLstItem.SenderEmailAddress))
                            strFile = strFile + "_" + f_objDistLstItem.SenderEmailAddress;
                        break;

                    case "Date(YYYY-MM-DD)+From+Subject":
                    case "Date(YYYY-MM-DD)+From+Subject+OriginalFileName":
                            strFile = createDateYYYY_MM_DD(f_objDistLstItem.CreationTime.Day, f_objDistLstItem.CreationTime.Month, f_objDistLstItem.CreationTime.Year);
                        
                        if (!string.IsNullOrEmpty(f_objDistLstItem.SenderEmailAddress))
                            strFile = strFile + "_" + f_objDistLstItem.SenderEmailAddress;
                        if (!string.IsNullOrEmpty(f_objDistLstItem.DLName))
                            strFile = strFile + "_" + f_objDistLstItem.DLName;
                        else
                            strFile += "_no name";
                        break;

                    case "Date(YYYY-MM-DD)+Subject":
                    case "Date(YYYY-MM-DD)+Subject+OriginalFileName":
                            strFile = createDateYYYY_MM_DD(f_objDistLstItem.CreationTime.Day, f_objDistLstItem.CreationTime.Month, f_objDistLstItem.CreationTime.Year);
                        
                        if (!string.IsNullOrEmpty(f_objDistLstItem.DLName))
                            strFile = strFile + "_" + f_objDistLstItem.DLName;
                        else
                            strFile += "_no name";
                        break;
                    // The counter is read, not changed, so repeated calls with no update elsewhere
                    // return the same number: ExportCnt 4 gives "5" each time.
                    case "AutoIncrement+OriginalFileName":
                        if (BrireNor.Classes.MessageClass.ISCatagorieWFldr)
                            strFile = (WriterManager.ExportCntforCatagories + 1) + "";
                        else
                            strFile = (WriterManager.ExportCnt + 1) + "";
                        break;
                    // Increments UserInput.folderCounter before using it, so each call consumes a
                    // number: a counter of 4 yields "5" and leaves 5 behind. Calling this method
                    // again for the same item would skip a number.
                    case "AutoIncrement":
                        UserInput.folderCounter = UserInput.folderCounter + 1;
                        strFile = UserInput.folderCounter + "";
                        break;
                    // Unknown conventions leave strFile empty; callers get "" rather than an
                    // exception.
                    default:
                        break;
                }
                #endregion

            }
            catch (Exception ex)
            {

            }
            // Returns whatever strFile held when the switch finished or an exception was caught,
            // so a failure partway through can return a partly built name.
            return strFile;
        }
        #endregion

        #region Appointment
        /// <summary>
        /// Builds an appointment's name using Subject, SenderEmailAddress and the Start time as the
        /// date. The cases mirror the distribution list method, with "no subject" as the
        /// placeholder, plus a "SourceFileName+AttachmentFileName" case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string NamingConventionForAppointment(string p_NamConv, TORTEZA.SysMessagingItems.AppointmentItem f_objAppointmentItem)
        {
            string strFile = string.Empty;
            string filepath = string.Empty;
         
            try
            { 
                #region SwitchfileCasing
                // As with the other item types, only exact convention strings match; anything else
                // returns an empty string.
                switch (p_NamConv)
                {
                    case "Subject":
                    case "Subject+OriginalFileName":
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.Subject))
                            strFile = f_objAppointmentItem.Subject;
                        else
                            strFile = "no subject";
                        break;

                    case "Subject+Date(DD-MM-YYYY)":
                    case "Subject+Date(DD-MM-YYYY)+OriginalFileName":
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.Subject))
                            strFile = f_objAppointmentItem.Subject;
                        else
                            strFile = "no subject";
                        
                            strFile = strFile + "_" + createDateTimeDD_MM_YYYY(f_objAppointmentItem.Start.Day, f_objAppointmentItem.Start.Month, f_objAppointmentItem.Start.Year);
                        
                        break;

                    case "From+Subject+Date(YYYY-MM-DD)":
                    case "From+Subject+Date(YYYY-MM-DD)+OriginalFileName":
                        // Without a sender address the result starts with an underscore, as in
                        // "_Meeting_2019_03_07".
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.SenderEmailAddress))
                            strFile = f_objAppointmentItem.SenderEmailAddress;
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.Subject))
                            strFile = strFile + "_" + f_objAppointmentItem.Subject;
                        else
                            strFile += "_no subject";
                        
                            strFile = strFile + "_" + createDateYYYY_MM_DD(f_objAppointmentItem.Start.Day, f_objAppointmentItem.Start.Month, f_objAppointmentItem.Start.Year);
                        
                        break;

                    case "Date(DD-MM-YYYY)+From+Subject":
                    case "Date(DD-MM-YYYY)+From+Subject+OriginalFileName":
                            strFile = createDateTimeDD_MM_YYYY(f_objAppointmentItem.Start.Day, f_objAppointmentItem.Start.Month, f_objAppointmentItem.Start.Year);
                        
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.SenderEmailAddress))
                            strFile = strFile + "_" + f_objAppointmentItem.SenderEmailAddress;
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.Subject))
                            strFile = strFile + "_" + f_objAppointmentItem.Subject;
                        else
                            strFile += "_no subject";
                        break;

                    case "Date(MM-DD-YYYY)+Subject+From":
                    case "Date(MM-DD-YYYY)+Subject+From+OriginalFileName":
                            strFile = createDateMM_DD_YYYY(f_objAppointmentItem.Start.Day, f_objAppointmentItem.Start.Month, f_objAppointmentItem.Start.Year);
                        
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.Subject))
                            strFile = strFile + "_" + f_objAppointmentItem.Subject;
                        else
                            strFile += "_no subject";
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.SenderEmailAddress))
                            strFile = strFile + "_" + f_objAppointmentItem.SenderEmailAddress;
                        break;

                    case "Date(YYYY-MM-DD)+From+Subject":
                    case "Date(YYYY-MM-DD)+From+Subject+OriginalFileName":
                            strFile = createDateYYYY_MM_DD(f_objAppointmentItem.Start.Day, f_objAppointmentItem.Start.Month, f_objAppointmentItem.Start.Year);
                        
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.SenderEmailAddress))
                            strFile = strFile + "_" + f_objAppointmentItem.SenderEmailAddress;
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.Subject))
                            strFile = strFile + "_" + f_objAppointmentItem.Subject;
                        else
                            strFile += "_no subject";
                        break;

                    case "Date(YYYY-MM-DD)+Subject":
                    case "Date(YYYY-MM-DD)+Subject+OriginalFileName":
                            strFile = createDateYYYY_MM_DD(f_objAppointmentItem.Start.Day, f_objAppointmentItem.Start.Month, f_objAppointmentItem.Start.Year);
                       
                        if (!string.IsNullOrEmpty(f_objAppointmentItem.Subject))
                            strFile = strFile + "_" + f_objAppointmentItem.Subject;
                        else
                            strFile += "_no subject";
                        break;
                    // Picks the category counter or the plain export counter by the same
                    // MessageClass flag the other item methods use, so all item types share one
                    // numbering.
                    case "AutoIncrement+OriginalFileName":
                        if (BrireNor.Classes.MessageClass.ISCatagorieWFldr)
                            strFile = (WriterManager.ExportCntforCatagories + 1) + "";
                        else
                            strFile = (WriterManager.ExportCnt + 1) + "";
                        break;
                    case "AutoIncrement":
                        UserInput.folderCounter = UserInput.folderCounter + 1;
                        strFile = UserInput.folderCounter + "";
                        break;
                    // Names the item after the source file rather than any item field; for an
                    // appointment or mail this comes either from the batch file list or from the
                    // item's own path.
                    case "SourceFileName+AttachmentFileName":
                        // When any of these four input flags is set, the name is taken from the
                        // list of selected source files instead of from the item.
                        if ((UserInput.ISOLM || UserInput.ISPST || UserInput.OptoutlookConfigure || UserInput.ISOLK))
                        {
                            // fileCnt is treated as one-based: a count of 1 reads FilesName[0]. A
                            // count of 0 would index -1, which throws and is caught, leaving
                            // strFile empty. The entry's ToString() is used as stored, with no
                            // extension removed here.
                            strFile = MainForm.FilesName[BatchOSTManager.fileCnt - 1].ToString();
                        }
                        else
                        {
                            // Reduces the item's full path to its bare name, so a path ending in
                            // "\archive\box.pst" becomes "box".
                            strFile = f_objAppointmentItem.AbsoluteFilePath;
                            strFile = Path.GetFileName(strFile);
                            strFile = Path.GetFileNameWithoutExtension(strFile);
                        }
                        break;
                    default:
                        break;
                }
                #endregion
            }
            catch (Exception ex)
            {

            }
            return strFile;
        }
        #endregion
        /// <summary>
        /// Formats a date as year_month_day, padding day and month below 10 with a zero: 7, 3, 2019
        /// gives "2019_03_07". The year is not padded, and the separator is an underscore, not a
        /// hyphen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string createDateYYYY_MM_DD(int p_iDay, int p_iMonth, int p_iYear)
        {
            int day;
            int month;
            string sday = "";
            string smonth = "";
            string year = "";
            string _day = "";
            string _month = "";
            string _year = "";
            string createdString = "";
            try
            {
                day = p_iDay;
                month = p_iMonth;
                year = p_iYear.ToString();

                // Padding adds one "0" to any value below 10 without range checks, so a day of 0
                // gives "00" and a negative day such as -1 gives "0-1".
                if (day < 10)
                {
                    sday = "0" + day.ToString();
                }
                else
                {
                    sday = day.ToString();
                }
                if (month < 10)
                {
                    smonth = "0" + month.ToString();
                }
                else
                {
                    smonth = month.ToString();
                }
                StringBuilder sbCreatedDate = new StringBuilder(100);
                // The order of the three placeholders alone is what separates this helper from the
                // other two, which share the same padding code.
                sbCreatedDate.AppendFormat("{0}_{1}_{2}", year, smonth, sday);
                createdString = sbCreatedDate.ToString();
            }
            catch (Exception ex)
            {
            }
            return createdString;
        }

        /// <summary>
        /// Formats a date as day_month_year with the same padding rules: 7, 3, 2019 gives
        /// "07_03_2019". Used by the "Date(DD-MM-YYYY)" and "Subject+Date(DD-MM-YYYY)" conventions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string createDateTimeDD_MM_YYYY(int p_iDay, int p_iMonth, int p_iYear)
        {
            int day;
            int month;
            string sday = "";
            string smonth = "";
            string year = "";
            string _day = "";
            string _month = "";
            string _year = "";
            string createdString = "";
            try
            {
                day = p_iDay;
                month = p_iMonth;
                year = p_iYear.ToString();

                if (day < 10)
                {
                    sday = "0" + day.ToString();
                }
                else
                {
                    sday = day.ToString();
                }
                if (month < 10)
                {
                    smonth = "0" + month.ToString();
                }
                else
                {
                    smonth = month.ToString();
                }
                StringBuilder sbCreatedDate = new StringBuilder(100);
                // Day first, then month, then year; swapping these arguments would change the name
                // produced for every DD-MM-YYYY convention.
                sbCreatedDate.AppendFormat("{0}_{1}_{2}", sday, smonth, year);
                createdString = sbCreatedDate.ToString();
            }
            catch (Exception ex)
            {
            }
            return createdString;
        }

        /// <summary>
        /// Formats a date as month_day_year: 7, 3, 2019 gives "03_07_2019". Only the
        /// "Date(MM-DD-YYYY)+Subject+From" conventions call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string createDateMM_DD_YYYY(int p_iDay, int p_iMonth, int p_iYear)
        {
            int day;
            int month;
            string sday = "";
            string smonth = "";
            string year = "";
            string _day = "";
            string _month = "";
            string _year = "";
            string createdString = "";
            try
            {
                day = p_iDay;
                month = p_iMonth;
                year = p_iYear.ToString();

                if (day < 10)
                {
                    sday = "0" + day.ToString();
                }
                else
                {
                    sday = day.ToString();
                }
                if (month < 10)
                {
                    smonth = "0" + month.ToString();
                }
                else
                {
                    smonth = month.ToString();
                }
                StringBuilder sbCreatedDate = new StringBuilder(100);
                // Month first, then day, then year, matching the MM-DD-YYYY convention name.
                sbCreatedDate.AppendFormat("{0}_{1}_{2}", smonth, sday, year);
                createdString = sbCreatedDate.ToString();
            }
            catch (Exception ex)
            {
            }
            return createdString;
        }

        #region Mail
        /// <summary>
        /// Builds a mail's name from Subject, the sender and the SentOn date. It differs from the
        /// other item methods in two ways: a long subject is shortened for the duration of the
        /// call, and the sender falls back from SenderEmailAddress to SenderName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string NamingConventionForMail(string p_NamConv, TORTEZA.SysMessagingItems.Mail f_objMailItem)
        {
            string strFile = string.Empty;
            string filepath = string.Empty;
            string strOrigSubject = null;
            try
            {
                if (!string.IsNullOrEmpty(f_objMailItem.Subject))
                {
                    // Subjects longer than 100 characters are cut to their first 90, so a
                    // 150-character subject becomes 90 and one of exactly 100 stays whole. The cut
                    // applies only while this name is built; the original Subject is put back on
                    // the mail item before returning.
                    if (f_objMailItem.Subject.Length > 100)
                    {
                        strOrigSubject = f_objMailItem.Subject;
                        f_objMailItem.Subject = f_objMailItem.Subject.Substring(0, 90);
                    }
                }
                #region SwitchCaseforMSG

                // The truncated subject, if any, is what every case below sees, so a name can hold
                // at most 90 subject characters plus the date and sender parts.
                switch (p_NamConv)
                {
                    case "Subject":
                    case "Subject+OriginalFileName":
                        if (!string.IsNullOrEmpty(f_objMailItem.Subject))
                            strFile = f_objMailItem.Subject;
                        else
                            strFile = "no subject";

                        break;
                    case "Subject+Date(DD-MM-YYYY)":
                    case "Subject+Date(DD-MM-YYYY)+OriginalFileName":
                        if (!string.IsNullOrEmpty(f_objMailItem.Subject))
                            strFile = f_objMailItem.Subject;
                        else
                            strFile = "no subject";
                            strFile = strFile + "_" + createDateTimeDD_MM_YYYY(f_objMailItem.SentOn.Day, f_objMailItem.SentOn.Month, f_objMailItem.SentOn.Year);
                        break;

                    case "From+Subject+Date(YYYY-MM-DD)":
                    case "From+Subject+Date(YYYY-MM-DD)+OriginalFileName":
                        // The sender part uses the address first and the display name only when
                        // the address is empty; if both are empty the name starts with "_", for
                        // example "_Report_2019_03_07".
                        if (!string.IsNullOrEmpty(f_objMailItem.SenderEmailAddress))
                            strFile = f_objMailItem.SenderEmailAddress;
                        else if (!string.IsNullOrEmpty(f_objMailItem.SenderName))
                            strFile = f_objMailItem.SenderName;

                        if (!string.IsNullOrEmpty(f_objMailItem.Subject))
                            strFile = strFile + "_" + f_objMailItem.Subject;
                        else
                            strFile += "_no subject";
                            strFile = strFile + "_" + createDateYYYY_MM_DD(f_objMailItem.SentOn.Day, f_objMailItem.SentOn.Month, f_objMailItem.SentOn.Year);
                        break;

                    case "Date(DD-MM-YYYY)+From+Subject":
                    case "Date(DD-MM-YYYY)+From+Subject+OriginalFileName":
                            strFile = createDateTimeDD_MM_YYYY(f_objMailItem.SentOn.Day, f_objMailItem.SentOn.Month, f_objMailItem.SentOn.Year);
                        

                        if (!string.IsNullOrEmpty(f_objMailItem.SenderEmailAddress))
                            strFile = strFile + "_" + f_objMailItem.SenderEmailAddress;
                        else if (!string.IsNullOrEmpty(f_objMailItem.SenderName))
                            strFile = strFile + "_" + f_objMailItem.SenderName;

                        if (!string.IsNullOrEmpty(f_objMailItem.Subject))
                            strFile = strFile + "_" + f_objMailItem.Subject;
                        else
                            strFile += "_no subject";
                        break;

                    case "Date(MM-DD-YYYY)+Subject+From":
                    case "Date(MM-DD-YYYY)+Subject+From+OriginalFileName":
                        
                            strFile = createDateMM_DD_YYYY(f_objMailItem.SentOn.Day, f_objMailItem.SentOn.Month, f_objMailItem.SentOn.Year);
                        

                        if (!string.IsNullOrEmpty(f_objMailItem.Subject))
                            strFile = strFile + "_" + f_objMailItem.Subject;
                        else
                            strFile += "_no subject";
                        // In this ordering the sender comes last, so when both address and name
                        // are empty the result simply ends after the subject, with no trailing
                        // underscore.
                        if (!string.IsNullOrEmpty(f_objMailItem.SenderEmailAddress))
                            strFile = strFile + "_" + f_objMailItem.SenderEmailAddress;
                        else if (!string.IsNullOrEmpty(f_objMailItem.SenderName))
                            strFile = strFile + "_" + f_objMailItem.SenderName;

                        break;

                    case "Date(YYYY-MM-DD)+From+Subject":
                    case "Date(YYYY-MM-DD)+From+Subject+OriginalFileName":
                            strFile = createDateYYYY_MM_DD(f_objMailItem.SentOn.Day, f_objMailItem.SentOn.Month, f_objMailItem.SentOn.Year);
                       
                        if (!string.IsNullOrEmpty(f_objMailItem.SenderEmailAddress))
                            strFile = strFile + "_" + f_objMailItem.SenderEmailAddress;
                        else if (!string.IsNullOrEmpty(f_objMailItem.SenderName))
                            strFile = strFile + "_" + f_objMailItem.SenderName;

                        if (!string.IsNullOrEmpty(f_objMailItem.Subject))
                            strFile = strFile + "_" + f_objMailItem.Subject;
                        else
                            strFile += "_no subject";
                        break;

                    case "Date(YYYY-MM-DD)+Subject":
                    case "Date(YYYY-MM-DD)+Subject+OriginalFileName":
                            strFile = createDateYYYY_MM_DD(f_objMailItem.SentOn.Day, f_objMailItem.SentOn.Month, f_objMailItem.SentOn.Year);
                        
                        
                        if (!string.IsNullOrEmpty(f_objMailItem.Subject))
                            strFile = strFile + "_" + f_objMailItem.Subject;
                        else
                            strFile += "_no subject";
                        break;
                    case "AutoIncrement+OriginalFileName":
                        if (BrireNor.Classes.MessageClass.ISCatagorieWFldr)
                            strFile = (WriterManager.ExportCntforCatagories + 1) + "";
                        else
                            strFile = (WriterManager.ExportCnt + 1) + "";
                        break;
                    case "AutoIncrement":
                        UserInput.folderCounter = UserInput.folderCounter + 1;
                        strFile = UserInput.folderCounter + "";
                        break;
                    // Behaves like the appointment case: the batch file list when any of the four
                    // input flags is set, otherwise the mail's own file name without folder or
                    // extension.
                    case "SourceFileName+AttachmentFileName":
                        if ((UserInput.ISOLM || UserInput.ISPST || UserInput.OptoutlookConfigure || UserInput.ISOLK))
                        {
                            strFile = MainForm.FilesName[BatchOSTManager.fileCnt - 1].ToString();
                        }
                        else
                        {
                            strFile = f_objMailItem.AbsoluteFilePath;
                            strFile = Path.GetFileName(strFile);
                            strFile = Path.GetFileNameWithoutExtension(strFile);
                        }
                        break;
                    default:
                        break;
                }
                #endregion
            }
            catch (Exception ex)
            {
            }
            // Runs after the try/catch, so the original subject is restored even when building the
            // name throws. Without this step the mail item would keep its 90-character subject for
            // any later use.
            if (strOrigSubject != null)
                f_objMailItem.Subject = strOrigSubject;
            return strFile;
        }
        #endregion
    }
}
