/*
 * Converts contact and calendar records read from an OLK store into ContactItem and
 * AppointmentItem objects and announces each one through events. For each record,
 * ProcessSingleContact or ProcessSingleCalender builds the item's ID and copies the record's
 * fields onto the item. While a scan is running, it also records which source file backs the item,
 * grouped by parent folder in m_dicMappingFlderToMail. It then applies an optional email filter
 * and calls the matching raise method. The raise methods resolve the folder path from
 * m_objHshTable and bump folder item counts in m_objOlkFolders; when a record's parent folder is
 * unknown, they first create and announce a numbered "Recovered Folder". readDataTableForEvent
 * fills a CalItem from the last row of a DataTable by column name, and errors throughout are
 * logged, not thrown.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.IO;
using log4net;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using System.Diagnostics;
using TimeZoneConverter;
using TORTEZA.SysReader2Helper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

namespace OLKFileReader
{
    public partial class OLKReader11 : IOLKReader, IReader2, IReader
    {
        /// <summary>
        /// This method gets log all the contact information in to the contact class object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ProcessSingleContact(ref ContactsItem objContact, uint p_EventCount, TORTEZA.MailExaminerCommon.GetParams p_objGetParams = null)
        {
            // Stays false unless the found-event method succeeds, and is reset to false by any
            // exception, so callers cannot tell a filtered-out contact from a failed one.
            bool blResult = false;
            ContactItem sysContactsItem = null;
            ContactID sysContactID = null;
            // Written by applyFilter through ref and read only when an email filter is active.
            bool blGetPRopBasedOnFilter = false;
            Dictionary<object, string> dicTemp = null;

            try
            {
                sysContactsItem = new ContactItem();
                // Built from reader ID, mailbox ID, parent folder ID and item ID, this one object
                // becomes the item's Contact_ID and also the key under which the contact's file
                // path is stored below.
                sysContactID = new ContactID(m_strReaderID, m_strMailBoxID, objContact.ParentId,
                                objContact.ItemId, TORTEZA.SysMessagingItems.FolderType.CONTACT);

                sysContactsItem.Contact_ID = sysContactID;
                sysContactsItem.m_objIPMClassType = TORTEZA.SysMessagingItems.IPMClassType.CONTACT;
                // Mapping runs before filtering so applyFilter sees the copied fields; the mapping
                // method logs its own exceptions, so a partly mapped contact still continues to
                // the event.
                SysMapContactItemProp(ref sysContactsItem, ref objContact);
                // Only during a scan, remember which file holds each contact, grouped by the
                // contact's parent folder ID.
                if (m_blScanningIsInProgress)
                {
                    // The first contact seen in a folder creates that folder's inner dictionary;
                    // later contacts in the same folder are added to it.
                    if (!m_dicMappingFlderToMail.ContainsKey(objContact.ParentId))
                    {
                        Dictionary<object, string> dicTemp1 = new Dictionary<object, string>();
                        dicTemp1.Add(sysContactID, objContact.ContactFilePath);
                        m_dicMappingFlderToMail.Add(objContact.ParentId, dicTemp1);
                    }
                    else
                    {
                        // Any exception from adding to the inner dictionary lands in the catch
                        // below, so the method returns false and no event is raised for this
                        // contact.
                        m_dicMappingFlderToMail.TryGetValue(objContact.ParentId, out dicTemp);
                        dicTemp.Add(sysContactID, objContact.ContactFilePath);
                    }
                }
                // With an email filter active, the event is raised only when applyFilter sets
                // blGetPRopBasedOnFilter to true; without one, every mapped contact goes straight
                // to the event.
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null
                  && p_objGetParams.ObjectFilter.bIsEmailFilter == true)
                {
                    TORTEZA.SysReader2Helper.SysReader2CommanMethods objSysReader2CommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                    objSysReader2CommanMethods.applyFilter(ref blGetPRopBasedOnFilter, p_objGetParams, sysContactsItem, TORTEZA.SysReader2Helper.MailItemType.CONTACT);
                    if (blGetPRopBasedOnFilter == true && raiseContactFoundEvent(ref sysContactsItem, ref objContact, p_EventCount))
                        blResult = true;
                }
                else
                {
                    if (raiseContactFoundEvent(ref sysContactsItem, ref objContact, p_EventCount))
                        blResult = true;
                }
            }
            catch (Exception ex)
            {
                // Errors from ID creation, bookkeeping or filtering are logged with message and
                // stack trace and reported as false, never rethrown.
                blResult = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                sysContactsItem = null;
                sysContactID = null;
            }
            return blResult;
        }

        /// <summary>
        /// This method raises an event to notify varibale about contact.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool raiseContactFoundEvent(ref ContactItem sysContactsItem, ref ContactsItem objContact, uint p_EventCount)
        {
            bool blResult = false;
            try
            {
                // The folder type on the contact's folder ID is set to CONTACT as an int before
                // any listener sees the item.
                sysContactsItem.Contact_ID.m_objFolderID.m_FolderType = (int)TORTEZA.SysMessagingItems.FolderType.CONTACT;
                // m_objHshTable holds the known folders keyed by folder ID; for a known parent the
                // path is the mailbox name and folder path wrapped in backslashes, so mailbox
                // "Box" with a folder path of "\Contacts" gives "\Box\Contacts\".
                if (m_objHshTable.ContainsKey(objContact.ParentId))
                {
                    sysContactsItem.FoldePath = @"\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, objContact.ParentId) + @"\";
                    // During a scan each contact adds one to its folder's item count; the empty
                    // catch means a missing or non-Folder entry in m_objOlkFolders skips the count
                    // without stopping the event.
                    if (m_blScanningIsInProgress)
                    {
                        try
                        {
                            Folder olkFolderObj = (Folder)m_objOlkFolders[objContact.ParentId];
                            olkFolderObj.FolderItemCount++;
                            m_objOlkFolders[objContact.ParentId] = olkFolderObj;
                        }
                        catch { }
                    }
                }
                else
                {
                    // An unknown parent ID gets a synthetic folder under the mailbox root;
                    // f_RecoveredFolderCnt is also advanced by the calendar path, so if it was 2
                    // this folder is named "Recovered Folder(3)" whichever item kind came before.
                    FolderObj objTemp;
                    f_RecoveredFolderCnt = f_RecoveredFolderCnt + 1;
                    objTemp = new FolderObj();
                    objTemp.FolderId = objContact.ParentId;
                    objTemp.ParentFolderId = m_strMailBoxID;
                    objTemp.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    objTemp.FolderType = TORTEZA.SysMessagingItems.FolderType.CONTACT.ToString();
                    // Registered in m_objHshTable first so that getFolderPath on the following
                    // lines can resolve it, and so later contacts with the same parent take the
                    // known-folder branch.
                    m_objHshTable[objTemp.FolderId] = objTemp;
                    Folder objOlkFolder = new Folder(new FolderID(m_strReaderID, m_strMailBoxID, objTemp.FolderId), m_strMailBoxName, m_strMailBoxID, objTemp.strFolderName);
                    objOlkFolder.m_folderPath = getFolderPath(ref m_objHshTable, objTemp.FolderId);
                    objOlkFolder.m_FolderType = TORTEZA.SysMessagingItems.FolderType.CONTACT;
                    // Starts at 1 because the current contact is the folder's first item; later
                    // items in the same folder increment it in the branch above during scanning.
                    objOlkFolder.FolderItemCount = 1;
                    objOlkFolder.m_folderPath = @"\" + m_strMailBoxName + objOlkFolder.m_folderPath + @"\";
                    // Stored under the new FolderID's m_strFolderID string, which the known-folder
                    // branch later looks up with the contact's ParentId.
                    m_objOlkFolders[objOlkFolder.m_objFolderID.m_strFolderID] = objOlkFolder;
                    // The folder is announced before eventContactFound fires, so listeners hear of
                    // the recovered folder before the item that lives in it.
                    if (eGetFolder != null)
                    {
                        eGetFolder(objOlkFolder);
                    }
                }
                // With no subscriber nothing is raised, yet the method still returns true.
                if (eventContactFound != null)
                {
                    eventContactFound(sysContactsItem);
                }
                blResult = true;
            }
            catch (Exception ex)
            {
                // Exceptions thrown by event handlers are also caught here and turn into a false
                // result.
                blResult = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return blResult;
        }

        /// <summary>
        /// This method maps the contact item properties with contact storage class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SysMapContactItemProp(ref ContactItem sysContactsItem, ref ContactsItem objContact)
        {
            // A single try covers all fields, so one exception, such as an unparsable date, stops
            // the copying of every later field, including size and photo; only the stack trace is
            // logged and the partly filled item is still used.
            try
            {
                // Every field follows the same rule: only a non-empty source string is copied, so
                // empty or null values leave the target's default.
                if (!string.IsNullOrEmpty(objContact.Birthday))
                {
                    // DateTime.Parse uses the current culture; text it cannot read throws and ends
                    // the whole mapping here.
                    sysContactsItem.Birthday = DateTime.Parse(objContact.Birthday);
                }
                if (!string.IsNullOrEmpty(objContact.Anniversary))
                {
                    sysContactsItem.Anniversary = DateTime.Parse(objContact.Anniversary);
                }
                if (!string.IsNullOrEmpty(objContact.Title))
                {
                    sysContactsItem.Title = objContact.Title;
                }
                if (!string.IsNullOrEmpty(objContact.FirstName))
                {
                    sysContactsItem.FirstName = objContact.FirstName;
                }
                if (!string.IsNullOrEmpty(objContact.LastName))
                {
                    sysContactsItem.LastName = objContact.LastName;
                }
                if (!string.IsNullOrEmpty(objContact.MiddleName))
                {
                    sysContactsItem.MiddleName = objContact.MiddleName;
                }
                if (!string.IsNullOrEmpty(objContact.Suffix))
                {
                    sysContactsItem.Suffix = objContact.Suffix;
                }
                if (!string.IsNullOrEmpty(objContact.AssistantTelephoneNumber))
                {
                    sysContactsItem.AssistantTelephoneNumber = objContact.AssistantTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(objContact.CompanyName))
                {
                    sysContactsItem.CompanyName = objContact.CompanyName;
                }
                if (!string.IsNullOrEmpty(objContact.BusinessAddressStreet))
                {
                    sysContactsItem.BusinessAddressStreet = objContact.BusinessAddressStreet;
                }
                if (!string.IsNullOrEmpty(objContact.BusinessAddressCity))
                {
                    sysContactsItem.BusinessAddressCity = objContact.BusinessAddressCity;
                }
                if (!string.IsNullOrEmpty(objContact.BusinessAddressCountry))
                {
                    sysContactsItem.BusinessAddressCountry = objContact.BusinessAddressCountry;
                }
                if (!string.IsNullOrEmpty(objContact.BusinessAddressPostalCode))
                {
                    sysContactsItem.BusinessAddressPostalCode = objContact.BusinessAddressPostalCode;
                }
                if (!string.IsNullOrEmpty(objContact.BusinessAddressState))
                {
                    sysContactsItem.BusinessAddressState = objContact.BusinessAddressState;
                }

#region Home Address
                if (!string.IsNullOrEmpty(objContact.HomeAddressStreet))
                {
                    sysContactsItem.HomeAddressStreet = objContact.HomeAddressStreet;
                }
                if (!string.IsNullOrEmpty(objContact.HomeAddressState))
                {
                    sysContactsItem.HomeAddressState = objContact.HomeAddressState;
                }
                if (!string.IsNullOrEmpty(objContact.HomeAddressPostalCode))
                {
                    sysContactsItem.HomeAddressPostalCode = objContact.HomeAddressPostalCode;
                }
                if (!string.IsNullOrEmpty(objContact.HomeAddressCountry))
                {
                    sysContactsItem.HomeAddressCountry = objContact.HomeAddressCountry;
                }
                if (!string.IsNullOrEmpty(objContact.HomeAddressCity))
                {
                    sysContactsItem.HomeAddressCity = objContact.HomeAddressCity;
                }
#endregion
                if (!string.IsNullOrEmpty(objContact.Home2TelephoneNumber))
                {
                    sysContactsItem.Home2TelephoneNumber = objContact.Home2TelephoneNumber;
                }
                if (!string.IsNullOrEmpty(objContact.Business2TelephoneNumber))
                {
                    sysContactsItem.Business2TelephoneNumber = objContact.Business2TelephoneNumber;
                }
                if (!string.IsNullOrEmpty(objContact.BusinessFaxNumber))
                {
                    sysContactsItem.BusinessFaxNumber = objContact.BusinessFaxNumber;
                }
                if (!string.IsNullOrEmpty(objContact.BusinessTelephoneNumber))
                {
                    sysContactsItem.BusinessTelephoneNumber = objContact.BusinessTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(objContact.Department))
                {
                    sysContactsItem.Department = objContact.Department;
                }
                if (!string.IsNullOrEmpty(objContact.JobTitle))
                {
                    sysContactsItem.JobTitle = objContact.JobTitle;
                }
                if (!string.IsNullOrEmpty(objContact.HomeFaxNumber))
                {
                    sysContactsItem.HomeFaxNumber = objContact.HomeFaxNumber;
                }
                if (!string.IsNullOrEmpty(objContact.NickName))
                {
                    sysContactsItem.NickName = objContact.NickName;
                }
                if (!string.IsNullOrEmpty(objContact.PagerNumber))
                {
                    sysContactsItem.PagerNumber = objContact.PagerNumber;
                }
                // The notes are treated as HTML: the raw text goes to HTMLBody with an HTML body
                // format, and Notes receives the tag-stripped text.
                if (!string.IsNullOrEmpty(objContact.ContactNotesBody))
                {
                    sysContactsItem.HTMLBody = objContact.ContactNotesBody;
                    sysContactsItem.BodyFormat = TORTEZA.SysMessagingItems.BodyFormat.HTML;
                    sysContactsItem.Notes = ConvertHTML_to_PlainText(objContact.ContactNotesBody);
                }
                if (!string.IsNullOrEmpty(objContact.Spouse))
                {
                    sysContactsItem.Spouse = objContact.Spouse;
                }
                if (!string.IsNullOrEmpty(objContact.Children))
                {
                    sysContactsItem.Children = objContact.Children;
                }
                if (!string.IsNullOrEmpty(objContact.PrimaryTelephoneNumber))
                {
                    sysContactsItem.PrimaryTelephoneNumber = objContact.PrimaryTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(objContact.Categories))
                {
                    // Trailing semicolons are removed, so "Work;Family;;" becomes "Work;Family".
                    sysContactsItem.Categories = objContact.Categories.TrimEnd(new[] { ';' });
                }
                if (!string.IsNullOrEmpty(objContact.IMAddress))
                {
                    sysContactsItem.IMAddress = objContact.IMAddress;
                }
                // When FullName is still empty, it is assembled from Title, FirstName, MiddleName,
                // LastName and Suffix, each after the first added with a leading space. Title
                // "Dr", FirstName "Ann", LastName "Lee" gives "Dr Ann Lee". With no Title, the
                // same names give " Ann Lee", which begins with a space.
                if (string.IsNullOrEmpty(sysContactsItem.FullName))
                {
                    string ContactFullName = "";
                    {
                        if (!string.IsNullOrEmpty(sysContactsItem.Title))
                        {
                            ContactFullName += sysContactsItem.Title;
                        }
                        if (!string.IsNullOrEmpty(sysContactsItem.FirstName))
                        {
                            ContactFullName += " " + sysContactsItem.FirstName;
                        }

                        if (!string.IsNullOrEmpty(sysContactsItem.MiddleName))
                        {
                            ContactFullName += " " + sysContactsItem.MiddleName;
                        }

                        if (!string.IsNullOrEmpty(sysContactsItem.LastName))
                        {
                            ContactFullName += " " + sysContactsItem.LastName;
                        }

                        if (!string.IsNullOrEmpty(sysContactsItem.Suffix))
                        {
                            ContactFullName += " " + sysContactsItem.Suffix;
                        }

                    }
                    sysContactsItem.FullName = ContactFullName;
                }
                if (!string.IsNullOrEmpty(objContact.OfficeLocation))
                {
                    sysContactsItem.OfficeLocation = objContact.OfficeLocation;
                }
                if (!string.IsNullOrEmpty(objContact.HomeTelephoneNumber))
                {
                    sysContactsItem.HomeTelephoneNumber = objContact.HomeTelephoneNumber;
                }
                // The source's OtherPhone1 fills OtherTelephoneNumber.
                if (!string.IsNullOrEmpty(objContact.OtherPhone1))
                {
                    sysContactsItem.OtherTelephoneNumber = objContact.OtherPhone1;
                }
                if (!string.IsNullOrEmpty(objContact.MobileTelephoneNumber))
                {
                    sysContactsItem.MobileTelephoneNumber = objContact.MobileTelephoneNumber;
                }
                if (!string.IsNullOrEmpty(objContact.Custom1))
                {
                    sysContactsItem.Custom1 = objContact.Custom1;
                }
                if (!string.IsNullOrEmpty(objContact.Custom2))
                {
                    sysContactsItem.Custom2 = objContact.Custom2;
                }
                if (!string.IsNullOrEmpty(objContact.Custom3))
                {
                    sysContactsItem.Custom3 = objContact.Custom3;
                }
                if (!string.IsNullOrEmpty(objContact.Custom4))
                {
                    sysContactsItem.Custom4 = objContact.Custom4;
                }
                if (!string.IsNullOrEmpty(objContact.Interests))
                {
                    // Interests are stored as Hobby.
                    sysContactsItem.Hobby = objContact.Interests;
                }
                // Home email fills Email1Address, work email fills Email2Address and other email
                // fills Email3Address.
                if (!string.IsNullOrEmpty(objContact.HomeEmail))
                {
                    sysContactsItem.Email1Address = objContact.HomeEmail;
                }
                if (!string.IsNullOrEmpty(objContact.WorkEmail))
                {
                    sysContactsItem.Email2Address = objContact.WorkEmail;
                }
                if (!string.IsNullOrEmpty(objContact.OtherEmail))
                {
                    sysContactsItem.Email3Address = objContact.OtherEmail;
                }
                if (!string.IsNullOrEmpty(objContact.Date1))
                {
                    // Date1 is parsed into ReminderTime with the same culture rules and failure
                    // behaviour as the birthday.
                    sysContactsItem.ReminderTime = DateTime.Parse(objContact.Date1);
                }
                if (!string.IsNullOrEmpty(objContact.WorkWebAddress))
                {
                    sysContactsItem.WebPage = objContact.WorkWebAddress;
                }
                // Size is the byte length of the contact's source file. A missing file throws, and
                // a length above Int32.MaxValue makes Convert.ToInt32 throw; either way the photo
                // step below is skipped.
                if (!string.IsNullOrEmpty(objContact.ContactFilePath))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(objContact.ContactFilePath);
                    sysContactsItem.Size = Convert.ToInt32(fi.Length);
                }
                // The photo is handled last, so any earlier failure leaves the contact without it.
                if (!string.IsNullOrEmpty(objContact.UserPhotoSourceFilePath))
                {
                    addUserProfilePhoto(objContact.UserPhotoSourceFilePath, ref sysContactsItem);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// This method adds User Profile Picture to the Attachments of Contact.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void addUserProfilePhoto(string p_strProfilePhotoPath, ref ContactItem p_sysContactsItem)
        {
            FileStream fsProfilePic = null;
            BinaryReader oProfilePic = null;
            byte[] imgByteContent = null;
            Attachment tQCAttachObj = null;
            int iattachcnt = 0;
            string strtempfilename = "Image001";
            uint intLength = 0;
            // Reads the image from a file with a fixed header and attaches it as the contact's
            // single photo attachment; any failure is logged and leaves Attachments untouched.
            try
            {
                fsProfilePic = new FileStream(p_strProfilePhotoPath, FileMode.Open, FileAccess.Read);
                oProfilePic = new BinaryReader(fsProfilePic);
                // The value at offset 4 is passed through ReverseBytes to give the image length.
                // The read moves the position to 8, and skipping 12 more bytes puts the image data
                // at offset 20.
                oProfilePic.BaseStream.Position = 4;
                intLength = ReverseBytes(oProfilePic.ReadUInt32());
                oProfilePic.BaseStream.Position += 12;
                // A length above int.MaxValue turns negative in the cast, and ReadBytes then
                // throws; a file shorter than the length yields fewer bytes, and FileSize below
                // uses the bytes actually read.
                imgByteContent = oProfilePic.ReadBytes((int)intLength);
                tQCAttachObj = new Attachment();
                // The attachment index is 0, and it is placed under the contact's folder and
                // contact IDs with the CONTACT class type.
                tQCAttachObj.Attachment_ID = new AttachmentID(m_strReaderID, m_strMailBoxID, p_sysContactsItem.Contact_ID.m_objFolderID.m_strFolderID,
                            p_sysContactsItem.Contact_ID.strContactID, iattachcnt.ToString(), TORTEZA.SysMessagingItems.IPMClassType.CONTACT);
                tQCAttachObj.Attachment_ID.m_strAttachmentID = iattachcnt.ToString();
                tQCAttachObj.FileSize = imgByteContent.Length;
                tQCAttachObj.Hidden = false;
                // The name is always "Image001" with extension ".jpeg", and the attachment is
                // flagged as the contact photo so it can be told apart from ordinary attachments.
                tQCAttachObj.FileName = strtempfilename;
                tQCAttachObj.DisplayName = strtempfilename;
                tQCAttachObj.AsArray = imgByteContent;
                tQCAttachObj.Extension = ".jpeg";
                tQCAttachObj.AttachmentContactPhoto = true;
                if (tQCAttachObj != null)
                {
                    // A new list replaces any existing Attachments, so the photo becomes the
                    // contact's only attachment.
                    p_sysContactsItem.Attachments = new ArrayList();
                    p_sysContactsItem.Attachments.Add(tQCAttachObj);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Disposing the FileStream releases the file; the BinaryReader wraps the same
                // stream and is only dropped.
                if (fsProfilePic != null)
                {
                    fsProfilePic.Dispose();
                    fsProfilePic = null;
                }
                if (oProfilePic != null)
                {
                    oProfilePic = null;
                }
            }
        }

        /// <summary>
        /// This method convert the html text to plain text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ConvertHTML_to_PlainText(string p_strHTMLText)
        {
            // Stays null if the replacement throws, for example when the input is null, so callers
            // get null back after the error is logged.
            String strNoHTML = null;
            try
            {
                // Every tag is removed, but &nbsp; is the only entity replaced.
                // "<p>Hi&nbsp;there</p>" becomes "Hi there", while other entities such as &amp;
                // stay as they are.
                Regex myRegExp = new Regex(@"<[^>]+>", RegexOptions.IgnoreCase);
                strNoHTML = myRegExp.Replace(p_strHTMLText, "");
                if (strNoHTML.Contains("&nbsp;"))
                { strNoHTML = strNoHTML.Replace("&nbsp;", " "); }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return strNoHTML;
        }

        /// <summary>
        /// This method gets log all the Calender information in to the Calender class object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ProcessSingleCalender(ref CalItem objEvent, uint p_EventCount, TORTEZA.MailExaminerCommon.GetParams p_objGetParams = null)
        {
            bool blResult = false;

            AppointmentItem sysAppointmentItem = null;
            AppointmentID sysAppointmentID = null;
            Dictionary<object, string> dicTemp = null;
            bool blGetPRopBasedOnFilter = false;
            try
            {
                sysAppointmentItem = new AppointmentItem();
                // Appointments and meetings get IDs typed APPOINTMENT, while tasks use the
                // overload without a folder type. Any other folder type leaves the ID null, and a
                // null key in the scan bookkeeping below throws, so the method returns false.
                if (objEvent.FolderType == OfflineExchangeFolder.Exchange_Appointment || objEvent.FolderType == OfflineExchangeFolder.Exchange_Meeting)
                {
                    sysAppointmentID = new AppointmentID(m_strReaderID, m_strMailBoxID, objEvent.ParentId, objEvent.ItemId, TORTEZA.SysMessagingItems.FolderType.APPOINTMENT);
                }
                else if (objEvent.FolderType == OfflineExchangeFolder.Exchange_Task)
                {
                    sysAppointmentID = new AppointmentID(m_strReaderID, m_strMailBoxID, objEvent.ParentId, objEvent.ItemId);
                }

                sysAppointmentItem.Appointment_ID = sysAppointmentID;

                // Fields are mapped before filtering so the filter sees them, mirroring the
                // contact path.
                SysMapAppointmentItemProp(ref sysAppointmentItem, ref objEvent);

                // During a scan the calendar file path is recorded per parent folder, with the
                // same first-item and later-item handling as for contacts.
                if (m_blScanningIsInProgress)
                {
                    if (!m_dicMappingFlderToMail.ContainsKey(objEvent.ParentId))
                    {
                        Dictionary<object, string> dicTemp1 = new Dictionary<object, string>();
                        dicTemp1.Add(sysAppointmentID, objEvent.CalFilePath);
                        m_dicMappingFlderToMail.Add(objEvent.ParentId, dicTemp1);
                    }
                    else
                    {
                        m_dicMappingFlderToMail.TryGetValue(objEvent.ParentId, out dicTemp);
                        dicTemp.Add(sysAppointmentID, objEvent.CalFilePath);
                    }
                }
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null
                                   && p_objGetParams.ObjectFilter.bIsEmailFilter == true)
                {
                    TORTEZA.SysReader2Helper.SysReader2CommanMethods objSysReader2CommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                    // Appointments, meetings and tasks are all filtered as APPOINTMENT items.
                    objSysReader2CommanMethods.applyFilter(ref blGetPRopBasedOnFilter, p_objGetParams, sysAppointmentItem, TORTEZA.SysReader2Helper.MailItemType.APPOINTMENT);
                    if (blGetPRopBasedOnFilter == true && raiseCalenderFoundEvent(ref sysAppointmentItem, ref objEvent, p_EventCount))
                        blResult = true;
                }
                else
                {
                    if (raiseCalenderFoundEvent(ref sysAppointmentItem, ref objEvent, p_EventCount))
                        blResult = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception gives false after logging, the same result as an item rejected by
                // the filter.
                blResult = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (sysAppointmentItem != null)
                    sysAppointmentItem = null;
                if (sysAppointmentID != null)
                    sysAppointmentID = null;
            }
            return blResult;
        }

        /// <summary>
        /// This method raises an event to notify varibale about Apointment.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool raiseCalenderFoundEvent(ref AppointmentItem p_sysAppointmentItem, ref CalItem p_objEvent, uint p_EventCount)
        {
            bool blResult = false;
            try
            {
                // A known parent gives the wrapped path "\" + mailbox name + folder path + "\" in
                // FolderPath; during a scan the folder's item count is incremented, and missing
                // entries are ignored.
                if (m_objHshTable.ContainsKey(p_objEvent.ParentId))
                {
                    p_sysAppointmentItem.FolderPath = @"\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, p_objEvent.ParentId) + @"\";
                    if (m_blScanningIsInProgress)
                    {
                        try
                        {
                            Folder olkFolderObj = (Folder)m_objOlkFolders[p_objEvent.ParentId];
                            olkFolderObj.FolderItemCount++;
                            m_objOlkFolders[p_objEvent.ParentId] = olkFolderObj;
                        }
                        catch { }
                    }
                }
                else
                {
                    FolderObj objTemp;
                    // Shares f_RecoveredFolderCnt with the contact path, and the folder is typed
                    // APPOINTMENT even when the item is a task.
                    f_RecoveredFolderCnt = f_RecoveredFolderCnt + 1;
                    objTemp = new FolderObj();
                    objTemp.FolderId = p_objEvent.ParentId;
                    objTemp.ParentFolderId = m_strMailBoxID;
                    objTemp.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    objTemp.FolderType = TORTEZA.SysMessagingItems.FolderType.APPOINTMENT.ToString();
                    // Registered first so getFolderPath can resolve it and later items from the
                    // same parent find it as a known folder.
                    m_objHshTable[objTemp.FolderId] = objTemp;
                    Folder objOlkFolder = new Folder(new FolderID(m_strReaderID, m_strMailBoxID, objTemp.FolderId),
                                m_strMailBoxName, m_strMailBoxID, objTemp.strFolderName);
                    objOlkFolder.m_folderPath = getFolderPath(ref m_objHshTable, objTemp.FolderId);
                    objOlkFolder.m_FolderType = TORTEZA.SysMessagingItems.FolderType.APPOINTMENT;
                    objOlkFolder.FolderItemCount = 1;
                    objOlkFolder.m_folderPath = @"\" + m_strMailBoxName + objOlkFolder.m_folderPath + @"\";
                    // Keyed by the folder ID string, and announced through eGetFolder before the
                    // item event fires.
                    m_objOlkFolders[objOlkFolder.m_objFolderID.m_strFolderID] = objOlkFolder;
                    if (eGetFolder != null)
                    {
                        eGetFolder(objOlkFolder);
                    }
                }
                // Returns true whether or not a handler is attached; handler exceptions fall into
                // the catch and give false.
                if (eventCalendarFound != null)
                {
                    eventCalendarFound(p_sysAppointmentItem);
                }
                blResult = true;
            }
            catch (Exception ex)
            {
                blResult = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return blResult;
        }

        /// <summary>
        /// This method read the result stored in the datatable to the calender class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void readDataTableForEvent(DataTable f_objDataTable, ref CalItem objEvent)
        {
            try
            {
                // Only the last row is read; an empty table makes the index -1, which throws into
                // the outer catch, leaving objEvent unchanged.
                DataRow dr = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];
                // Columns are matched by name, so column order does not matter and names not
                // listed in the switch are ignored.
                foreach (DataColumn dc in dr.Table.Columns)
                {
                    // Each column has its own try, so a bad value in one column is logged and the
                    // remaining columns are still copied.
                    try
                    {
                        // DBNull values and values whose text is empty are skipped, keeping
                        // whatever objEvent already holds for that field.
                        if (dr[dc.ColumnName] != DBNull.Value && dr[dc.ColumnName].ToString() != null && dr[dc.ColumnName].ToString() != string.Empty)
                        {
                            switch (dc.ColumnName)
                            {
                                case "ParentId":
                                    objEvent.ParentId = dr[dc.ColumnName].ToString();
                                    break;
                                case "ItemId":
                                    objEvent.ItemId = dr[dc.ColumnName].ToString();
                                    break;
                                case "Subject":
                                    objEvent.Subject = dr[dc.ColumnName].ToString();
                                    break;
                                case "From":
                                    objEvent.From = dr[dc.ColumnName].ToString();
                                    break;
                                case "To":
                                    objEvent.To = dr[dc.ColumnName].ToString();
                                    break;
                                case "StartDateTime":
                                    // The date columns are cast directly, so they must already
                                    // hold DateTime values; a string value throws
                                    // InvalidCastException and only that field is lost.
                                    objEvent.StartDateTime = (DateTime)dr[dc.ColumnName];
                                    break;
                                case "EndDateTime":
                                    objEvent.EndDateTime = (DateTime)dr[dc.ColumnName];
                                    break;
                                case "LastModificationTime":
                                    objEvent.LastModificationTime = (DateTime)dr[dc.ColumnName];
                                    break;
                                case "Location":
                                    objEvent.Location = dr[dc.ColumnName].ToString();
                                    break;
                                case "CreationTime":
                                    objEvent.CreationTime = (DateTime)dr[dc.ColumnName];
                                    break;
                                case "Body":
                                    objEvent.Body = dr[dc.ColumnName].ToString();
                                    break;
                                case "RecurrenceObject":
                                    // The recurrence value is stored as the raw column object
                                    // without conversion.
                                    objEvent.RecurrenceObject = dr[dc.ColumnName];
                                    break;
                                case "AllDayEvent":
                                    objEvent.AllDayEvent = dr[dc.ColumnName].ToString();
                                    break;
                                case "AttachmentFilePath":
                                    objEvent.AttachmentFilePath = dr[dc.ColumnName].ToString();
                                    break;
                                case "ReminderSet":
                                    // ReminderSet and IsPrivate are cast to bool and likewise must
                                    // already be bool values in the table.
                                    objEvent.ReminderSet = (bool)dr[dc.ColumnName];
                                    break;
                                case "IsRecurring":
                                    objEvent.IsRecurring = dr[dc.ColumnName].ToString();
                                    break;
                                case "Duration":
                                    objEvent.Duration = dr[dc.ColumnName].ToString();
                                    break;
                                case "Organizer":
                                    objEvent.Organizer = dr[dc.ColumnName].ToString();
                                    break;
                                case "Categories":
                                    objEvent.Categories = dr[dc.ColumnName].ToString();
                                    break;
                                case "ResponseStatus":
                                    objEvent.ResponseStatus = dr[dc.ColumnName].ToString();
                                    break;
                                case "ReminderTime":
                                    // ReminderTime, TimeZone, Duration and the other text fields
                                    // keep the column's string form without parsing.
                                    objEvent.ReminderTime = dr[dc.ColumnName].ToString();
                                    break;
                                case "TimeZone":
                                    objEvent.TimeZone = dr[dc.ColumnName].ToString();
                                    break;
                                case "Status":
                                    objEvent.Status = dr[dc.ColumnName].ToString();
                                    break;
                                case "IsPrivate":
                                    objEvent.IsPrivate = (bool)dr[dc.ColumnName];
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogger.Error(ex.Message);
                        m_objLogger.Error(ex.StackTrace.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }



    }
}
