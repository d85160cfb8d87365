/*
 * Fetches single items on demand: mails, calendar entries, contacts, notes and tasks, plus the
 * attachments of the last mail or appointment built. Each item getter follows the same path. The
 * requested ID's folder string selects a map in m_dicMappingFlderToMail from item ID objects to
 * file paths. The entry whose ID matches is read from its file into a DataTable, then copied into
 * an intermediate item. The matching get*Properties method turns that into the public item type,
 * sets its ID and folder path, and caches it in a field. GetAttachment reads only those cached
 * fields, so it needs an earlier GetMail or GetCalendar call. The item getters catch errors, log
 * them and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysReader2Helper;
using TORTEZA.SysMessagingItems;
using log4net;
using System.Runtime.CompilerServices;

namespace OLKFileReader
{
    internal partial class OLKReader16 : IOLKReader,IReader2,IReader
    {
        /// <summary>
        /// Looks the folder up in m_objOlkFolders by its m_strFolderID string and casts the result
        /// to Folder. If the lookup or the cast throws, the error is logged and null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Folder getFolderObject(FolderID p_objFolderIds)
        {
            Folder objFolder = null;
            try
            {
                objFolder = (Folder)m_objOlkFolders[p_objFolderIds.m_strFolderID];
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objFolder;
        }


        /// <summary>
        /// ProcessFolderItems, given null as its first argument, reports the folder's item count
        /// through the out parameter. That count is passed to the completion event and is also the
        /// return value. The folder is fetched only after processing, and it is handed to
        /// raiseFolderCompletionEvent even if getFolderObject returned null. On an exception, both
        /// steps stop, the error is logged, and the count held so far is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            uint nTotItems = 0;
            try
            {
                ProcessFolderItems(null, p_objFolderIds, out nTotItems);
                Folder folder = getFolderObject(p_objFolderIds);

                raiseFolderCompletionEvent(folder, nTotItems);
                folder = null;

            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }

            return nTotItems;

        }


        /// <summary>
        /// Returns the mail whose m_strMailID matches p_objMailId, taken from the folder named in
        /// the ID. Returns null if the folder has no map, no entry matches, the filter rejects the
        /// mail, or an error occurs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            Mail objMail = null;
            Mail objReturnedMail = null;
            bool blIsRequiredMail = false;
            DataTable oDataTable = null;

            Dictionary<object, string> oDicEmlData = null;

            try
            {
                // In Forensic mode, blIscreateEml makes getMailProperties call createEml. This
                // method only ever sets the flag to true and never clears it, so it still applies
                // to later calls on the same instance.
                if (p_objGetParams != null && p_objGetParams.EnumMode.Equals(TORTEZA.MailExaminerCommon.Mode.Forensic))
                {
                    blIscreateEml = true;
                }

                string olkItemId = p_objMailId.m_objFolderID.m_strFolderID;

                // TryGetValue leaves oDicEmlData null for an unmapped folder, so the check below
                // skips the scan and the method returns null.
                m_dicMappingFlderToMail.TryGetValue(olkItemId, out oDicEmlData);

                if (oDicEmlData!=null && oDicEmlData.Count > 0)
                {
                    // The loop does not stop at a match, so every entry is scanned and the last
                    // matching one decides the result.
                    foreach (var olkMail in oDicEmlData)
                    {
                        // Keys are stored as object and cast to MailID here. A key of another type
                        // throws InvalidCastException, which is logged and ends the scan.
                        var toObject=(MailID) olkMail.Key;
                        var fileName = olkMail.Value;

                        if (p_objMailId.m_strMailID == toObject.m_strMailID)
                        {
                            oDataTable = readOlk15File(fileName);

                            // The item starts from its default value and gets the file path first.
                            // readDataTable then fills in the rest from the table through the ref
                            // parameter.
                            EmailItem objOlkMailItemProp = default(EmailItem);

                            objOlkMailItemProp.olkFilePath = fileName;

                            readDataTable(oDataTable, ref objOlkMailItemProp);

                            // getMailProperties has already cached the mail in m_MailObj at this
                            // point. So GetAttachment can serve its attachments even if the filter
                            // below rejects it.
                            objMail = getMailProperties(objOlkMailItemProp);

                            // A filter applies only when ObjectFilter is present and
                            // bIsEmailFilter is set. applyFilter sets blIsRequiredMail through
                            // ref. Without a filter, the mail is returned as built.
                            if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                                        p_objGetParams.ObjectFilter.bIsEmailFilter)
                            {

                                //Apply mail filter
                                SysReader2CommanMethods os = new SysReader2CommanMethods();
                                os.applyFilter(ref blIsRequiredMail, p_objGetParams, objMail, MailItemType.Mail);
                                if (blIsRequiredMail)
                                {
                                    objReturnedMail = objMail;
                                }
                            }
                            else
                            {
                                objReturnedMail = objMail;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Disposes the table read for the matched file, whether the method succeeded or
                // failed.
                if (oDataTable != null)
                {
                    oDataTable.Dispose();
                    oDataTable = null;
                }
            }

            return objReturnedMail;
        }


        /// <summary>
        /// Turns a parsed EmailItem into a Mail. Its MailID combines the reader ID, mailbox ID, the
        /// item's parent and own IDs, and FolderType.MailFolder. If a later step throws, the partly
        /// filled Mail is still returned after the error is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Mail getMailProperties(EmailItem f_objEmailItem)
        {
            Mail objMail = null;
            uint nIndex = 1;
            try
            {
                objMail = new Mail();

                MailID objMailID = new MailID(m_strReaderID, m_strMailBoxID, f_objEmailItem.ParentId, f_objEmailItem.ItemId,
                               FolderType.MailFolder);

                objMail.m_objMailID = objMailID;

               
                // A folder path is set only when the parent ID is a key in m_objHshTable;
                // otherwise FolderPath is left unset. The path is a backslash, the mailbox name,
                // then getFolderPath's result. For example, mailbox "Box" with a result of
                // "\Inbox" gives "\Box\Inbox".
                if (m_objHshTable.ContainsKey(f_objEmailItem.ParentId))
                {
                    objMail.FolderPath = "\\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, f_objEmailItem.ParentId);
                }

                // Mapping runs before createEml, so the EML is built from the filled Mail.
                // createEml gets the fixed index 1.
                SysMapEmailProperties(ref objMail, ref f_objEmailItem);

                if (blIscreateEml)
                {
                    createEml(objMail, nIndex);
                }

                // Cached for GetAttachment, which searches this mail's attachments when the
                // attachment ID does not name an appointment.
                m_MailObj = objMail;

            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objMail;
        }

        /// <summary>
        /// Finds an attachment by its position in the cached mail or appointment. The attachment ID
        /// must be the index in plain decimal: "2" matches the third attachment, while "02" or an
        /// index past the end matches nothing and null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            Attachment objAttach = null;

            try
            {
                // Only this exact type-name string selects the cached appointment. Any other
                // generic ID, including a contact, note or task ID, searches m_MailObj instead. If
                // the chosen cache has not been filled yet, the resulting NullReferenceException
                // is logged and null is returned.
                if (string.Equals(p_objAttachmentID.m_objItemID.m_strGenericID, "TORTEZA.SysMessagingItems.AppointmentID"))
                {
                    for (int index = 0; index < m_AppointmentObj.Attachments.Count; index++)
                    {
                        // The index is compared as text against the requested ID, one position at
                        // a time, stopping at the first match.
                        if (p_objAttachmentID.m_strAttachmentID == index.ToString())
                        {
                            objAttach = (Attachment)m_AppointmentObj.Attachments[index];
                            break;
                        }
                    }
                }
                else
                {
                    for (int index = 0; index < m_MailObj.Attachments.Count; index++)
                    {
                        if (p_objAttachmentID.m_strAttachmentID == index.ToString())
                        {
                            objAttach = (Attachment)m_MailObj.Attachments[index];
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objAttach;
        }



        /// <summary>
        /// Calendar counterpart of GetMail. Entries in the folder's map are cast to AppointmentID
        /// and matched on strCalendarID. The matching file is read with readOlk15Calender into a
        /// CalItem. The same null results apply when there is no map, no match, a rejecting filter
        /// or an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            AppointmentItem calItem = null;
            AppointmentItem objReturnAppointmentItem = null;
            bool boolRequiredCal = false;
            Dictionary<object, string> oDicEmlData = null;
            DataTable oDataTable = null;

            try
            {
                string olkItemId = p_objCalendarID.m_objFolderID.m_strFolderID;

                m_dicMappingFlderToMail.TryGetValue(olkItemId, out oDicEmlData);

                if (oDicEmlData != null && oDicEmlData.Count > 0)
                {
                    foreach (var appointment in oDicEmlData)
                    {
                        var toObject = (AppointmentID)appointment.Key;
                        var fileName = appointment.Value;

                        if (p_objCalendarID.strCalendarID == (toObject.strCalendarID))
                        {
                            oDataTable = readOlk15Calender(fileName);

                            // CalItem is created with new and carries its file path into
                            // readDataTableForEvent, which fills it from the table.
                            var msgObj = new CalItem();
                            msgObj.CalFilePath = fileName;

                            readDataTableForEvent(oDataTable, ref msgObj);


                            // getCalProperties caches the item in m_AppointmentObj before the
                            // filter runs. GetAttachment then works on it even when the filter
                            // rejects it.
                            calItem = getCalProperties(msgObj);

                            if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                                        p_objGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                //Apply mail filter
                                SysReader2CommanMethods os = new SysReader2CommanMethods();
                                // Calendar items are filtered only when bIsEmailFilter is set, the
                                // same flag used for mail, but with MailItemType.CalenderItem.
                                os.applyFilter(ref boolRequiredCal, p_objGetParams, calItem, MailItemType.CalenderItem);
                                if (boolRequiredCal)
                                {
                                    objReturnAppointmentItem = calItem;
                                }
                            }
                            else
                            {
                                objReturnAppointmentItem = calItem;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (oDataTable != null)
                {
                    oDataTable.Dispose();
                    oDataTable = null;
                }
            }

            return objReturnAppointmentItem;
        }

        /// <summary>
        /// Builds an AppointmentItem from a parsed CalItem and caches it in m_AppointmentObj. As in
        /// getMailProperties, an exception is logged and the partly filled item is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AppointmentItem getCalProperties(CalItem objCalItem)
        {
            AppointmentItem objCalProp = null;

            try
            {
                objCalProp = new AppointmentItem();

                AppointmentID objAppItemID = new AppointmentID(m_strReaderID, m_strMailBoxID, objCalItem.ParentId, objCalItem.ItemId,
                              FolderType.Calender);
                objCalProp.Appointment_ID = objAppItemID;
                // The folder type is written onto the ID's FolderID as an int. strCalendarID is
                // then set to the ID's own string form.
                objCalProp.Appointment_ID.m_objFolderID.m_FolderType = (int)FolderType.Calender;
                objCalProp.Appointment_ID.strCalendarID = objAppItemID.ToString();
                if (m_objHshTable.ContainsKey(objCalItem.ParentId))
                {
                    // Like mail paths, calendar paths start with a backslash and the mailbox name.
                    // The contact, note and task builders store only getFolderPath's result.
                    objCalProp.FolderPath = "\\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, objCalItem.ParentId);
                }


                SysMapAppointmentItemProp(ref objCalProp, ref objCalItem);

                m_AppointmentObj = objCalProp;
              
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objCalProp;
        }


        /// <summary>
        /// Contact counterpart of GetMail. Map entries are cast to ContactID and matched on
        /// strContactID. The file is read with readOlk15Contact into a ContactsItem, then built by
        /// getContactProperties and filtered as ContactItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            ContactItem objRequiredContactItem = null;
            ContactItem ContactPropReturn = null;
            bool blIsAppointmentItem = false;
            DataTable oDataTable = null;
            Dictionary<object, string> oDicEmlData = null;

            try
            {
                string olkItemId = p_objContactID.m_objFolderID.m_strFolderID;

                m_dicMappingFlderToMail.TryGetValue(olkItemId, out oDicEmlData);

                if (oDicEmlData != null && oDicEmlData.Count > 0)
                {
                    foreach (var contactDetail in oDicEmlData)
                    {
                        var toObject = (ContactID)contactDetail.Key;
                        var fileName = contactDetail.Value;

                        if (p_objContactID.strContactID == (toObject.strContactID))
                        {
                            oDataTable = readOlk15Contact(fileName);

                            var msgObj = new ContactsItem();
                            msgObj.ContactFilePath = fileName;

                            readDataTableForContact(oDataTable, ref msgObj);

                            ContactPropReturn = getContactProperties(msgObj);

                            if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                                        p_objGetParams.ObjectFilter.bIsEmailFilter)
                            {

                                //Apply mail filter
                                SysReader2CommanMethods os = new SysReader2CommanMethods();
                                // applyFilter reports through blIsAppointmentItem whether this
                                // contact passes the filter.
                                os.applyFilter(ref blIsAppointmentItem, p_objGetParams, ContactPropReturn, MailItemType.ContactItem);
                                if (blIsAppointmentItem)
                                {
                                    objRequiredContactItem = ContactPropReturn;
                                }
                            }
                            else
                            {
                                objRequiredContactItem = ContactPropReturn;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (oDataTable != null)
                {
                    oDataTable.Dispose();
                    oDataTable = null;
                }

                oDicEmlData = null;
                oDataTable = null;
            }

            return objRequiredContactItem;
        }

        /// <summary>
        /// Builds a ContactItem with FolderType.Contact and sets strContactID to the ID's string
        /// form. It caches the result in m_ContactObj, which GetAttachment does not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ContactItem getContactProperties(ContactsItem ObjContactItem)
        {
            ContactItem objReqContactProp = null;
            try
            {
                objReqContactProp = new ContactItem();

                ContactID objContactFullId = new ContactID(m_strReaderID, m_strMailBoxID, ObjContactItem.ParentId, ObjContactItem.ItemId,
                               FolderType.Contact);
                objReqContactProp.Contact_ID = objContactFullId;
                objReqContactProp.Contact_ID.m_objFolderID.m_FolderType = (int)FolderType.Contact;
                objReqContactProp.Contact_ID.strContactID = objContactFullId.ToString();

                // FoldePath gets getFolderPath's result with no mailbox-name prefix, and only when
                // the parent ID is known in m_objHshTable.
                if (m_objHshTable.ContainsKey(ObjContactItem.ParentId))
                {
                    objReqContactProp.FoldePath = getFolderPath(ref m_objHshTable, ObjContactItem.ParentId);
                }

                SysMapContactItemProp(ref objReqContactProp, ref ObjContactItem);

                m_ContactObj = objReqContactProp;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objReqContactProp;
        }


        /// <summary>
        /// Note counterpart of GetMail. Entries are cast to NoteID and matched on strNoteID. The
        /// file is read with readOlk15Note into a NotesItem and filtered as NotesItem when
        /// bIsEmailFilter is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            NoteItem objRequiredNoteItem = null;
            NoteItem NotePropReturn = null;
            bool blIsAppointmentItem = false;
            DataTable oDataTable = null;
            Dictionary<object, string> oDicEmlData = null;

            try
            {
                string olkItemId = p_objNoteID.m_objFolderID.m_strFolderID;

                m_dicMappingFlderToMail.TryGetValue(olkItemId, out oDicEmlData);

                if (oDicEmlData != null && oDicEmlData.Count > 0)
                {
                    foreach (var noteDetail in oDicEmlData)
                    {
                        var toObject = (NoteID)noteDetail.Key;
                        var fileName = noteDetail.Value;

                        if (p_objNoteID.strNoteID == (toObject.strNoteID))
                        {
                            oDataTable = readOlk15Note(fileName);

                            var msgObj = new NotesItem();
                            msgObj.NoteFilePath = fileName;

                            readDataTableForNote(oDataTable, ref msgObj);

                            NotePropReturn = getNoteProperties(msgObj);

                            if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                                        p_objGetParams.ObjectFilter.bIsEmailFilter)
                            {

                                //Apply mail filter
                                SysReader2CommanMethods os = new SysReader2CommanMethods();
                                os.applyFilter(ref blIsAppointmentItem, p_objGetParams, NotePropReturn, MailItemType.NotesItem);
                                if (blIsAppointmentItem)
                                {
                                    objRequiredNoteItem = NotePropReturn;
                                }
                            }
                            else
                            {
                                objRequiredNoteItem = NotePropReturn;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (oDataTable != null)
                {
                    oDataTable.Dispose();
                    oDataTable = null;
                }

                oDicEmlData = null;
                oDataTable = null;
            }

            return objRequiredNoteItem;
        }

        /// <summary>
        /// Builds a NoteItem with FolderType.Notes and sets strNoteID to the ID's string form. The
        /// folder path has no mailbox-name prefix, and the result is cached in m_NoteObj.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private NoteItem getNoteProperties(NotesItem ObjNoteItem)
        {
            NoteItem objReqNoteProp = null;
            try
            {
                objReqNoteProp = new NoteItem();

                NoteID objNoteFullId = new NoteID(m_strReaderID, m_strMailBoxID, ObjNoteItem.ParentId, ObjNoteItem.ItemId,
                               FolderType.Notes);
                objReqNoteProp.Note_ID = objNoteFullId;
                objReqNoteProp.Note_ID.m_objFolderID.m_FolderType = (int)FolderType.Notes;
                objReqNoteProp.Note_ID.strNoteID = objNoteFullId.ToString();

                if (m_objHshTable.ContainsKey(ObjNoteItem.ParentId))
                {
                    objReqNoteProp.FolderPath = getFolderPath(ref m_objHshTable, ObjNoteItem.ParentId);
                }

                SysMapNoteProperties(ref objReqNoteProp, ref ObjNoteItem);

                m_NoteObj = objReqNoteProp;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objReqNoteProp;
        }


        /// <summary>
        /// Task counterpart of GetMail. Entries are cast to TaskID and matched on strTaskID. The
        /// file is read with readOlk15Task into a TasksItem and filtered as TaskItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TaskItem objRequiredTaskItem = null;
            TaskItem TaskPropReturn = null;
            bool blIsRequiredtaskItem = false;
            DataTable oDataTable = null;
            Dictionary<object, string> oDicEmlData = null;


            try
            {
                string olkItemId = p_objTaskID.m_objFolderID.m_strFolderID;

                m_dicMappingFlderToMail.TryGetValue(olkItemId, out oDicEmlData);

                if (oDicEmlData != null && oDicEmlData.Count > 0)
                {
                    foreach (var taskDetail in oDicEmlData)
                    {
                        var toObject = (TaskID)taskDetail.Key;
                        var fileName = taskDetail.Value;

                        if (p_objTaskID.strTaskID == (toObject.strTaskID))
                        {
                            oDataTable = readOlk15Task(fileName);

                            var msgObj = new TasksItem();
                            msgObj.TaskFilePath = fileName;

                            readDataTableForTask(oDataTable, ref msgObj);

                            TaskPropReturn = getTaskProperties(msgObj);

                            if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                                        p_objGetParams.ObjectFilter.bIsEmailFilter)
                            {

                                //Apply mail filter
                                SysReader2CommanMethods os = new SysReader2CommanMethods();
                                os.applyFilter(ref blIsRequiredtaskItem, p_objGetParams, TaskPropReturn, MailItemType.TaskItem);
                                if (blIsRequiredtaskItem)
                                {
                                    objRequiredTaskItem = TaskPropReturn;
                                }
                            }
                            else
                            {
                                objRequiredTaskItem = TaskPropReturn;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (oDataTable != null)
                {
                    oDataTable.Dispose();
                    oDataTable = null;
                }

                oDicEmlData = null;
                oDataTable = null;
            }

            return objRequiredTaskItem;
        }

        /// <summary>
        /// Builds a TaskItem with FolderType.Task and sets strTaskID to the ID's string form. The
        /// folder path has no mailbox-name prefix, and the result is cached in m_TaskObj.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TaskItem getTaskProperties(TasksItem ObjTaskItem)
        {
            TaskItem objReqTaskProp = null;
            try
            {
                objReqTaskProp = new TaskItem();

                TaskID objTaskFullId = new TaskID(m_strReaderID, m_strMailBoxID, ObjTaskItem.ParentId, ObjTaskItem.ItemId,
                               FolderType.Task);
                objReqTaskProp.Task_ID = objTaskFullId;
                objReqTaskProp.Task_ID.m_objFolderID.m_FolderType = (int)FolderType.Task;
                objReqTaskProp.Task_ID.strTaskID = objTaskFullId.ToString();

                if (m_objHshTable.ContainsKey(ObjTaskItem.ParentId))
                {
                    objReqTaskProp.FolderPath = getFolderPath(ref m_objHshTable, ObjTaskItem.ParentId);
                }

                SysMapTaskProperties(ref objReqTaskProp, ref ObjTaskItem);



                m_TaskObj = objReqTaskProp;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return objReqTaskProp;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }


        /// <summary>
        /// Fixed subtype string for this reader, independent of any input.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetReaderSubType()
        {
            return "2016";
        }


        /// <summary>
        /// Clears both m_blRest and m_blStopScanning, undoing the flag that StopProcess sets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            m_blRest = false;
            m_blStopScanning = false;
        }


        /// <summary>
        /// Only raises the stop flag and returns it, so the result is true on every call. It does
        /// not wait for any work to end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StopProcess()
        {
            m_blStopScanning = true;
            return m_blStopScanning;
        }


        /// <summary>
        /// Runs once, before the type is first used. The logger it creates is shared by every
        /// instance, and m_orphanCount starts at 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static OLKReader16()
        {
            m_objLogger = LogManager.GetLogger("OLK Reader");
            m_orphanCount = 1;
        }

    }
}
