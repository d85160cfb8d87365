/*
 * Detects duplicate contacts and distribution lists during a run and keeps the attachment and
 * folder naming settings in step with the main form. Each merge routine builds a comparison key
 * from the item's folder path plus whichever fields the MessageClass flags select. It then looks
 * the key up in the shared m_DupItemsDataTable, stores keys not seen before and writes a report
 * line to MainForm's stream for a repeat. Rows added to the table stay there across calls, so a
 * later item with the same key counts as a duplicate. The naming helpers copy combo box text into
 * MessageClass and map unknown values to defaults. ResetPercentage clears the batch manager's
 * progress counters.
 */
using log4net;
using System;
using System.Data;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SysFramework;
using SysFramework.Tools;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2;
using BrireNor.Classes;
using System.Diagnostics.CodeAnalysis;

namespace BrireNor.Model
{
    /// <summary>
    /// The Writer Manager Class.
    /// </summary>
    public partial class WriterManager
    {
        #region Merging functions for ContactItems
        /// <summary>
        /// Zeroes the batch manager's percentage, file, done, folder-completed and demo counters
        /// and empties its folder path list. Any exception, including a null batch manager, is
        /// logged and swallowed, so counters after the failing step keep their old values.
        /// </summary>
        public void ResetPercentage()
        {
            try
            {
                m_objBatchOSTManager.m_iPercentage = 0;
                m_objBatchOSTManager.fileCount = 0;
                m_objBatchOSTManager.done = 0;
                m_objBatchOSTManager.m_FolderCompleted = 0;
                m_objBatchOSTManager.f_folderPath.Clear();
                m_objBatchOSTManager.m_DemoCount = 0;


            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" Model.WriterManager ->ResetPercentage", ex);
            }
        }
        /// <summary>
        /// Returns true when the contact's key is already in m_DupItemsDataTable and false for a
        /// new key or after an exception. The key is the folder path, then each selected non-empty
        /// field joined by commas in a fixed order. For example, folder Top\Contacts\ with
        /// FirstName and LastName enabled and values Ann and Lee gives the key
        /// Top\Contacts,Ann,Lee. NoInlining keeps the method out of JIT inlining, so it stays a
        /// separate frame in stack traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool mergeContactItems(ContactItem ObjContact, Folder ObjFolder)
        {
            int status = 0;
            string FirstName = null;
            string LastName = null;
            string EmailID2 = null;
            string EmailID3 = null;
            string CompanyName = null;
            string IMAddress = null;
            string EmailID111 = "";
            string EmailID112 = "";
            string Folderpath = null;
            string mergeItem = null;
            bool addToTable = true;
            bool isDuplicate = false;
            try
            {
                // Trailing backslashes are trimmed so the key starts with the bare path, which the
                // later check needs in order to spot a key with no fields; a null folder or path
                // throws here and ends in the outer catch.
                Folderpath = ObjFolder.m_folderPath.TrimEnd('\\');
                // Appending to null yields just the folder path.
                mergeItem += Folderpath;
                if (MessageClass.FirstName)
                {
                    if (!string.IsNullOrEmpty(ObjContact.FirstName))
                    {
                        FirstName = ObjContact.FirstName;
                        mergeItem = mergeItem + "," + FirstName.Replace("'", "''");
                    }
                }
                if (MessageClass.LastName)
                {
                    if (!string.IsNullOrEmpty(ObjContact.LastName))
                    {
                        LastName = ObjContact.LastName;
                        mergeItem = mergeItem + "," + LastName.Replace("'", "''");
                    }
                }
                if (MessageClass.EmailID)
                {
                    if (!string.IsNullOrEmpty(ObjContact.Email1Address))
                    {
                        // Address fields (Email1, Email2, Email3 and IMAddress) pass through
                        // GetEmailIDsSorted before being appended, whereas names, FileAs and
                        // company are appended as stored.
                        EmailID111 = GetEmailIDsSorted(ObjContact.Email1Address);
                        mergeItem = mergeItem + "," + EmailID111.Replace("'", "''");
                    }
                }
                if (MessageClass.EmailID2)
                {
                    if (!string.IsNullOrEmpty(ObjContact.Email2Address))
                    {
                        EmailID2 = GetEmailIDsSorted(ObjContact.Email2Address);
                        mergeItem = mergeItem + "," + EmailID2.Replace("'", "''");
                    }
                }
                if (MessageClass.EmailID3)
                {
                    if (!string.IsNullOrEmpty(ObjContact.Email3Address))
                    {
                        EmailID3 = GetEmailIDsSorted(ObjContact.Email3Address);
                        mergeItem = mergeItem + "," + EmailID3.Replace("'", "''");
                    }
                }
                if (MessageClass.FileAs)
                {
                    if (!string.IsNullOrEmpty(ObjContact.FileAs))
                    {
                        EmailID112 = ObjContact.FileAs;
                        mergeItem = mergeItem + "," + EmailID112.Replace("'", "''");
                    }
                }
                if (MessageClass.CompanyName)
                {
                    if (!string.IsNullOrEmpty(ObjContact.CompanyName))
                    {
                        CompanyName = ObjContact.CompanyName;
                        mergeItem = mergeItem + "," + CompanyName.Replace("'", "''");
                    }
                }
                if (MessageClass.IMAddress)
                {
                    if (!string.IsNullOrEmpty(ObjContact.IMAddress))
                    {
                        IMAddress = GetEmailIDsSorted(ObjContact.IMAddress);
                        mergeItem = mergeItem + "," + IMAddress.Replace("'", "''");
                    }
                }
                // A key equal to the folder path means no selected field had a value; such a key
                // is still looked up but never stored, so contacts with no selected data are
                // reported as new, not as duplicates of each other.
                if (mergeItem == Folderpath)
                {
                    addToTable = false;
                }
                if (mergeItem != null)
                {
                    string Itemvalue = mergeItem;
                    mergeItem = mergeItem.Replace("'", "''");//support for single quote in string
                    // The lowercased form is used only for the lookup; Itemvalue keeps the
                    // original case for storage.
                    mergeItem = mergeItem.ToLower();
                    DataRow[] foundRows;
                    {
                        // The filter is a DataTable expression with the key inside single quotes;
                        // it returns the rows whose DuplicateStr equals the key, so an empty
                        // result means the key is new.
                        foundRows = m_DupItemsDataTable.Select("DuplicateStr='" + mergeItem + "'");
                        if (foundRows.Length < 1)
                        {
                            // Nothing is stored when the key is empty or equals the contact's own
                            // FoldePath, but the item still counts as unique.
                            if (!string.IsNullOrEmpty(mergeItem) && mergeItem != ObjContact.FoldePath)
                            {
                                DataRow drow = m_DupItemsDataTable.NewRow();
                                // The first column receives the key as it was before lowercasing.
                                drow[0] = Itemvalue;
                                if(addToTable) 
                                 m_DupItemsDataTable.Rows.Add(drow);
                            }
                            status = 1; // For unique Merge Items
                        }
                        else
                        {
                            try
                            {
                                // From here the method returns true whatever happens while writing
                                // the report, because the inner catch only logs.
                                isDuplicate = true;
                                status = 2;//For duplicate merge items
                                // Commas become underscores in several values; the batch manager's
                                // source path and the contact's Subject and SenderEmailAddress are
                                // changed in place on their owning objects, so the change outlasts
                                // this call.
                                if (m_objBatchOSTManager.m_SrcPath != null)
                                {
                                    if (m_objBatchOSTManager.m_SrcPath.Contains(","))
                                    {
                                        m_objBatchOSTManager.m_SrcPath = m_objBatchOSTManager.m_SrcPath.Replace(',', '_');
                                    }
                                };
                                if (Folderpath != null)
                                {
                                    if (Folderpath.Contains(","))
                                    {
                                        Folderpath = Folderpath.Replace(',', '_');
                                    }
                                };
                                if (ObjContact.Subject != null)
                                {
                                    if (ObjContact.Subject.Contains(","))
                                    {
                                        ObjContact.Subject = ObjContact.Subject.Replace(',', '_');
                                    }
                                }
                                if (ObjContact.SenderEmailAddress != null)
                                {
                                    if (ObjContact.SenderEmailAddress.Contains(","))
                                    {
                                        ObjContact.SenderEmailAddress = ObjContact.SenderEmailAddress.Replace(',', '_');
                                    }
                                }
                              
                                if (FirstName != null)
                                {
                                    if (FirstName.Contains(","))
                                        FirstName = FirstName.Replace(',', '_');
                                }
                                // Writes the source path, the contact's FoldePath and its Subject
                                // as one comma-separated line and flushes at once; a null or
                                // closed stream is caught by the inner catch, and the item still
                                // counts as a duplicate.
                                MainForm.m_strmwrFile.WriteLine(m_objBatchOSTManager.m_SrcPath + "," + ObjContact.FoldePath + "," + ObjContact.Subject);
                                MainForm.m_strmwrFile.Flush();
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error(" RedemptionLibrary class -> mergeContactItems() : " + ex.Message);
                                m_objLogFile.Error("StackTrace:" + ex.StackTrace);
                            }
                        }
                        return isDuplicate ;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Reached for any failure while building or looking up the key, such as a null
                // contact, folder or table.
                m_objLogFile.Error(" RedemptionLibrary class -> mergecontactItems() : " + ex.Message);
                m_objLogFile.Error("StackTrace:" + ex.StackTrace);
                // On a disk-full error the user is asked to free space. No marks the disk full, so
                // the run saves nothing more; either way the method returns false.
                if (ex.Message.Contains("STG_E_MEDIUMFULL") || ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    if (SysUtil.ShowAlert(MessageClass.strAppTitle, "Please free up drive space and click YES to continue or NO to cancel.", Choice.YesNo, IconType.Exclamation) == DialogResult.No)
                    {
                        MessageClass.isDiskFull = true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region Merging function for DistListItems
        /// <summary>
        /// Works like mergeContactItems for a distribution list and returns the same values. The
        /// key is the trimmed folder path, then the list name if GroupName is set, then the sorted
        /// member strings if GroupMembers is set. Fields are appended as stored, and the whole key
        /// has its quotes doubled once before the lookup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool mergeDistributionItems(DistListItem ObjDistList, Folder ObjFolder)
        {
            try
            {
                int status = 0;
                string GroupName = null;
                string mergeItem = null;
                bool addToTable = true;
                bool isDuplicate=false;
                string Folderpath = null;
                Folderpath = ObjFolder.m_folderPath.TrimEnd('\\');
                mergeItem += Folderpath;

                if (MessageClass.GroupName)
                {
                    if (!string.IsNullOrEmpty(ObjDistList.DLName)) mergeItem = mergeItem + "," + ObjDistList.DLName;
                }
                if (MessageClass.GroupMembers)
                {
                    string GroupMemberName = string.Empty;
                    string GroupMemberEmailID = string.Empty;
                    if (ObjDistList.Members != null)
                    {
                        // One slot is allocated per member, using the Count read before the loop.
                        string[] tempMembers = new string[ObjDistList.Members.Count];
                        int temp = 0;
                        foreach (DistListEntry Member in ObjDistList.Members)
                        {
                            if (!string.IsNullOrEmpty(Member.Name)) GroupMemberName = Member.Name;
                            if (!string.IsNullOrEmpty(Member.EmailID)) GroupMemberEmailID = Member.EmailID;
                            // Each entry is the member name followed directly by the address with
                            // no separator; for example, name Ann and address a1 give Anna1.
                            tempMembers[temp] = GroupMemberName + GroupMemberEmailID;
                            temp++;
                        }
                        // Sorting makes the key independent of member order, so two lists with the
                        // same members in a different order produce the same key; entries that
                        // come out empty are skipped when joining.
                        Array.Sort(tempMembers);
                        foreach (string sMember in tempMembers)
                        {
                            if(!string.IsNullOrEmpty(sMember)) mergeItem = mergeItem + "," + sMember;
                        }
                    }
                }
                // As for contacts, a key with no group data is looked up but never stored.
                if (mergeItem == Folderpath)
                {
                    addToTable = false;
                }
                if (mergeItem != null)
                {
                    string Itemvalue = mergeItem;
                    mergeItem = mergeItem.Replace("'", "''");//support for single quote in string
                    mergeItem = mergeItem.ToLower();
                    DataRow[] foundRows;
                    foundRows = m_DupItemsDataTable.Select("DuplicateStr='" + mergeItem + "'");
                    if (foundRows.Length < 1)
                    {
                        // An empty key, or one equal to the list's own FolderPath, is not stored,
                        // but the list still counts as unique.
                        if (!string.IsNullOrEmpty(mergeItem) && mergeItem != ObjDistList.FolderPath)
                        {
                            DataRow drow = m_DupItemsDataTable.NewRow();
                            drow[0] = Itemvalue;
                            if(addToTable) m_DupItemsDataTable.Rows.Add(drow);
                        }
                        status = 1;// For unique Merge Items
                    }
                    else
                    {
                        try
                        {
                            // A report failure after this point still leaves the list counted as a
                            // duplicate.
                            isDuplicate = true;
                            status = 2;//For duplicate merge items
                            if (m_objBatchOSTManager.m_SrcPath != null)
                            {
                                if (m_objBatchOSTManager.m_SrcPath.Contains(","))
                                {
                                    m_objBatchOSTManager.m_SrcPath = m_objBatchOSTManager.m_SrcPath.Replace(',', '_');
                                }
                            };
                            if (Folderpath != null)
                            {
                                if (Folderpath.Contains(","))
                                {
                                    Folderpath = Folderpath.Replace(',', '_');
                                }
                            };

                            // The report line holds the source path, the list's FolderPath and
                            // DLName; only the source path has its commas replaced, and that
                            // change is kept on the batch manager.
                            MainForm.m_strmwrFile.WriteLine(m_objBatchOSTManager.m_SrcPath + "," + ObjDistList.FolderPath + "," + ObjDistList.DLName);
                            MainForm.m_strmwrFile.Flush();
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error(" RedemptionLibrary class -> mergeContactItems() : " + ex.Message);
                            m_objLogFile.Error("StackTrace:" + ex.StackTrace);
                        }
                    }
                    return isDuplicate ;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Disk-full handling matches mergeContactItems, and the method returns false
                // either way.
                m_objLogFile.Error(" RedemptionLibrary class -> mergecontactItems() : " + ex.Message);
                m_objLogFile.Error("StackTrace:" + ex.StackTrace);
                if (ex.Message.Contains("STG_E_MEDIUMFULL") || ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    if (SysUtil.ShowAlert(MessageClass.strAppTitle, "Please free up drive space and click YES to continue or NO to cancel.", Choice.YesNo, IconType.Exclamation) == DialogResult.No)
                    {
                        MessageClass.isDiskFull = true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region ExportToPST

        #region Namingconvention
        /// <summary>
        /// Check Namigconvention for attachment
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CheckNMConventionforAttach()
        {
            // Any attachment naming value outside the four accepted strings, including null or
            // empty, is replaced with OriginalFileName, and a valid value is left as is. The
            // comparison is exact and case-sensitive, so a value that differs only in letter case
            // is also reset.
            if (MessageClass.AttachmentNamingConvStr != "OriginalFileName" &&
            MessageClass.AttachmentNamingConvStr != "Subject+OriginalFileName" &&
            MessageClass.AttachmentNamingConvStr != "SourceFileName+AttachmentFileName" &&
            MessageClass.AttachmentNamingConvStr != "AutoIncrement+OriginalFileName")
            {
                MessageClass.AttachmentNamingConvStr = "OriginalFileName";
                return;
            }

        }
        /// <summary>
        /// Keeps FolderNamingConvStr at AutoIncrement or Subject; any other value, null included,
        /// becomes Subject under the same exact, case-sensitive comparison.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CheckNMConventionforfolder()
        {
            if (MessageClass.FolderNamingConvStr != "AutoIncrement" && MessageClass.FolderNamingConvStr != "Subject")
            {
                MessageClass.FolderNamingConvStr = "Subject";
                return;
            }
        }
        /// <summary>
        /// Copies the attachment naming combo text into MessageClass without validation; running
        /// CheckNMConventionforAttach afterwards maps an unrecognised entry back to the default. It
        /// reads a form control, so it is meant to run on the thread that owns the form.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncAttachNamingFromCombo1()
        {
            MessageClass.AttachmentNamingConvStr = m_objMainForm.sysCmbAttachNamingConvention.Text;
        }

        /// <summary>
        /// Folder counterpart: copies the folder naming combo text, which
        /// CheckNMConventionforfolder can then coerce.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncFolderNamingFromCombo1()
        {
            MessageClass.FolderNamingConvStr = m_objMainForm.sysCmbBxNameConvFldr.Text;
        }

        /// <summary>
        /// Numbered variants 2 to 6 repeat these two bodies exactly and read the same two combo
        /// boxes, so a change to how naming is read must be made in all six pairs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncAttachNamingFromCombo2()
        {
            MessageClass.AttachmentNamingConvStr = m_objMainForm.sysCmbAttachNamingConvention.Text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncFolderNamingFromCombo2()
        {
            MessageClass.FolderNamingConvStr = m_objMainForm.sysCmbBxNameConvFldr.Text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncAttachNamingFromCombo3()
        {
            MessageClass.AttachmentNamingConvStr = m_objMainForm.sysCmbAttachNamingConvention.Text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncFolderNamingFromCombo3()
        {
            MessageClass.FolderNamingConvStr = m_objMainForm.sysCmbBxNameConvFldr.Text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncAttachNamingFromCombo4()
        {
            MessageClass.AttachmentNamingConvStr = m_objMainForm.sysCmbAttachNamingConvention.Text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncFolderNamingFromCombo4()
        {
            MessageClass.FolderNamingConvStr = m_objMainForm.sysCmbBxNameConvFldr.Text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncAttachNamingFromCombo5()
        {
            MessageClass.AttachmentNamingConvStr = m_objMainForm.sysCmbAttachNamingConvention.Text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncFolderNamingFromCombo5()
        {
            MessageClass.FolderNamingConvStr = m_objMainForm.sysCmbBxNameConvFldr.Text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncAttachNamingFromCombo6()
        {
            MessageClass.AttachmentNamingConvStr = m_objMainForm.sysCmbAttachNamingConvention.Text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SyncFolderNamingFromCombo6()
        {
            MessageClass.FolderNamingConvStr = m_objMainForm.sysCmbBxNameConvFldr.Text;
        }
        #endregion

        /// <summary>
        /// Nested in WriterManager, so outside code refers to it as
        /// WriterManager.EnableOrDisableForm; it matches methods with no arguments and no return
        /// value.
        /// </summary>
        public delegate void EnableOrDisableForm();

        #endregion
    }
}
