/*
 * Writes .olm archives as hand-built zip files and checks the OLM reader against them. The first
 * test runs a full MainForm scan and extraction on a background worker; the later ones call
 * OLMReaderFactory and IReader2 directly. Each test builds its entries through WriteOlm, with
 * message XML from MailXml. Scan subscribes the instance lists to the reader's events and runs a
 * single-threaded scan. The reader it returns is reused for by-id and per-folder requests after
 * the lists are cleared. Dispose resets the static UserInput flags and deletes the directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BrireNor.Classes;
using BrireNor.Model;
using TORTEZA.MailExaminerCommon;
using TORTEZA.OLMReader.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace BrireNor.Tests
{
    /// <summary>
    /// The .olm reader (003): scan and extraction through the BatchOSTManager a real MainForm builds
    /// (run under Xvfb, DISPLAY set), then the rules it rests on, through OLMReaderFactory and IReader2.
    /// </summary>
    public class OlmReaderTests : IDisposable
    {
        /// <summary>
        /// Mail folders and attachment entries sit under this account prefix; local items use
        /// "Local/".
        /// </summary>
        private const string ACCOUNT = "Accounts/me@example.com/";
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "olm-" + Guid.NewGuid().ToString("N"));
        private readonly List<Folder> m_objFolders = new List<Folder>();
        private readonly List<Mail> m_objMails = new List<Mail>();
        private readonly List<object> m_objItems = new List<object>();
        /// <summary>
        /// Raised through eGetAttachment, separately from the mails that own them.
        /// </summary>
        private readonly List<Attachment> m_objAttachments = new List<Attachment>();

        public OlmReaderTests()
        {
            Directory.CreateDirectory(Path.Combine(m_strDir, "out"));
        }

        public void Dispose()
        {
            // The flags are static, and an OLM run can leave them set. They are reset so other
            // tests see PST as the selected source again.
            UserInput.ISOLM = UserInput.IsAddFileOLM = UserInput.ISStart = false;
            UserInput.ISPST = true;
            Directory.Delete(m_strDir, true);
        }

        [Fact]
        public void ScanShowsFoldersAndExtractionSavesTheAttachments()
        {
            // Attachment entries come before the message that references them, and all kinds are
            // mixed within one archive.
            string strOlm = WriteOlm(
                new Entry(ACCOUNT + "com.microsoft.__Attachments/a1", "first attachment"),
                new Entry(ACCOUNT + "com.microsoft.__Messages/Inbox/message_00001.xml", MailXml("One", ACCOUNT + "com.microsoft.__Attachments/a1", "report.txt"), true),
                new Entry("Local/Address Book/Contacts.xml", "<contacts><contact><OPFContactCopyFirstName>Carl</OPFContactCopyFirstName></contact></contacts>"),
                new Entry("Local/Calendar/Calendar.xml", "<appointments><appointment><OPFCalendarEventCopySummary>Meeting</OPFCalendarEventCopySummary></appointment></appointments>"),
                new Entry("Local/Tasks/Tasks.xml", "<tasks><task><OPFTaskCopyName>Call back</OPFTaskCopyName></task></tasks>"),
                new Entry("Local/Notes/Notes.xml", "<notes><note><OPFNoteCopyTitle>Idea</OPFNoteCopyTitle></note></notes>"),
                new Entry(ACCOUNT + "com.microsoft.__Attachments/a2", "second attachment"),
                new Entry(ACCOUNT + "com.microsoft.__Messages/Sent Items/message_00002.xml", MailXml("Two", ACCOUNT + "com.microsoft.__Attachments/a2", "plan.txt"), true));
            string strDest = Path.Combine(m_strDir, "out");
            using (MainForm objForm = new MainForm())
            {
                // The presenter and the writer reach the window through Invoke.
                objForm.Show();
                BatchOSTManager objManager = objForm.m_objMainFormPresenter.m_objBatchOSTManager;
                objForm.m_DestinationPath = objForm.m_ReportDestPath = objManager.m_destinationPath = strDest;
                // The options page's defaults: folder hierarchy kept, original file names; no
                // attachments counted yet towards the demo limit.
                MessageClass.MaintainFolderHierarchy = true;
                WriterManager.ExpItmCnt = 0;
                if (!objForm.sysCmbAttachNamingConvention.Items.Contains("OriginalFileName"))
                    objForm.sysCmbAttachNamingConvention.Items.Add("OriginalFileName");
                objForm.sysCmbAttachNamingConvention.SelectedItem = "OriginalFileName";
                objForm.rdoOLM.Checked = true;
                objForm.m_objMainFormPresenter.AddFile(strOlm);
                // The scan goes through OnWorker so that this thread keeps pumping the Invoke
                // calls the presenter makes.
                OnWorker(objManager.MergeJoin);

                // Paths start with "test", the .olm file name without its extension. The local
                // address book is lowercased, while account folders keep their case.
                string[] strPaths = objManager.f_folderPath.Cast<string>().ToArray();
                Assert.Contains(@"test\Accounts\me@example.com\Inbox", strPaths);
                Assert.Contains(@"test\Accounts\me@example.com\Sent Items", strPaths);
                Assert.Contains(@"test\address book", strPaths);

                OnWorker(() => objManager.ExtractAttachmentStart(new ArrayList(), objManager.f_folderPath, new CheckItemType { bCkhMail = true }, new DataTable()));
            }
            // Read after the form is disposed, once extraction has finished.
            string[] strFiles = Directory.GetFiles(strDest, "*.txt", SearchOption.AllDirectories);
            Assert.Equal(new[] { "plan.txt", "report.txt" }, strFiles.Select(Path.GetFileName).OrderBy(f => f).ToArray());
            // The stored entry is returned byte for byte as report.txt.
            Assert.Equal("first attachment", File.ReadAllText(strFiles.Single(f => f.EndsWith("report.txt"))));
        }

        [Fact]
        public void HeaderWithOtherVersionEndsAnEntryOnlyForAnOlmEntryName()
        {
            string strOlm = WriteOlm(
                new Entry(ACCOUNT + "com.microsoft.__Attachments/a1", "first attachment"),
                new Entry("Local/readme.bin", "not an olm entry", false, 10),
                new Entry("Local/Address Book/Contacts.xml", "<contacts><contact><OPFContactCopyFirstName>Carl</OPFContactCopyFirstName></contact></contacts>", false, 10),
                new Entry(ACCOUNT + "com.microsoft.__Messages/Inbox/message_00001.xml", MailXml("One", ACCOUNT + "com.microsoft.__Attachments/a1", "report.txt"), true));
            Scan(strOlm, new GetParams());

            // The contact is still found, so the version-10 header of an olm entry name ends the
            // previous entry.
            Assert.Equal("Carl", ((ContactItem)m_objItems.Single()).FirstName);
            string strAttachment = Encoding.UTF8.GetString(m_objAttachments.Single().AsArray);
            Assert.StartsWith("first attachment", strAttachment);
            // a1's data runs on through the readme.bin header: after its own text come the header
            // bytes, the name and the text of readme.bin, ending right before the Contacts.xml
            // header.
            Assert.EndsWith("Local/readme.binnot an olm entry", strAttachment);
        }

        [Fact]
        public void AnAttachmentWithoutUrlLeavesTheNextOnesOfItsMail()
        {
            string strOlm = WriteOlm(
                new Entry(ACCOUNT + "com.microsoft.__Attachments/a1", "first attachment"),
                new Entry(ACCOUNT + "com.microsoft.__Messages/Inbox/message_00001.xml", MailXml("One", ACCOUNT + "com.microsoft.__Attachments/a1", "report.txt")
                    .Replace("<OPFMessageCopyAttachmentList>", "<OPFMessageCopyAttachmentList><messageAttachment OPFAttachmentName=\"online.txt\"/>"), true));
            Scan(strOlm, new GetParams());

            // The entry without a URL yields nothing, and the attachment after it in the same mail
            // is still raised.
            Assert.Equal("first attachment", Encoding.UTF8.GetString(m_objAttachments.Single().AsArray));
        }

        [Fact]
        public void MailFoldersNestAndAreMappedLocalFoldersAreLowerCased()
        {
            string strOlm = WriteOlm(
                new Entry("Local/Calendar/Work/Calendar.xml", "<appointments><appointment><OPFCalendarEventCopySummary>Meeting</OPFCalendarEventCopySummary></appointment></appointments>"),
                new Entry(ACCOUNT + "com.microsoft.__Messages/Inbox/Projects/message_00001.xml", MailXml("One", null, null), true));
            GetParams objGetParams = new GetParams();
            // Folder mapping renames Inbox to Posteingang in the raised paths.
            objGetParams.ObjectFilter.bIsFolderMapping = true;
            objGetParams.ObjectFilter.objMapFoldDictionary.Add("Inbox", "Posteingang");
            Scan(strOlm, objGetParams);

            // Local folders come first, lowercased. Account folders keep their case, and the
            // nested Projects folder appears under its mapped parent. Paths are rooted with two
            // backslashes.
            Assert.Equal(new[] { @"\\test\calendar\", @"\\test\calendar\work\", @"\\test\Accounts\", @"\\test\Accounts\me@example.com\",
                @"\\test\Accounts\me@example.com\Posteingang\", @"\\test\Accounts\me@example.com\Posteingang\Projects\" }, m_objFolders.Select(f => f.m_folderPath).ToArray());
            for (int i = 1; i < m_objFolders.Count; i++)
            {
                // Each folder's parent is the one raised before it, except Accounts at index 2.
                // Its parent is the mailbox id of the first folder's id, which makes it a second
                // top-level branch.
                Assert.Equal(i == 2 ? m_objFolders[0].m_objFolderID.m_objMailboxId.m_strMailboxID : m_objFolders[i - 1].m_objFolderID.m_strFolderID, m_objFolders[i].m_parentFolderID);
            }
        }

        [Fact]
        public void WeeklyRecurrenceGivesItsDaysAndSentence()
        {
            string strOlm = WriteOlm(
                new Entry("Local/Calendar/Calendar.xml", "<appointments><appointment>" +
                    "<OPFCalendarEventCopySummary>Standup</OPFCalendarEventCopySummary>" +
                    "<OPFCalendarEventCopyTimeZone>(UTC) Coordinated Universal Time</OPFCalendarEventCopyTimeZone>" +
                    "<OPFCalendarEventCopyStartTime>2026-01-05T09:00:00</OPFCalendarEventCopyStartTime>" +
                    "<OPFCalendarEventCopyEndTime>2026-01-05T09:30:00</OPFCalendarEventCopyEndTime>" +
                    "<OPFCalendarEventGetIsPrivate>0</OPFCalendarEventGetIsPrivate>" +
                    "<OPFCalendarEventCopyFreeBusyStatus>2</OPFCalendarEventCopyFreeBusyStatus>" +
                    "<OPFCalendarEventIsRecurring>1</OPFCalendarEventIsRecurring>" +
                    "<OPFRecurrencePatternType>OPFRecurrencePatternWeekly</OPFRecurrencePatternType>" +
                    "<OPFRecurrenceCopyStartDate>2026-01-05T00:00:00</OPFRecurrenceCopyStartDate>" +
                    "<OPFRecurrenceIsNoEnd>1</OPFRecurrenceIsNoEnd>" +
                    "<OPFRecurrencePatternInterval>2</OPFRecurrencePatternInterval>" +
                    "<monday>1</monday><friday>1</friday>" +
                    "</appointment></appointments>"),
                new Entry(ACCOUNT + "com.microsoft.__Messages/Inbox/message_00001.xml", MailXml("One", null, null), true));
            Scan(strOlm, new GetParams());

            AppointmentItem objAppointment = (AppointmentItem)m_objItems.Single();
            Assert.Equal(RecType.Weekly, objAppointment.RecurrenceObject.RecurrencePattern);
            // Monday gives 1 and Friday gives 5, joined with ';'.
            Assert.Equal("1;5", objAppointment.RecurrenceObject.WeeklyRecurrence.WeekDays);
            Assert.True(objAppointment.RecurrenceObject.WeeklyRecurrence.NoEndDate);
            // In minutes: 09:00 to 09:30.
            Assert.Equal(30, objAppointment.RecurrenceObject.Duration);
            // The effective date uses the current culture's short date format, so the expected
            // text builds it the same way.
            Assert.StartsWith("Occurs every 2 weeks on Monday,Friday effective " + new DateTime(2026, 1, 5).ToShortDateString(), objAppointment.RecurrenceString);
        }

        [Fact]
        public void ItemsAskedForByIdAreRaisedAndCounted()
        {
            string strOlm = WriteOlm(
                new Entry(ACCOUNT + "com.microsoft.__Attachments/a1", "first attachment"),
                new Entry("Local/Address Book/Contacts.xml", "<contacts><contact><OPFContactCopyFirstName>Carl</OPFContactCopyFirstName></contact></contacts>"),
                new Entry("Local/Calendar/Calendar.xml", "<appointments><appointment><OPFCalendarEventCopySummary>Meeting</OPFCalendarEventCopySummary></appointment></appointments>"),
                new Entry(ACCOUNT + "com.microsoft.__Messages/Inbox/message_00001.xml", MailXml("One", ACCOUNT + "com.microsoft.__Attachments/a1", "report.txt"), true));
            IReader2 objReader = Scan(strOlm, new GetParams());
            AttachmentID objAttachmentId = m_objAttachments.Single().Attachment_ID;
            ContactItem objContact = m_objItems.OfType<ContactItem>().Single();
            AppointmentID objMeetingId = m_objItems.OfType<AppointmentItem>().Single().Appointment_ID;
            m_objAttachments.Clear();
            m_objItems.Clear();

            // The return value is the count of attachments raised, and the data is raised again
            // through eGetAttachment.
            Assert.Equal(1u, objReader.GetAttachmentsFromAttachmentIds(new[] { objAttachmentId }));
            Assert.Equal("first attachment", Encoding.UTF8.GetString(m_objAttachments.Single().AsArray));
            Assert.Equal(1u, objReader.GetContactList(new GetParams(), new[] { objContact.Contact_ID }));
            // Without GetParams: the calendar by its id, and the folder's items through IReader.
            Assert.Equal("Meeting", objReader.GetCalendar(null, objMeetingId).Subject);
            m_objItems.Clear();
            // The folder id is taken from the appointment's own id, using the overload without
            // GetParams.
            objReader.GetFolderItems(objMeetingId.m_objFolderID);
            Assert.Equal("Meeting", ((AppointmentItem)m_objItems.Single()).Subject);
        }

        [Fact]
        public void NoteOfANestedFolderHasABackslashPath()
        {
            string strOlm = WriteOlm(
                new Entry("Local/Notes/Work/Notes.xml", "<notes><note><OPFNoteCopyTitle>Idea</OPFNoteCopyTitle></note></notes>"),
                new Entry(ACCOUNT + "com.microsoft.__Messages/Inbox/message_00001.xml", MailXml("One", null, null), true));
            IReader2 objReader = Scan(strOlm, new GetParams());
            NoteItem objNote = (NoteItem)m_objItems.Single();
            m_objItems.Clear();
            // Finds the nested folder by the lowercased end of its path.
            objReader.GetFolderItems(new GetParams(), m_objFolders.Single(f => f.m_folderPath.EndsWith(@"\work\")).m_objFolderID);

            // A nested local folder gets a lowercased path with backslashes, and it is the same
            // whether from the scan or from GetFolderItems.
            Assert.Equal(@"\\test\notes\work\", objNote.FolderPath);
            Assert.Equal(@"\\test\notes\work\", ((NoteItem)m_objItems.Single()).FolderPath);
        }

        #region helpers

        /// <summary>
        /// Runs the work on a background worker, as the window does, while this (the window's)
        /// thread serves the Invoke calls that update the window.
        /// </summary>
        private static void OnWorker(Action p_Work)
        {
            // Set only by RunWorkerCompleted. With the form shown, BackgroundWorker posts that
            // handler back to this thread, so only the DoEvents loop lets it run.
            bool bDone = false;
            Exception objError = null;
            BackgroundWorker objWorker = new BackgroundWorker();
            objWorker.DoWork += (sender, e) => p_Work();
            objWorker.RunWorkerCompleted += (sender, e) => { objError = e.Error; bDone = true; };
            objWorker.RunWorkerAsync();
            // Pumps window messages until completion, serving both the worker's Invoke calls and
            // the completion callback.
            while (!bDone)
                Application.DoEvents();
            // An exception thrown in the work arrives as e.Error and fails the test here, not on
            // the worker thread.
            Assert.Null(objError);
        }

        private IReader2 Scan(string p_strOlm, GetParams p_objGetParams)
        {
            CreateParam objCreateParam = new CreateParam();
            objCreateParam.m_strSourcePath = p_strOlm;
            objCreateParam.m_strDestinationPath = Path.Combine(m_strDir, "out");
            // The factory is given a null component key.
            IReader2 objReader = new OLMReaderFactory().CreateInstance(objCreateParam, null);
            objReader.eGetFolder += o => m_objFolders.Add((Folder)o);
            objReader.eGetMail += o => m_objMails.Add((Mail)o);
            objReader.eGetAttachment += a => m_objAttachments.Add(a);
            objReader.eventContactFound += o => m_objItems.Add(o);
            objReader.eventCalendarFound += o => m_objItems.Add(o);
            objReader.eventTaskFound += o => m_objItems.Add(o);
            objReader.eventNoteFound += o => m_objItems.Add(o);
            ScanParams objScanParams = new ScanParams();
            // One pool thread keeps the raise order, and the lists the handlers fill,
            // deterministic.
            objScanParams.m_iNumOfThreadsInPool = 1;
            objScanParams.m_objGetParams = p_objGetParams;
            Assert.True(objReader.Scan(objScanParams));
            return objReader;
        }

        private static string MailXml(string p_strSubject, string p_strAttachmentUrl, string p_strAttachmentName)
        {
            // A null URL leaves out the attachment list entirely, so the mail has no attachments.
            string strAttachment = p_strAttachmentUrl == null ? "" : "<OPFMessageCopyAttachmentList><messageAttachment OPFAttachmentURL=\"" + p_strAttachmentUrl +
                "\" OPFAttachmentName=\"" + p_strAttachmentName + "\" OPFAttachmentContentExtension=\"txt\"/></OPFMessageCopyAttachmentList>";
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><emails><email><OPFMessageCopySubject>" + p_strSubject + "</OPFMessageCopySubject>" +
                "<OPFMessageCopySentTime>2026-01-05T09:00:00</OPFMessageCopySentTime>" +
                "<OPFMessageCopyFromAddresses><emailAddress OPFContactEmailAddressAddress=\"ann@example.com\" OPFContactEmailAddressName=\"Ann\"/></OPFMessageCopyFromAddresses>" +
                "<OPFMessageCopyToAddresses><emailAddress OPFContactEmailAddressAddress=\"bob@example.com\"/></OPFMessageCopyToAddresses>" +
                "<OPFMessageCopyBody>" + string.Concat(Enumerable.Repeat("Please find the file attached. ", 8)) + "</OPFMessageCopyBody>" +
                strAttachment + "</email></emails>";
        }

        private class Entry
        {
            public string Name, Text;
            public bool Deflate;
            /// <summary>
            /// Written as the version-needed field of both the local and the central header; 20
            /// unless a test gives another value.
            /// </summary>
            public short Version;

            public Entry(string p_strName, string p_strText, bool p_bDeflate = false, short p_sVersion = 20)
            {
                Name = p_strName; Text = p_strText; Deflate = p_bDeflate; Version = p_sVersion;
            }
        }

        /// <summary>
        /// Writes test.olm as a zip: message XML deflated, everything else stored, no data descriptors.
        /// (Mono's ZipArchive deflates even at CompressionLevel.NoCompression, so the zip is written here.)
        /// </summary>
        private string WriteOlm(params Entry[] p_objEntries)
        {
            string strPath = Path.Combine(m_strDir, "test.olm");
            // The central directory is built in memory alongside the local headers and appended
            // after the last entry.
            MemoryStream objCentral = new MemoryStream();
            BinaryWriter objCd = new BinaryWriter(objCentral);
            using (BinaryWriter objZip = new BinaryWriter(File.Create(strPath)))
            {
                foreach (Entry objEntry in p_objEntries)
                {
                    // The stored bytes equal the data unless the entry is deflated.
                    byte[] bytData = Encoding.UTF8.GetBytes(objEntry.Text), bytStored = bytData, bytName = Encoding.UTF8.GetBytes(objEntry.Name);
                    if (objEntry.Deflate)
                    {
                        MemoryStream objDeflated = new MemoryStream();
                        // DeflateStream writes raw deflate with no zlib header, which is what zip
                        // method 8 holds. The stream must be closed before ToArray to flush the
                        // last block.
                        using (DeflateStream objDeflate = new DeflateStream(objDeflated, CompressionMode.Compress))
                            objDeflate.Write(bytData, 0, bytData.Length);
                        bytStored = objDeflated.ToArray();
                    }
                    // A bitwise CRC-32 over the uncompressed bytes with the reflected polynomial,
                    // as zip requires. The final inversion is the ~ applied when it is written.
                    uint uiCrc = 0xFFFFFFFF;
                    foreach (byte b in bytData)
                    {
                        uiCrc ^= b;
                        for (int k = 0; k < 8; k++) uiCrc = (uiCrc >> 1) ^ (0xEDB88320 & (uint)-(int)(uiCrc & 1));
                    }
                    // The local header's offset, which the central entry records so that a reader
                    // can find the entry.
                    long lOffset = objZip.BaseStream.Position;
                    objZip.Write(0x04034b50);
                    objCd.Write(0x02014b50);
                    // The central header's version-made-by field, which the local header lacks.
                    objCd.Write((short)20);
                    foreach (BinaryWriter w in new[] { objZip, objCd })
                    {
                        // Fields shared by both headers: version needed, flags 0 (no data
                        // descriptor), method 8 or 0, and a constant four-byte field.
                        w.Write(objEntry.Version); w.Write((short)0); w.Write((short)(objEntry.Deflate ? 8 : 0)); w.Write(0x5C210000);
                        // CRC, compressed size, uncompressed size, name length, and an extra
                        // length of 0.
                        w.Write(~uiCrc); w.Write(bytStored.Length); w.Write(bytData.Length); w.Write((short)bytName.Length); w.Write((short)0);
                    }
                    // Ten zero bytes for comment length, disk number, and internal and external
                    // attributes, followed by the local header offset and the name.
                    objCd.Write(new byte[10]); objCd.Write((int)lOffset); objCd.Write(bytName);
                    objZip.Write(bytName);
                    objZip.Write(bytStored);
                }
                long lCdOffset = objZip.BaseStream.Position;
                objZip.Write(objCentral.ToArray());
                // End-of-central-directory record: signature, two zero disk numbers, and the entry
                // count twice (on this disk and in total).
                objZip.Write(0x06054b50); objZip.Write(0); objZip.Write((short)p_objEntries.Length); objZip.Write((short)p_objEntries.Length);
                // Central directory size, then its offset, which was taken before writing it, and
                // a comment length of 0.
                objZip.Write((int)objCentral.Length); objZip.Write((int)lCdOffset); objZip.Write((short)0);
            }
            return strPath;
        }

        #endregion helpers
    }
}
