/*
 * Tests that drive a shown MainForm through the presenter and its BatchOSTManager: MSG, PST, OST
 * and BAK sources are added, scanned into the folder tree, and their attachments extracted into a
 * fresh destination folder, then checked by file list and report rows. The Rules tests skip
 * scanning and reading: they register one folder and feed hand-built items straight into the
 * manager's WriterManager. The extraction options live in static fields, so the constructor resets
 * them and Dispose puts the UserInput flags back; no test may rely on settings left by another.
 * Background work is run through OnWorker, which keeps this thread pumping window messages.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrireNor;
using BrireNor.Classes;
using BrireNor.Model;
using MsgKit;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using Xunit;
using Attachment = TORTEZA.SysMessagingItems.Attachment;

namespace BrireNor.Tests
{
    /// <summary>
    /// Scan and extraction through the BatchOSTManager a real MainForm builds (run under Xvfb,
    /// DISPLAY set), then the rules the extraction options rest on.
    /// </summary>
    public class ExtractTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own uniquely named folder,
        /// and Dispose removes the whole tree.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ex_" + Guid.NewGuid().ToString("N"));
        private readonly string m_Dest;
        private readonly MainForm m_Form = new MainForm();
        private readonly BatchOSTManager m_Manager;

        public ExtractTests()
        {
            m_Dest = Path.Combine(m_Dir, "out");
            Directory.CreateDirectory(m_Dest);
            // The writer reads the naming combos through Invoke, which needs the window.
            m_Form.Show();
            // The manager is taken from the form's own presenter, so the scan and the extraction
            // see the window's radio buttons, combos and tree.
            m_Manager = m_Form.m_objMainFormPresenter.m_objBatchOSTManager;
            // All three destinations point at the same folder; Files() and Report() read back from
            // it.
            m_Form.m_DestinationPath = m_Dest;
            m_Form.m_ReportDestPath = m_Dest;
            m_Manager.m_destinationPath = m_Dest;
            // The options are static: every test starts from the options page's defaults.
            WriterManager.ExpItmCnt = 0;
            // These statics outlive the test instance; each is put back to the value the options
            // page starts with.
            UserInput.Democount = 0;
            UserInput.ISStart = false;
            MessageClass.MaintainFolderHierarchy = true;
            MessageClass.CreateSingleFolder = false;
            MessageClass.FileType = false;
            MessageClass.include = false;
            MessageClass.exclude = false;
            MessageClass.ExtractAttachmentUpTo = false;
            MessageClass.chbNamingConFolr = false;
            // The attachment naming combo is selected as the writer reads it; later tests may pick
            // another pattern.
            SetNaming(m_Form.sysCmbAttachNamingConvention, "OriginalFileName");
        }

        /// <summary>
        /// Restores the source-type flags that the tests change by ticking rdoMSG or rdoPST, and
        /// deletes the temp folder the program made, if any, before the test folder.
        /// </summary>
        public void Dispose()
        {
            m_Form.Dispose();
            UserInput.ISPST = true;
            UserInput.ISMSG = false;
            UserInput.IsAddFile = false;
            if (UserInput.TempPath != null && Directory.Exists(UserInput.TempPath))
                Directory.Delete(UserInput.TempPath, true);
            UserInput.TempPath = null;
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// A pattern the combo does not list yet is added first, since SelectedItem only takes an
        /// item that is in Items.
        /// </summary>
        private static void SetNaming(ComboBox p_Combo, string p_Name)
        {
            if (!p_Combo.Items.Contains(p_Name))
                p_Combo.Items.Add(p_Name);
            p_Combo.SelectedItem = p_Name;
        }

        /// <summary>
        /// The attachments saved under the destination (the report folders left out).
        /// </summary>
        private string[] Files()
        {
            // Paths become relative with forward slashes, e.g. "<dest>\src\B\C\b.pdf" becomes
            // "src/B/C/b.pdf"; anything under a folder whose name ends in " Report" is dropped,
            // and the sort makes the order stable for the assertions.
            return Directory.GetFiles(m_Dest, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(m_Dest.Length + 1).Replace('\\', '/'))
                .Where(f => !f.Contains(" Report/")).OrderBy(f => f).ToArray();
        }

        private string[] Report(string p_Kind, string p_Source)
        {
            // Reports are read as "<Kind> Report/<source>.csv" under the destination; row 0 is the
            // header and row 1 the first entry.
            return File.ReadAllLines(Path.Combine(m_Dest, p_Kind + " Report", p_Source + ".csv"));
        }

        #region Jobs

        /// <summary>
        /// Writes one MSG file with MsgKit, creating its folder first, and returns its full path.
        /// </summary>
        private string NewMsg(string p_Folder, string p_Name, string p_Subject, params string[] p_Attachments)
        {
            Directory.CreateDirectory(p_Folder);
            string path = Path.Combine(p_Folder, p_Name);
            using (Email email = new Email(new Sender("ann@example.com", "Ann"), p_Subject))
            {
                email.Recipients.AddTo("bob@example.com", "Bob");
                email.BodyText = "see attached";
                email.SentOn = new DateTime(2024, 3, 5, 10, 0, 0, DateTimeKind.Utc);
                // Each attachment is a zero-filled body whose length is 100 plus the length of its
                // name, so attachments with different names differ in size.
                foreach (string attachment in p_Attachments)
                    email.Attachments.Add(new MemoryStream(new byte[100 + attachment.Length]), attachment);
                // The sent time is fixed in UTC, so the date range test can place its ranges
                // around that one day.
                email.Save(path);
            }
            return path;
        }

        /// <summary>
        /// Runs the work on a background worker, as the window's scan and extraction do, while
        /// this (the window's) thread serves the Invoke calls that update the window.
        /// </summary>
        private void OnWorker(Action p_Work)
        {
            bool done = false;
            Exception error = null;
            BackgroundWorker worker = new BackgroundWorker();
            // The work runs on a pool thread; an exception there reaches RunWorkerCompleted as
            // e.Error rather than being thrown here.
            worker.DoWork += (sender, e) => p_Work();
            worker.RunWorkerCompleted += (sender, e) => { error = e.Error; done = true; };
            worker.RunWorkerAsync();
            // Pumping messages lets the worker's Invoke calls into the window run; a plain wait
            // would block them and never end.
            while (!done)
                Application.DoEvents();
            // Fails the test with the worker's exception in the message if the work threw.
            Assert.Null(error);
        }

        /// <summary>
        /// MSG files added one by one are scanned from their copies beside the program.
        /// </summary>
        private void AddMsgFilesAndScan(params string[] p_Files)
        {
            // Choosing the MSG source type before adding makes the presenter treat the added paths
            // as MSG files.
            m_Form.rdoMSG.Checked = true;
            foreach (string file in p_Files)
                m_Form.m_objMainFormPresenter.AddFile(file);
            // MergeJoin is the scan; it fills the window's tree and the manager's f_folderPath
            // list.
            OnWorker(m_Manager.MergeJoin);
        }

        /// <summary>
        /// MSG files added as a folder: one row, scanned as the folder tree below it.
        /// </summary>
        private void AddMsgFolderAndScan(string p_Folder)
        {
            m_Form.rdoMSG.Checked = true;
            m_Form.m_objMainFormPresenter.AddFolder(p_Folder);
            OnWorker(m_Manager.MergeJoin);
        }

        private void ExtractAll(CheckItemType p_Types, DataTable p_DateRanges)
        {
            // An empty selection list and every scanned folder path; the tests leave the
            // merge-selected-folders choice unticked here.
            m_Manager.ExtractAttachmentStart(new ArrayList(), m_Manager.f_folderPath, p_Types, p_DateRanges);
        }

        /// <summary>
        /// Arguments come in start, end pairs, one row each; an odd count throws at the last i + 1.
        /// </summary>
        private static DataTable DateRanges(params DateTime[] p_StartEnd)
        {
            DataTable table = new DataTable();
            table.Columns.Add("startdate", typeof(DateTime));
            table.Columns.Add("enddate", typeof(DateTime));
            for (int i = 0; i < p_StartEnd.Length; i += 2)
                table.Rows.Add(p_StartEnd[i], p_StartEnd[i + 1]);
            return table;
        }

        [Fact]
        public void Scan_FillsTheFolderTree_AndBackDropsIt()
        {
            string src = Path.Combine(m_Dir, "src");
            NewMsg(Path.Combine(src, "A"), "a.msg", "Report", "a.pdf");
            AddMsgFolderAndScan(src);

            TreeNode mailbox = m_Form.tveFolderList.Nodes[0].Nodes[0];
            Assert.Equal("src", mailbox.Text);
            Assert.Equal("A", mailbox.Nodes[0].Nodes[0].Text);
            // Each folder path starts with the source row's name followed by the folder names
            // below it, so the added folder "src" appears twice.
            Assert.Equal(new[] { "src\\src", "src\\src\\A" }, m_Manager.f_folderPath.Cast<string>().ToArray());

            // Stopping the scan clears the collected folder paths as well as ending the run.
            m_Manager.stopScanFile(true);
            Assert.Empty(m_Manager.f_folderPath);
        }

        [Fact]
        public void Extract_SavesTheAttachments_AndWritesTheExportReport()
        {
            AddMsgFilesAndScan(NewMsg(m_Dir, "a.msg", "Report", "a.pdf", "b.txt"));

            // An empty DataTable with no columns is how these tests ask for no date filter.
            OnWorker(() => ExtractAll(new CheckItemType { bCkhMail = true }, new DataTable()));

            // MSG files added one by one save their attachments straight into the destination,
            // with no folder for the file.
            Assert.Equal(new[] { "a.pdf", "b.txt" }, Files());
            string[] export = Report("Export", "Root");
            Assert.Equal("Source Path,Destination Path,Attachment Count,Export Count,Failed Count", export[0]);
            // The row ends with attachment count 2, export count 2, failed count 0.
            Assert.EndsWith(",2,2,0", export[1]);
        }

        [Fact]
        public void ListFile_MsgFilesAreReadEachAsItsOwnSource()
        {
            string list = Path.Combine(m_Dir, "list.txt");
            File.WriteAllLines(list, new[] { NewMsg(m_Dir, "a.msg", "A", "a.pdf"), NewMsg(m_Dir, "b.msg", "B", "b.txt") });
            m_Form.rdoMSG.Checked = true;
            // The list file holds one MSG path per line.
            m_Form.m_objMainFormPresenter.AddCSVFile(list);
            OnWorker(m_Manager.MergeJoin);

            OnWorker(() => ExtractAll(new CheckItemType { bCkhMail = true }, new DataTable()));

            // Unlike files added one by one, each listed file gets a folder named after it without
            // its extension.
            Assert.Equal(new[] { "a/a.pdf", "b/b.txt" }, Files());
        }

        [Fact]
        public void SelectedFolders_AreTheOnlyOnesExtracted()
        {
            string src = Path.Combine(m_Dir, "src");
            NewMsg(Path.Combine(src, "A"), "a.msg", "Report", "a.pdf");
            NewMsg(Path.Combine(src, "B", "C"), "b.msg", "Report", "b.pdf");
            NewMsg(Path.Combine(src, "B", "C"), "c.msg", "Report", "c.pdf");
            AddMsgFolderAndScan(src);
            m_Form.rdoMergeSelectedFolders.Checked = true;

            // Runs on this thread; the window's Invoke calls then run directly. Only B\C is
            // selected, so the mail under A is left out.
            m_Manager.ExtractAttachmentStart(new ArrayList { "src\\src\\B\\C" }, m_Manager.f_folderPath, new CheckItemType { bCkhMail = true }, new DataTable());

            // The saved path keeps the folder hierarchy below the source name.
            Assert.Equal(new[] { "src/B/C/b.pdf", "src/B/C/c.pdf" }, Files());
        }

        [Fact]
        public void DeletedItems_AreSkippedWhenExcluded()
        {
            string src = Path.Combine(m_Dir, "src");
            NewMsg(Path.Combine(src, "Inbox"), "a.msg", "Report", "a.pdf");
            NewMsg(Path.Combine(src, "Deleted Items"), "b.msg", "Report", "b.pdf");
            AddMsgFolderAndScan(src);
            // With this set, the mail in the folder named "Deleted Items" saves nothing.
            m_Form.m_ExcludeDeletedItems = true;

            ExtractAll(new CheckItemType { bCkhMail = true }, new DataTable());

            Assert.Equal(new[] { "src/Inbox/a.pdf" }, Files());
        }

        /// <summary>
        /// The first range ends on the sent day and keeps the one attachment; the second starts the
        /// day after it and keeps none.
        /// </summary>
        [Theory]
        [InlineData(2024, 3, 1, 2024, 3, 5, 1)]
        [InlineData(2024, 3, 6, 2024, 4, 1, 0)]
        public void DateRange_KeepsOnlyMailsSentInside(int y1, int m1, int d1, int y2, int m2, int d2, int p_Expected)
        {
            AddMsgFilesAndScan(NewMsg(m_Dir, "a.msg", "Report", "a.pdf"));

            ExtractAll(new CheckItemType { bCkhMail = true }, DateRanges(new DateTime(y1, m1, d1), new DateTime(y2, m2, d2)));

            Assert.Equal(p_Expected, Files().Length);
        }

        [Fact]
        public void ItemTypes_MailsAreLeftOutWhenNotChosen()
        {
            AddMsgFilesAndScan(NewMsg(m_Dir, "a.msg", "Report", "a.pdf"));

            // Only calendar items are chosen, so a source holding only mail saves nothing.
            ExtractAll(new CheckItemType { bCkhCalendar = true }, new DataTable());

            Assert.Empty(Files());
        }

        #endregion

        #region PST / OST / BAK

        // Stores of the npm package pst-extractor, which the test project's build unpacks into
        // pst-extractor/ beside this file.
        private static readonly string PstTestData = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "..", "..", "tests", "BrireNor.Tests", "pst-extractor", "example", "testdata"));

        private void AddPstFileAndScan(string p_File)
        {
            m_Form.rdoPST.Checked = true;
            m_Form.m_objMainFormPresenter.AddFile(p_File);
            // Same scan as for MSG, with the PST source type chosen first.
            OnWorker(m_Manager.MergeJoin);
        }

        private void ExtractFolder(string p_FolderPath)
        {
            m_Form.rdoMergeSelectedFolders.Checked = true;
            // Extracts just the one folder path from the tree, with mail as the only item type.
            OnWorker(() => m_Manager.ExtractAttachmentStart(new ArrayList { p_FolderPath }, m_Manager.f_folderPath, new CheckItemType { bCkhMail = true }, new DataTable()));
        }

        [Fact]
        public void Ost_ScanFillsTheTree_AndTheInboxAttachmentsAreSaved()
        {
            string ost = Path.Combine(m_Dir, "test.ost");
            // The store is copied so the program works on a file in the test folder.
            File.Copy(Path.Combine(PstTestData, "pstextractortest@outlook.com.ost"), ost);
            AddPstFileAndScan(ost);

            // The window lists a checked folder by its node's path below "Root".
            TreeNode mailbox = m_Form.tveFolderList.Nodes[0].Nodes[0];
            Assert.Equal("test.ost", mailbox.Text);
            TreeNode root = mailbox.Nodes.Cast<TreeNode>().Single(n => n.Text == "Root - Mailbox");
            // Dropping "Root\" from the node's full path gives the form in which f_folderPath
            // lists the folder.
            string inbox = root.Nodes.Cast<TreeNode>().Single(n => n.Text == "Inbox").FullPath.Substring("Root\\".Length);
            Assert.Contains(inbox, m_Manager.f_folderPath.Cast<string>());
            ExtractFolder(inbox);

            foreach (string name in new[] { "text.txt", "Clinometer Usage.pdf" })
                Assert.Equal(File.ReadAllBytes(Path.Combine(PstTestData, "attachments", name)), File.ReadAllBytes(Path.Combine(m_Dest, "test", "Inbox", name)));
            // The run exports 22 attachments with none failed.
            Assert.EndsWith(",22,22,0", Report("Export", "test.ost")[1]);
        }

        [Theory]
        [InlineData("mail.pst")]
        [InlineData("mail.bak")]
        public void Pst_TheTopOfPersonalFoldersIsLeftOutOfTheSavedPath(string p_Name)
        {
            string pst = Path.Combine(m_Dir, p_Name);
            // The same store is copied under both names, so the ".bak" source is read as a PST.
            File.Copy(Path.Combine(PstTestData, "enron.pst"), pst);
            AddPstFileAndScan(pst);

            ExtractFolder(p_Name + @"\Top of Personal Folders\lokay-m\MLOKAY (Non-Privileged)\Systems");

            // Both names give the folder "mail": the extension is dropped, and "Top of Personal
            // Folders" is left out of the saved path.
            Assert.Equal(new[] { "mail/lokay-m/MLOKAY (Non-Privileged)/Systems/envision_printing.doc", "mail/lokay-m/MLOKAY (Non-Privileged)/Systems/Navigating eRequest.doc" }, Files());
        }

        [Fact]
        public void Stop_EndsARunOfSeveralFiles()
        {
            string systems = @"\Top of Personal Folders\lokay-m\MLOKAY (Non-Privileged)\Systems";
            foreach (string name in new[] { "a.pst", "b.pst" })
            {
                File.Copy(Path.Combine(PstTestData, "enron.pst"), Path.Combine(m_Dir, name));
                AddPstFileAndScan(Path.Combine(m_Dir, name));
            }
            // The user stops once the first attachment has been saved.
            bool stopped = false;
            // The reader manager is a private field, read by reflection so the test can hook each
            // reader's mail event.
            ReaderManager readers = (ReaderManager)typeof(BatchOSTManager).GetField("m_objReaderManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Manager);
            foreach (TORTEZA.Reader.Reader2.IReader2 reader in readers.ReaderList.Values)
                reader.eGetMail += mail => { if (!stopped && Files().Length > 0) { stopped = true; m_Manager.StopProcess(); } };
            m_Form.rdoMergeSelectedFolders.Checked = true;

            OnWorker(() => m_Manager.ExtractAttachmentStart(new ArrayList { "a.pst" + systems, "b.pst" + systems }, m_Manager.f_folderPath, new CheckItemType { bCkhMail = true }, new DataTable()));

            Assert.NotEmpty(Files());
            // Every saved file lies under "a/", so the run ended before the second source saved
            // anything.
            Assert.All(Files(), f => Assert.StartsWith("a/", f));
        }

        [Fact]
        public void TruncatedPst_GivesAnEmptyTree()
        {
            string pst = Path.Combine(m_Dir, "broken.pst");
            byte[] store = File.ReadAllBytes(Path.Combine(PstTestData, "enron.pst"));
            // Keeping only the first half of the bytes gives a store that cannot be read in full.
            File.WriteAllBytes(pst, store.Take(store.Length / 2).ToArray());
            AddPstFileAndScan(pst);

            Assert.Empty(m_Manager.f_folderPath);
            // The failed scan leaves no folder paths and no tree nodes at all.
            Assert.Empty(m_Form.tveFolderList.Nodes);
        }

        #endregion

        #region Rules

        /// <summary>
        /// Created by the first NewMail call of a test and shared by every mail that test builds.
        /// </summary>
        private Folder m_Folder;

        private Mail NewMail(string p_Subject, params Attachment[] p_Attachments)
        {
            if (m_Folder == null)
            {
                // One folder of a source "mail.pst", registered as the scan registers it.
                m_Folder = new Folder(new FolderID("r", "m", "1"), "mail.pst", "0", "Inbox");
                m_Folder.m_folderPath = "Top of Personal Folders\\Inbox";
                // The folder is keyed by its path in the manager's folder list and announced to
                // the writer before any mail, as a scan would do.
                m_Manager.m_FolderList[m_Folder.m_folderPath] = m_Folder;
                m_Manager.m_FileNameReport = "mail.pst";
                m_Manager.m_objWriterManager.EveFolderFound(m_Folder);
            }
            Mail mail = new Mail();
            mail.Subject = p_Subject;
            mail.SenderEmailAddress = "ann@example.com";
            mail.SentOn = new DateTime(2024, 3, 5);
            // The mail's path has a leading backslash while the folder's m_folderPath has none;
            // both forms are set as the writer is given them here.
            mail.FolderPath = "\\Top of Personal Folders\\Inbox";
            mail.m_strFolderPath = mail.FolderPath;
            // An empty params array gives a mail with an empty attachment list.
            mail.Attachments = new ArrayList(p_Attachments);
            return mail;
        }

        private static Attachment File_(string p_Name, int p_Size)
        {
            Attachment attachment = new Attachment();
            attachment.FileName = p_Name;
            attachment.Extension = Path.GetExtension(p_Name);
            // Content is p_Size zero bytes, so the size limit test controls the exact length;
            // Extension keeps its dot, e.g. ".pdf".
            attachment.AsArray = new byte[p_Size];
            return attachment;
        }

        private void Extract(Mail p_Mail)
        {
            // Feeds the mail straight to the writer on this thread, bypassing any reader, so files
            // are on disk when the call returns.
            m_Manager.m_objWriterManager.EveMailFound(p_Mail);
        }

        [Theory]
        [InlineData(true, false, "mail/Inbox/a.pdf")]
        [InlineData(false, true, "mail/a.pdf")]
        [InlineData(false, false, "mail/Inbox/a.pdf")]
        public void Layout_KeepsTheFolderHierarchy_OrOneFolderPerSource(bool p_Hierarchy, bool p_SingleFolder, string p_Expected)
        {
            // The choice is taken as the options page's Next button takes it. With no item type
            // ticked the button stops at its alert, which a timer closes.
            m_Form.rdobtnWithinFldr.Checked = p_Hierarchy;
            // The choice is made on the window's controls, not on the static options.
            m_Form.ChkBCreateSingleFldr.Checked = p_SingleFolder;
            foreach (CheckBox itemType in new[] { m_Form.chbMailFilter, m_Form.ckbCalFilter, m_Form.chbTaskFilter, m_Form.chbContactsFilter, m_Form.chbJournalFilter })
                itemType.Checked = false;
            using (Timer closeAlert = new Timer { Interval = 50 })
            {
                // Any open form other than the main window is closed; the alert's modal loop still
                // pumps messages, so the WinForms timer fires while it is shown.
                closeAlert.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f != m_Form).ToList().ForEach(f => f.Close());
                closeAlert.Start();
                // The Click handler is private and is called by reflection with a null sender.
                typeof(MainForm).GetMethod("btnNextafterFilter_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_Form, new object[] { null, EventArgs.Empty });
            }

            Extract(NewMail("Report", File_("a.pdf", 10)));

            // Keeping the hierarchy gives "mail/Inbox"; a single folder per source puts the file
            // straight under "mail"; ticking neither keeps the hierarchy.
            Assert.Equal(new[] { p_Expected }, Files());
        }

        [Theory]
        [InlineData(true, "a.pdf")]
        [InlineData(false, "b.txt c.doc")]
        public void ExtensionFilter_IncludesOrExcludesTheListedTypes(bool p_Include, string p_Expected)
        {
            // "doc" is part of the listed "docx" but is not listed itself.
            MessageClass.FileType = true;
            // The list is comma and space separated and written without dots.
            MessageClass.filesExtensionString = "pdf, docx";
            MessageClass.include = p_Include;
            MessageClass.exclude = !p_Include;

            Extract(NewMail("Report", File_("a.pdf", 10), File_("b.txt", 10), File_("c.doc", 10)));

            // Included gives only a.pdf; excluded gives the other two, as the two rows show.
            Assert.Equal(p_Expected.Split(' ').Select(f => "mail/Inbox/" + f).ToArray(), Files());
        }

        [Fact]
        public void FailedWrite_IsCountedAsFailedNotExported()
        {
            // A folder stands where the attachment's file would go.
            Directory.CreateDirectory(Path.Combine(m_Dest, "mail", "Inbox", "a.pdf"));

            // Writing the file over an existing folder fails.
            Extract(NewMail("Report", File_("a.pdf", 10)));

            Assert.Equal(0, m_Manager.m_objWriterManager.ExportAttachCnt);
            // The failure is counted in m_FailCnt and not in ExportAttachCnt.
            Assert.Equal(1, m_Manager.m_objWriterManager.m_FailCnt);
        }

        [Fact]
        public void SizeLimit_DropsLargerAttachments_AndDoesNotCountThem()
        {
            MessageClass.ExtractAttachmentUpTo = true;
            // Set to 1024, the limit keeps a 1024-byte attachment and drops a 1025-byte one: the
            // bound is inclusive.
            MessageClass.AttachmentSizeInMb = 1024;

            Extract(NewMail("Report", File_("small.pdf", 1024), File_("large.pdf", 1025)));

            Assert.Equal(new[] { "mail/Inbox/small.pdf" }, Files());
            // Both attachments count in the total; only the kept one counts as exported.
            Assert.Equal(2, m_Manager.m_objWriterManager.TotalAttachmentCnt);
            Assert.Equal(1, m_Manager.m_objWriterManager.ExportAttachCnt);
        }

        [Fact]
        public void Naming_PrefixesThePattern_AndNumbersRepeatedNames()
        {
            SetNaming(m_Form.sysCmbAttachNamingConvention, "Subject+Date(DD-MM-YYYY)+OriginalFileName");

            Extract(NewMail("Report", File_("a.pdf", 10), File_("a.pdf", 10)));

            // Parts of the pattern are joined with underscores; the second a.pdf gets "(1)" before
            // the extension. The array is in sorted order, not in the order of writing.
            Assert.Equal(new[] { "mail/Inbox/Report_05_03_2024_a(1).pdf", "mail/Inbox/Report_05_03_2024_a.pdf" }, Files());
        }

        [Fact]
        public void FolderNaming_GivesEachMailItsOwnFolder()
        {
            MessageClass.chbNamingConFolr = true;
            // The static option and the window's combo are both set to "Subject".
            MessageClass.FolderNamingConvStr = "Subject";
            SetNaming(m_Form.sysCmbBxNameConvFldr, "Subject");

            Extract(NewMail("Report", File_("a.pdf", 10)));
            Extract(NewMail("Report", File_("a.pdf", 10)));

            // Two mails with the same subject give "Report" and then "Report(1)".
            Assert.Equal(new[] { "mail/Inbox/Report(1)/a.pdf", "mail/Inbox/Report/a.pdf" }, Files());
        }

        [Fact]
        public void LongPath_GoesToTheCDTPLFolder_AndTheLongPathReport()
        {
            string name = new string('x', 200) + ".pdf";
            // The path the file would have had: the destination, then the subject folder of 60
            // characters, then the 204-character name.
            string longPath = m_Dest + "\\mail\\Inbox\\" + new string('y', 60) + "\\" + name;
            MessageClass.chbNamingConFolr = true;
            MessageClass.FolderNamingConvStr = "Subject";
            SetNaming(m_Form.sysCmbBxNameConvFldr, "Subject");

            Extract(NewMail(new string('y', 60), File_(name, 10)));
            // Saving the long path report is an explicit step; without it the CSV is not read back
            // here.
            m_Manager.m_obj_report.SaveReport(m_Manager.LongPathReport);

            // Names over 160 characters are cut to 150 and keep their extension.
            string cut = new string('x', 150) + ".pdf";
            Assert.Equal(new[] { "mail/CDTPL/" + cut }, Files());
            // The report row holds the intended path, then the path used under CDTPL, joined by a
            // comma and written with backslashes.
            Assert.Equal(longPath + "," + m_Dest + "\\mail\\CDTPL\\" + cut, Report("LongPath", "mail.pst")[1]);
        }

        [Fact]
        public void EmbeddedMail_IsRefusedByTheConverter_AndGoesToTheFailReport()
        {
            Mail inner = NewMail("Inner");
            Attachment embedded = File_("Inner", 0);
            embedded.Extension = ".msg";
            embedded.IsEmbeded = true;
            // An attachment marked embedded, carrying a mail, is saved by converting it to MSG
            // through MailBee's MsgConvert.
            embedded.EmbeddedMessage = inner;

            Extract(NewMail("Outer", embedded));
            m_Manager.m_obj_report.SaveReport(m_Manager.FailedReport);

            Assert.Empty(Files());
            string[] fail = Report("Fail", "mail.pst");
            // EmlToMsg throws with a message about the licence key, and that text reaches the fail
            // report row.
            Assert.Contains("licence", fail[1]);
            Assert.Equal(0, m_Manager.m_objWriterManager.ExportAttachCnt);
            Assert.Equal(1, m_Manager.m_objWriterManager.m_FailCnt);
        }

        [Theory]
        [InlineData("Calendar")]
        [InlineData("Contact")]
        [InlineData("Journal")]
        [InlineData("Task")]
        [InlineData("DistList")]
        public void EmbeddedMail_InOtherItems_IsCountedAsFailedNotExported(string p_Kind)
        {
            Attachment embedded = File_("Inner", 0);
            embedded.Extension = ".msg";
            embedded.IsEmbeded = true;
            embedded.EmbeddedMessage = NewMail("Inner");
            // Each item gets the same folder path as the registered folder; ContactItem takes it
            // in both FolderPath and FoldePath.
            string path = "\\Top of Personal Folders\\Inbox";
            ArrayList attachments = new ArrayList { embedded };
            WriterManager writer = m_Manager.m_objWriterManager;

            // Each kind is fed through its own writer event; all must end in one failure and no
            // export.
            if (p_Kind == "Calendar")
                writer.EveCalFound(new AppointmentItem { Subject = "Outer", FolderPath = path, Attachments = attachments });
            else if (p_Kind == "Contact")
                writer.EveContFound(new ContactItem { Subject = "Outer", FolderPath = path, FoldePath = path, Attachments = attachments });
            else if (p_Kind == "Journal")
                writer.EveJrnlFound(new JournalItem { Subject = "Outer", FolderPath = path, Attachments = attachments });
            else if (p_Kind == "Task")
                writer.EveTaskFound(new TaskItem { Subject = "Outer", FolderPath = path, Attachments = attachments });
            else
                writer.EveDistListItemFound(new DistListItem { Subject = "Outer", FolderPath = path, Attachments = attachments });

            Assert.Empty(Files());
            Assert.Equal(0, writer.ExportAttachCnt);
            Assert.Equal(1, writer.m_FailCnt);
        }

        [Fact]
        public void DemoLimit_Saves25AttachmentsInAll()
        {
            // Thirty attachments in one mail; only 25 are saved, since UserInput.Democount was
            // reset to 0.
            Extract(NewMail("Report", Enumerable.Range(1, 30).Select(i => File_(i + ".pdf", 10)).ToArray()));
            Assert.Equal(25, Files().Length);

            // The next source file saves nothing more: the limit covers the whole run.
            m_Manager.fileCount++;
            // Raising fileCount and announcing the folder again stand for the start of the next
            // source file.
            m_Manager.m_objWriterManager.EveFolderFound(m_Folder);
            Extract(NewMail("Other", File_("31.pdf", 10)));
            // Still 25: the count is not reset by a new source file.
            Assert.Equal(25, Files().Length);
        }

        #endregion
    }
}
