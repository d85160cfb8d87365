/*
 * Turns a naming-convention key and an Outlook-style item (contact, task or journal) into a name
 * string. Each of the three static methods switches on the exact key text and assembles pieces
 * joined with underscores: a name part (the contact's first and last name, or the item's Subject),
 * the SenderEmailAddress, and the CreationTime date formatted by one of three date helpers.
 * Counter keys instead read ExportCnt or ExportCntforCatagories, or advance the shared
 * UserInput.folderCounter, so call order decides the numbers produced. The source-file key takes
 * either an entry of MainForm.FilesName or the item's own file path. Unknown keys give an empty
 * string, and any exception is swallowed, returning whatever the name held at that moment.
 */
using System;
using TORTEZA.SysMessagingItems;
using BrireNor.Classes;
using System.IO;


namespace BrireNor.Model
{
    public partial class WriterManager
    {
        /// <summary>
        /// Naming Convention For contact
        /// </summary>

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static string NamingConventionForContact(string p_NamConv, ContactItem f_objContactItem)
        {
            // Builds the contact name for key p_NamConv. The name part is FirstName and LastName
            // joined with no separator, or whichever one is non-empty, or "no name". Keys match
            // exactly and case-sensitively, so a key that differs only in case reaches default and
            // yields "". The NoInlining attribute keeps the JIT from inlining this method.
            string name = string.Empty;
            string date = string.Empty;
            // Everything below runs inside this try. If a step throws, such as a null item, a
            // CreationTime that cannot be cast to DateTime, or a bad FilesName index, the catch
            // returns name as it was last assigned. For example, "FirstLast" comes back without
            // its date part if the cast fails after the names were set.
            try
            {
                // A C# switch on a string compares ordinally, so the keys must match the caller's
                // option text character for character, including the parentheses and plus signs.
                switch (p_NamConv)
                {
                    // Subject key: the name part only, with no date and no sender. FirstName
                    // "First" and LastName "Last" give "FirstLast".
                    case "Subject":
                        {
                            // IsNullOrEmpty treats null and "" alike, but a name of only spaces
                            // counts as present and is used as is.
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                            {
                                // Plain concatenation with no space or underscore between the two
                                // parts: "First" + "Last" gives "FirstLast".
                                name = f_objContactItem.FirstName + f_objContactItem.LastName;
                            }
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                            {
                                // Only FirstName is set, so it stands alone, with no separator
                                // added.
                                name = f_objContactItem.FirstName;
                            }
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                            {
                                // Only LastName is set. When both names are missing, the fixed
                                // text "no name" is used instead.
                                name = f_objContactItem.LastName;
                            }
                            else
                                name = "no name";
                        } break;
                    // Produces exactly the same string as the Subject key. No file name is added
                    // within this method.
                    case "Subject+OriginalFileName":
                        {
                            // Same three-way name choice as the Subject key.
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                            {
                                name = f_objContactItem.FirstName + f_objContactItem.LastName;
                            }
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                            {
                                name = f_objContactItem.FirstName;
                            }
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                            {
                                name = f_objContactItem.LastName;
                            }
                            else
                                name = "no name";
                        } break;
                    // The name part, then an underscore, then the creation date from
                    // createDateTimeDD_MM_YYYY. For example, "FirstLast" with date string D gives
                    // "FirstLast_D".
                    case "Subject+Date(DD-MM-YYYY)":
                        {
                            // Name part first. The date is appended after it below.
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                            {
                                name = f_objContactItem.FirstName + f_objContactItem.LastName;
                            }
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                            {
                                name = f_objContactItem.FirstName;
                            }
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                            {
                                name = f_objContactItem.LastName;
                            }
                            else
                                name = "no name";

                            #region ==========to generate date in DD-MM-YYYY format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // CreationTime is cast to DateTime for each of Day, Month and Year,
                            // and these are passed in that order. The cast throws if CreationTime
                            // holds no DateTime, and the catch then returns the name without a
                            // date.
                            string datein = createDateTimeDD_MM_YYYY(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            // The underscore is always inserted here, even when the name part is
                            // the fallback "no name", giving "no name_D".
                            name = name + "_" + datein;

                            #endregion


                        } break;

                    // Same result as the key above. The OriginalFileName suffix changes nothing in
                    // this method.
                    case "Subject+Date(DD-MM-YYYY)+OriginalFileName":
                        {
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                            {
                                name = f_objContactItem.FirstName + f_objContactItem.LastName;
                            }
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                            {
                                name = f_objContactItem.FirstName;
                            }
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                            {
                                name = f_objContactItem.LastName;
                            }
                            else
                                name = "no name";
                            #region ==========to generate date in DD-MM-YYYY format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // Same date helper and argument order as the DD-MM-YYYY key above:
                            // day, month, year.
                            string datein = createDateTimeDD_MM_YYYY(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = name + "_" + datein;


                            #endregion


                        } break;
                    // Order is sender, name part, date, each joined by underscores: sender S gives
                    // "S_FirstLast_D".
                    case "From+Subject+Date(YYYY-MM-DD)":
                        {
                            // When SenderEmailAddress is empty, name stays "", and the next step
                            // still prefixes "_". The result then starts with an underscore, as in
                            // "_FirstLast_D".
                            if (!string.IsNullOrEmpty(f_objContactItem.SenderEmailAddress))
                                name = f_objContactItem.SenderEmailAddress;
                            // Each branch appends an underscore before the name part, so a missing
                            // sender never removes that separator.
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";
                            #region ==========to generate date in YYYY-MM-DD format==========
                            var dateTime = f_objContactItem.CreationTime;
                            // createDateYYYY_MM_DD still takes day first, then month, then year.
                            // Only the helper differs from the DD-MM-YYYY keys; the argument order
                            // does not.
                            string datein = createDateYYYY_MM_DD(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = name + "_" + datein;
                            #endregion

                        } break;
                    // Builds the same string as From+Subject+Date(YYYY-MM-DD).
                    case "From+Subject+Date(YYYY-MM-DD)+OriginalFileName":
                        {

                            // With no sender, name is still "" here, which leads to the same
                            // leading-underscore result.
                            if (!string.IsNullOrEmpty(f_objContactItem.SenderEmailAddress))
                                name = f_objContactItem.SenderEmailAddress;
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";
                            #region ==========to generate date in YYYY-MM-DD format==========
                            var dateTime = f_objContactItem.CreationTime;
                            // The date goes last, after the name part, and is preceded by an
                            // underscore.
                            string datein = createDateYYYY_MM_DD(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = name + "_" + datein;
                            #endregion


                        } break;
                    // The date comes first, then the sender, then the name part. Because name
                    // starts as the date, an empty sender is simply skipped: "D_FirstLast" rather
                    // than "D__FirstLast".
                    case "Date(DD-MM-YYYY)+From+Subject":
                        {

                            #region ==========to generate date in DD-MM-YYYY format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // Day, month and year of CreationTime go to the DD-MM-YYYY helper, and
                            // its result becomes the whole name so far.
                            string datein = createDateTimeDD_MM_YYYY(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = datein;

                            #endregion

                            // The sender is added only when it is non-empty, together with its own
                            // underscore: sender S gives "D_S".
                            if (!string.IsNullOrEmpty(f_objContactItem.SenderEmailAddress))
                                name = name + "_" + f_objContactItem.SenderEmailAddress;
                            // The name part is always appended with an underscore, or "_no name"
                            // when both names are missing: "D_S_FirstLast" or "D_S_no name".
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";

                        }
                        break;
                    // Same output as Date(DD-MM-YYYY)+From+Subject.
                    case "Date(DD-MM-YYYY)+From+Subject+OriginalFileName":
                        {

                            #region ==========to generate date in DD-MM-YYYY format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // The date string seeds name, so nothing is placed before it.
                            string datein = createDateTimeDD_MM_YYYY(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = datein;
                            #endregion

                            // An empty sender adds nothing, not even an underscore.
                            if (!string.IsNullOrEmpty(f_objContactItem.SenderEmailAddress))
                                name = name + "_" + f_objContactItem.SenderEmailAddress;


                            // Same name-part rule as elsewhere, appended after an underscore.
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";


                        }
                        break;
                    // Unlike the other Date keys, the sender comes last here, after the name part:
                    // "D_FirstLast_S".
                    case "Date(MM-DD-YYYY)+Subject+From":
                        {
                            #region ==========to generate date in MM-DD-YYYY format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // Same day, month, year arguments, passed to createDateMM_DD_YYYY.
                            string datein = createDateMM_DD_YYYY(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = datein;
                            #endregion

                            // The name part follows the date directly, before any sender.
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";


                            // The sender is appended last, and only if it is present. Without it
                            // the result ends with the name part, and no trailing underscore is
                            // added: "D_FirstLast".
                            if (!string.IsNullOrEmpty(f_objContactItem.SenderEmailAddress))
                                name = name + "_" + f_objContactItem.SenderEmailAddress;


                        }
                        break;
                    // Same output as Date(MM-DD-YYYY)+Subject+From: date, name part, then sender.
                    case "Date(MM-DD-YYYY)+Subject+From+OriginalFileName":
                        {
                            #region ==========to generate date in MM-DD-YYYY format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // Seeds name with the MM-DD-YYYY date string.
                            string datein = createDateMM_DD_YYYY(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = datein;
                            #endregion

                            // Name part next, or "_no name" when both names are empty.
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";

                            // The optional trailing sender comes last.
                            if (!string.IsNullOrEmpty(f_objContactItem.SenderEmailAddress))
                                name = name + "_" + f_objContactItem.SenderEmailAddress;


                        }
                        break;
                    // Same order as the DD-MM-YYYY From key, date then sender then name part, but
                    // with the YYYY-MM-DD helper.
                    case "Date(YYYY-MM-DD)+From+Subject":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // The YYYY-MM-DD helper result seeds name.
                            string datein = createDateYYYY_MM_DD(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = datein;
                            #endregion

                            // An empty sender is skipped along with its underscore.
                            if (!string.IsNullOrEmpty(f_objContactItem.SenderEmailAddress))
                                name = name + "_" + f_objContactItem.SenderEmailAddress;
                            // The name part closes the string.
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";


                        }
                        break;
                    // Same result as Date(YYYY-MM-DD)+From+Subject.
                    case "Date(YYYY-MM-DD)+From+Subject+OriginalFileName":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // The date seeds name.
                            string datein = createDateYYYY_MM_DD(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = datein;
                            #endregion

                            // The optional sender goes in the middle.
                            if (!string.IsNullOrEmpty(f_objContactItem.SenderEmailAddress))
                                name = name + "_" + f_objContactItem.SenderEmailAddress;
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";


                        }
                        break;
                    // Date and name part only. SenderEmailAddress is never read for this key:
                    // "D_FirstLast".
                    case "Date(YYYY-MM-DD)+Subject":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // The YYYY-MM-DD date becomes the start of the name.
                            string datein = createDateYYYY_MM_DD(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = datein;
                            #endregion

                            // Name part after an underscore, giving "D_FirstLast", "D_First",
                            // "D_Last" or "D_no name".
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";


                        }
                        break;
                    // Same output as Date(YYYY-MM-DD)+Subject.
                    case "Date(YYYY-MM-DD)+Subject+OriginalFileName":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime = f_objContactItem.CreationTime;
                            // The date seeds name.
                            string datein = createDateYYYY_MM_DD(((DateTime)f_objContactItem.CreationTime).Day, ((DateTime)f_objContactItem.CreationTime).Month, ((DateTime)f_objContactItem.CreationTime).Year);
                            name = datein;
                            #endregion

                            // The name part is appended. No sender is used for this key.
                            if (!string.IsNullOrEmpty(f_objContactItem.FirstName) && !string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.FirstName + f_objContactItem.LastName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.FirstName))
                                name = name + "_" + f_objContactItem.FirstName;
                            else if (!string.IsNullOrEmpty(f_objContactItem.LastName))
                                name = name + "_" + f_objContactItem.LastName;
                            else
                                name += "_no name";


                        }
                        break;
                    // Reads a counter plus one without changing it, so two calls with no counter
                    // update in between return the same number. ExportCnt 4 gives "5". The item is
                    // not touched here, so a null item still yields a number.
                    case "AutoIncrement+OriginalFileName":

                        // MessageClass.ISCatagorieWFldr chooses which counter is read:
                        // ExportCntforCatagories when it is set, otherwise ExportCnt.
                        if (MessageClass.ISCatagorieWFldr)
                            name = (ExportCntforCatagories + 1).ToString() + "";
                        else
                            name = (ExportCnt + 1).ToString() + "";
                        break;

                    // Unlike the key above, this changes shared state. UserInput.folderCounter is
                    // incremented before it is read, so a counter at 0 yields "1", and the next
                    // call with this key yields "2".
                    case "AutoIncrement":

                        // The same static counter is advanced by the AutoIncrement key in the task
                        // and journal methods too. Asking twice for one item gives two different
                        // numbers.
                        UserInput.folderCounter++;
                        // The freshly incremented value becomes the whole name, with no date or
                        // subject.
                        name = UserInput.folderCounter.ToString() + "";
                        break;
                    // Takes the name from a source file rather than from the item's fields.
                    case "SourceFileName+AttachmentFileName":
                        // If any of these four UserInput flags is set, the name comes from the
                        // MainForm.FilesName list. Otherwise it comes from the item's
                        // AbsoluteFilePath.
                        if (UserInput.ISOLM || UserInput.ISPST || UserInput.OptoutlookConfigure || UserInput.ISOLK)
                        {
                            // fileCnt is used one-based: fileCnt 1 reads FilesName[0]. A fileCnt
                            // of 0, or one past the list's end, throws, and the catch returns ""
                            // because name has not been assigned yet.
                            name = MainForm.FilesName[BatchOSTManager.fileCnt - 1].ToString();
                        }
                        else
                        {
                            name = f_objContactItem.AbsoluteFilePath; // aatachment name source file name            
                            // Path.GetFileName drops the directory part: "dir\card.vcf" becomes
                            // "card.vcf".
                            name = System.IO.Path.GetFileName(name);
                            // The last extension is then removed: "card.vcf" becomes "card", and
                            // "a.b.vcf" becomes "a.b".
                            name = System.IO.Path.GetFileNameWithoutExtension(name);
                        }
                        break;



                    // Any key not listed above leaves name as "".
                    default:
                        break;
                }

                // Assigning null here changes only this method's parameter variable. The caller's
                // reference is unaffected, because the parameter is not passed by ref.
                f_objContactItem = null;
            }
            catch (Exception)
            {

            }
            // Returns the assembled name. The result is "" for an unknown key or for a failure
            // before the first assignment.
            return name;
        }

        /// <summary>
        /// Naming Convention For Task
        /// </summary>

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static string NamingConventionForTask(string p_NamConv, TaskItem f_objTaskItem)
        {
            // Builds a task's name for key p_NamConv. The keys and the order of parts match the
            // contact method, but the name part is the task's Subject, or "no subject" when it is
            // null or empty. The Subject is copied unchanged, so any characters it holds reach the
            // result as is.
            string name = string.Empty;
            string date = string.Empty;
            // A failure inside the try returns the name built so far, as in the contact method. A
            // null task gives "" for every key except the two AutoIncrement keys.
            try
            {
                // The exact, case-sensitive key text selects the case.
                switch (p_NamConv)
                {
                    // Subject alone: "Subj", or "no subject".
                    case "Subject":

                        if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                            name = f_objTaskItem.Subject;
                        else
                            name = "no subject";

                        break;
                    // Same string as the Subject key.
                    case "Subject+OriginalFileName":

                        if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                            name = f_objTaskItem.Subject;
                        else
                            name = "no subject";

                        break;
                    // This section and the one at 431 have no braces, so their locals belong to
                    // the whole switch block. That is why the second one uses dateTime1 and
                    // datein1. For the same reason, no braced section below may declare dateTime
                    // or dateTime1.
                    case "Subject+Date(DD-MM-YYYY)":
                        // Subject or placeholder first. The date is appended next.
                        if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                            name = f_objTaskItem.Subject;
                        else
                            name = "no subject";


                        #region ==========to generate date in DD-MM-YYYY format==========

                        var dateTime = f_objTaskItem.CreationTime;
                        // Passes day, month and year of the cast CreationTime to the DD-MM-YYYY
                        // helper. A failed cast leaves name as the bare subject.
                        string datein = createDateTimeDD_MM_YYYY(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                        // Subject "Subj" with date D gives "Subj_D". The placeholder gives "no
                        // subject_D".
                        name = name + "_" + datein;

                        #endregion


                        break;

                    // Same output as Subject+Date(DD-MM-YYYY).
                    case "Subject+Date(DD-MM-YYYY)+OriginalFileName":

                        if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                            name = f_objTaskItem.Subject;
                        else
                            name = "no subject";

                        #region ==========to generate date in DD-MM-YYYY format==========

                        var dateTime1 = f_objTaskItem.CreationTime;
                        // Uses the same helper and arguments as above, stored under the suffixed
                        // local name.
                        string datein1 = createDateTimeDD_MM_YYYY(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                        name = name + "_" + datein1;

                        #endregion
                        break;
                    // Order is sender, subject, date: "S_Subj_D".
                    case "From+Subject+Date(YYYY-MM-DD)":
                        {
                            // With no sender, name stays "", and the result begins with an
                            // underscore: "_Subj_D".
                            if (!string.IsNullOrEmpty(f_objTaskItem.SenderEmailAddress))
                                name = f_objTaskItem.SenderEmailAddress;
                            // The subject, or "_no subject", is always appended with a leading
                            // underscore.
                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";


                            #region ==========to generate date in YYYY-MM-DD format==========
                            var dateTime2 = f_objTaskItem.CreationTime;
                            // The YYYY-MM-DD helper still receives day, month and year in that
                            // order.
                            string datein2 = createDateYYYY_MM_DD(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = name + "_" + datein2;
                            #endregion

                        }
                        break;
                    // Same output as From+Subject+Date(YYYY-MM-DD). dateTime2 and datein2 can be
                    // reused because both sections are braced sibling blocks.
                    case "From+Subject+Date(YYYY-MM-DD)+OriginalFileName":
                        {


                            // An empty sender leaves name "" here.
                            if (!string.IsNullOrEmpty(f_objTaskItem.SenderEmailAddress))
                                name = f_objTaskItem.SenderEmailAddress;
                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";

                            #region ==========to generate date in YYYY-MM-DD format==========
                            var dateTime2 = f_objTaskItem.CreationTime;
                            // The date is appended last.
                            string datein2 = createDateYYYY_MM_DD(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = name + "_" + datein2;
                            #endregion


                        }
                        break;
                    // Date first, then the optional sender, then the subject: "D_S_Subj", or
                    // "D_Subj" without a sender.
                    case "Date(DD-MM-YYYY)+From+Subject":
                        {

                            #region ==========to generate date in DD-MM-YYYY format==========

                            var dateTime3 = f_objTaskItem.CreationTime;
                            // The DD-MM-YYYY date seeds name.
                            string datein3 = createDateTimeDD_MM_YYYY(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = datein3;

                            #endregion

                            // The sender and its underscore are added only when present.
                            if (!string.IsNullOrEmpty(f_objTaskItem.SenderEmailAddress))
                                name = name + "_" + f_objTaskItem.SenderEmailAddress;
                            // The subject placeholder keeps the result non-empty after the date:
                            // "D_no subject".
                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";


                        }
                        break;
                    // Same output as Date(DD-MM-YYYY)+From+Subject.
                    case "Date(DD-MM-YYYY)+From+Subject+OriginalFileName":
                        {

                            #region ==========to generate date in DD-MM-YYYY format==========

                            var dateTime4 = f_objTaskItem.CreationTime;
                            // The date seeds name.
                            string datein4 = createDateTimeDD_MM_YYYY(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = datein4;
                            #endregion

                            // The optional sender sits between the date and the subject.
                            if (!string.IsNullOrEmpty(f_objTaskItem.SenderEmailAddress))
                                name = name + "_" + f_objTaskItem.SenderEmailAddress;

                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";
                        }
                        break;
                    // The subject precedes the sender here: "D_Subj_S".
                    case "Date(MM-DD-YYYY)+Subject+From":
                        {
                            #region ==========to generate date in MM-DD-YYYY format==========

                            var dateTime5 = f_objTaskItem.CreationTime;
                            // The MM-DD-YYYY helper result seeds name.
                            string datein5 = createDateMM_DD_YYYY(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = datein5;
                            #endregion

                            // The subject comes right after the date.
                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";
                            // The sender trails the subject and is dropped, with no trailing
                            // underscore, when empty.
                            if (!string.IsNullOrEmpty(f_objTaskItem.SenderEmailAddress))
                                name = name + "_" + f_objTaskItem.SenderEmailAddress;


                        }
                        break;
                    // Same output as Date(MM-DD-YYYY)+Subject+From.
                    case "Date(MM-DD-YYYY)+Subject+From+OriginalFileName":
                        {
                            #region ==========to generate date in MM-DD-YYYY format==========

                            var dateTime6 = f_objTaskItem.CreationTime;
                            // The date seeds name.
                            string datein6 = createDateMM_DD_YYYY(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = datein6;
                            #endregion

                            // The subject or placeholder comes next.
                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";

                            // The optional sender goes last.
                            if (!string.IsNullOrEmpty(f_objTaskItem.SenderEmailAddress))
                                name = name + "_" + f_objTaskItem.SenderEmailAddress;
                        }
                        break;
                    // Date, optional sender, subject, using the YYYY-MM-DD helper.
                    case "Date(YYYY-MM-DD)+From+Subject":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime7 = f_objTaskItem.CreationTime;
                            // The date seeds name.
                            string datein7 = createDateYYYY_MM_DD(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = datein7;
                            #endregion

                            // An empty sender is skipped entirely.
                            if (!string.IsNullOrEmpty(f_objTaskItem.SenderEmailAddress))
                                name = name + "_" + f_objTaskItem.SenderEmailAddress;
                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";


                        }
                        break;
                    // Same output as Date(YYYY-MM-DD)+From+Subject.
                    case "Date(YYYY-MM-DD)+From+Subject+OriginalFileName":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime8 = f_objTaskItem.CreationTime;
                            // The date seeds name.
                            string datein8 = createDateYYYY_MM_DD(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = datein8;
                            #endregion

                            // The optional sender sits in the middle.
                            if (!string.IsNullOrEmpty(f_objTaskItem.SenderEmailAddress))
                                name = name + "_" + f_objTaskItem.SenderEmailAddress;
                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";


                        }
                        break;
                    // Date and subject only. The sender is not read: "D_Subj".
                    case "Date(YYYY-MM-DD)+Subject":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime9 = f_objTaskItem.CreationTime;
                            // The YYYY-MM-DD date seeds name.
                            string datein9 = createDateYYYY_MM_DD(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = datein9;
                            #endregion

                            // Subject or "_no subject" is appended.
                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";


                        }
                        break;
                    // Same output as Date(YYYY-MM-DD)+Subject.
                    case "Date(YYYY-MM-DD)+Subject+OriginalFileName":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime10 = f_objTaskItem.CreationTime;
                            // The date seeds name.
                            string datein10 = createDateYYYY_MM_DD(((DateTime)f_objTaskItem.CreationTime).Day, ((DateTime)f_objTaskItem.CreationTime).Month, ((DateTime)f_objTaskItem.CreationTime).Year);
                            name = datein10;
                            #endregion

                            // The subject completes the string.
                            if (!string.IsNullOrEmpty(f_objTaskItem.Subject))
                                name = name + "_" + f_objTaskItem.Subject;
                            else
                                name += "_no subject";
                        }
                        break;
                    // Reads the selected counter plus one and leaves it unchanged:
                    // ExportCntforCatagories when MessageClass.ISCatagorieWFldr is set, otherwise
                    // ExportCnt.
                    case "AutoIncrement+OriginalFileName":

                        // With ExportCntforCatagories 9 and the flag set, the name is "10".
                        if (MessageClass.ISCatagorieWFldr)
                            name = (ExportCntforCatagories + 1).ToString() + "";
                        else
                            name = (ExportCnt + 1).ToString() + "";
                        break;

                    // Advances the shared UserInput.folderCounter. Contact, task and journal calls
                    // share one sequence.
                    case "AutoIncrement":
                        // Increments before reading, so a counter at 3 produces "4".
                        UserInput.folderCounter++;
                        name = UserInput.folderCounter.ToString() + "";
                        break;
                    // Takes the name from a source file name, as in the contact method.
                    case "SourceFileName+AttachmentFileName":
                        // Any one of these four flags selects the FilesName list.
                        if (UserInput.ISOLM || UserInput.ISPST || UserInput.OptoutlookConfigure || UserInput.ISOLK)
                        {
                            // fileCnt is treated as one-based. An out-of-range index is caught and
                            // returns "".
                            name = MainForm.FilesName[BatchOSTManager.fileCnt - 1].ToString();
                        }
                        else
                        {
                            name = f_objTaskItem.AbsoluteFilePath; // aatachment name source file name            
                            // Keeps only the file part of AbsoluteFilePath.
                            name = System.IO.Path.GetFileName(name);
                            // Strips the last extension, so "dir\task.msg" ends as "task".
                            name = System.IO.Path.GetFileNameWithoutExtension(name);
                        }
                        break;

                    // Unrecognised keys return "".
                    default:
                        break;
                }
                // Clears only the local parameter. The caller still holds its own reference.
                f_objTaskItem = null;
            }
            catch (Exception)
            {

            }
            // The result is "" when nothing was assigned before a failure or for an unknown key.
            return name;
        }


        /// <summary>
        /// Naming Convention For Journal
        /// </summary>

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static string NamingConventionForJournal(string p_NamConv, JournalItem f_objJournalItem)
        {
            // Builds a journal entry's name. It follows the same keys, part order and placeholder
            // "no subject" as the task method, reading Subject, SenderEmailAddress and
            // CreationTime from the JournalItem. Any exception is caught, and the name built up to
            // that point is returned.
            string name = string.Empty;
            string date = string.Empty;
            // A null journal item makes every field-based key return "", through the catch.
            try
            {
                // Exact, case-sensitive key match.
                switch (p_NamConv)
                {
                    // Subject alone, or "no subject".
                    case "Subject":
                        if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                            name = f_objJournalItem.Subject;
                        else
                            name = "no subject";
                        break;

                    // Same string as the Subject key.
                    case "Subject+OriginalFileName":
                        if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                            name = f_objJournalItem.Subject;
                        else
                            name = "no subject";
                        break;

                    // As in the task method, this section and the next lack braces, so dateTime
                    // and dateTime1 are scoped to the whole switch. Braced sections therefore use
                    // dateTime2 upward.
                    case "Subject+Date(DD-MM-YYYY)":
                        // Subject first, then the date below.
                        if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                            name = f_objJournalItem.Subject;
                        else
                            name = "no subject";

                        #region ==========to generate date in DD-MM-YYYY format==========

                        var dateTime = f_objJournalItem.CreationTime;
                        // Day, month and year of the cast CreationTime go to the DD-MM-YYYY
                        // helper.
                        string datein = createDateTimeDD_MM_YYYY(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                        // "Subj" with date D gives "Subj_D".
                        name = name + "_" + datein;

                        #endregion

                        break;
                    // Same output as Subject+Date(DD-MM-YYYY).
                    case "Subject+Date(DD-MM-YYYY)+OriginalFileName":
                        if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                            name = f_objJournalItem.Subject;
                        else
                            name = "no subject";

                        #region ==========to generate date in DD-MM-YYYY format==========

                        var dateTime1 = f_objJournalItem.CreationTime;
                        // The same helper is stored in the suffixed locals required by the shared
                        // scope.
                        string datein1 = createDateTimeDD_MM_YYYY(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                        name = name + "_" + datein1;

                        #endregion

                        break;
                    // Sender, subject, date: "S_Subj_D", or "_Subj_D" when no sender is set.
                    case "From+Subject+Date(YYYY-MM-DD)":
                        {
                            // An empty sender leaves name as "".
                            if (!string.IsNullOrEmpty(f_objJournalItem.SenderEmailAddress))
                                name = f_objJournalItem.SenderEmailAddress;
                            // The subject is appended with a leading underscore in both branches.
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";


                            #region ==========to generate date in YYYY-MM-DD format==========
                            var dateTime2 = f_objJournalItem.CreationTime;
                            // The YYYY-MM-DD helper gets day, month and year in that order.
                            string datein2 = createDateYYYY_MM_DD(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = name + "_" + datein2;
                            #endregion
                        }
                        break;
                    // Same output as From+Subject+Date(YYYY-MM-DD).
                    case "From+Subject+Date(YYYY-MM-DD)+OriginalFileName":
                        {
                            // The sender, when present, starts the name.
                            if (!string.IsNullOrEmpty(f_objJournalItem.SenderEmailAddress))
                                name = f_objJournalItem.SenderEmailAddress;
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";

                            #region ==========to generate date in YYYY-MM-DD format==========
                            var dateTime2 = f_objJournalItem.CreationTime;
                            // The date is appended last.
                            string datein2 = createDateYYYY_MM_DD(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = name + "_" + datein2;
                            #endregion

                        }
                        break;

                    // Date, optional sender, subject: "D_S_Subj" or "D_Subj".
                    case "Date(DD-MM-YYYY)+From+Subject":
                        {

                            #region ==========to generate date in DD-MM-YYYY format==========

                            var dateTime3 = f_objJournalItem.CreationTime;
                            // The DD-MM-YYYY date seeds name.
                            string datein3 = createDateTimeDD_MM_YYYY(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = datein3;

                            #endregion

                            // The sender is skipped, together with its underscore, when empty.
                            if (!string.IsNullOrEmpty(f_objJournalItem.SenderEmailAddress))
                                name = name + "_" + f_objJournalItem.SenderEmailAddress;
                            // The subject or placeholder ends the name.
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";

                        }
                        break;
                    // Same output as Date(DD-MM-YYYY)+From+Subject.
                    case "Date(DD-MM-YYYY)+From+Subject+OriginalFileName":
                        {

                            #region ==========to generate date in DD-MM-YYYY format==========

                            var dateTime4 = f_objJournalItem.CreationTime;
                            // The date seeds name.
                            string datein4 = createDateTimeDD_MM_YYYY(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = datein4;
                            #endregion
                            // The optional sender comes in the middle.
                            if (!string.IsNullOrEmpty(f_objJournalItem.SenderEmailAddress))
                                name = name + "_" + f_objJournalItem.SenderEmailAddress;
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";
                        }
                        break;
                    // The subject comes before the sender here: "D_Subj_S".
                    case "Date(MM-DD-YYYY)+Subject+From":
                        {
                            #region ==========to generate date in MM-DD-YYYY format==========

                            var dateTime5 = f_objJournalItem.CreationTime;
                            // The MM-DD-YYYY helper result seeds name.
                            string datein5 = createDateMM_DD_YYYY(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = datein5;
                            #endregion

                            // The subject follows the date.
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";
                            // The optional trailing sender. Without it no trailing underscore is
                            // added.
                            if (!string.IsNullOrEmpty(f_objJournalItem.SenderEmailAddress))
                                name = name + "_" + f_objJournalItem.SenderEmailAddress;
                        }
                        break;
                    // Same output as Date(MM-DD-YYYY)+Subject+From.
                    case "Date(MM-DD-YYYY)+Subject+From+OriginalFileName":
                        {
                            #region ==========to generate date in MM-DD-YYYY format==========

                            var dateTime6 = f_objJournalItem.CreationTime;
                            // The date seeds name.
                            string datein6 = createDateMM_DD_YYYY(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = datein6;
                            #endregion

                            // The subject comes next.
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";

                            // The sender goes last, if present.
                            if (!string.IsNullOrEmpty(f_objJournalItem.SenderEmailAddress))
                                name = name + "_" + f_objJournalItem.SenderEmailAddress;
                        }
                        break;
                    // Date, optional sender, subject, using the YYYY-MM-DD helper.
                    case "Date(YYYY-MM-DD)+From+Subject":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime7 = f_objJournalItem.CreationTime;
                            // The date seeds name.
                            string datein7 = createDateYYYY_MM_DD(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = datein7;
                            #endregion

                            // An empty sender adds nothing.
                            if (!string.IsNullOrEmpty(f_objJournalItem.SenderEmailAddress))
                                name = name + "_" + f_objJournalItem.SenderEmailAddress;
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";

                        }
                        break;
                    // Same output as Date(YYYY-MM-DD)+From+Subject.
                    case "Date(YYYY-MM-DD)+From+Subject+OriginalFileName":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime8 = f_objJournalItem.CreationTime;
                            // The date seeds name.
                            string datein8 = createDateYYYY_MM_DD(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = datein8;
                            #endregion

                            // The optional sender comes in the middle.
                            if (!string.IsNullOrEmpty(f_objJournalItem.SenderEmailAddress))
                                name = name + "_" + f_objJournalItem.SenderEmailAddress;
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";

                        }
                        break;
                    // Date and subject only: "D_Subj".
                    case "Date(YYYY-MM-DD)+Subject":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime9 = f_objJournalItem.CreationTime;
                            // The YYYY-MM-DD date seeds name.
                            string datein9 = createDateYYYY_MM_DD(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = datein9;
                            #endregion

                            // The subject or "_no subject" is appended.
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";

                        }
                        break;
                    // Same output as Date(YYYY-MM-DD)+Subject.
                    case "Date(YYYY-MM-DD)+Subject+OriginalFileName":
                        {
                            #region ==========to generate date in YYYY-MM-DD format==========

                            var dateTime10 = f_objJournalItem.CreationTime;
                            // The date seeds name.
                            string datein10 = createDateYYYY_MM_DD(((DateTime)f_objJournalItem.CreationTime).Day, ((DateTime)f_objJournalItem.CreationTime).Month, ((DateTime)f_objJournalItem.CreationTime).Year);
                            name = datein10;
                            #endregion

                            // The subject completes the name. No sender is used.
                            if (!string.IsNullOrEmpty(f_objJournalItem.Subject))
                                name = name + "_" + f_objJournalItem.Subject;
                            else
                                name += "_no subject";

                        }
                        break;
                    // Reads the counter chosen by MessageClass.ISCatagorieWFldr and adds one,
                    // without storing the result.
                    case "AutoIncrement+OriginalFileName":

                        // ExportCnt 0 with the flag clear gives "1".
                        if (MessageClass.ISCatagorieWFldr)
                            name = (ExportCntforCatagories + 1).ToString() + "";
                        else
                            name = (ExportCnt + 1).ToString() + "";
                        break;

                    // Shares UserInput.folderCounter with the contact and task methods, so
                    // numbering continues across item types.
                    case "AutoIncrement":
                        // Pre-increment: a counter at 7 becomes 8, and the name is "8".
                        UserInput.folderCounter++;
                        name = UserInput.folderCounter.ToString() + "";
                        break;
                    // The name comes from a source file rather than from the item's fields.
                    case "SourceFileName+AttachmentFileName":
                        // Any of the four flags selects MainForm.FilesName.
                        if (UserInput.ISOLM || UserInput.ISPST || UserInput.OptoutlookConfigure || UserInput.ISOLK)
                        {
                            // The one-based fileCnt indexes the list. An index outside it is
                            // caught and returns "".
                            name = MainForm.FilesName[BatchOSTManager.fileCnt - 1].ToString();
                        }
                        else
                        {
                            name = f_objJournalItem.AbsoluteFilePath; // aatachment name source file name            
                            // Drops the directory part of AbsoluteFilePath.
                            name = System.IO.Path.GetFileName(name);
                            // Drops the last extension: "log.msg" becomes "log".
                            name = System.IO.Path.GetFileNameWithoutExtension(name);
                        }
                        break;


                    // Unmatched keys return "".
                    default:
                        break;
                }
                // Only the local parameter is set to null. The caller's reference is unchanged.
                f_objJournalItem = null;
            }
            catch (Exception)
            {

            }

            // Returns the assembled name, or "" when nothing was set.
            return name;
        }
    }
}
