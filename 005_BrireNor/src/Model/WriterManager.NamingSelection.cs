/*
 * Builds a file-name string for a messaging item from its subject, sender name and received date,
 * following a numbered naming pattern, and leaves the result in the shared field m_NamingConv
 * instead of returning it. SelectNamingConvention branches on a label string, checks that the
 * object's exact runtime type matches that label, and loads the subject and sender into
 * m_NamingConv and m_NamingConv1. It then picks one of eight patterns from a convention index
 * field and passes the result through ToFileNamePart, which turns characters the file system
 * rejects into underscores. Callers must read m_NamingConv after the call and must set the index
 * fields before it. RemoveSpecialChars does a similar replacement for path characters,
 * ProcessTempPath empties a folder tree, and each public method logs and swallows its own
 * exceptions.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using log4net;

namespace BrireNor.Model
{
    public partial class WriterManager
    {
        /// <summary>
        /// Fills m_NamingConv for p_MailType. p_NamingConvention names the expected item type:
        /// "Mail", "Appointment", "Journal", "Task" or "Contact". Three cases skip the pattern
        /// step: any other label, a runtime type that differs from the label, or a null Subject. In
        /// each of them m_NamingConv keeps its value from an earlier call, and that value only goes
        /// through ToFileNamePart again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectNamingConvention(object p_MailType, string p_NamingConvention)
        {
            // Combined with CLASS_NAME in the log entry so that a logged error points to this
            // method.
            string METHOD_NAME = "SelectNamingConvention";
            // When a label matches, a null p_MailType throws at GetType. That exception, like any
            // other, is caught below and only logged. m_NamingConv may then hold a partial value
            // such as the raw subject.
            try
            {
                // The labels are compared exactly and are case-sensitive, so "mail" matches no
                // case.
                switch (p_NamingConvention)
                {
                    case "Mail":   // Conventions for Mail Item
                        // GetType() == typeof compares the exact runtime type. An object of a
                        // class derived from Mail therefore does not match and leaves the name
                        // untouched.
                        if (p_MailType.GetType() == typeof(TORTEZA.SysMessagingItems.Mail))
                        {
                            // A null subject skips every pattern. An empty subject is handled
                            // separately inside each pattern.
                            if (((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject != null)
                            {
                                // Day, month and year are plain integers turned into text without
                                // zero padding. Day 7 gives "7", not "07", and month 3 gives "3".
                                // Every pattern below joins these parts with underscores in a
                                // different order.
                                string DD = ((TORTEZA.SysMessagingItems.Mail)p_MailType).ReceivedDateTime.Day.ToString();
                                string MM = ((TORTEZA.SysMessagingItems.Mail)p_MailType).ReceivedDateTime.Month.ToString();
                                string YY = ((TORTEZA.SysMessagingItems.Mail)p_MailType).ReceivedDateTime.Year.ToString();

                                // m_NamingConv starts as the subject and m_NamingConv1 as the
                                // sender name. The patterns test these two fields against "" to
                                // decide which text parts to include.
                                m_NamingConv = ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject;
                                m_NamingConv1 = ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName;

                                // Mail items take their pattern from m_ConventionIndex. Values 0
                                // to 7 choose a pattern, and any other value falls to the default
                                // branch.
                                switch (m_ConventionIndex)
                                {
                                    // Pattern 0 is the subject alone. An empty subject becomes "NO
                                    // SUBJECT" in capitals, unlike the "No Subject" of the default
                                    // branch.
                                    case 0:
                                        {
                                            m_NamingConv = ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject;
                                            if (m_NamingConv == "") { m_NamingConv = "NO SUBJECT"; }
                                            break;
                                        }
                                    // Pattern 1 is subject_day_month_year. With subject "Budget",
                                    // day 7 and month 3 the name begins "Budget_7_3_" and ends
                                    // with the year. An empty subject leaves only the three date
                                    // parts.
                                    case 1:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject + "_" + DD + "_" + MM + "_" + YY;
                                            break;
                                        }
                                    // Pattern 2 is sender_subject_year_month_day. An empty subject
                                    // gives sender and date only, and an empty sender gives
                                    // subject and date only. A null sender is not equal to "", so
                                    // it reaches the last branch, where C# concatenation treats
                                    // null as empty and the name starts with an underscore.
                                    case 2:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName + "_" + YY + "_" + MM + "_" + DD;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            break;
                                        }
                                    // Pattern 3 puts the date first as day_month_year, followed by
                                    // the sender, the subject, or both. The same emptiness checks
                                    // as pattern 2 choose which of these follow.
                                    case 3:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject;
                                            else
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject;
                                            break;
                                        }
                                    // Pattern 4 is year_month_day followed by sender and subject.
                                    // With an empty subject only the sender follows the date.
                                    case 4:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject;
                                            break;
                                        }
                                    // Pattern 5 is month_day_year. When both texts are present,
                                    // the subject comes before the sender here, the reverse of
                                    // patterns 2 and 3.
                                    case 5:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject;
                                            else
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).SenderName;
                                            break;
                                        }
                                    // Pattern 6 is year_month_day with the subject appended, or
                                    // the date alone when the subject is empty. The sender name is
                                    // not used.
                                    case 6:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.Mail)p_MailType).Subject;
                                            break;
                                        }
                                    // Pattern 7 numbers Mail items from the in-memory Count
                                    // instead of their content.
                                    case 7:
                                        {
                                            // The post-increment uses Count's value before raising
                                            // it. If Count is 4, the name is "4" and Count becomes
                                            // 5, so successive Mail items named this way get
                                            // increasing numbers.
                                            m_NamingConv = (Count++).ToString() ?? "";
                                            break;
                                        }
                                    // Reached for any index outside 0 to 7.
                                    default:
                                        {
                                            // In this branch the subject and sender loaded above
                                            // are discarded.
                                            m_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                        }
                        // Leaves the label switch. The ToFileNamePart step after it runs for every
                        // label, whether or not it matched.
                        break;

                    // Appointment items use the same eight patterns as Mail, but they read the
                    // date from ReceivedTime.
                    case "Appointment":   // Conventions for Appointment Item 
                        // As with Mail, only an exact AppointmentItem type enters this block.
                        if (p_MailType.GetType() == typeof(TORTEZA.SysMessagingItems.AppointmentItem))
                        {
                            // A null subject skips the block and leaves m_NamingConv unchanged.
                            if (((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject != null)
                            {
                                // Same unpadded date parts as for Mail. Day 12 and month 11 give
                                // "12" and "11".
                                string DD = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).ReceivedTime.Day.ToString();
                                string MM = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).ReceivedTime.Month.ToString();
                                string YY = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).ReceivedTime.Year.ToString();

                                // Loads subject and sender for the emptiness checks that the
                                // patterns use.
                                m_NamingConv = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject;
                                m_NamingConv1 = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName;

                                // Appointment items choose their pattern from
                                // m_NewConventionIndex, not m_ConventionIndex. This lets the two
                                // index fields give different naming schemes to different item
                                // types.
                                switch (m_NewConventionIndex)
                                {
                                    // Subject alone, or "NO SUBJECT" when it is empty.
                                    case 0:
                                        {
                                            m_NamingConv = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject;
                                            if (m_NamingConv == "") { m_NamingConv = "NO SUBJECT"; }
                                            break;
                                        }
                                    // Subject_day_month_year. An empty subject leaves the date
                                    // only.
                                    case 1:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject + "_" + DD + "_" + MM + "_" + YY;
                                            break;
                                        }
                                    // Sender_subject_year_month_day, dropping whichever text part
                                    // is empty.
                                    case 2:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName + "_" + YY + "_" + MM + "_" + DD;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            break;
                                        }
                                    // Day_month_year followed by the sender, the subject or both.
                                    case 3:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Year_month_day followed by sender and subject. With an empty
                                    // subject only the sender follows.
                                    case 4:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Month_day_year, then subject before sender when both are
                                    // present.
                                    case 5:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).SenderName;
                                            break;
                                        }
                                    // Year_month_day, with the subject appended when it is not
                                    // empty.
                                    case 6:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.AppointmentItem)p_MailType).Subject;
                                            break;
                                        }
                                    // The numbered pattern here differs from Mail. It does not use
                                    // Count but takes its value from
                                    // GetLastCounterFromDestination, given the current
                                    // m_FinalFolderPath.
                                    case 7:
                                        {
                                            // The value of m_FinalFolderPath at the time of the
                                            // call decides which destination is consulted.
                                            string number = GetLastCounterFromDestination(m_FinalFolderPath);
                                            // The returned string becomes the name as it is, apart
                                            // from the final ToFileNamePart step.
                                            m_NamingConv = number;
                                            break;
                                        }
                                    // Reached for any index outside 0 to 7.
                                    default:
                                        {
                                            m_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                        }
                        // Leaves the label switch and goes to the final sanitizing step.
                        break;

                    // Journal items follow the Appointment handling: ReceivedTime for the date,
                    // m_NewConventionIndex for the pattern, and the folder-based number for
                    // pattern 7.
                    case "Journal":   // Conventions for Journal Item
                        // The exact-type test applies here too, so a derived type does not match.
                        if (p_MailType.GetType() == typeof(TORTEZA.SysMessagingItems.JournalItem))
                        {
                            // Null subject skips the block, and the earlier m_NamingConv value
                            // survives.
                            if (((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject != null)
                            {
                                // Day, month and year as unpadded integers.
                                string DD = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).ReceivedTime.Day.ToString();
                                string MM = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).ReceivedTime.Month.ToString();
                                string YY = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).ReceivedTime.Year.ToString();

                                // Subject and sender are loaded for the emptiness tests below.
                                m_NamingConv = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject;
                                m_NamingConv1 = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName;

                                // Indexed by m_NewConventionIndex, like Appointment and Task
                                // items.
                                switch (m_NewConventionIndex)
                                {
                                    // Subject alone, with "NO SUBJECT" for an empty subject.
                                    case 0:
                                        {
                                            m_NamingConv = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject;
                                            if (m_NamingConv == "") { m_NamingConv = "NO SUBJECT"; }
                                            break;
                                        }
                                    // Subject_day_month_year, or the date alone.
                                    case 1:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject + "_" + DD + "_" + MM + "_" + YY;
                                            break;
                                        }
                                    // Sender_subject_year_month_day, without the empty text part.
                                    case 2:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName + "_" + YY + "_" + MM + "_" + DD;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            break;
                                        }
                                    // Day_month_year, then sender and/or subject.
                                    case 3:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Year_month_day, then sender and subject.
                                    case 4:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Month_day_year, then subject and sender in that order.
                                    case 5:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).SenderName;
                                            break;
                                        }
                                    // Year_month_day plus an optional subject.
                                    case 6:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.JournalItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Numbered from the destination folder through
                                    // GetLastCounterFromDestination.
                                    case 7:
                                        {
                                            string number = GetLastCounterFromDestination(m_FinalFolderPath);
                                            m_NamingConv = number;
                                            break;
                                        }
                                    // Any other index gives "No Subject".
                                    default:
                                        {
                                            m_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                        }
                        break;

                    // Task items use the same layout as Journal items, with ReceivedTime and
                    // m_NewConventionIndex.
                    case "Task":   // Conventions for Task Item
                        // Exact TaskItem type required.
                        if (p_MailType.GetType() == typeof(TORTEZA.SysMessagingItems.TaskItem))
                        {
                            // A null subject leaves m_NamingConv as it was.
                            if (((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject != null)
                            {
                                // Date parts from ReceivedTime without zero padding.
                                string DD = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).ReceivedTime.Day.ToString();
                                string MM = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).ReceivedTime.Month.ToString();
                                string YY = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).ReceivedTime.Year.ToString();

                                // Subject and sender are loaded before the pattern switch reads
                                // them.
                                m_NamingConv = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject;
                                m_NamingConv1 = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName;

                                // Task items share m_NewConventionIndex with Appointment and
                                // Journal items.
                                switch (m_NewConventionIndex)
                                {
                                    // Subject or "NO SUBJECT".
                                    case 0:
                                        {
                                            m_NamingConv = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject;
                                            if (m_NamingConv == "") { m_NamingConv = "NO SUBJECT"; }
                                            break;
                                        }
                                    // Subject_day_month_year, or date only when the subject is
                                    // empty.
                                    case 1:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject + "_" + DD + "_" + MM + "_" + YY;
                                            break;
                                        }
                                    // Sender_subject_year_month_day, leaving out whichever text
                                    // part is empty.
                                    case 2:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName + "_" + YY + "_" + MM + "_" + DD;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            break;
                                        }
                                    // Day_month_year followed by the available text parts.
                                    case 3:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Year_month_day followed by sender and subject.
                                    case 4:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Month_day_year, subject before sender.
                                    case 5:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).SenderName;
                                            break;
                                        }
                                    // Year_month_day, subject appended when present.
                                    case 6:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.TaskItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Number taken from the destination folder named by
                                    // m_FinalFolderPath.
                                    case 7:
                                        {
                                            string number = GetLastCounterFromDestination(m_FinalFolderPath);
                                            m_NamingConv = number;
                                            break;
                                        }
                                    // Fallback name for indexes outside 0 to 7.
                                    default:
                                        {
                                            m_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                        }
                        break;

                    // Contact items read ReceivedTime like the other non-Mail types.
                    case "Contact":   // Conventions for Contact Item
                        // Only an exact ContactItem type enters.
                        if (p_MailType.GetType() == typeof(TORTEZA.SysMessagingItems.ContactItem))
                        {
                            // Null subject skips naming for this item.
                            if (((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject != null)
                            {
                                // Unpadded day, month and year strings.
                                string DD = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).ReceivedTime.Day.ToString();
                                string MM = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).ReceivedTime.Month.ToString();
                                string YY = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).ReceivedTime.Year.ToString();

                                // Subject and sender are loaded for the pattern tests.
                                m_NamingConv = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject;
                                m_NamingConv1 = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName;

                                // Contact items, like Mail, choose the pattern from
                                // m_ConventionIndex. Their pattern 7 still takes its number from
                                // the destination folder and not from Count.
                                switch (m_ConventionIndex)
                                {
                                    // Subject or "NO SUBJECT".
                                    case 0:
                                        {
                                            m_NamingConv = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject;
                                            if (m_NamingConv == "") { m_NamingConv = "NO SUBJECT"; }
                                            break;
                                        }
                                    // Subject_day_month_year, or the date alone.
                                    case 1:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject + "_" + DD + "_" + MM + "_" + YY;
                                            break;
                                        }
                                    // Sender_subject_year_month_day, without the empty text part.
                                    case 2:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName + "_" + YY + "_" + MM + "_" + DD;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject + "_" + YY + "_" + MM + "_" + DD;
                                            break;
                                        }
                                    // Day_month_year, then sender and/or subject.
                                    case 3:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = DD + "_" + MM + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Year_month_day, then sender and subject.
                                    case 4:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Month_day_year, subject before sender.
                                    case 5:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName;
                                            else if (m_NamingConv1 == "")
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject;
                                            else
                                                m_NamingConv = MM + "_" + DD + "_" + YY + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).SenderName;
                                            break;
                                        }
                                    // Year_month_day with optional subject.
                                    case 6:
                                        {
                                            if (m_NamingConv == "")
                                                m_NamingConv = YY + "_" + MM + "_" + DD;
                                            else
                                                m_NamingConv = YY + "_" + MM + "_" + DD + "_" + ((TORTEZA.SysMessagingItems.ContactItem)p_MailType).Subject;
                                            break;
                                        }
                                    // Folder-based number from GetLastCounterFromDestination.
                                    case 7:
                                        {
                                            string number = GetLastCounterFromDestination(m_FinalFolderPath);
                                            m_NamingConv = number;
                                            break;
                                        }
                                    // Any other index gives "No Subject".
                                    default:
                                        {
                                            m_NamingConv = "No Subject";
                                            break;
                                        }
                                }
                            }
                        }
                        break;
                }
                // Runs after every label, matched or not. m_NamingConv is therefore sanitized
                // again even when it still holds the previous call's value. A subject containing
                // "/" becomes "_" at that position, and a null name stays null.
                m_NamingConv = ToFileNamePart(m_NamingConv);
            }
            catch (Exception err)
            {
                // The error is logged with the class and method name and is not rethrown. A caller
                // cannot tell from the call itself that naming failed.
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, err);
            }

        }

        /// <summary>
        /// Turns a name into a usable single file-name part by replacing every character from
        /// Path.GetInvalidFileNameChars with '_', so "Q1/Q2" becomes "Q1_Q2". Null or empty input
        /// is returned unchanged.
        /// </summary>
        private static string ToFileNamePart(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            // The invalid set depends on the platform, so the same subject can give different
            // names on different operating systems.
            foreach (char ch in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(ch, '_');
            }
            // If nothing is left after trimming dots and spaces, the name would consist only of
            // dots and spaces, as in "." or "..", which name the current or parent folder. In that
            // case every dot becomes '_', so ".." turns into "__" and " . " into " _ ", while
            // spaces are kept.
            if (name.Trim('.', ' ').Length == 0)
                name = name.Replace('.', '_');
            // Names with any other character keep their dots, so "report.v2" is returned
            // unchanged.
            return name;
        }

        /// <summary>
        /// Replaces every character from Path.GetInvalidPathChars with '_' and returns the result.
        /// This set does not contain directory separators, so a string like "a\b" keeps its
        /// separator. It suits whole paths rather than the single names that ToFileNamePart
        /// handles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string RemoveSpecialChars(string str)
        {
            // Label for the log entry written on failure.
            string METHOD_NAME = "RemoveSpecialChars";
            // A null str makes Replace throw on the first character. The exception is logged, and
            // null comes back because str was never reassigned.
            try
            {
                char[] invalids = System.IO.Path.GetInvalidPathChars();
                foreach (char ch in invalids)
                {
                    // Each pass builds a new string, so str ends up with all invalid characters
                    // replaced.
                    str = str.Replace(ch, '_');
                }
            }
            catch (Exception err)
            {
                // Logged and not rethrown.
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, err);
            }
            // Returned in both the normal and the failure path.
            return str;
        }

        /// <summary>
        /// Empties p_strTempPath depth-first. Each subfolder is first cleared by a recursive call
        /// and then removed if it is empty. After all subfolders, the files directly in
        /// p_strTempPath are deleted. The folder p_strTempPath itself is never removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessTempPath(string p_strTempPath)
        {
            // Label for the log entry written on failure.
            string METHOD_NAME = "ProcessTempPath";
            // Each recursion level has its own try. A failure inside one subfolder is logged by
            // that call, and the parent continues with its remaining subfolders. A failure at this
            // level, such as a missing p_strTempPath or a locked file, stops the rest of this
            // level.
            try
            {
                // A path that does not exist makes GetDirectories below throw, which is logged.
                DirectoryInfo dir = new DirectoryInfo(p_strTempPath);
                // The subfolder list is read once before the loop, so folders created during the
                // loop are not visited.
                DirectoryInfo[] dirs = dir.GetDirectories();
                foreach (DirectoryInfo child in dirs)
                {
                    string childpath = child.FullName;
                    // Recursion comes first so that the child is emptied before the emptiness
                    // check below decides whether to delete it.
                    if (Directory.Exists(childpath))
                    {
                        ProcessTempPath(childpath);
                    }
                    if (File.Exists(childpath))
                    {
                        // Deletes the files found in the child folder.
                        FileInfo[] fileInfos = child.GetFiles();
                        foreach (FileInfo fileInfo in fileInfos)
                        {
                            fileInfo.Delete();
                        }
                    }
                    // The child is deleted only when it has no files and no subfolders left after
                    // the recursion. If a deletion inside it failed, the child stays, because
                    // DirectoryInfo.Delete without the recursive flag throws on a non-empty
                    // folder.
                    if (Directory.GetFiles(childpath).Length == 0 && Directory.GetDirectories(childpath).Length == 0)
                    {
                        // Deletes the emptied child folder.
                        child.Delete();
                    }
                }
                // Files directly in p_strTempPath are removed last, after every subfolder has been
                // handled.
                FileInfo[] fileInfoss = dir.GetFiles();
                foreach (FileInfo fileInfo in fileInfoss)
                {
                    // A read-only or in-use file makes Delete throw, which ends this level through
                    // the catch below.
                    fileInfo.Delete();
                }
            }
            catch (Exception err)
            {
                // Logged and not rethrown, so a partly emptied folder is possible without the
                // caller noticing.
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD_NAME, err);
            }
        }
    }
}
