/*
 * Builds Outlook-for-Mac record stores byte by byte under a per-test temporary directory, then
 * checks what the program's OLK readers make of them. Each test first lays out record files with
 * Write14 or Write15, whose bodies come from Olk14 or Olk15 and the R, BE and LE helpers. It then
 * either runs a whole MainForm scan and extraction through ScanAndExtractInTheProgram, or calls a
 * reader directly through Scan. Scan collects the raised folders, mails and other items into the
 * instance lists, which the asserts read. Static program settings are set before each program run,
 * and the OLK selection is undone afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using BrireNor;
using BrireNor.Classes;
using BrireNor.Model;
using OLKFileReader;
using Reader_DMG_OLK;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace BrireNor.Tests
{
    /// <summary>
    /// The Outlook-for-Mac record readers (002) as the program reaches them: an OLK folder scanned
    /// and extracted through MainForm and BatchOSTManager (run under Xvfb, DISPLAY set), then the
    /// reading rules through DMG_OLK_ReaderFactory (004) and IReader2. Inputs are record files laid
    /// out as the readers parse them, and an HFS+ image of them made with xorriso.
    /// </summary>
    public class OlkReaderTests : IDisposable
    {
        /// <summary>
        /// A GUID-named directory for each test instance, so runs do not share files; every store,
        /// the DMG image and the out directory live under it.
        /// </summary>
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "olk-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled by the eGetFolder handler in Scan. It is not cleared by
        /// AssertFolderItemsBringAttachments, which looks folder ids up here after the scan.
        /// </summary>
        private readonly List<Folder> m_objFolders = new List<Folder>();
        private readonly List<Mail> m_objMails = new List<Mail>();
        /// <summary>
        /// Appointments, contacts, notes and tasks, boxed as object so that tests can compare their
        /// type names.
        /// </summary>
        private readonly List<object> m_objItems = new List<object>();

        public OlkReaderTests()
        {
            // Every extraction and reader writes into this out subdirectory, so it must exist
            // before any scan.
            Directory.CreateDirectory(Path.Combine(m_strDir, "out"));
        }

        public void Dispose()
        {
            // The recursive delete removes the stores, the image and everything extracted.
            Directory.Delete(m_strDir, true);
        }

        [Fact]
        public void Olk14FolderIsScannedAndExtractedByTheProgram()
        {
            WriteOlk14Store();

            // The returned paths are sorted and relative to the added folder's name, which is why
            // they start with "Data Records".
            string[] strFolders = ScanAndExtractInTheProgram(Path.Combine(m_strDir, "Data Records"));

            Assert.Equal(new[] { "Data Records\\Inbox", "Data Records\\Other" }, strFolders);
            // Checks that the base64 attachment arrives decoded and the raw one arrives unchanged.
            AssertAttachmentsWritten();
        }

        [Fact]
        public void Olk15FolderIsScannedAndExtractedByTheProgram()
        {
            WriteOlk15Store();

            string[] strFolders = ScanAndExtractInTheProgram(Path.Combine(m_strDir, "Data"));

            Assert.Equal(new[] { "Data\\Inbox", "Data\\Other" }, strFolders);
            AssertAttachmentsWritten();
        }

        [Fact]
        public void DmgImageOfBothStoresIsScannedAndExtractedByTheProgram()
        {
            WriteOlk14Store();
            WriteOlk15Store();
            string strImage = Path.Combine(m_strDir, "store.dmg");
            // Wraps the whole temp directory, with both stores, into an HFS+ image so the DMG path
            // has to find "Data Records" and "Data" inside it. WaitForExit makes sure the image is
            // complete before the scan opens it.
            Process.Start(new ProcessStartInfo("xorriso", "-as mkisofs -quiet -hfsplus -R -J -o \"" + strImage + "\" \"" + m_strDir + "\"") { UseShellExecute = false }).WaitForExit();

            string[] strFolders = ScanAndExtractInTheProgram(strImage);

            // All four folders come back from the single image source, two from each store.
            Assert.Equal(new[] { "Data Records\\Inbox", "Data Records\\Other", "Data\\Inbox", "Data\\Other" }, strFolders);
            string strOut = Path.Combine(m_strDir, "out");
            // Each file becomes its path relative to out plus its content. The ordinal sort keeps
            // the expected order the same whatever the culture.
            string[] strFiles = Directory.GetFiles(strOut, "*.txt", SearchOption.AllDirectories).Select(f => f.Substring(strOut.Length + 1) + ": " + File.ReadAllText(f)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            // The output tree starts with "store", the image's file name without its extension,
            // and then each store's own folder hierarchy.
            Assert.Equal(new[] { "store/Data Records/Inbox/plan.txt: second attachment", "store/Data Records/Inbox/report.txt: first attachment", "store/Data/Inbox/plan.txt: second attachment", "store/Data/Inbox/report.txt: first attachment" }, strFiles);
        }

        [Fact]
        public void TwoOlkStoresEachWriteOnlyTheirOwnAttachmentsOnce()
        {
            WriteOlk14Store();
            WriteOlk15Store();

            // "Data Records" holds the other source's name "Data".
            ScanAndExtractInTheProgram(Path.Combine(m_strDir, "Data Records"), Path.Combine(m_strDir, "Data"));

            string strOut = Path.Combine(m_strDir, "out");
            // Each source writes under a directory of its own name. A doubled or cross-written
            // attachment would add a fifth path and break this equality.
            Assert.Equal(new[] { "Data Records/Data Records/Inbox/plan.txt", "Data Records/Data Records/Inbox/report.txt", "Data/Data/Inbox/plan.txt", "Data/Data/Inbox/report.txt" },
                Directory.GetFiles(strOut, "*.txt", SearchOption.AllDirectories).Select(f => f.Substring(strOut.Length + 1)).OrderBy(f => f).ToArray());
        }

        [Fact]
        public void Olk14AdvanceScanFindsTheFilesByNameAndFolderItemsComeAgain()
        {
            WriteOlk14Store();

            // The reader is driven directly here, without the form, and is kept for the later
            // per-folder requests.
            IReader2 objReader = Scan(Path.Combine(m_strDir, "Data Records"), ScanType.Advance);

            // OLK14 folder paths have no leading backslash and end with one; compare the OLK15
            // form further down.
            Assert.Equal(new[] { @"Data Records\Inbox\", @"Data Records\Other\" }, m_objFolders.Select(f => f.m_folderPath).OrderBy(s => s).ToArray());
            // One item of each non-mail kind, all from the Other folder, sorted by type name.
            Assert.Equal(new[] { "AppointmentItem", "ContactItem", "NoteItem", "TaskItem" }, m_objItems.Select(o => o.GetType().Name).OrderBy(s => s).ToArray());
            AssertFolderItemsBringAttachments(objReader, "Inbox", "Other");
        }

        [Fact]
        public void Olk15AdvanceScanFindsTheFilesByNameAndFolderItemsComeAgain()
        {
            WriteOlk15Store();

            IReader2 objReader = Scan(Path.Combine(m_strDir, "Data"), ScanType.Advance);

            Assert.Equal(new[] { @"\Data\Inbox\", @"\Data\Other\" }, m_objFolders.Select(f => f.m_folderPath).OrderBy(s => s).ToArray());
            Assert.Equal(new[] { "AppointmentItem", "ContactItem", "NoteItem", "TaskItem" }, m_objItems.Select(o => o.GetType().Name).OrderBy(s => s).ToArray());
            AssertFolderItemsBringAttachments(objReader, "Inbox", "Other");
        }

        [Fact]
        public void Olk15FolderNamesLosePlaceholderPartsAndEmptyNamesAreRecovered()
        {
            // The first folder's name has extra parts around Inbox. The second folder has an empty
            // name, and its second record, the one mails use for their folder, holds 1, the first
            // folder's id.
            Write15("Folders", "olk15Folder", Olk15(R(0, 3, LE(1)), R(82, 3, LE(-2)), R(2, 3, LE(2)), R(1, 0x1F, LEText("Placeholder_Inbox_2"))));
            Write15("Folders", "olk15Folder", Olk15(R(0, 3, LE(2)), R(82, 3, LE(1)), R(2, 3, LE(2)), R(1, 0x1F, new byte[0])));

            Scan(Path.Combine(m_strDir, "Data"), ScanType.Advance);

            // Not sorted, so this also checks the raise order. The placeholder parts are stripped
            // down to Inbox, and the empty name becomes Recovered Folder nested under it.
            Assert.Equal(new[] { @"\Data\Inbox\", @"\Data\Inbox\Recovered Folder\" }, m_objFolders.Select(f => f.m_folderPath).ToArray());
        }

        [Fact]
        public void Olk15QuickScanResolvesMailCategoriesFromTheCategoryFiles()
        {
            Write15("Folders", "olk15Folder", Olk15(R(0, 3, LE(1)), R(82, 3, LE(-2)), R(2, 3, LE(2)), R(1, 0x1F, LEText("Inbox"))));
            Write15("Categories", "olk15Category", Olk15(R(0, 3, LE(7)), R(1, 0x1F, LEText("Work"))));
            Write15("Categories", "olk15Category", Olk15(R(0, 3, LE(8)), R(1, 0x1F, LEText("Travel"))));
            // The mail's list record holds three little-endian ints: 8, 9 and 7. 8 resolves to
            // Travel and 7 to Work, while 9 matches no category file and leaves nothing in the
            // result.
            Write15("Messages", "olk15Message", Olk15(R(0, 3, LE(101)), R(82, 3, LE(1)), R(1, 0x1F, LEText("One")), R(0x80, 0x0D, LE(8).Concat(LE(9)).Concat(LE(7)).ToArray())));

            Scan(Path.Combine(m_strDir, "Data"), ScanType.Quick);

            // Joined with ';' in list order: 8 then 7 gives "Travel;Work".
            Assert.Equal("Travel;Work", m_objMails.Single().Categories);
        }

        [Fact]
        public void Olk14MailOfAnUnknownFolderComesAfterARecoveredFolder()
        {
            Write14("Folders", 1, "olk14Folder", Olk14(R(0x20, 0, BE(1)), R(3, 1, BE(0)), R(0x1F, 1, BEText("Inbox"))));
            // The mail names folder 9, which no folder file defines.
            Write14("Messages", 1, "olk14Message", Olk14(R(0x20, 0, BE(101)), R(3, 1, BE(9)), R(0x1F, 1, BEText("Lost"))));
            List<string> lstOrder = new List<string>();

            // lstOrder records folder paths and mail subjects in the order the reader raises them.
            Scan(Path.Combine(m_strDir, "Data Records"), ScanType.Advance, lstOrder);

            // The recovered folder is raised before the mail that needs it. Its path is rooted
            // with a backslash and numbered "(1)", unlike the Inbox path.
            Assert.Equal(new[] { "Data Records\\Inbox\\", "\\Data Records\\Recovered Folder(1)\\", "Lost" }, lstOrder.ToArray());
            Assert.Equal("\\Data Records\\Recovered Folder(1)\\", m_objMails.Single().FolderPath);
        }

        [Fact]
        public void Olk15MailOfAnUnknownFolderIsPutInTheRecoveredFolder()
        {
            Write15("Folders", "olk15Folder", Olk15(R(0, 3, LE(1)), R(82, 3, LE(-2)), R(2, 3, LE(2)), R(1, 0x1F, LEText("Inbox"))));
            Write15("Messages", "olk15Message", Olk15(R(0, 3, LE(101)), R(82, 3, LE(9)), R(1, 0x1F, LEText("Lost"))));

            Scan(Path.Combine(m_strDir, "Data"), ScanType.Advance);

            // The OLK15 reader gives the orphaned mail the same numbered recovered folder under
            // "\Data".
            Assert.Equal("\\Data\\Recovered Folder(1)\\", m_objMails.Single().FolderPath);
        }

        [Fact]
        public void Olk14MailWhoseAttachmentFileIsMissingGetsNoOtherFile()
        {
            Write14("Folders", 1, "olk14Folder", Olk14(R(0x20, 0, BE(1)), R(3, 1, BE(0)), R(0x1F, 1, BEText("Inbox"))));
            // The mail points to attachment file 9, but only file 5 exists; that file belongs to
            // no mail here.
            Write14("Messages", 1, "olk14Message", Olk14Mail(101, 1, "One", "report.txt", 9));
            Write14("Message Attachments", 5, "olk14MsgAttach", Encoding.ASCII.GetBytes("Content-type: text/plain\r\rsomeone else's file"));

            Scan(Path.Combine(m_strDir, "Data Records"), ScanType.Quick);

            // Attachments with no data are allowed. The check is only that the unrelated file's
            // text never turns up as the mail's attachment.
            Assert.DoesNotContain(m_objMails.SelectMany(m => m.Attachments.Cast<Attachment>()), a => a.AsArray != null && Encoding.ASCII.GetString(a.AsArray).Contains("someone else"));
        }

        [Fact]
        public void Olk14MessageSourceGivesTheMailItsAttachments()
        {
            Write14("Folders", 1, "olk14Folder", Olk14(R(0x20, 0, BE(1)), R(3, 1, BE(0)), R(0x1F, 1, BEText("Inbox"))));
            // The last record holds 7, the number of the message source file written next. Write14
            // gives that file the x27_ prefix.
            Write14("Messages", 1, "olk14Message", Olk14(R(0x20, 0, BE(101)), R(3, 1, BE(1)), R(0x1F, 1, BEText("One")), R(3, 7, BE(7))));
            // The MIME text of the source is preceded by 20 zero bytes, and its attachment part is
            // what the mail must end up with.
            Write14("Message Sources", 7, "olk14MsgSource", new byte[20].Concat(Encoding.ASCII.GetBytes(Mime("One", "source.txt", "from the source"))).ToArray());

            Scan(Path.Combine(m_strDir, "Data Records"), ScanType.Advance);

            Attachment objAttachment = m_objMails.Single().Attachments.Cast<Attachment>().Single();
            Assert.Equal("source.txt", objAttachment.FileName);
            // TrimEnd drops the CRLF that precedes the closing boundary in the MIME text.
            Assert.Equal("from the source", Encoding.ASCII.GetString(objAttachment.AsArray).TrimEnd());
        }

        [Fact]
        public void SingleOlk15MessageFileIsScannedAlone()
        {
            Write15("Messages", "one.olk15Message", Olk15(R(0, 3, LE(101)), R(82, 3, LE(1)), R(1, 0x1F, LEText("One"))));
            Write15("Messages", "two.olk15Message", Olk15(R(0, 3, LE(102)), R(82, 3, LE(1)), R(1, 0x1F, LEText("Two"))));

            // The source is one file, not a folder. Its sibling file in the same directory must
            // not be read.
            Scan(Path.Combine(m_strDir, "Data", "Messages", "0", "two.olk15Message"), ScanType.Quick);

            Assert.Equal("Two", m_objMails.Single().Subject);
        }

        [Fact]
        public void OlkReaderFactoryRefusesAnotherComponentKey()
        {
            Write14("Messages", 1, "olk14Message", Olk14(R(0x20, 0, BE(101)), R(3, 1, BE(1)), R(0x1F, 1, BEText("One"))));
            CreateParam objCreateParam = new CreateParam();
            objCreateParam.m_strSourcePath = Path.Combine(m_strDir, "Data Records");
            objCreateParam.m_strDestinationPath = Path.Combine(m_strDir, "out");

            // The source is a valid store, so the null comes only from the component key the
            // factory is given.
            Assert.Null(new OLKFileReaderFactory().CreateInstance(objCreateParam, "{00000000-0000-0000-0000-000000000000}"));
        }

        [Fact]
        public void TextFileNamedDmgFailsTheScan()
        {
            CreateParam objCreateParam = new CreateParam();
            objCreateParam.m_strSourcePath = Path.Combine(m_strDir, "store.dmg");
            objCreateParam.m_strDestinationPath = Path.Combine(m_strDir, "out");
            // A plain-text file that carries the .dmg extension.
            File.WriteAllText(objCreateParam.m_strSourcePath, "not an image");

            // CreateInstance still returns a reader for this path; the failure shows up only as
            // Scan returning false.
            Assert.False(new DMG_OLK_ReaderFactory().CreateInstance(objCreateParam, string.Empty).Scan(new ScanParams()));
        }

        #region helpers

        /// <summary>
        /// An OLK14 store: Inbox with two mails (a base64 and a raw attachment), Other with an
        /// event, a contact, a note and a task.
        /// </summary>
        private void WriteOlk14Store()
        {
            // Both folders use 0 in their second record, as the top level. Mails and other items
            // point to them by the values 1 and 2.
            Write14("Folders", 1, "olk14Folder", Olk14(R(0x20, 0, BE(1)), R(3, 1, BE(0)), R(0x1F, 1, BEText("Inbox")), R(3, 7, BE(2))));
            Write14("Folders", 2, "olk14Folder", Olk14(R(0x20, 0, BE(2)), R(3, 1, BE(0)), R(0x1F, 1, BEText("Other"))));
            // The two mails point to attachment files 5 and 6, the x27_ files written below.
            Write14("Messages", 1, "olk14Message", Olk14Mail(101, 1, "One", "report.txt", 5));
            Write14("Messages", 2, "olk14Message", Olk14Mail(102, 1, "Two", "plan.txt", 6));
            // The header block ends at the blank line made by "\r\r"; the body after it is base64
            // here and raw text in the next file.
            Write14("Message Attachments", 5, "olk14MsgAttach", Encoding.ASCII.GetBytes("Content-transfer-encoding: base64\r\r" + Convert.ToBase64String(Encoding.ASCII.GetBytes("first attachment"))));
            Write14("Message Attachments", 6, "olk14MsgAttach", Encoding.ASCII.GetBytes("Content-type: text/plain\r\rsecond attachment"));
            Write14("Events", 1, "olk14Event", Olk14(R(0x20, 0, BE(201)), R(3, 1, BE(2)), R(0x1F, 2, BEText("Meeting"))));
            // The contact is written without the id record that the other kinds carry.
            Write14("Contacts", 1, "olk14Contact", Olk14(R(3, 1, BE(2)), R(0x1F, 1, BEText("Carl"))));
            Write14("Notes", 1, "olk14Note", Olk14(R(0x20, 0, BE(401)), R(3, 1, BE(2)), R(0x1F, 1, BEText("Idea"))));
            Write14("Tasks", 1, "olk14Task", Olk14(R(0x20, 0, BE(501)), R(3, 1, BE(2)), R(0x1F, 1, BEText("Call back"))));
        }

        /// <summary>
        /// The same store in OLK15 form; the first mail also has its message source, which carries
        /// the same attachment.
        /// </summary>
        private void WriteOlk15Store()
        {
            // Three random 16-byte ids. Each mail carries the same bytes that FileName15 turns
            // into a file name, so the reader has to map an id to its file.
            byte[] btFirst = Guid.NewGuid().ToByteArray(), btSecond = Guid.NewGuid().ToByteArray(), btSource = Guid.NewGuid().ToByteArray();
            Write15("Folders", "olk15Folder", Olk15(R(0, 3, LE(1)), R(82, 3, LE(-2)), R(2, 3, LE(2)), R(1, 0x1F, LEText("Inbox"))));
            Write15("Folders", "olk15Folder", Olk15(R(0, 3, LE(2)), R(82, 3, LE(-2)), R(2, 3, LE(2)), R(1, 0x1F, LEText("Other"))));
            // The first mail names its attachment file and its source file. Both hold report.txt,
            // yet AssertAttachmentsWritten expects that name only once.
            Write15("Messages", "olk15Message", Olk15Mail(101, 1, "One", "report.txt", btFirst, btSource));
            // The OLK15 source's MIME text is preceded by 40 zero bytes, compared with 20 in the
            // OLK14 form.
            Write15("Message Sources", FileName15(btSource, "olk15MsgSource"), new byte[40].Concat(Encoding.ASCII.GetBytes(Mime("One", "report.txt", "first attachment"))).ToArray());
            Write15("Messages", "olk15Message", Olk15Mail(102, 1, "Two", "plan.txt", btSecond));
            Write15("Message Attachments", FileName15(btFirst, "olk15MsgAttachment"), Encoding.ASCII.GetBytes("Content-transfer-encoding: base64\r\r" + Convert.ToBase64String(Encoding.ASCII.GetBytes("first attachment"))));
            Write15("Message Attachments", FileName15(btSecond, "olk15MsgAttachment"), Encoding.ASCII.GetBytes("Content-type: text/plain\r\rsecond attachment"));
            Write15("Events", "olk15Event", Olk15(R(0, 3, LE(201)), R(82, 3, LE(2)), R(2, 0x1F, LEText("Meeting"))));
            Write15("Contacts", "olk15Contact", Olk15(R(0, 3, LE(301)), R(82, 3, LE(2)), R(1, 0x1F, LEText("Carl"))));
            // The note's title record uses id 55, not the 1 that the other kinds use for their
            // text.
            Write15("Notes", "olk15Note", Olk15(R(0, 3, LE(401)), R(82, 3, LE(2)), R(55, 0x1F, LEText("Idea"))));
            Write15("Tasks", "olk15Task", Olk15(R(0, 3, LE(501)), R(82, 3, LE(2)), R(1, 0x1F, LEText("Call back"))));
        }

        /// <summary>
        /// Adds the store as an OLK folder on a MainForm, scans it (MergeJoin) and extracts the
        /// mails of every folder; gives the folder paths the scan registered.
        /// </summary>
        private string[] ScanAndExtractInTheProgram(params string[] p_strSources)
        {
            string strDest = Path.Combine(m_strDir, "out");
            // These settings are static and persist across tests in the process, so each program
            // run resets them first.
            WriterManager.ExpItmCnt = 0;
            UserInput.Democount = 0;
            UserInput.ISStart = false;
            MessageClass.MaintainFolderHierarchy = true;
            MessageClass.CreateSingleFolder = MessageClass.FileType = MessageClass.include = MessageClass.exclude = false;
            MessageClass.ExtractAttachmentUpTo = MessageClass.chbNamingConFolr = false;
            // A real form supplies the presenter and BatchOSTManager that the program itself uses.
            MainForm objForm = new MainForm();
            try
            {
                // Shown first so the window and its controls exist as they do in normal use.
                objForm.Show();
                // The item is added only if the combo lacks it, then selected, so attachments keep
                // the names the asserts expect.
                if (!objForm.sysCmbAttachNamingConvention.Items.Contains("OriginalFileName"))
                    objForm.sysCmbAttachNamingConvention.Items.Add("OriginalFileName");
                objForm.sysCmbAttachNamingConvention.SelectedItem = "OriginalFileName";
                BatchOSTManager objManager = objForm.m_objMainFormPresenter.m_objBatchOSTManager;
                // The form, its report path and the manager all point to the same out directory.
                objForm.m_DestinationPath = objForm.m_ReportDestPath = objManager.m_destinationPath = strDest;
                objForm.rdoOLK.Checked = true;
                foreach (string strSource in p_strSources)
                {
                    // An image is added as a file and a store directory as a folder, matching the
                    // two calls the presenter offers.
                    if (File.Exists(strSource))
                        objForm.m_objMainFormPresenter.AddFile(strSource);
                    else
                        objForm.m_objMainFormPresenter.AddFolder(strSource);
                }
                // Runs on this thread, and f_folderPath is read as soon as it returns.
                objManager.MergeJoin();
                // Sorted so that the expected arrays do not depend on the scan order.
                string[] strFolders = objManager.f_folderPath.Cast<string>().OrderBy(s => s).ToArray();
                // Extracts mail items from every scanned folder, with an empty item list and
                // table.
                objManager.ExtractAttachmentStart(new ArrayList(), objManager.f_folderPath, new CheckItemType { bCkhMail = true }, new DataTable());
                return strFolders;
            }
            finally
            {
                // The finally block undoes the OLK selection even when an assert fails, so later
                // tests do not inherit it.
                objForm.Dispose();
                UserInput.ISPST = true;
                UserInput.ISOLK = false;
            }
        }

        private void AssertAttachmentsWritten()
        {
            // Ordered by file name so that plan.txt comes first and report.txt second.
            string[] strFiles = Directory.GetFiles(Path.Combine(m_strDir, "out"), "*.txt", SearchOption.AllDirectories).OrderBy(f => Path.GetFileName(f)).ToArray();
            Assert.Equal(new[] { "plan.txt", "report.txt" }, strFiles.Select(f => Path.GetFileName(f)).ToArray());
            Assert.Equal("second attachment", File.ReadAllText(strFiles[0]));
            Assert.Equal("first attachment", File.ReadAllText(strFiles[1]));
        }


        private IReader2 Scan(string p_strSource, ScanType p_objScanType, List<string> p_lstOrder = null)
        {
            CreateParam objCreateParam = new CreateParam();
            objCreateParam.m_strSourcePath = p_strSource;
            objCreateParam.m_strDestinationPath = Path.Combine(m_strDir, "out");
            // The empty component key is the key that the OLK path passes to this factory.
            IReader2 objReader = new DMG_OLK_ReaderFactory().CreateInstance(objCreateParam, string.Empty);
            objReader.eGetFolder += o => m_objFolders.Add((Folder)o);
            objReader.eGetMail += o => m_objMails.Add((Mail)o);
            // The optional list captures folders and mails in one sequence, which shows their
            // relative order.
            if (p_lstOrder != null)
            {
                objReader.eGetFolder += o => p_lstOrder.Add(((Folder)o).m_folderPath);
                objReader.eGetMail += o => p_lstOrder.Add(((Mail)o).Subject);
            }
            // Folder completion is subscribed with a handler that does nothing.
            objReader.eFolderItemsCompletion += c => { };
            objReader.eventCalendarFound += o => m_objItems.Add(o);
            objReader.eventContactFound += o => m_objItems.Add(o);
            objReader.eventNoteFound += o => m_objItems.Add(o);
            objReader.eventTaskFound += o => m_objItems.Add(o);
            ScanParams objScanParams = new ScanParams();
            objScanParams.m_objScanType = p_objScanType;
            objScanParams.m_objGetParams = new GetParams();
            // A failed scan stops the test here. The reader is returned so callers can make
            // further requests on it.
            Assert.True(objReader.Scan(objScanParams));
            return objReader;
        }

        /// <summary>
        /// Asks for the items of each folder again: the mails come back with their attachment data,
        /// the other items come again from the other folder.
        /// </summary>
        private void AssertFolderItemsBringAttachments(IReader2 p_objReader, string p_strMailFolder, string p_strOtherFolder)
        {
            // Cleared so that only items raised by the two GetFolderItems calls are counted.
            m_objMails.Clear();
            m_objItems.Clear();
            // The folder ids come from the scan's raised folders; Single also requires that each
            // name occurs only once.
            p_objReader.GetFolderItems(new GetParams(), m_objFolders.Single(f => f.m_strFolderName == p_strMailFolder).m_objFolderID);
            p_objReader.GetFolderItems(new GetParams(), m_objFolders.Single(f => f.m_strFolderName == p_strOtherFolder).m_objFolderID);
            Attachment[] objAttachments = m_objMails.SelectMany(m => m.Attachments.Cast<Attachment>()).OrderBy(a => a.FileName).ToArray();
            Assert.Equal(new[] { "plan.txt", "report.txt" }, objAttachments.Select(a => a.FileName).ToArray());
            Assert.Equal("second attachment", Encoding.ASCII.GetString(objAttachments[0].AsArray));
            Assert.Equal("first attachment", Encoding.ASCII.GetString(objAttachments[1].AsArray));
            // Four, the same as after the scan: the non-mail items are raised again.
            Assert.Equal(4, m_objItems.Count);
        }

        /// <summary>
        /// One value of a record: its two descriptor bytes in file order (OLK14: type, id; OLK15:
        /// id, type) and its bytes.
        /// </summary>
        private class Rec
        {
            public byte First, Second;
            public byte[] Data;
        }

        /// <summary>
        /// Narrows both descriptor values to a byte, so only 0 to 255 survive intact.
        /// </summary>
        private static Rec R(int p_iFirst, int p_iSecond, byte[] p_btData)
        {
            return new Rec { First = (byte)p_iFirst, Second = (byte)p_iSecond, Data = p_btData };
        }

        private static byte[] BE(uint p_uiValue)
        {
            // BitConverter uses host byte order; on a little-endian host, 1 gives 01 00 00 00,
            // reversed to 00 00 00 01.
            return Enumerable.Reverse(BitConverter.GetBytes(p_uiValue)).ToArray();
        }

        private static byte[] BE16(int p_iValue)
        {
            // The low 16 bits, high byte first; for example, 300 gives 01 2C.
            return new[] { (byte)(p_iValue >> 8), (byte)p_iValue };
        }

        private static byte[] BEText(string p_strText)
        {
            // UTF-16 big-endian with no BOM, two bytes per character, so "Inbox" takes 10 bytes.
            return Encoding.BigEndianUnicode.GetBytes(p_strText);
        }

        private static byte[] LE(int p_iValue)
        {
            // Host byte order, which is little-endian on the usual platforms; for example, -2
            // gives FE FF FF FF.
            return BitConverter.GetBytes(p_iValue);
        }

        private static byte[] LEText(string p_strText)
        {
            // UTF-16 little-endian with no BOM.
            return Encoding.Unicode.GetBytes(p_strText);
        }

        /// <summary>
        /// OLK14 record file (big-endian): count at 20, descriptors {type, id, size, 2 pad} from
        /// 34 (the last one without its pad), then the values.
        /// </summary>
        private static byte[] Olk14(params Rec[] p_objRecs)
        {
            // Twenty zero bytes, then the count as BE16 at offsets 20–21, then 12 zero bytes, so
            // descriptors start at 34.
            List<byte> lstBytes = new List<byte>(new byte[20]);
            lstBytes.AddRange(BE16(p_objRecs.Length));
            lstBytes.AddRange(new byte[12]);
            for (int i = 0; i < p_objRecs.Length; i++)
            {
                lstBytes.Add(p_objRecs[i].First);
                lstBytes.Add(p_objRecs[i].Second);
                lstBytes.AddRange(BE((uint)p_objRecs[i].Data.Length));
                // Every descriptor is 6 bytes plus 2 pad except the last. With two records, the
                // values start at 34 + 8 + 6 = 48.
                if (i < p_objRecs.Length - 1)
                    lstBytes.AddRange(new byte[2]);
            }
            foreach (Rec objRec in p_objRecs)
                lstBytes.AddRange(objRec.Data);
            return lstBytes.ToArray();
        }

        /// <summary>
        /// OLK15 record file (little-endian): count at 40, descriptors {id, 2 skipped, type, size}
        /// from 52, then the values.
        /// </summary>
        private static byte[] Olk15(params Rec[] p_objRecs)
        {
            // Forty zero bytes, the count as a 4-byte little-endian int at offset 40, and 8 zero
            // bytes, so descriptors start at 52.
            List<byte> lstBytes = new List<byte>(new byte[40]);
            lstBytes.AddRange(LE(p_objRecs.Length));
            lstBytes.AddRange(new byte[8]);
            foreach (Rec objRec in p_objRecs)
            {
                // Each descriptor is 8 bytes: first byte, two zeros, second byte, size. With three
                // records, the values start at 52 + 24 = 76.
                lstBytes.AddRange(new byte[] { objRec.First, 0, 0, objRec.Second });
                lstBytes.AddRange(LE(objRec.Data.Length));
            }
            foreach (Rec objRec in p_objRecs)
                lstBytes.AddRange(objRec.Data);
            return lstBytes.ToArray();
        }

        /// <summary>
        /// A mail whose attachment list (the count-0 form) names one attachment and the number of
        /// its .olk14MsgAttach file.
        /// </summary>
        private static byte[] Olk14Mail(uint p_uiId, uint p_uiFolder, string p_strSubject, string p_strAttachment, uint p_uiFileNo)
        {
            byte[] btName = BEText(p_strAttachment);
            // The block starts with the BE16 value 2 and 10 zero bytes, then two 8-byte
            // descriptors (name, then a 4-byte value) and their data.
            List<byte> lstAttachment = new List<byte>(BE16(2));
            lstAttachment.AddRange(new byte[10]);
            lstAttachment.AddRange(new byte[] { 0x1F, 1, 0, 0 }.Concat(BE((uint)btName.Length)));
            lstAttachment.AddRange(new byte[] { 0x03, 2, 0, 0 }.Concat(BE(4)));
            // The name is followed by the file number, which Write14 uses in "x27_<number>".
            lstAttachment.AddRange(btName.Concat(BE(p_uiFileNo)));
            // Prefix BE16 0, BE16 1 and the block length. For "report.txt", the block is
            // 2+10+8+8+20+4 = 52 bytes, so the list is 58.
            byte[] btList = BE16(0).Concat(BE16(1)).Concat(BE16(lstAttachment.Count)).Concat(lstAttachment).ToArray();
            return Olk14(R(0x20, 0, BE(p_uiId)), R(3, 1, BE(p_uiFolder)), R(0x1F, 1, BEText(p_strSubject)), R(0x0D, 0x21, btList));
        }

        /// <summary>
        /// A mail whose attachment list names one attachment and the id of its
        /// .olk15MsgAttachment file, and optionally the id of its .olk15MsgSource file.
        /// </summary>
        private static byte[] Olk15Mail(int p_iId, int p_iFolder, string p_strSubject, string p_strAttachment, byte[] p_btFileId, byte[] p_btSourceId = null)
        {
            // The location is 4 zero bytes followed by the 16 id bytes: 20 bytes in all.
            byte[] btName = LEText(p_strAttachment), btLocation = LE(0).Concat(p_btFileId).ToArray();
            List<byte> lstAttachment = new List<byte>(BitConverter.GetBytes((short)2));
            lstAttachment.AddRange(new byte[10]);
            lstAttachment.AddRange(new byte[] { 1, 0, 0, 0x1F }.Concat(LE(btName.Length)));
            lstAttachment.AddRange(new byte[] { 0x22, 0, 0, 0x03 }.Concat(LE(btLocation.Length)));
            lstAttachment.AddRange(btName.Concat(btLocation));
            // A 4-byte 1 and the block length as a short. For "report.txt", the block is
            // 2+10+8+8+20+20 = 68 bytes.
            byte[] btList = LE(1).Concat(BitConverter.GetBytes((short)lstAttachment.Count)).Concat(lstAttachment).ToArray();
            List<Rec> lstRecs = new List<Rec> { R(0, 3, LE(p_iId)), R(82, 3, LE(p_iFolder)), R(1, 0x1F, LEText(p_strSubject)), R(0x21, 0x0D, btList) };
            if (p_btSourceId != null)
                lstRecs.Add(R(0x22, 0x03, LE(0).Concat(p_btSourceId).ToArray()));
            return Olk15(lstRecs.ToArray());
        }

        private static string Mime(string p_strSubject, string p_strAttachment, string p_strText)
        {
            // A multipart/mixed message with boundary "b": a plain body part, then one part that
            // is declared as an attachment with the given name and text.
            return "From: ann@example.com\r\nSubject: " + p_strSubject + "\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b\"\r\n\r\n" +
                "--b\r\nContent-Type: text/plain\r\n\r\nHello\r\n--b\r\nContent-Type: text/plain; name=\"" + p_strAttachment + "\"\r\n" +
                "Content-Disposition: attachment; filename=\"" + p_strAttachment + "\"\r\n\r\n" + p_strText + "\r\n--b--\r\n";
        }

        private static string FileName15(byte[] p_btFileId, string p_strExtension)
        {
            // Hex in byte-array order, with dashes inserted at 8, 13, 18 and 23 to give the
            // 8-4-4-4-12 shape. The first three groups therefore differ from Guid.ToString.
            return BitConverter.ToString(p_btFileId).Replace("-", "").Insert(8, "-").Insert(13, "-").Insert(18, "-").Insert(23, "-") + "." + p_strExtension;
        }

        /// <summary>
        /// Data Records\Kind\0T\0B\0M\0K\x00_n.ext, the OLK14 layout.
        /// </summary>
        private void Write14(string p_strKind, int p_iNumber, string p_strExtension, byte[] p_btData)
        {
            string strDir = Path.Combine(m_strDir, "Data Records", p_strKind, "0T", "0B", "0M", "0K");
            Directory.CreateDirectory(strDir);
            // Only kinds that start with "Message " (attachments and sources) get x27_; "Messages"
            // has no space and gets x00_. So file 5 becomes x27_5.olk14MsgAttach.
            File.WriteAllBytes(Path.Combine(strDir, (p_strKind.StartsWith("Message ") ? "x27_" : "x00_") + p_iNumber + "." + p_strExtension), p_btData);
        }

        /// <summary>
        /// Data\Kind\0\name, the OLK15 layout; record files get a new GUID name.
        /// </summary>
        private void Write15(string p_strKind, string p_strName, byte[] p_btData)
        {
            string strDir = Path.Combine(m_strDir, "Data", p_strKind, "0");
            Directory.CreateDirectory(strDir);
            // A name that contains a dot is kept as it is. A bare extension gets a new GUID, so
            // repeated "olk15Folder" calls create separate files.
            File.WriteAllBytes(Path.Combine(strDir, p_strName.Contains(".") ? p_strName : Guid.NewGuid() + "." + p_strName), p_btData);
        }

        #endregion
    }
}
