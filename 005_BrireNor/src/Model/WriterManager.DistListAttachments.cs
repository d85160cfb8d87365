/*
 * Exports the attachments of a distribution-list item into a target folder and keeps running
 * export and failure counters. File names come from the configured naming convention. Plain
 * attachments are handled from their byte content, while embedded messages are first converted to
 * a temporary EML file and then to MSG at the destination. The method reads shared state on the
 * class and on MessageClass, such as the disk-full flag, the demo limit and the naming and filter
 * options. It reports progress to the batch manager after each attachment that is not skipped.
 */
#region Namespaces
using System;
using System.IO;
using TORTEZA.SysMessagingItems;
using log4net;
using System.Windows.Forms;
using TORTEZA.Writer;
using MailBee.Outlook;
using System.Runtime.CompilerServices;
using BrireNor.Model;
using BrireNor.Classes;
using TORTEZA.MessagingHelper;
#endregion

namespace BrireNor.Model
{
    public partial class WriterManager
    {
        #region DistListItem

#region Attachment
        /// <summary>
        /// Walks f_objDistList.Attachments and places each one under the folder s1, and NoInlining
        /// keeps this method as its own stack frame. An attachment whose export throws is counted
        /// in FailCnt and reported through AttachmentExportFailuer, and the loop moves on, while a
        /// full disk or a reached demo limit ends the loop instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveDistListAttachmentToDestFolder(DistListItem f_objDistList,string s1)
        {
            
            object obj = null;
            // Control.Invoke runs both sync methods synchronously on the form's UI thread, so the
            // combo-box naming choices are in place before any file name is built below.
            m_objMainForm.Invoke(new Action(SyncAttachNamingFromCombo6));
            m_objMainForm.Invoke(new Action(SyncFolderNamingFromCombo6));

            foreach (Attachment objAttachment in f_objDistList.Attachments)
            {
                // The disk-full flag stops the whole export, not just this attachment.
                if (MessageClass.isDiskFull)
                {
                    break;
                }
                
                // In demo mode the loop stops once ExpItmCnt reaches m_DemoVersion: with a limit
                // of 10, the attachment after the tenth export finds 10 > 10 false and breaks.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {
                    if (m_objBatchOSTManager.m_DemoVersion > ExpItmCnt)
                    { }
                    else
                    {
                        break;
                    }
                }
                if (objAttachment != null)
                {
                    // When file-type filtering is on, an attachment for which
                    // CheckExcludeAttchment returns true is skipped, and the continue also skips
                    // the progress update at the end of the loop body.
                    if (MessageClass.FileType)
                    {
                        bool status = CheckExcludeAttchment(objAttachment);

                        if (status) { continue; }
                    }
                    // Attachments with a null or empty file name are neither exported nor counted,
                    // but progress is still reported for them.
                    if (!String.IsNullOrEmpty(objAttachment.FileName))
                    {
                        
                        #region Normal Attachment
                        if (!objAttachment.IsEmbeded)
                        {
                            
                            string exportFileName = null;
                            string morToken = "";

                            byte[] attachBytes;

                            // With the OriginalFileName convention the path is s1 plus the cleaned
                            // attachment name, so s1 "C:\Out" and "a.pdf" give "C:\Out\a.pdf"
                            // before ExportFileNameRenamed adjusts it.
                            if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                            {
                                string attachmentName = RemoveInvalidCharsFromFileName(objAttachment.FileName);
                                exportFileName = s1 + "\\" + attachmentName;
                                exportFileName = ExportFileNameRenamed(exportFileName, morToken, destinationPath);                               
                            }
                            else
                            {
                                // Any other convention prefixes a token built from the item by
                                // NamingConventionForDistLstItem, so a token "Team" and "a.pdf"
                                // give "C:\Out\Team_a.pdf".
                                CheckNMConventionforAttach();
                                morToken = NamingConventionForDistLstItem(MessageClass.AttachmentNamingConvStr, f_objDistList);
                                morToken = RemoveInvalidCharsFromFileName(morToken);
                                string attachmentName = RemoveInvalidCharsFromFileName(objAttachment.FileName);
                                exportFileName = s1 + "\\" + morToken + "_" + attachmentName;
                                exportFileName = ExportFileNameRenamed(exportFileName, morToken, destinationPath);                               
                            }
                          
                            // The attachment content is passed with the candidate name to
                            // FileNameRenamedWithCounter, whose returned path replaces
                            // exportFileName.
                            attachBytes = objAttachment.AsArray;

                            try
                            {
                                // A false result from checkForDriveFull ends the whole loop, so no
                                // further attachments are tried.
                                bool status = checkForDriveFull();
                                if (!status)
                                {
                                    break;
                                }
                                exportFileName = FileNameRenamedWithCounter(exportFileName, attachBytes);

                                bool flagStatus = false;
                                // When ExtractAttachmentUpTo is on, removeAttachment is consulted
                                // for the final path, and a true result leaves the counters
                                // unchanged.
                                if (MessageClass.ExtractAttachmentUpTo == true)
                                {
                                    flagStatus = removeAttachment(exportFileName);
                                }

                                if (!flagStatus)
                                {
                                    // The three counters rise together for each exported
                                    // attachment, and ExportCntforCatagories rises only when
                                    // category folders are enabled.
                                    ExpItmCnt++;
                                    ExportAttachCnt++;
                                    ExportCnt++;
                                    if (MessageClass.ISCatagorieWFldr)
                                        ExportCntforCatagories++;
                                }
                            }
                            catch (Exception eAttachmentWritter)
                            {
                                // The exception message is stored in SavedFilePath, so the failure
                                // report carries the reason in place of a path.
                                FailCnt++;
                                ItemInfo ObjItemInfo = new ItemInfo();
                                ObjItemInfo.FolderPath = f_objDistList.FolderPath;
                                ObjItemInfo.Subject = f_objDistList.Subject;
                                ObjItemInfo.SavedFilePath = eAttachmentWritter.Message;
                                AttachmentExportFailuer(ObjItemInfo);
                                ObjItemInfo = null;
                            }
                        }
                        #endregion
                        #region EmbeddedAttachment Conversion
                        else
                        {
                            string filepath = "";

                            TORTEZA.SysMessagingItems.Mail objMail = null;
                            MailManipulator objMM = null;
                            MsgConvert msgconverter = null;
                            string embedFilepath = "";
                            string morToken = "";
                            string newattachName = "";
                            try
                            {

                                
                                // The static license key is set before any MsgConvert instance is
                                // created in this block.
                                MsgConvert.LicenseKey = "YOUR-MAILBEE-LICENSE-KEY";
                                if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                                {
                                    string attachmentName = RemoveInvalidCharsFromFileName(objAttachment.FileName);
                                    // The embedded name appends objAttachment.Extension to the
                                    // cleaned file name, and that combined name, not the token, is
                                    // the second argument to ExportFileNameRenamed here.
                                    newattachName = attachmentName + objAttachment.Extension;
                                    embedFilepath = s1 + "\\" + newattachName;
                                    embedFilepath = ExportFileNameRenamed(embedFilepath, newattachName, destinationPath);
                                }
                                else
                                {
                                    CheckNMConventionforAttach();
                                    morToken = NamingConventionForDistLstItem(MessageClass.AttachmentNamingConvStr, f_objDistList);
                                    morToken = RemoveInvalidCharsFromFileName(morToken);
                                    string attachmentName = RemoveInvalidCharsFromFileName(objAttachment.FileName);
                                    newattachName = attachmentName + objAttachment.Extension;
                                    embedFilepath = s1 + "\\" + morToken + "_" + newattachName;
                                    embedFilepath = ExportFileNameRenamed(embedFilepath, newattachName, destinationPath);
                                }
                                obj = objAttachment.EmbeddedMessage;
                                // Only an object whose runtime type name, lowercased, equals this
                                // full name is converted, and any other embedded type writes
                                // nothing and changes no counter.
                                if (obj.GetType().ToString().ToLower() == "torteza.sysmessagingitems.mail")
                                {
                                    msgconverter = new MsgConvert();
                                    objMail = (TORTEZA.SysMessagingItems.Mail)obj;

                                    objMM = new MailManipulator();

                                    // The intermediate EML goes into MessageClass.TempPath, named
                                    // by the mail's MD5 value, and the finally block deletes it.
                                    filepath = Path.Combine(MessageClass.TempPath, objMail.MD5 + ".eml");

                                    objMail.m_strEMLFilePath = filepath;
                                    // The converter gets the mail by ref, and only a true result
                                    // leads to the MSG conversion and the counter updates.
                                    bool convertEmailItemToEml = objMM.convertEmailItemToEml(ref objMail, objMail.m_strEMLFilePath, MessageClass.TempPath);

                                    if (convertEmailItemToEml)
                                    {
                                        bool flag = checkForDriveFull();
                                        // This break leaves the loop from inside the try, and the
                                        // finally block still runs and deletes the temporary EML.
                                        if (!flag)
                                            break;

                                        // A failed EmlToMsg call is logged and passed on to the
                                        // outer catch, which counts the item as failed rather
                                        // than exported.
                                        try
                                        {
                                            msgconverter.EmlToMsg(objMail.m_strEMLFilePath, embedFilepath);
                                        }
                                        catch (Exception excp)
                                        {
                                            m_objLogFile.Error(CLASS_NAME + "saveDistList->Big EmbededAtachment found=>", excp);
                                            throw;
                                        }

                                        // Unlike the plain-attachment branch, the removeAttachment
                                        // result here does not decide whether the counters below
                                        // are raised.
                                        if (MessageClass.ExtractAttachmentUpTo == true)
                                        {
                                            bool flagStatus = removeAttachment(embedFilepath);

                                        }
                                        ExpItmCnt++;
                                        ExportAttachCnt++;
                                        ExportCnt++;
                                        if (MessageClass.ISCatagorieWFldr)
                                            ExportCntforCatagories++;
                                    }
                                }
                            }
                            catch (Exception eAttachmentEmdWritter)
                            {
                                FailCnt++;
                                ItemInfo ObjItemInfo = new ItemInfo();
                                ObjItemInfo.FolderPath = f_objDistList.FolderPath;
                                ObjItemInfo.Subject = f_objDistList.Subject;
                                ObjItemInfo.SavedFilePath = eAttachmentEmdWritter.Message;
                                AttachmentExportFailuer(ObjItemInfo);
                                ObjItemInfo = null;

                            }
                            finally
                            {
                                // The temporary EML is removed whether conversion succeeded, threw
                                // or was cut short by a break.
                                if (!String.IsNullOrEmpty(filepath))
                                {
                                    if (File.Exists(filepath))
                                    {
                                        File.Delete(filepath);
                                    }
                                }
                                // Only the local references are cleared here, and the objects are
                                // not disposed in this block.
                                if (objMM != null)
                                {
                                    objMM = null;

                                }
                                if (msgconverter != null)
                                {
                                    msgconverter = null;
                                }
                                if (objMail != null)
                                {
                                    objMail = null;
                                }
                            }
                        }
                        #endregion
                    }
                  
                }

                // DoEvents pumps pending window messages so the form can repaint between
                // attachments, and then the export count is pushed to the batch manager for
                // m_MailBoxName.
                Application.DoEvents();
                m_objBatchOSTManager.updateMailCount(ExpItmCnt, m_MailBoxName);
                Application.DoEvents();
                // The failure count FailCnt is what updateDuplicateCount receives for this
                // mailbox, after one more DoEvents pass.
                m_objBatchOSTManager.updateDuplicateCount(FailCnt, m_MailBoxName);
            }
        }
#endregion
#endregion
    }
}
