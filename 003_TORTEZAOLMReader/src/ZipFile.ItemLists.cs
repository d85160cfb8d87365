/*
 * Exposes the scanned contents of the file through look-ups by id, batch reads that push each
 * found item to its event and count it, whole-folder reads, and saving and restoring the scan
 * state. Single-item look-ups work in three steps. They find the folder's ObjectList in
 * m_objFolderWiseList by folder id string. They walk that list's per-type entries until one whose
 * m_objIdList holds the item's unique id. They then fill a new item through the matching OnDemand
 * helper. The look-up loops test m_bStopProcess so a stop halts work between items. Errors are
 * logged through the shared static logger rather than thrown. Serialize and DeSerialize share one
 * fixed order of eight values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORTEZA.SysReader2Helper;
using TORTEZA.SysMessagingItems;
using BrireNor.Classes;
using System.IO;
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.OLMReader
{
    public partial class ZipFile
    {
        #region deligates
        /// <summary>
        /// Handlers are handed the item as object: GetAllFolders passes a Folder, the calendar
        /// methods an AppointmentItem, the contact methods a ContactItem and
        /// GetAttachmentsFromAttachmentIds an Attachment, each to its found event.
        /// </summary>
        public delegate void FolderFoundDel(object p_obj);
        public delegate void CalendarFoundDel(object p_obj);
        public delegate void ContactFoundDel(object p_obj);
        public delegate void AttachmentFoundDel(object p_obj);
        #endregion

        /// <summary>
        /// Runs once before ZipFile is first used, so the logger and error counter exist before any
        /// instance method logs; being set here, they are shared by every ZipFile instance rather
        /// than created per reader.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ZipFile()
        {
            m_objLogFile = new Logger.ExceptionLogger("TORTEZA.OLMReader");
            // The error count starts at zero only here, once per process, not when a new reader is
            // constructed.
            m_intErrorCount = 0;
        }

        /// <summary>
        /// This method will return the list of messages that are found in the given file.
        /// </summary>
        /// <param name="p_objMailId">MailIDs list</param>
        /// <returns>number of mails found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetMailList(MailID[] p_objMailId)
        {
            // Kept as a local so each log entry records which method failed; it is cleared before
            // returning.
            string CLASS_METHOD = "GetMailList";
            Mail objMail = null;
            uint uintNoOfMails = 0;
            try
            {
                // A stop requested before the call returns 0 without touching any id.
                if (m_bStopProcess)
                    return uintNoOfMails;
                // Each id is read on its own: a failure on one id is logged by the inner catch and
                // the loop moves on, so the count covers only mails that came back non-null.
                // Example: three ids where the second throws yields 2. A null array throws in the
                // foreach itself, reaches the outer catch and 0 is returned.
                foreach (MailID mailId in p_objMailId)
                {
                    try
                    {
                        // Checked per id so that a stop set while mails are being raised ends the
                        // loop after the current one; mails already raised stay counted.
                        if (m_bStopProcess)
                            break;
                        objMail = null;
                        // No GetParams are passed here; the overload below hands the caller's
                        // parameters through to processMail instead.
                        objMail = this.processMail(null,mailId);
                        if (objMail != null)
                        {
                            // The mail is counted whether or not a handler is attached, so the
                            // return value reflects mails read, not mails delivered.
                            if (m_evtMailFound != null)
                                m_evtMailFound(objMail);
                            uintNoOfMails++;
                        }//** End of if
                    }// ** end of try
                    catch (Exception eMsg)
                    {
                        m_objLogFile.LogError(CLASS_NAME, 
                            CLASS_METHOD,eMsg);
                    }//** end of catch
                }//** end of foreach
            }// ** End try
            catch (Exception eMsg)
            {
                // Reached only by failures outside the per-id try, such as a null array; the count
                // gathered so far is returned.
                m_objLogFile.LogError(CLASS_NAME, 
                    CLASS_METHOD + "[Main method]",eMsg);
            }//** end of catch
            CLASS_METHOD = null;
            return uintNoOfMails;
        }//** end of Function getMailList
        /// <summary>
        /// Function to fetch the Item with Get Params
        /// </summary>
        /// <param name="p_objGetParams">parameters used to read the mails</param>
        /// <param name="p_objMailId">MailIDs list</param>
        /// <returns>number of mails found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            string CLASS_METHOD = "GetMailList";
            // Same loop as the overload above; the difference is that the caller's GetParams reach
            // processMail for every id.
            m_objLogFile.LogDebug("In: GetMailList with GetParams object");
            uint uiNoOfMails = 0;
            Mail objMail = null;
            try
            {
                if (m_bStopProcess)
                    return uiNoOfMails;
                // A null id array reaches the outer catch and 0 is returned; a failure on a single
                // id is logged and skipped.
                foreach (MailID mailId in p_objMailId)
                {
                    try
                    {
                        // Tested before each id so a stop ends the loop between mails, keeping the
                        // count of those already raised.
                        if (m_bStopProcess)
                            break;
                        objMail = null;
                        // A null result means the mail was not produced for this id and it is
                        // neither raised nor counted.
                        objMail = this.processMail(p_objGetParams, mailId);
                        if (objMail != null)
                        {
                            // As in the other overload, the count rises even when no mail handler
                            // is attached.
                            if (m_evtMailFound != null)
                                m_evtMailFound(objMail);
                            uiNoOfMails++;
                        }//** end of if
                    }//** End of try
                    catch (Exception exc)
                    {
                        m_objLogFile.LogError(CLASS_NAME,
                            CLASS_METHOD + "[foreach mail id]", exc);
                    }//** end of catch
                }//** End of foreach
            }//** End of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME, 
                    CLASS_METHOD + "[Main method]",exc);
            }//** end of catch
            finally
            {
                objMail = null;
                CLASS_METHOD = null;
            }//** end of finally
            return uiNoOfMails;
        }//** end of function getMailList
        /// <summary>
        /// Reads the attachment with the given id
        /// </summary>
        /// <param name="p_objAttachmentId">id of the attachment</param>
        /// <returns>the attachment, or null when not found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Attachment GetAttachment(AttachmentID p_objAttachmentId)
        {
            string CLASS_METHOD = "GetAttachment";
            Attachment p_objAttachment = null;
            AttachmentEntry objAttachmentEntry = null;
            try
            {
                // A pending stop returns null at once, the same value a caller gets for an unknown
                // id.
                if (m_bStopProcess)
                    return null;
                // Attachments are keyed by their id string, so an id absent from
                // m_objAttachmentsList yields null rather than an exception; a null id object
                // throws here, is logged and also gives null.
                if (m_objAttachmentsList.ContainsKey(p_objAttachmentId.m_strAttachmentID))
                {
                    objAttachmentEntry = m_objAttachmentsList[p_objAttachmentId.m_strAttachmentID];
                    p_objAttachment = new Attachment();
                    // ReadAttachment fills the new object in place through the ref argument; no
                    // GetParams are passed.
                    ReadAttachment(objAttachmentEntry, ref p_objAttachment, null);
                    try
                    {
                        // Attachments whose extension is .eml or .msg, compared after ToLower so
                        // case does not matter, are expanded further using the folder path kept on
                        // the entry. Any exception in this step, including one from a null
                        // Extension, is ignored so the attachment read above is still returned.
                        if (p_objAttachment.Extension.ToLower().Equals(".eml") || p_objAttachment.Extension.ToLower().Equals(".msg"))
                        {
                            processEmbeddedAttachment(ref p_objAttachment, objAttachmentEntry.m_sFolderPath);
                        }
                    }
                    catch (Exception exc)
                    { }
                    // Setting the id last makes the returned attachment carry the id it was
                    // requested by.
                    p_objAttachment.Attachment_ID = p_objAttachmentId;
                }//** end of if
            }// End of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[Main method]", exc);
            }//** end of catch
            finally
            {
                objAttachmentEntry = null;
                CLASS_METHOD = null;
            }
            return p_objAttachment;
        }
        /// <summary>
        /// To get the list of attachments with the given attachment objects
        /// </summary>
        /// <param name="p_objAttachmentId">ids of the attachments</param>
        /// <returns>attachment count</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentId)
        {
            string CLASS_METHOD = "GetAttachmentsFromAttachmentIds";
            uint uintNoOfAttch = 0;
            Attachment objAttchment = null;
            try
            {
                if (this.m_bStopProcess)
                    return uintNoOfAttch;
                // GetAttachment catches its own errors and returns null, so one bad id does not
                // end the loop; only a null array reaches the outer catch.
                foreach (AttachmentID objAttchID in p_objAttachmentId)
                {
                    // Tested per id so a stop ends the batch between attachments.
                    if (this.m_bStopProcess)
                        break;
                    objAttchment = this.GetAttachment(objAttchID);
                    // An attachment counts only when a handler is attached and the look-up
                    // succeeded, so with no handler the result is 0 even if every id exists.
                    // Example: four ids, one unknown, handler set, gives 3.
                    if (m_evtAttachmentFound != null && objAttchment != null)
                    {
                        m_evtAttachmentFound(objAttchment);
                        uintNoOfAttch++;
                    }//** end of if
                }
            }//** End of try
            catch (Exception exe)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[Main Method]", exe);
            }//** end of catch
            finally
            {
                CLASS_METHOD = null;
            }//** end of finally
            return uintNoOfAttch;
        }//** end of method getAttachmentsFromAttachmentIds
        /// <summary>
        /// Reads the calendar item with the given id
        /// </summary>
        /// <param name="p_objGetParams">parameters used to read and filter the item</param>
        /// <param name="p_objAppointmentId">id of the calendar item</param>
        /// <returns>the calendar item, or null</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objAppointmentId)
        {
            string CLASS_METHOD = "GetCalendar";
            AppointmentItem p_objAppointment = null;
            ZipFileObjectEntry objFolderEntry = null;
            System.Diagnostics.Stopwatch objstopwatch =
                new System.Diagnostics.Stopwatch();
            try
            {
                objstopwatch.Start();
                if (m_bStopProcess)
                    return null;
                // The id's unique string must equal a key in some entry's m_objIdList within the
                // folder's calendar list; the folder is found by the id's own folder id string, so
                // an unknown folder gives null.
                string strEntryId = p_objAppointmentId.GetUniqueID();
                if (m_objFolderWiseList.ContainsKey(p_objAppointmentId.m_objFolderID.m_strFolderID))
                {
                    PrinoVexDictEnum<string, ZipFileObjectEntry> sysTDEnumCalendar =
                        m_objFolderWiseList[p_objAppointmentId.m_objFolderID.m_strFolderID].m_objListCalendar.GetEnumerator();
                    sysTDEnumCalendar.Reset();
                    while (sysTDEnumCalendar.MoveNext() && !m_bStopProcess)
                    {
                        objFolderEntry = sysTDEnumCalendar.Current.Value;
                        if (objFolderEntry.m_objIdList.ContainsKey(strEntryId))
                        {
                            p_objAppointment = new
                                AppointmentItem();
                            // The read mode is taken from GetParams when they are given; without
                            // them Mode.CONVERSION is used, the same default ProcessFolderItem
                            // applies.
                            CreateCalendarOnDemand(
                                objFolderEntry, p_objAppointmentId, ref p_objAppointment, p_objGetParams != null ? p_objGetParams.EnumMode : Mode.CONVERSION);
                            // The calendar filter runs only when GetParams carry an ObjectFilter
                            // with bIsCalFilter set. applyFilter writes its verdict into
                            // blnResult, and a false verdict turns the result into null, so to the
                            // caller a filtered-out item looks the same as a missing one.
                            if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                p_objGetParams.ObjectFilter.bIsCalFilter)
                            {
                                bool blnResult = false;
                                SysReader2CommanMethods objSysReader2Common = 
                                    new SysReader2CommanMethods();
                                objSysReader2Common.applyFilter(ref blnResult, p_objGetParams, p_objAppointment, 
                                    MailItemType.Calendar);
                                if (blnResult == false)
                                {
                                    p_objAppointment = null;
                                }//** end of if
                            }//** end of if
                        }//** End of if
                    }//** End of while
                }//** End of if
            }// ** End of try
            catch (Exception eMsg)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[Mail method]", eMsg);
            }// ** End of catch
            CLASS_METHOD = null;
            return p_objAppointment;
        }

        /// <summary>
        /// Reads the contact with the given id
        /// </summary>
        /// <param name="p_objContactID">id of the contact</param>
        /// <returns>the contact, or null</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ContactItem GetContactObject(ContactID p_objContactID)
        {
            string CLASS_METHOD = "GetContactObject";
            ContactItem p_objContact = null;
            ZipFileObjectEntry objFolderEntry = null;
            string strEntryId = null;
            try
            {
                if (m_bStopProcess)
                    return null;
                // Contacts are matched by the id's unique string against each entry's m_objIdList
                // in the folder named by the id.
                strEntryId = p_objContactID.GetUniqueID();
                if (m_objFolderWiseList.ContainsKey(p_objContactID.m_objFolderID.m_strFolderID))
                {
                    PrinoVexDictEnum<string, ZipFileObjectEntry> sysTDEnumContact =
                        m_objFolderWiseList[p_objContactID.m_objFolderID.m_strFolderID].m_objListContact.GetEnumerator();
                    sysTDEnumContact.Reset();
                    // Stops at the first entry holding the id; a pending stop also ends the walk,
                    // and null is returned if no match was found yet.
                    while (sysTDEnumContact.MoveNext() && !m_bStopProcess)
                    {
                        objFolderEntry = sysTDEnumContact.Current.Value;
                        if (objFolderEntry.m_objIdList.ContainsKey(strEntryId))
                        {
                            p_objContact = new ContactItem();
                            // The helper fills the new item through ref; contacts get no filter,
                            // unlike calendar items and tasks, so any match is returned.
                            CreateContactOnDemand(objFolderEntry
                                , p_objContactID, ref p_objContact);
                            // The requested id is set on the result so the caller can tie it back
                            // to its request.
                            p_objContact.Contact_ID = p_objContactID;
                            break;
                        }//** End of if
                    }//** End of while
                }//** End of if
            }//** End of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[Main Method]", exc);
            }//** end of catch
            finally
            {
                CLASS_METHOD = null;
            }//** end of finally
            return p_objContact;
        } //** End of Function GetContact()   

        /// <summary>
        /// Reads the task with the given id
        /// </summary>
        /// <param name="p_objGetParams">parameters used to filter the task</param>
        /// <param name="p_objTaskID">id of the task</param>
        /// <returns>the task, or null</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TaskItem GetTaskObject(GetParams p_objGetParams,TaskID p_objTaskID)
        {
            string CLASS_METHOD = "GetTaskObject";
            TaskItem p_objTask = null;
            ZipFileObjectEntry objFolderEntry = null;
            try
            {
                if (m_bStopProcess)
                    return null;
                // The task is looked up in the folder named by the id, by its unique string, as
                // for contacts and notes.
                string strEntryId = p_objTaskID.GetUniqueID();
                if (m_objFolderWiseList.ContainsKey(p_objTaskID.m_objFolderID.m_strFolderID))
                {
                    PrinoVexDictEnum<string, ZipFileObjectEntry> sysTDTask =
                        m_objFolderWiseList[p_objTaskID.m_objFolderID.m_strFolderID].m_objListTask.GetEnumerator();
                    sysTDTask.Reset();
                    while (sysTDTask.MoveNext() && !m_bStopProcess)
                    {
                        objFolderEntry = sysTDTask.Current.Value;
                        if (objFolderEntry.m_objIdList.ContainsKey(strEntryId))
                        {
                            p_objTask = new TaskItem();
                            // The helper fills the new item through ref before the id and the
                            // optional filter are applied.
                            CreateTaskOnDemand(objFolderEntry, 
                                p_objTaskID, ref p_objTask);
                            p_objTask.Task_ID = p_objTaskID;
                            // With a task filter set the loop ends on the match either way: a
                            // passing task is returned, a failing one becomes null. Without a
                            // filter the break below ends the loop, so the first matching entry
                            // always decides the result.
                            if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                p_objGetParams.ObjectFilter.bIsTaskFilter)
                            {
                                bool blnResult = false;
                                SysReader2CommanMethods objSysReader2Common = new SysReader2CommanMethods();
                                objSysReader2Common.applyFilter(ref blnResult,
                                   p_objGetParams, p_objTask, MailItemType.Task);
                                if (blnResult)
                                    break;
                                else
                                    p_objTask = null;
                            }//** end of if
                            break;
                        }//** End of if
                    }//** End of while
                }//** End of if
            }//** End of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[Main method]", exc);
            }//** end of catch
            finally
            {
                CLASS_METHOD = null;
            }//** end of finally
            return p_objTask;
        }//** end of method GetTaskObject
        /// <summary>
        /// Reads the notes with the given ids
        /// </summary>
        /// <param name="p_objGetParams">parameters used to read the notes</param>
        /// <param name="p_objNoteID">ids of the notes</param>
        /// <returns>number of notes found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint getNoteList(GetParams p_objGetParams, NoteID[] p_objNoteID)
        {
            //** Local variables
            string CLASS_METHOD = "getNoteList";
            uint uintTotalNote = 0;
            NoteItem p_objNote = null;
            try
            {
                // getNote logs its own errors and returns null, so a bad id is skipped; a null
                // array reaches the catch and 0 is returned.
                foreach (NoteID objNoteId in p_objNoteID)
                {
                    // Once a stop is requested getNote returns null for every remaining id, so the
                    // loop runs to its end without raising more notes.
                    p_objNote = this.getNote(p_objGetParams, objNoteId);
                    // A note counts only when a handler is attached and the look-up succeeded.
                    if (m_evtNoteFound != null && p_objNote!=null)
                    {
                        m_evtNoteFound(p_objNote);
                        uintTotalNote++;
                    }//** end of if
                }//** end of foreach
            }// ** end of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD, exc);
            }//** end of catch
            finally
            {
                p_objNote = null;
            }
            return uintTotalNote;
        }//** end of function getNote
        /// <summary>
        /// Reads the note with the given id
        /// </summary>
        /// <param name="p_objGetParams">parameters used to read the note</param>
        /// <param name="p_objNoteID">id of the note</param>
        /// <returns>the note, or null</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NoteItem getNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            string CLASS_METHOD = "getNote";
            NoteItem p_objNote = null;
            ZipFileObjectEntry objFolderEntry = null;
            try
            {
                if (m_bStopProcess)
                    return null;
                // Notes are matched by the id's unique string in the folder named by the id; an
                // unknown folder or id gives null.
                string strEntryId = p_objNoteID.GetUniqueID();
                if (m_objFolderWiseList.ContainsKey(p_objNoteID.m_objFolderID.m_strFolderID))
                {
                    PrinoVexDictEnum<string, ZipFileObjectEntry> sysTDNote =
                        m_objFolderWiseList[p_objNoteID.m_objFolderID.m_strFolderID].m_objListNote.GetEnumerator();
                    sysTDNote.Reset();
                    // A pending stop ends the walk between entries, returning null if no match was
                    // found yet.
                    while (sysTDNote.MoveNext() && !m_bStopProcess)
                    {
                        objFolderEntry = sysTDNote.Current.Value;
                        if (objFolderEntry.m_objIdList.ContainsKey(strEntryId))
                        {
                            p_objNote = new NoteItem();
                            // The helper fills the new item through ref; no filter is applied to
                            // notes.
                            createNoteOnDemand(objFolderEntry,
                                p_objNoteID, ref p_objNote);
                            p_objNote.Note_ID = p_objNoteID;
                            // The first entry holding the id decides the result.
                            break;
                        }//** End of if
                    }//** End of while
                }//** End of if
            }// ** end of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[Main method]", exc);
            }//** end of catch
            return p_objNote;
        }//** end of function getNote

        /// <summary>
        /// Reads the calendar items with the given ids
        /// </summary>
        /// <param name="p_objGetParams">parameters used to read and filter the items</param>
        /// <param name="p_objCalenaderID">ids of the calendar items</param>
        /// <returns>number of calendar items found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetCalendarList(GetParams p_objGetParams,
            AppointmentID[] p_objCalenaderID)
        {
            string CLASS_METHOD = "GetContactList";
            uint intNoOfContacts = 0;
            AppointmentItem p_objCalender = null;
            try
            {
                // GetCalendar returns null for missing, filtered-out or failed items and for every
                // id after a stop, and all of these are skipped here.
                foreach (AppointmentID objCalendarId in p_objCalenaderID)
                {
                    p_objCalender = GetCalendar(p_objGetParams, objCalendarId);
                    // An item counts only when a handler is attached and the look-up returned an
                    // item.
                    if (m_evtCalendarFound != null && p_objCalender!=null)
                    {
                        m_evtCalendarFound(p_objCalender);
                        intNoOfContacts++;
                    }//** end of if
                }//** end of foreach
            }//** End of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[Main method]", exc);
            }
            finally
            {
                p_objCalender = null;
            }
            return intNoOfContacts;
        }//** End of Function GetCalendarList()
        /// <summary>
        /// Reads the contacts with the given ids
        /// </summary>
        /// <param name="p_objContactID">ids of the contacts</param>
        /// <returns>contact count</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetContactList(ContactID[] p_objContactID)
        {
            string CLASS_METHOD = "GetContactList";
            uint intNoOfContacts = 0;
            ContactItem p_objContact = null;
            try
            {
                // GetContactObject catches its own errors and returns null, so a bad id is
                // skipped; a null array reaches the catch and 0 is returned.
                foreach (ContactID objContactId in p_objContactID)
                {
                    p_objContact = GetContactObject(objContactId);
                    // A contact counts only when a handler is attached; with no handler the method
                    // returns 0 even for ids that exist.
                    if (m_evtContactFound != null && p_objContact!=null)
                    {
                        m_evtContactFound(p_objContact);
                        intNoOfContacts++;
                    }//** end of if
                }//** end of foreach
            }//** End of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[Main method]", exc);
            }
            finally
            {
                p_objContact = null;
            }
            return intNoOfContacts;
        }//** End of Function GetContactList()
        /// <summary>
        /// Function to get the task list
        /// </summary>
        /// <param name="p_objGetParams">parameters used to filter the tasks</param>
        /// <param name="p_objTaskId">ids of the tasks</param>
        /// <returns>number of tasks found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskId)
        {
            string CLASS_METHOD = "GetTaskList";
            uint uintTaskCount = 0;
            TaskItem objTask = null;
            try
            {
                foreach (TaskID objTaskId in p_objTaskId)
                {
                    // GetTaskObject applies the task filter from the same GetParams, so
                    // filtered-out tasks come back null and are skipped along with unknown ids.
                    objTask = GetTaskObject(p_objGetParams,objTaskId);

                    // A task counts only when a handler is attached and the look-up returned a
                    // task.
                    if (m_evtTaskFound != null && objTask!=null)
                    {
                        m_evtTaskFound(objTask);
                        uintTaskCount++;
                    }//** end of if
                }//** end of foreach
            }//** end of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[Main method]", exc);
            }//** end of catch
            finally
            {
                objTask = null;
            }
            return uintTaskCount;
        }//** end of method getTaskList

        /// <summary>
        /// Saves the reader id, the paths and the scanned lists to the given file.
        /// </summary>
        /// <returns>true on success</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Serialize(string p_strSerialiseFilePath, ref Guid p_oReaderId)
        {
            string CLASS_METHOD = "Serialize";
            System.IO.Stream objStream = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter
                objBFormatter = null;
            try
            {
                // A pending stop returns false before any file is created.
                if (m_bStopProcess)
                    return false;
                objBFormatter = new
                   System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Nothing is written and false is returned when m_sPathToSave is null or empty;
                // this check comes before File.Open so no empty file is left behind.
                if (string.IsNullOrEmpty(m_sPathToSave))
                    return false;
                // FileMode.Create replaces any file already at the path.
                objStream = File.Open(p_strSerialiseFilePath, FileMode.Create);
                // The order of these eight writes is the file's layout. DeSerialize reads the
                // values back in the same order and casts each to the expected type, so adding,
                // removing or moving one here must be mirrored there. Each value must be
                // serializable by BinaryFormatter, or Serialize throws and false is returned.
                objBFormatter.Serialize(objStream, p_oReaderId);
                // The source file name is saved so DeSerialize can report it back as the source
                // path.
                objBFormatter.Serialize(objStream, this.FileName);
                objBFormatter.Serialize(objStream, m_sPathToSave);
                objBFormatter.Serialize(objStream, m_objFolderList);
                objBFormatter.Serialize(objStream, m_objAttachmentsList);
                objBFormatter.Serialize(objStream, m_objFolderWiseList);
                objBFormatter.Serialize(objStream, m_objScanObject);
                objBFormatter.Serialize(objStream, m_objMailbox);
                // True is returned only after all eight values were written.
                return true;
            }//** End of try
            catch (Exception exe)
            {
                // A failure partway leaves a partly written file at the path; the error is logged
                // and false returned.
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD, exe);
                return false;
            }//** end of catch
            finally
            {
                // The stream is still null on the early returns before File.Open, hence the check
                // before closing it.
                if (objStream != null)
                    objStream.Close();
                objStream = null;
                objBFormatter = null;
                CLASS_METHOD = null;
            }//** end of finally
        }//** end of function Serialize
        /// <summary>
        /// Reads the items of the given folder and raises the found delegates
        /// </summary>
        /// <param name="p_objGetParams">parameters used to read and filter the items</param>
        /// <param name="p_objFolderIds">id of the folder</param>
        /// <returns>number of items found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private uint ProcessFolderItem(GetParams p_objGetParams,FolderID p_objFolderIds)
        {
            //** Local Variavles
            string CLASS_METHOD = "GetFolderItems";
            //** Local Mail
            Mail objMail = null;
            // Running total of items read across all types in the folder; mails and contacts are
            // counted whether or not a handler is attached, while notes count only with one.
            uint uiCount = 0;
            AppointmentItem objCalendar = null;
            ContactItem objContact = null;
            TaskItem objTask = null;
            NoteItem objNote=null;
            ZipFileObjectEntry objFolderEntry = null;
            try
            {
                // The four scan flags in the shared m_objScanObject are overwritten from
                // FilterCatagories on every call. They stay on the object afterwards, reflecting
                // the last folder read, and are what Serialize saves.
                if (FilterCatagories.IsMailFilter)
                {
                    m_objScanObject.m_bMail = true;
                }
                else
                {
                    m_objScanObject.m_bMail = false;
                }
                if (FilterCatagories.IsCalanderFilter)
                {
                    m_objScanObject.m_bCalendar = true;
                }
                else
                {
                    m_objScanObject.m_bCalendar = false;
                }
                if (FilterCatagories.IsContactlFilter)
                {
                    m_objScanObject.m_bContact = true;
                }
                else
                {
                    m_objScanObject.m_bContact = false;
                }
                if (FilterCatagories.IsTaskFilter)
                {
                    m_objScanObject.m_bTask = true;
                }
                else
                {
                    m_objScanObject.m_bTask = false;
                }
                // An unknown folder id skips all reading and 0 is returned; a null folder id
                // throws here and reaches the outer catch.
                if (m_objFolderWiseList.ContainsKey(p_objFolderIds.m_strFolderID))
                {
                    // Mails are read only when the mail flag is set and the folder has mail
                    // entries. Unlike the other lists, where one entry can hold several ids in
                    // m_objIdList, each mail entry carries a single id in m_objId.
                    if (m_objScanObject.m_bMail &&
                       m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objMailList.Count > 0)
                    {
                        PrinoVexDictEnum<string, ZipFileObjectEntry> SysTDEnumMail
                                = m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objMailList.GetEnumerator();
                        // The walk ends after the current mail once a stop is requested.
                        SysTDEnumMail.Reset();
                        // Reset the enum
                        while (SysTDEnumMail.MoveNext() && !m_bStopProcess)
                        {
                            // Check, if there is another mail item in the enumerator
                            System.Collections.Generic.KeyValuePair<string, ZipFileObjectEntry>
                                kvpFolderEntry = SysTDEnumMail.Current;
                            objFolderEntry = kvpFolderEntry.Value;
                            objMail = null;
                            // ReadMail2 runs outside any per-item try, so an exception from it
                            // ends the whole folder read through the outer catch, keeping the
                            // count reached so far.
                            objMail = this.ReadMail2(objFolderEntry, p_objGetParams);
                            // Setting the id is wrapped so that a null mail or an m_objId that is
                            // not a MailID does not end the loop; the null check below then skips
                            // the item.
                            try
                            {
                                objMail.m_objMailID = (MailID)objFolderEntry.m_objId;
                            }
                            catch (Exception exc)
                            { }
                            objFolderEntry = null;
                            if (objMail != null)
                            {
                                // As in GetMailList, a mail counts even when no handler is
                                // attached.
                                if (m_evtMailFound != null)
                                    m_evtMailFound(objMail);
                                uiCount++;
                            }//** End of if
                        }//** end of While
                    }//** end of if
                    // Contacts are read only when the contact flag is set and the folder has
                    // contact entries.
                    if (m_objScanObject.m_bContact &&
                        m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objListContact.Count > 0)
                    {
                        PrinoVexDictEnum<string, ZipFileObjectEntry> SysTDEnumContact
                                = m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objListContact.GetEnumerator();
                        // A stop is tested between entries only; once an entry's ids are being
                        // walked, all of them are processed.
                        SysTDEnumContact.Reset();
                        // Reset the enum
                        while (SysTDEnumContact.MoveNext() && !m_bStopProcess)
                        {
                            System.Collections.Generic.KeyValuePair<string, ZipFileObjectEntry>
                                kvpFolderEntry = SysTDEnumContact.Current;
                            objFolderEntry = kvpFolderEntry.Value;
                            // Every id of an entry becomes its own item, with the id object
                            // rebuilt from the key string.
                            foreach (string strEntryId in objFolderEntry.m_objIdList.Keys)
                            {
                                try
                                {
                                    ContactID objContactId =
                                        ContactID.GetContactIDObject(strEntryId);
                                    objContact = new ContactItem();
                                    CreateContactOnDemand(objFolderEntry,
                                        objContactId, ref objContact);
                                    objContact.Contact_ID = objContactId;
                                    // Counting happens before the handler runs, so a contact
                                    // counts even with no handler, and a handler that throws is
                                    // logged for this id while the contact stays counted.
                                    uiCount++;
                                    if (this.m_evtContactFound != null)
                                    {
                                        m_evtContactFound(objContact);
                                    }//** end of if
                                }//** end of try
                                catch (Exception exc)
                                {
                                    m_objLogFile.LogError(CLASS_NAME,
                                        CLASS_METHOD + "[foreach contact id]", exc);
                                }//** end of catch
                            }//** end of foreach
                        }//** end of while
                    }//** end of if
                    // Calendar items are read only when the calendar flag is set and the folder
                    // has calendar entries; each id of each entry is processed as for contacts.
                    if (m_objScanObject.m_bCalendar &&
                       m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objListCalendar.Count > 0)
                    {
                        PrinoVexDictEnum<string, ZipFileObjectEntry> SysTDEnumCalendar
                                = m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objListCalendar.GetEnumerator();
                        SysTDEnumCalendar.Reset();
                        // Reset the enum
                        while (SysTDEnumCalendar.MoveNext() && !m_bStopProcess)
                        {
                            System.Collections.Generic.KeyValuePair<string, ZipFileObjectEntry>
                                kvpFolderEntry = SysTDEnumCalendar.Current;
                            objFolderEntry = kvpFolderEntry.Value;
                            foreach (string strEntryId in objFolderEntry.m_objIdList.Keys)
                            {
                                try
                                {
                                    AppointmentID objCalId =
                                        AppointmentID.GetAppointmentIDObject(strEntryId);
                                    objCalendar = new AppointmentItem();
                                    // The mode comes from GetParams when present, else
                                    // Mode.CONVERSION, matching GetCalendar.
                                    CreateCalendarOnDemand(objFolderEntry,
                                        objCalId, ref objCalendar, p_objGetParams != null ? p_objGetParams.EnumMode : Mode.CONVERSION);
                                    objCalendar.Appointment_ID = objCalId;
                                    // The inner try keeps a failure in the filter or the handler
                                    // from reaching the per-id catch; either way it is logged and
                                    // the next id follows.
                                    try
                                    {
                                        // With a calendar filter only passing items are counted
                                        // and raised. Example: an entry holding ids A and B where
                                        // only A passes adds 1 and raises only A.
                                        if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                            p_objGetParams.ObjectFilter.bIsCalFilter)
                                        {
                                            bool blnResult = false;
                                            SysReader2CommanMethods objSysReader2Common = 
                                                new SysReader2CommanMethods();
                                            objSysReader2Common.applyFilter(ref blnResult, 
                                                p_objGetParams, objCalendar, MailItemType.Calendar);
                                            if (blnResult)
                                            {
                                                // The count rises before the handler runs, so a
                                                // throwing handler leaves the item counted.
                                                uiCount++;
                                                if (this.m_evtCalendarFound != null)
                                                {
                                                    m_evtCalendarFound(objCalendar);
                                                }//** end of if
                                            }//** end of if
                                        }//** end of if
                                        else
                                        {
                                            uiCount++;
                                            if (this.m_evtCalendarFound != null)
                                            {
                                                m_evtCalendarFound(objCalendar);
                                            }//** end of if
                                        }//** end of else
                                    }//** end of try
                                    catch (Exception exc)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME,
                                            CLASS_METHOD, exc);
                                    }//** end of catch
                                }// ** end of try
                                catch (Exception exc)
                                {
                                    m_objLogFile.LogError(CLASS_NAME,
                                        CLASS_METHOD + "[For each Appointment id]", exc);
                                }//** end of catch
                            }//** end of foreach
                        }//** end of while
                    }//** end of if
                    // Tasks are read only when the task flag is set and the folder has task
                    // entries, one item per id as above.
                    if (m_objScanObject.m_bTask &&
                        m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objListTask.Count > 0)
                    {
                        PrinoVexDictEnum<string, ZipFileObjectEntry> SysTDEnumTask
                                = m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objListTask.GetEnumerator();
                        SysTDEnumTask.Reset();
                        // Reset the enum
                        while (SysTDEnumTask.MoveNext() && !m_bStopProcess)
                        {
                            System.Collections.Generic.KeyValuePair<string, ZipFileObjectEntry>
                                kvpFolderEntry = SysTDEnumTask.Current;
                            objFolderEntry = kvpFolderEntry.Value;
                            foreach (string strEntryId in objFolderEntry.m_objIdList.Keys)
                            {
                                try
                                {
                                    TaskID objTaskID =
                                        TaskID.GetTaskIDObject(strEntryId);
                                    objTask = new TaskItem();
                                    CreateTaskOnDemand(objFolderEntry,
                                        objTaskID, ref objTask);
                                    objTask.Task_ID = objTaskID;
                                    try
                                    {
                                        if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                            p_objGetParams.ObjectFilter.bIsTaskFilter)
                                        {
                                            bool blnResult = false;
                                            SysReader2CommanMethods objSysReader2Common = 
                                                new SysReader2CommanMethods();
                                            // applyFilter sets blnResult; only a true verdict lets
                                            // the task through.
                                            objSysReader2Common.applyFilter(ref blnResult, 
                                                p_objGetParams, objTask, MailItemType.Task);
                                            if (blnResult)
                                            {
                                                if (this.m_evtTaskFound != null)
                                                {
                                                    m_evtTaskFound(objTask);
                                                }//** end of if
                                                // Here the count rises after the handler, so a
                                                // handler that throws leaves the task uncounted,
                                                // unlike calendar items and contacts.
                                                uiCount++;
                                            }//** End of if(blnResult)
                                        }//** end of if
                                        else
                                        {//** if filter is not required
                                            // With no task filter every task read is raised and
                                            // counted.
                                            if (this.m_evtTaskFound != null)
                                            {
                                                m_evtTaskFound(objTask);
                                            }//** end of if
                                            uiCount++;
                                        }//** End of else
                                    }//** end of try
                                    catch (Exception exc)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME,
                                            CLASS_METHOD, exc);
                                    }//** end of catch
                                }//** end of try
                                catch (Exception exc)
                                {
                                    m_objLogFile.LogError(CLASS_NAME,
                                        CLASS_METHOD + "[foreach task id]", exc);
                                }//** end of catch
                            }//** End of foreach
                        }//** End of while
                    }//** end of if
                    if (m_objScanObject.m_bTask &&
                        m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objListNote.Count > 0)
                    {
                        PrinoVexDictEnum<string, ZipFileObjectEntry> SysTDEnumNote
                                = m_objFolderWiseList[p_objFolderIds.m_strFolderID].m_objListNote.GetEnumerator();
                        SysTDEnumNote.Reset();
                        // Reset the enum
                        while (SysTDEnumNote.MoveNext() && !m_bStopProcess)
                        {
                            System.Collections.Generic.KeyValuePair<string, ZipFileObjectEntry>
                                kvpFolderEntry = SysTDEnumNote.Current;
                            objFolderEntry = kvpFolderEntry.Value;
                            foreach (string strEntryId in objFolderEntry.m_objIdList.Keys)
                            {
                                try
                                {
                                    NoteID objNoteId =
                                        NoteID.GetNoteIDObject(strEntryId);
                                    objNote = new NoteItem();
                                    // The helper fills the new note through ref; notes get no
                                    // filter in this method.
                                    createNoteOnDemand(objFolderEntry,
                                        objNoteId, ref objNote);
                                    objNote.Note_ID = objNoteId;
                                    // A note counts only when a handler is attached, so notes add
                                    // nothing to the total otherwise.
                                    if (this.m_evtNoteFound != null && objNote!=null)
                                    {
                                        m_evtNoteFound(objNote);
                                        uiCount++;
                                    }//** end of if
                                }//** end of try
                                catch (Exception exc)
                                {
                                    m_objLogFile.LogError(CLASS_NAME,
                                        CLASS_METHOD + "[foreach task id]", exc);
                                }//** end of catch
                            }//** End of foreach
                        }//** End of while
                    }//** end of if
                }//** End of if
            }//** End Of try
            catch (Exception exc)
            {
                // Reached by failures outside the per-id tries, such as an exception from
                // ReadMail2; items raised before it stay counted and that count is returned.
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[main method]", exc);
            }//** end of catch
            finally
            {
                objMail = null;
                objCalendar = null;
                objContact = null;
                objTask = null;
                objFolderEntry = null;
                CLASS_METHOD = null;
            }
            return uiCount;
        }//** end of method ProcessFolder        
        /// <summary>
        /// Reads the items of the given folder
        /// </summary>
        /// <param name="p_objFolderIds">id of the folder</param>
        /// <returns>number of items found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetFolderItems(FolderID p_objFolderIds)
        {

            // No GetParams are passed, so calendar and task filters stay off, calendar items use
            // Mode.CONVERSION and ReadMail2 receives null.
            return this.ProcessFolderItem(null, p_objFolderIds);
        }//** end of method GetFolderItems
        /// <summary>
        /// method to fetch the folder items with GetParams
        /// </summary>
        /// <param name="p_objGetParams">parameters used to read and filter the items</param>
        /// <param name="p_objFolderIds">id of the folder</param>
        /// <returns>number of items found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            //** Local Variavles
            string CLASS_METHOD = "GetFolderItems";//** method name
            uint uintCount = 0;
            try
            {
                // Returns the count ProcessFolderItem produced, 0 for an unknown folder.
                uintCount = ProcessFolderItem(p_objGetParams, p_objFolderIds);                
            }//** end of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD + "[main method]", exc);
            }//** end of catch
            finally
            {                
                CLASS_METHOD = null;
            }//** end of finally
            return uintCount;
        }//** end of method GetFolderItems
        /// <summary>
        /// Restores the reader id, the paths and the scanned lists from the given file
        /// </summary>
        /// <param name="p_oReaderId">receives the saved reader id</param>
        /// <returns>true on success</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DeSerialize(string p_strDeSerialiseFilePath, ref string p_sSrcPath, ref string p_sDestPath,
            ref System.Guid p_oReaderId)
        {
            string CLASS_METHOD = "DeSerialize";
            System.IO.FileStream objStream = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter
                objBFormatter = null;
            string strSerilisedPath = null;
            string strSerialisedTempPath = null;
            try
            {
                // A pending stop returns false before the file is touched, leaving the current
                // state in place.
                if (m_bStopProcess)
                    return false;
                objBFormatter = new
                   System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                strSerilisedPath = p_strDeSerialiseFilePath;
                // A missing file returns false before any state changes.
                if (!File.Exists(strSerilisedPath))
                    return false;
                // The lists and scan object are cleared before reading, so a failure partway
                // leaves them null or only partly restored rather than holding the previous scan;
                // m_objMailbox is not cleared and keeps its old value until its read succeeds.
                m_objFolderList = null;
                m_objAttachmentsList = null;
                m_objFolderWiseList = null;
                m_objScanObject = null;
                // FileMode.Open fails if the file disappears after the existence check; that
                // failure is logged and false returned.
                objStream = File.Open(strSerilisedPath, FileMode.Open);
                // Reads mirror Serialize's order exactly; a value of the wrong type in any
                // position throws on the cast and false is returned. p_oReaderId and p_sSrcPath
                // are updated as soon as they are read, so after a later failure they hold the
                // saved values even though false is returned.
                p_oReaderId = (System.Guid)objBFormatter.Deserialize(objStream);
                // The saved source name replaces FileName on this instance and is reported as the
                // source path.
                FileName = (string)objBFormatter.Deserialize(objStream);
                p_sSrcPath = this.FileName;
                // The saved output path is kept in a local and used only when none is set on this
                // instance, so a path configured before this call wins over the saved one.
                strSerialisedTempPath = (string)objBFormatter.Deserialize(objStream);
                m_objFolderList = (LeafNodeDictionary<string, Folder>)objBFormatter.Deserialize(objStream);
                m_objAttachmentsList = (LeafNodeDictionary<string, AttachmentEntry>)objBFormatter.Deserialize(objStream);
                m_objFolderWiseList = (LeafNodeDictionary<string, ObjectList>)objBFormatter.Deserialize(objStream);
                m_objScanObject = (scanObject)objBFormatter.Deserialize(objStream);
                m_objMailbox = (Mailbox)objBFormatter.Deserialize(objStream);
                if (string.IsNullOrEmpty(m_sPathToSave))
                {
                    m_sPathToSave = strSerialisedTempPath;
                }//** End of if
                // The caller receives the path that is now in effect, whichever of the two it came
                // from.
                p_sDestPath = m_sPathToSave;
                return true;
            }//** End Of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD, exc);
                return false;
            }//** end of catch
            finally
            {
                // The stream is null when the method returned before File.Open, hence the check.
                if (objStream != null)
                    objStream.Close();
                objStream = null;
                objBFormatter = null;
                strSerilisedPath = null;
                strSerialisedTempPath = null;
            }//** end of finally
        }//** end of method DeSerialize
        
        /// <summary>
        /// Raises the mailbox found delegate for the mailbox of the file
        /// </summary>
        /// <returns>number of mailboxes</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetAllMailBoxes()
        {
            string CLASS_METHOD = "GetAllMailBoxes";
            uint uiNoOfMailBoxes = 0;
            try
            {
                // The count rises before the handler runs and nothing resets it, so the method
                // reports 1 whether or not a handler is attached or the handler throws.
                uiNoOfMailBoxes++;
                if (this.m_evtMailboxFound != null)
                {
                    // Only m_objMailbox is reported, the mailbox kept on this instance and
                    // restored by DeSerialize.
                    m_evtMailboxFound(this.m_objMailbox);
                }//** end of if
            }//** End of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD, exc);
            }//** end of catch
            CLASS_METHOD = null;
            return uiNoOfMailBoxes;
        }//** end of GetAllMailBoxes
        /// <summary>
        /// Raises the folder found delegate for every folder of the given mailbox
        /// </summary>
        /// <param name="p_objMailBoxId">id of the mailbox</param>
        /// <returns>number of folders found</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            string CLASS_METHOD = "GetAllFolders";
            //** Local Variables
            uint uiNoOfFolders = 0;
            Folder objFolder = null;
            try
            {
                // Walks every folder of the file; no stop check is made, so the walk always runs
                // to the end unless an exception ends it.
                PrinoVexDictEnum<string, Folder> sysTDEnumMailFolder =
                    m_objFolderList.GetEnumerator();
                sysTDEnumMailFolder.Reset();
                while (sysTDEnumMailFolder.MoveNext())
                {
                    KeyValuePair<string, Folder> kvpMailFolders = 
                        sysTDEnumMailFolder.Current;
                    objFolder = kvpMailFolders.Value;
                    // The mailbox ids are compared as strings with String.Equals, which is ordinal
                    // and case-sensitive; a null requested id throws and is logged, and 0 or the
                    // count so far is returned.
                    if (objFolder.m_objFolderID.m_objMailboxId.m_strMailboxID.Equals(
                        p_objMailBoxId.m_strMailboxID))
                    {
                        // A folder counts whether or not a handler is attached, as in
                        // GetAllMailBoxes.
                        uiNoOfFolders++;
                        if (m_evtFolderFound != null)
                        {
                            m_evtFolderFound(objFolder);
                        }//** end of if

                    }//** end of if
                }//** end of while
            }//** End of try
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME,
                    CLASS_METHOD, exc);
            }//** end of catch
            CLASS_METHOD = null;
            return uiNoOfFolders;
        }//** end of method GetAllFolders
    }//** End of Class
}//** end of namespace
