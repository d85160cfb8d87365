/*
 * Builds MSG files on disk with MsgKit and reads them with the MSG reader. Where a test needs a
 * different message class or an embedded message, it first edits the file's compound-file streams
 * with OpenMcdf. ScanFolder attaches to the reader's events before Scan, which raises the mailbox
 * and the folders. GetFolderItems then raises each item of one folder, followed by a completion
 * carrying its count. The handlers collect everything into the instance's lists, which the tests
 * inspect, and each test gets its own temporary folder, removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Email = MsgKit.Email;
using Sender = MsgKit.Sender;
using OpenMcdf;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MsgEngine;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace BrireNor.Tests
{
    /// <summary>
    /// The MSG engine (001) read through its factory and IReader2, as the program's ReaderManager
    /// uses it: Scan, then GetFolderItems per folder, the items coming back as events.
    /// </summary>
    public class MsgEngineTests : IDisposable
    {
        /// <summary>
        /// Unique per instance: NewFolder creates folders below it and Dispose deletes it.
        /// </summary>
        private readonly string m_strTempDir = Path.Combine(Path.GetTempPath(), "MsgEngineTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// These are filled by the events wired in ScanFolder. Folders arrive in the order raised,
        /// items of every kind share one list, there is one completion per folder read, and
        /// m_objMailbox holds the last mailbox raised.
        /// </summary>
        private readonly List<Folder> m_lstFolders = new List<Folder>();
        private readonly List<object> m_lstItems = new List<object>();
        private readonly List<ClsFolderCompletion> m_lstCompleted = new List<ClsFolderCompletion>();
        private Mailbox m_objMailbox;

        public void Dispose()
        {
            if (Directory.Exists(m_strTempDir))
                Directory.Delete(m_strTempDir, true);
        }

        /// <summary>
        /// Creates the folder and any missing parents, and returns its full path.
        /// </summary>
        private string NewFolder(string p_strRelativePath)
        {
            return Directory.CreateDirectory(Path.Combine(m_strTempDir, p_strRelativePath)).FullName;
        }

        /// <summary>
        /// Each attachment holds the UTF-8 text "data of " plus its name, so Text can tell which
        /// content came back. The path is returned so calls can be nested.
        /// </summary>
        private static string MakeMsg(string p_strPath, string p_strSubject, params string[] p_arrAttachments)
        {
            using (Email t_objEmail = new Email(new Sender("sender@example.com", "Sender"), p_strSubject))
            {
                t_objEmail.Recipients.AddTo("to@example.com", "Tom Ray");
                t_objEmail.Recipients.AddCc("cc@example.com");
                t_objEmail.BodyText = "Body of " + p_strSubject;
                t_objEmail.SentOn = new DateTime(2024, 3, 5, 10, 0, 0, DateTimeKind.Utc);
                foreach (string t_strName in p_arrAttachments)
                    t_objEmail.Attachments.Add(new MemoryStream(Encoding.UTF8.GetBytes("data of " + t_strName)), t_strName);
                t_objEmail.Save(p_strPath);
            }
            return p_strPath;
        }

        /// <summary>
        /// Opens the saved MSG as a compound file and replaces the content of the message class
        /// stream with the given class in UTF-16 (Encoding.Unicode).
        /// </summary>
        private static void SetMessageClass(string p_strPath, string p_strClass)
        {
            using (RootStorage t_objRoot = RootStorage.Open(p_strPath, FileMode.Open))
            using (CfbStream t_objStream = t_objRoot.OpenStream("__substg1.0_001A001F"))
            {
                byte[] t_arrClass = Encoding.Unicode.GetBytes(p_strClass);
                // The stream is emptied first so that no bytes of a longer old class remain after
                // the new one.
                t_objStream.SetLength(0);
                t_objStream.Write(t_arrClass, 0, t_arrClass.Length);
            }
        }

        /// <summary>
        /// Turns the first attachment of the outer message into an embedded message holding the
        /// inner one (PR_ATTACH_METHOD 5, the message in storage __substg1.0_3701000D).
        /// </summary>
        private static void EmbedMsg(string p_strOuterPath, string p_strInnerPath)
        {
            using (RootStorage t_objOuter = RootStorage.Open(p_strOuterPath, FileMode.Open))
            using (RootStorage t_objInner = RootStorage.Open(p_strInnerPath, FileMode.Open))
            {
                // This is the first attachment's storage. Its data stream is removed, and a
                // sub-storage holding the whole inner message takes its place.
                Storage t_objAttach = t_objOuter.OpenStorage("__attach_version1.0_#00000000");
                t_objAttach.Delete("__substg1.0_37010102");
                Storage t_objSub = t_objAttach.CreateStorage("__substg1.0_3701000D");
                // The inner file's whole tree is copied in, and then its named-property storage is
                // removed, since only a top-level message keeps one.
                t_objInner.CopyTo(t_objSub);
                t_objSub.Delete("__nameid_version1.0");
                // An embedded message's property stream has a 24-byte header, a top-level one 32.
                byte[] t_arrProps = ReadStream(t_objSub, "__properties_version1.0");
                using (CfbStream t_objStream = t_objSub.OpenStream("__properties_version1.0"))
                {
                    t_objStream.SetLength(0);
                    // Bytes 0 to 23 and everything from byte 32 on are written back. The 8 bytes
                    // in between are dropped, and each property entry keeps its 16-byte alignment
                    // after the header.
                    t_objStream.Write(t_arrProps, 0, 24);
                    t_objStream.Write(t_arrProps, 32, t_arrProps.Length - 32);
                }
                // An attachment's property stream starts with an 8-byte header followed by 16-byte
                // entries, each with its four-byte tag at the start and its value eight bytes
                // further on.
                t_arrProps = ReadStream(t_objAttach, "__properties_version1.0");
                for (int i = 8; i < t_arrProps.Length; i += 16)
                {
                    // The entry whose tag matches gets 5 as the low byte of its value. The length
                    // stays the same, so the stream is written over in place without truncating.
                    if (BitConverter.ToUInt32(t_arrProps, i) == 0x37050003)
                        t_arrProps[i + 8] = 5;
                }
                using (CfbStream t_objStream = t_objAttach.OpenStream("__properties_version1.0"))
                    t_objStream.Write(t_arrProps, 0, t_arrProps.Length);
            }
        }

        /// <summary>
        /// Copies a whole stream into memory so it can be rewritten afterwards through a newly
        /// opened stream.
        /// </summary>
        private static byte[] ReadStream(Storage p_objStorage, string p_strName)
        {
            using (CfbStream t_objStream = p_objStorage.OpenStream(p_strName))
            using (MemoryStream t_objCopy = new MemoryStream())
            {
                t_objStream.CopyTo(t_objCopy);
                return t_objCopy.ToArray();
            }
        }

        private IReader2 ScanFolder(string p_strFolder, ScanParams p_objScanParams)
        {
            // The factory is given the folder as source and "\\Temp" as destination.
            IReader2 t_objReader = new MSGReaderFactory().CreateInstance(new CreateParam { m_strSourcePath = p_strFolder, m_strDestinationPath = "\\Temp" }, string.Empty);
            // Handlers are attached before Scan because Scan itself raises the mailbox and folder
            // events, while item events arrive later, during GetFolderItems.
            t_objReader.eGetMailbox += o => m_objMailbox = (Mailbox)o;
            t_objReader.eGetFolder += o => m_lstFolders.Add((Folder)o);
            t_objReader.eGetMail += o => m_lstItems.Add(o);
            t_objReader.eventNoteFound += o => m_lstItems.Add(o);
            t_objReader.eventJournalFound += o => m_lstItems.Add(o);
            t_objReader.eFolderItemsCompletion += o => m_lstCompleted.Add(o);
            // Scan must report success for the test to go on.
            Assert.True(t_objReader.Scan(p_objScanParams));
            return t_objReader;
        }

        private static ScanParams NewScanParams()
        {
            // No filter is set, so everything is read. The same GetParams goes to Scan and later
            // to GetFolderItems, which lets tests change filters between reads.
            return new ScanParams { m_objGetParams = new GetParams() };
        }

        private static string Text(Attachment p_objAttachment)
        {
            // Decodes the attachment bytes written by MakeMsg back into text.
            return Encoding.UTF8.GetString(p_objAttachment.AsArray);
        }

        [Fact]
        public void Scan_ShowsTheFolder_AndGetFolderItemsRaisesEachMailWithItsAttachments()
        {
            string t_strRoot = NewFolder("Root");
            MakeMsg(Path.Combine(t_strRoot, "a.msg"), "First", "one.txt");
            MakeMsg(Path.Combine(t_strRoot, "b.msg"), "Second", "two.pdf", "three.csv");
            MakeMsg(Path.Combine(t_strRoot, "c.msg"), "Third");
            ScanParams t_objScanParams = NewScanParams();

            IReader2 t_objReader = ScanFolder(t_strRoot, t_objScanParams);

            Assert.Equal("Root", m_objMailbox.m_strMailboxName);
            Folder t_objFolder = Assert.Single(m_lstFolders);
            // The folder path repeats the source folder's name, once as the mailbox and once as
            // the folder, with backslashes around each. The folder hangs directly under the
            // mailbox's ID.
            Assert.Equal("\\Root\\Root\\", t_objFolder.m_folderPath);
            Assert.Equal(m_objMailbox.m_objMailboxID.m_strMailboxID, t_objFolder.m_parentFolderID);
            Assert.Equal(3, t_objFolder.FolderItemCount);
            // The program cuts the raised folder's path while it saves; the mails keep theirs.
            t_objFolder.m_folderPath = "";

            // GetFolderItems returns the number of items read, 3, and raises each mail with its
            // attachments loaded.
            Assert.Equal(3u, t_objReader.GetFolderItems(t_objScanParams.m_objGetParams, t_objFolder.m_objFolderID));
            Mail[] t_arrMails = m_lstItems.Cast<Mail>().ToArray();
            Assert.Equal(new[] { "First", "Second", "Third" }, t_arrMails.Select(m => m.Subject));
            Assert.Equal(new[] { "one.txt" }, t_arrMails[0].Attachments.Cast<Attachment>().Select(a => a.FileName));
            Assert.Equal(new[] { "data of two.pdf", "data of three.csv" }, t_arrMails[1].Attachments.Cast<Attachment>().Select(Text));
            Assert.Empty(t_arrMails[2].Attachments);
            Assert.Equal("\\Root\\Root\\", t_arrMails[1].FolderPath);
            Assert.Equal("Sender", t_arrMails[1].SenderName);
            // A recipient added with a display name comes back as the quoted name plus the
            // address, while the CC added without a name is just its address.
            Assert.Equal("\"Tom Ray\" <to@example.com>", t_arrMails[1].To);
            Assert.Equal("cc@example.com", t_arrMails[1].CC);
            // One completion event follows the folder read and carries the same count.
            Assert.Equal(3u, Assert.Single(m_lstCompleted).m_uiFolderItemsCnt);
        }

        [Fact]
        public void SubFolders_HangUnderTheirParent_AndStopProcessEndsTheFolderRead()
        {
            string t_strRoot = NewFolder("Mails");
            string t_strSub = NewFolder(Path.Combine("Mails", "Sub"));
            MakeMsg(Path.Combine(t_strSub, "a.msg"), "In sub");
            MakeMsg(Path.Combine(t_strSub, "b.msg"), "Also in sub");
            ScanParams t_objScanParams = NewScanParams();

            IReader2 t_objReader = ScanFolder(t_strRoot, t_objScanParams);

            Assert.Equal(2, m_lstFolders.Count);
            // The top folder holds no mail of its own. Both mails are in Sub, whose parent ID is
            // the top folder's ID.
            Assert.Equal(0, m_lstFolders[0].FolderItemCount);
            Assert.Equal("\\Mails\\Mails\\Sub\\", m_lstFolders[1].m_folderPath);
            Assert.Equal(m_lstFolders[0].m_objFolderID.m_strFolderID, m_lstFolders[1].m_parentFolderID);
            // Added after the scan, this handler stops the reader at the first mail raised, so the
            // read returns 1 and the second mail is never raised.
            t_objReader.eGetMail += o => t_objReader.StopProcess();
            Assert.Equal(1u, t_objReader.GetFolderItems(t_objScanParams.m_objGetParams, m_lstFolders[1].m_objFolderID));
            Assert.Equal("In sub", ((Mail)Assert.Single(m_lstItems)).Subject);
        }

        [Fact]
        public void MessageClass_StickyNoteIsANote_ActivityIsAJournal_OtherClassesAreMails()
        {
            string t_strRoot = NewFolder("Root");
            // Only the message class differs between the files. The sticky-note class gives a
            // NoteItem, the activity class gives a JournalItem that keeps its attachments, and any
            // other class, such as IPM.Post, gives a Mail.
            SetMessageClass(MakeMsg(Path.Combine(t_strRoot, "a.msg"), "A note"), "IPM.StickyNote");
            SetMessageClass(MakeMsg(Path.Combine(t_strRoot, "b.msg"), "A journal", "log.txt"), "IPM.Activity");
            SetMessageClass(MakeMsg(Path.Combine(t_strRoot, "c.msg"), "A post"), "IPM.Post");
            ScanParams t_objScanParams = NewScanParams();

            IReader2 t_objReader = ScanFolder(t_strRoot, t_objScanParams);
            t_objReader.GetFolderItems(t_objScanParams.m_objGetParams, m_lstFolders[0].m_objFolderID);

            NoteItem t_objNote = Assert.IsType<NoteItem>(m_lstItems[0]);
            Assert.Equal("A note", t_objNote.Subject);
            // A note's ID is its file name, which GetNote takes to read the note again.
            Assert.Equal("a.msg", t_objNote.Note_ID.strNoteID);
            JournalItem t_objJournal = Assert.IsType<JournalItem>(m_lstItems[1]);
            Assert.Equal("A journal", t_objJournal.Subject);
            Assert.Equal("data of log.txt", Text((Attachment)Assert.Single(t_objJournal.Attachments)));
            Assert.Equal("A post", Assert.IsType<Mail>(m_lstItems[2]).Subject);
            Assert.Equal("A note", t_objReader.GetNote(t_objScanParams.m_objGetParams, t_objNote.Note_ID).Subject);
        }

        [Fact]
        public void Filters_ItemKindAndAttachmentExtensionApplyOnlyWithTheEmailFilter()
        {
            string t_strRoot = NewFolder("Root");
            MakeMsg(Path.Combine(t_strRoot, "a.msg"), "First", "keep.txt", "drop.pdf");
            ScanParams t_objScanParams = NewScanParams();
            GetParams t_objGetParams = t_objScanParams.m_objGetParams;
            // Mail is not chosen and pdf attachments are set to be excluded, but the email filter
            // is still off.
            t_objGetParams.ObjectFilter.ObjChkItemType = new CheckItemType { bCkhMail = false };
            t_objGetParams.AttachFilter.ExcludeSpecific = true;
            t_objGetParams.AttachFilter.ExtToExclude = "pdf";
            IReader2 t_objReader = ScanFolder(t_strRoot, t_objScanParams);
            FolderID t_objFolderID = m_lstFolders[0].m_objFolderID;

            // Without the email filter every mail is raised whole.
            t_objReader.GetFolderItems(t_objGetParams, t_objFolderID);
            Assert.Equal(2, ((Mail)Assert.Single(m_lstItems)).Attachments.Count);

            t_objGetParams.ObjectFilter.bIsEmailFilter = true;
            m_lstItems.Clear();
            // With the email filter on and mail unticked, the item is still counted, so 1 is
            // returned, but no event is raised.
            Assert.Equal(1u, t_objReader.GetFolderItems(t_objGetParams, t_objFolderID));
            Assert.Empty(m_lstItems);

            // With mail ticked, the mail is raised and the extension filter leaves its pdf
            // attachment out.
            t_objGetParams.ObjectFilter.ObjChkItemType.bCkhMail = true;
            t_objReader.GetFolderItems(t_objGetParams, t_objFolderID);
            Assert.Equal("keep.txt", ((Attachment)Assert.Single(((Mail)Assert.Single(m_lstItems)).Attachments)).FileName);
        }

        [Fact]
        public void ExcludeAll_KeepsTheAttachmentListButNotItsData()
        {
            string t_strRoot = NewFolder("Root");
            MakeMsg(Path.Combine(t_strRoot, "a.msg"), "First", "one.txt");
            ScanParams t_objScanParams = NewScanParams();
            // ExcludeAll is set before the scan, on the same GetParams that the read uses.
            t_objScanParams.m_objGetParams.AttachFilter.ExcludeAll = true;
            IReader2 t_objReader = ScanFolder(t_strRoot, t_objScanParams);

            t_objReader.GetFolderItems(t_objScanParams.m_objGetParams, m_lstFolders[0].m_objFolderID);

            Attachment t_objAttachment = (Attachment)Assert.Single(((Mail)Assert.Single(m_lstItems)).Attachments);
            Assert.Equal("one.txt", t_objAttachment.FileName);
            Assert.Null(t_objAttachment.AsArray);
            // The size is still taken from the stored data: "data of one.txt" is 15 bytes, even
            // though AsArray stays null.
            Assert.Equal("data of one.txt".Length, t_objAttachment.FileSize);
        }

        [Fact]
        public void EmbeddedMessage_ComesAfterTheAttachments_AndGetAttachmentReadsOneByPosition()
        {
            string t_strRoot = NewFolder("Root");
            // inner.msg is the first attachment, the one EmbedMsg turns into the inner message,
            // and plain.txt is second.
            string t_strOuter = MakeMsg(Path.Combine(t_strRoot, "outer.msg"), "Outer", "inner.msg", "plain.txt");
            EmbedMsg(t_strOuter, MakeMsg(Path.Combine(m_strTempDir, "inner.msg"), "Inner", "deep.txt"));
            ScanParams t_objScanParams = NewScanParams();
            IReader2 t_objReader = ScanFolder(t_strRoot, t_objScanParams);

            t_objReader.GetFolderItems(t_objScanParams.m_objGetParams, m_lstFolders[0].m_objFolderID);

            Attachment[] t_arrAttachments = ((Mail)Assert.Single(m_lstItems)).Attachments.Cast<Attachment>().ToArray();
            // The embedded attachment comes back after plain.txt even though it was stored first.
            Assert.Equal(2, t_arrAttachments.Length);
            Assert.Equal("plain.txt", t_arrAttachments[0].FileName);
            Assert.True(t_arrAttachments[1].IsEmbeded);
            Mail t_objInner = Assert.IsType<Mail>(t_arrAttachments[1].EmbeddedMessage);
            Assert.Equal("Inner", t_objInner.Subject);
            Assert.Equal("data of deep.txt", Text((Attachment)Assert.Single(t_objInner.Attachments)));

            // An attachment's ID is enough to read its data again on its own.
            Attachment t_objSingle = t_objReader.GetAttachment(t_arrAttachments[0].Attachment_ID);
            Assert.Equal("data of plain.txt", Text(t_objSingle));
        }
    }
}
