/*
 * Runs Form1 end to end as a user would: each test builds the form, or starts the program's entry
 * point, and works its add, browse and start buttons through the real file and folder dialogs. It
 * then reads private controls and flags back by reflection to check the grid and the CSV files
 * written. WriteBin writes inputs holding a known ramp of samples, so AssertCsv can predict every
 * time and value. Each test instance gets its own temporary folder with an out subfolder, created
 * in the constructor and deleted with everything in it by Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BinToCsv.Tests
{
    /// <summary>
    /// Drives Form1 under a display, through its own buttons, dialogs and grid, on .bin files
    /// made here in the header layout that BinHead.parseHead reads.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// Form1's controls and flags are private instance fields, so every reflective lookup here
        /// uses these flags.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// xUnit builds one instance per test, so a fresh GUID gives each test a folder no other
        /// run can touch.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "BinToCsvTests-" + Guid.NewGuid().ToString("N"));
        private readonly string outDir;

        public Form1Tests()
        {
            outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
        }

        public void Dispose()
        {
            // Recursive delete removes the inputs and every CSV the form wrote, subfolders
            // included.
            Directory.Delete(dir, true);
        }

        private static T Field<T>(object form, string name)
        {
            // GetField returns null for an unknown name, so a misspelt field fails here with a
            // NullReferenceException; a wrong T fails the cast.
            return (T)typeof(Form1).GetField(name, Private).GetValue(form);
        }

        /// <summary>
        /// Writes a header with sample interval 1 µs, amplitude ratio 0.5, probe ratio 10, channel
        /// CH1 and segment storage position 7, then sample k of the file holding the value k - 5.
        /// </summary>
        private string WriteBin(string name, int dataFormat, int fileType = 0, int segments = 0, int points = 1000, int tag = 538444817)
        {
            // When fileType is not 0, points samples are stored for each segment back to back, so
            // 3 segments of 150 points give 450 samples and the ramp runs on across segments.
            int total = fileType == 0 ? points : points * segments;
            // A 256-byte header is followed by total samples of dataFormat bytes each, e.g. 256 +
            // 1000 * 2 = 2256 bytes for a 16-bit file.
            byte[] bytes = new byte[256 + total * dataFormat];
            BitConverter.GetBytes(tag).CopyTo(bytes, 0);
            BitConverter.GetBytes(points).CopyTo(bytes, 8);
            BitConverter.GetBytes(dataFormat).CopyTo(bytes, 12);
            BitConverter.GetBytes(1e6).CopyTo(bytes, 28);
            BitConverter.GetBytes(10.0).CopyTo(bytes, 52);
            BitConverter.GetBytes(0.5).CopyTo(bytes, 96);
            BitConverter.GetBytes(fileType).CopyTo(bytes, 140);
            BitConverter.GetBytes(7).CopyTo(bytes, 144);
            BitConverter.GetBytes(segments).CopyTo(bytes, 148);
            BitConverter.GetBytes(points).CopyTo(bytes, 152);
            for (int k = 0; k < total; k++)
            {
                // Format 2 stores each value as a short and any other format as a 4-byte int; k -
                // 5 makes the first five samples negative, so sample 0 holds -5 and sample 7 holds
                // 2.
                byte[] sample = dataFormat == 2 ? BitConverter.GetBytes((short)(k - 5)) : BitConverter.GetBytes(k - 5);
                sample.CopyTo(bytes, 256 + k * dataFormat);
            }
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// Shown without blocking, so the test thread keeps control and pumps messages itself.
        /// </summary>
        private static Form1 ShowForm()
        {
            Form1 form = new Form1();
            form.Show();
            return form;
        }

        /// <summary>
        /// Clicks the button, and once its dialog is open lets answer fill it in and close it.
        /// </summary>
        private static void ClickWithDialog(Button button, Action<Form> answer)
        {
            // The click opens a modal dialog and does not return until it closes, so the answer
            // has to come from a timer tick run inside the dialog's own message loop.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Any visible form other than Form1 counts as the dialog; until one appears, each
                // tick returns and waits for the next.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is Form1) && f.Visible);
                if (dialog == null)
                    return;
                // Stopping before answering keeps later ticks from acting on the same dialog again
                // while it closes.
                timer.Stop();
                answer(dialog);
            };
            timer.Start();
            button.PerformClick();
            timer.Dispose();
        }

        private static void Press(Form dialog, string text)
        {
            // Matches the caption exactly, so this depends on the dialog's English button texts;
            // First throws if none matches.
            dialog.Controls.OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        private static void AddFiles(Form1 form, params string[] paths)
        {
            ClickWithDialog(Field<Button>(form, "btn_add"), dialog =>
            {
                // The file name box is the dialog's only editable drop-down combo; quoting each
                // path lets one entry pick several files at once.
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text =
                    string.Join(" ", paths.Select(p => "\"" + p + "\""));
                Press(dialog, "Open");
            });
        }

        private static void Browse(Form1 form, string folder)
        {
            ClickWithDialog(Field<Button>(form, "btn_path"), dialog =>
            {
                // A null folder cancels the dialog, so a test can check that the earlier choice
                // survives.
                if (folder == null)
                {
                    Press(dialog, "Cancel");
                    return;
                }
                // Walks the folder tree from My Computer down to the node tagged "/" and then one
                // level per path part, expanding each node first so that its children exist.
                TreeView tree = dialog.Controls.OfType<TreeView>().First();
                TreeNode node = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "My Computer");
                node.Expand();
                node = node.Nodes.Cast<TreeNode>().First(n => "/".Equals(n.Tag));
                foreach (string part in folder.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    node.Expand();
                    node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
                }
                tree.SelectedNode = node;
                Press(dialog, "OK");
            });
        }

        /// <summary>
        /// Presses Start and pumps messages until the run is over and the given output exists.
        /// Returns every value the Process column took meanwhile.
        /// </summary>
        private static List<string> StartAndWait(Form1 form, string output)
        {
            DataGridView grid = Field<DataGridView>(form, "dataGridView1");
            List<string> seen = new List<string>();
            // Only column 3, the Process column, is recorded, so the passing progress texts of a
            // run can still be checked after it ends.
            DataGridViewCellEventHandler record = (s, e) =>
            {
                if (e.ColumnIndex == 3)
                    seen.Add((string)grid.Rows[e.RowIndex].Cells[3].Value);
            };
            grid.CellValueChanged += record;
            Field<Button>(form, "btn_start").PerformClick();
            // Gives up after 30 seconds, and the assertion names the missing output instead of
            // hanging.
            DateTime end = DateTime.Now.AddSeconds(30);
            // Both conditions are needed: the file can appear before the run has finished, and the
            // flag is still false if the run has not yet begun.
            while (!(File.Exists(output) && !Field<bool>(form, "isTraning")))
            {
                Assert.True(DateTime.Now < end, "no output " + output);
                // DoEvents delivers the run's queued updates to the grid, and the short sleep
                // keeps the loop from spinning.
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // One last pump applies any grid update posted just before the flag dropped.
            Application.DoEvents();
            // Unhooked so that a later run in the same test does not keep adding to the returned
            // list.
            grid.CellValueChanged -= record;
            return seen;
        }

        private static string[] Column(DataGridView grid, int column)
        {
            // Skips the blank placeholder row the grid keeps for adding new rows.
            return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[column].Value).ToArray();
        }

        /// <summary>
        /// Checks the header, the 11 metadata rows and each sample's time and value, the first
        /// sample of the file being number first overall.
        /// </summary>
        private static void AssertCsv(string path, int points, int first)
        {
            // The header line is followed by one line per sample; metadata labels and values sit
            // in columns 0 and 1 of the first lines, beside the time and value columns.
            string[][] rows = File.ReadAllLines(path).Select(l => l.Split(',')).ToArray();
            Assert.Equal("ProId,Info,,Time,Value", string.Join(",", rows[0]));
            Assert.Equal(points + 1, rows.Length);
            Assert.Equal(new[] { "GenTime", "Record Length", "Sample Interval", "Trigger Time", "Source", "Vertical Units",
                "Vertical Scale", "Vertical Offset", "Horizontal Units", "Horizontal Scale", "Probe Atten", "" },
                rows.Skip(1).Take(12).Select(r => r[0]));
            Assert.Equal(points + "Points", rows[2][1]);
            Assert.Equal("CH1", rows[5][1]);
            Assert.Equal("V", rows[6][1]);
            Assert.Equal("10", rows[11][1]);
            for (int k = 0; k < points; k++)
            {
                Assert.Equal((first + k) * 1e-6, double.Parse(rows[k + 1][3]), 12);
                // Value is the stored ramp scaled by 0.5: overall sample 150 held 145, so its line
                // must read 72.5.
                Assert.Equal((first + k - 5) * 0.5, double.Parse(rows[k + 1][4]));
            }
        }

        /// <summary>
        /// Invoking the entry point runs the program's own message loop, which stays inside Invoke
        /// until the form closes; the timer reads the captions from within that loop, then closes
        /// the form to end it.
        /// </summary>
        [Fact]
        public void Main_OpensForm1WithGridButtonsAndVersion()
        {
            string[] shown = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form1 form = Application.OpenForms.OfType<Form1>().FirstOrDefault();
                if (form == null)
                    return;
                timer.Stop();
                shown = Field<DataGridView>(form, "dataGridView1").Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText)
                    .Concat(new[] { "btn_add", "btn_path", "btn_start", "label1", "lbl_version" }.Select(n => Field<Control>(form, n).Text))
                    .Concat(new[] { form.Text }).ToArray();
                form.Close();
            };
            timer.Start();
            typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
            timer.Dispose();

            // The version label carries the assembly version followed by a newline.
            Assert.Equal(new[] { "No.", "Name", "Size", "Process", "Del", "+ Add to", "Browse", "Start", "Output path",
                "Version：" + typeof(Form1).Assembly.GetName().Version + "\n", "BinToCsv" }, shown);
        }

        [Fact]
        public void AddTo_AddsANumberedRowWithSizeTextForEachChosenFile()
        {
            // Sizes choose the unit shown: 1000 bytes stays in bytes, the 2256-byte wave file
            // shows as 2kb and 2,500,000 bytes as 2Mb, always as whole numbers.
            string small = Path.Combine(dir, "small.bin");
            File.WriteAllBytes(small, new byte[1000]);
            string large = Path.Combine(dir, "large.bin");
            // SetLength gives the file its size without writing 2.5 MB of data.
            using (FileStream fs = File.Create(large))
                fs.SetLength(2500000);
            Form1 form = ShowForm();

            AddFiles(form, small, WriteBin("wave.bin", 2), large);

            DataGridView grid = Field<DataGridView>(form, "dataGridView1");
            Assert.Equal(new[] { "0", "1", "2" }, Column(grid, 0));
            Assert.Equal(new[] { "small.bin", "wave.bin", "large.bin" }, Column(grid, 1));
            Assert.Equal(new[] { "1000b", "2kb", "2Mb" }, Column(grid, 2));
            Assert.All(Column(grid, 3), v => Assert.Equal("Incomplete", v));
            Assert.All(Column(grid, 4), v => Assert.Equal("X", v));
            form.Close();
        }

        [Fact]
        public void Browse_SetsTheOutputFolderAndCancelKeepsIt()
        {
            Form1 form = ShowForm();
            Button button = Field<Button>(form, "btn_path");

            Browse(form, outDir);
            // The chosen folder comes back as the button's text with a trailing backslash.
            Assert.Equal(outDir + "\\", button.Text);
            Browse(form, null);
            Assert.Equal(outDir + "\\", button.Text);
            form.Close();
        }

        [Fact]
        public void Start_WithoutBrowseWritesIntoTheProgramFolder()
        {
            // The program folder is swapped only while the form is built, and restored in finally
            // so that later tests see the real value even if construction throws.
            FieldInfo exePath = typeof(Form1).Assembly.GetType("BinToCsv.Const.PathManage").GetField("ExePath");
            object saved = exePath.GetValue(null);
            exePath.SetValue(null, outDir);
            Form1 form;
            try
            {
                form = ShowForm();
            }
            finally
            {
                exePath.SetValue(null, saved);
            }
            AddFiles(form, WriteBin("wave.bin", 2));

            // Success here means only that wave.csv appears in the redirected program folder.
            StartAndWait(form, Path.Combine(outDir, "wave.csv"));
            form.Close();
        }

        [Fact]
        public void Start_ConvertsSingleFilesOnceAndLeavesAWrongTagIncomplete()
        {
            Form1 form = ShowForm();
            Browse(form, outDir);
            string wave16 = WriteBin("wave16.bin", 2);
            // bad.bin carries a tag other than WriteBin's default, which the form must reject.
            AddFiles(form, wave16, WriteBin("bad.bin", 2, tag: 1), WriteBin("wave32.bin", 4));

            List<string> seen;
            // Another reader holding the input open must not stop the conversion.
            using (File.OpenRead(wave16))
                seen = StartAndWait(form, Path.Combine(outDir, "wave32.csv"));

            AssertCsv(Path.Combine(outDir, "wave16.csv"), 1000, 0);
            AssertCsv(Path.Combine(outDir, "wave32.csv"), 1000, 0);
            // The rejected file still leaves an empty bad.csv behind.
            Assert.Equal(0, new FileInfo(Path.Combine(outDir, "bad.csv")).Length);
            DataGridView grid = Field<DataGridView>(form, "dataGridView1");
            Assert.Equal(new[] { "Complete", "Incomplete", "Complete" }, Column(grid, 3));
            Assert.Contains("Transform:50%", seen);

            // A second Start converts only the rows that are not complete.
            File.Delete(Path.Combine(outDir, "wave16.csv"));
            AddFiles(form, WriteBin("later.bin", 2));
            StartAndWait(form, Path.Combine(outDir, "later.csv"));
            // wave16.csv stays deleted, which shows that a Complete row is not converted a second
            // time.
            Assert.False(File.Exists(Path.Combine(outDir, "wave16.csv")));
            Assert.Equal(new[] { "Complete", "Incomplete", "Complete", "Complete" }, Column(grid, 3));

            // Closing the form as a run starts must not break the worker.
            AddFiles(form, WriteBin("closed.bin", 2));
            // Form1 attached its own Click handler when it was built, so this one runs after it
            // and closes the form just as the run starts; closed.csv must still appear.
            Field<Button>(form, "btn_start").Click += (s, e) => form.Close();
            StartAndWait(form, Path.Combine(outDir, "closed.csv"));
        }

        [Fact]
        public void Start_WritesOneCsvPerSegmentIntoAClearedFolder()
        {
            Form1 form = ShowForm();
            Browse(form, outDir);
            // A stale file in the segment folder must be gone afterwards, because only 1.csv to
            // 3.csv may remain.
            Directory.CreateDirectory(Path.Combine(outDir, "seg16"));
            File.WriteAllText(Path.Combine(outDir, "seg16", "old.csv"), "old");
            // fileType 1 with 3 segments of 150 points gives 450 samples per file.
            AddFiles(form, WriteBin("seg16.bin", 2, 1, 3, 150), WriteBin("seg32.bin", 4, 1, 3, 150));

            // seg32 comes last, so its last segment file marks the end of the run.
            List<string> seen = StartAndWait(form, Path.Combine(outDir, "seg32", "3.csv"));

            Assert.Contains("data preparation", seen);
            foreach (string name in new[] { "seg16", "seg32" })
            {
                Assert.Equal(new[] { "1.csv", "2.csv", "3.csv" },
                    Directory.GetFiles(Path.Combine(outDir, name)).Select(Path.GetFileName).OrderBy(f => f));
                for (int i = 0; i < 3; i++)
                    AssertCsv(Path.Combine(outDir, name, (i + 1) + ".csv"), 150, i * 150);
            }
            Assert.Equal(new[] { "Complete", "Complete" }, Column(Field<DataGridView>(form, "dataGridView1"), 3));
            form.Close();
        }

        [Fact]
        public void X_RemovesItsRowAndRenumbersUnlessHeaderEmptyRowOrRunning()
        {
            Form1 form = ShowForm();
            AddFiles(form, WriteBin("a.bin", 2), WriteBin("b.bin", 2), WriteBin("c.bin", 2));
            DataGridView grid = Field<DataGridView>(form, "dataGridView1");
            MethodInfo handler = typeof(Form1).GetMethod("dataGridView1_CellClick", Private);
            Action<int, int> clickCell = (column, row) => handler.Invoke(form, new object[] { grid, new DataGridViewCellEventArgs(column, row) });

            // One click goes through the grid's own event path: Del on row 1 removes b.bin and
            // renumbers the remaining rows 0 and 1.
            typeof(DataGridView).GetMethod("OnCellClick", Private).Invoke(grid, new object[] { new DataGridViewCellEventArgs(4, 1) });
            Assert.Equal(new[] { "0", "1" }, Column(grid, 0));
            Assert.Equal(new[] { "a.bin", "c.bin" }, Column(grid, 1));
            // The form's private list shrinks along with the grid, so the two stay in step.
            Assert.Equal(2, Field<IList>(form, "list").Count);

            // A header click (row -1), the placeholder row at 2, a non-Del column, and a Del click
            // while isTraning is set must each leave both grid and list unchanged.
            clickCell(4, -1);
            clickCell(4, 2);
            clickCell(1, 0);
            // Setting the flag directly puts the form in its running state without starting a
            // conversion.
            typeof(Form1).GetField("isTraning", Private).SetValue(form, true);
            clickCell(4, 0);
            Assert.Equal(new[] { "a.bin", "c.bin" }, Column(grid, 1));
            Assert.Equal(2, Field<IList>(form, "list").Count);
            form.Close();
        }
    }
}
