/*
 * Shows a real main window and drives its source-list jobs through the presenter and through
 * private click handlers called by reflection, then checks the grid and the static flags. Each
 * test gets its own temporary folder, which Dispose deletes together with any UserInput.TempPath a
 * job created. The tests cover the source-type radios, adding files, folders and list files,
 * removing rows, the search dialog, the date-range dialog and the options page.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrireNor;
using BrireNor.Classes;
using BrireNor.View;
using Xunit;

// Windows Forms under Mono (libgdiplus, pango) is not safe for windows made on several threads at
// once, and the options are static: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrireNor.Tests
{
    /// <summary>
    /// The main window's jobs on a real MainForm (run under Xvfb, DISPLAY set). Dialogs that block
    /// are never reached: the tests call the handlers and presenter methods behind them.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// A new instance per test gives each test its own folder.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "mf_" + Guid.NewGuid().ToString("N"));
        private readonly MainForm m_Form = new MainForm();

        public MainFormTests()
        {
            Directory.CreateDirectory(m_Dir);
            // The presenter reaches the grid through Invoke, which needs the window.
            m_Form.Show();
        }

        public void Dispose()
        {
            m_Form.Dispose();
            if (UserInput.TempPath != null && Directory.Exists(UserInput.TempPath))
                Directory.Delete(UserInput.TempPath, true);
            UserInput.TempPath = null;
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Takes the first method with that name and the same number of parameters, public or not,
        /// so overloads with equal counts are not told apart. The args are passed as given,
        /// including a null sender.
        /// </summary>
        private static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(target, args);
        }

        private string NewFile(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            // Every test file is 3000 zero bytes, and the grid's size column shows 2 for it.
            File.WriteAllBytes(path, new byte[3000]);
            return path;
        }

        private string[] GridPaths()
        {
            // Column 1 of each row holds the added path.
            return m_Form.dataGridView_Display.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()).ToArray();
        }

        [Theory]
        [InlineData("PST", "a.pst", "b.ost")]
        [InlineData("MSG", "a.msg", "b.msg")]
        [InlineData("OLM", "a.olm", "b.olm")]
        [InlineData("OLK", "a.olk15Message", "b.olk15MsgSource")]
        public void SourceType_AddFileAndFolder_FillTheGrid(string type, string fileName, string folderFileName)
        {
            RadioButton[] radios = { m_Form.rdoPST, m_Form.rdoMSG, m_Form.rdoOLM, m_Form.rdoOLK };
            // The type's position in the name list picks the radio at the same position.
            radios[Array.IndexOf(new[] { "PST", "MSG", "OLM", "OLK" }, type)].Checked = true;
            // Ticking a radio sets exactly one of the four static source flags.
            Assert.Equal(new[] { type == "PST", type == "MSG", type == "OLM", type == "OLK" },
                         new[] { UserInput.ISPST, UserInput.ISMSG, UserInput.ISOLM, UserInput.ISOLK });

            string file = NewFile(m_Dir, fileName);
            string folder = Path.Combine(m_Dir, "src");
            string folderFile = NewFile(Path.Combine(folder, "sub"), folderFileName);
            m_Form.m_objMainFormPresenter.AddFile(file);
            m_Form.m_objMainFormPresenter.AddFolder(folder);

            // PST/OST and OLM folders add one row per file, MSG and OLK folders one row for the folder.
            string folderRow = (type == "PST" || type == "OLM") ? folderFile : folder;
            Assert.Equal(new[] { file, folderRow }, GridPaths());
            Assert.Equal(2, (long)m_Form.dataGridView_Display.Rows[0].Cells[2].Value);
            Assert.True(m_Form.button_Remove.Enabled && m_Form.button_RemoveAll.Enabled);
        }

        [Fact]
        public void AddFromListFile_PutsThePathWhereTheScanReadsIt()
        {
            string file = NewFile(m_Dir, "a.pst");
            string list = Path.Combine(m_Dir, "list.csv");
            // The list holds the file, a path that does not exist and the same file again.
            File.WriteAllLines(list, new[] { file, Path.Combine(m_Dir, "missing.pst"), file });

            m_Form.m_objMainFormPresenter.AddCSVFile(list);

            // The missing path is left out and the repeated one is not added a second time.
            Assert.Equal(new[] { file }, GridPaths());
        }

        [Fact]
        public void Remove_And_RemoveAll_EmptyTheGrid()
        {
            m_Form.rdoPST.Checked = true;
            foreach (string name in new[] { "a.pst", "b.pst", "c.pst" })
                m_Form.m_objMainFormPresenter.AddFile(NewFile(m_Dir, name));
            // Only the middle row is selected, so Remove takes b.pst and leaves a.pst and c.pst.
            m_Form.dataGridView_Display.ClearSelection();
            m_Form.dataGridView_Display.Rows[1].Selected = true;

            Call(m_Form, "button_Remove_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "a.pst", "c.pst" }, GridPaths().Select(Path.GetFileName).ToArray());

            Call(m_Form, "button_RemoveAll_Click", null, EventArgs.Empty);
            Assert.Empty(GridPaths());
            // With the grid empty, both remove buttons are disabled.
            Assert.False(m_Form.button_Remove.Enabled || m_Form.button_RemoveAll.Enabled);
        }

        [Fact]
        public void SearchFiles_FindsFilesInSubFolders_AndAddsTheChosenOnes()
        {
            m_Form.rdoOLM.Checked = true;
            // The OLM file sits two folders down and a PST file sits at the top. With the OLM
            // radio ticked, only the OLM file must be found.
            string found = NewFile(Path.Combine(m_Dir, "deep", "er"), "box.olm");
            NewFile(m_Dir, "other.pst");
            using (SearchFilesForm search = new SearchFilesForm(m_Form.m_objMainFormPresenter))
            {
                search.Show();
                search.cmbDrives.Text = m_Dir;
                search.chkSubFolders.Checked = true;
                search.btnSearch_Click(null, EventArgs.Empty);
                Stopwatch watch = Stopwatch.StartNew();
                // The search runs on a worker. The loop pumps messages until the worker is idle
                // and button1 is enabled again, and gives up after 20 seconds.
                while ((search.m_objPresenter.f_objSearchWorker.IsBusy || search.button1.Enabled) && watch.ElapsedMilliseconds < 20000)
                    Application.DoEvents();

                Assert.Equal(new[] { found }, search.m_dtFiles.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["File Path"]).ToArray());
                Assert.True(search.Addfilebtn.Enabled);

                // Ticking Select All on the row marks it for Add.
                search.m_dtFiles.Rows[0]["Select All"] = true;
                search.Addfilebtn_Click(null, EventArgs.Empty);
            }
            Assert.Equal(new[] { found }, GridPaths());
        }

        [Fact]
        public void DateRangeDialog_AddsTheRangeForExtraction()
        {
            DateRange dateRange = new DateRange();
            // The dialog's event is routed to the window's private handler.
            dateRange.EventAddDateRange += (start, end) => Call(m_Form, "DateRange_EventAddDateRange", start, end);
            dateRange.dtpStartDate.Value = new DateTime(2020, 1, 2, 15, 30, 0);
            dateRange.dtpEndDate.Value = new DateTime(2020, 3, 4, 8, 0, 0);

            dateRange.btnAdd_Click(null, EventArgs.Empty);

            // The grid shows the start date with its time of day dropped, and the private table
            // keeps both days without their times.
            Assert.Equal(new DateTime(2020, 1, 2), m_Form.sysDataGridView1.Rows[0].Cells[0].Value);
            System.Data.DataTable table = (System.Data.DataTable)typeof(MainForm).GetField("dataTable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Form);
            Assert.Equal(new object[] { new DateTime(2020, 1, 2), new DateTime(2020, 3, 4) }, table.Rows[0].ItemArray);
        }

        [Fact]
        public void OptionsPage_FillsBothNamingLists()
        {
            // The destination text box is filled before Next is pressed.
            m_Form.txtdestMergeNew.Text = m_Dir;

            Call(m_Form, "btnselectNext_Click", null, EventArgs.Empty);

            Assert.Same(m_Form.tbFilter, m_Form.tabMergeOST.SelectedTab);
            Assert.Equal("Subject", m_Form.sysCmbBxNameConvFldr.Text);
            // The folder list offers eight naming patterns with Subject selected, while
            // attachments default to the original file name.
            Assert.Equal(8, m_Form.sysCmbBxNameConvFldr.Items.Count);
            Assert.Equal("OriginalFileName", m_Form.sysCmbAttachNamingConvention.Text);
            Assert.Contains("SourceFileName+AttachmentFileName", m_Form.sysCmbAttachNamingConvention.Items.Cast<string>());
        }
    }
}
