/*
 * Lets the user queue .bin waveform files, pick an output folder and convert the queue to CSV on a
 * background thread. Grid row i and list[i] describe the same file: adding appends to both, and
 * deleting rebuilds the grid from the list. Start runs threadParseBin on a worker thread, which
 * uses BinHead to write either one CSV or a folder of per-segment CSVs per file. A callback
 * reports progress and uses Invoke to move grid updates onto the UI thread. The isTraning flag
 * blocks a second run and row deletion while a run is active.
 */
using BinToCsv.Bean;
using BinToCsv.Const;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BinToCsv
{
    public partial class Form1 : Form
    {
        private const String COMPLETE = "Complete";
        private const String INCOMPLETE = "Incomplete";
        private const string TRAN = "Transform:";

        /// <summary>
        /// Files in grid row order; the progress callbacks use an index into this list as the grid
        /// row index.
        /// </summary>
        private List<DataGridBean> list = new List<DataGridBean>();
        /// <summary>
        /// Folder, with a trailing separator, where output CSVs and segment folders are created;
        /// BtnPathClick replaces it.
        /// </summary>
        private String outPath = PathManage.ExePath + "\\";
        /// <summary>
        /// Set by threadParseBin and startTran on the worker thread for a whole run; it blocks
        /// deletion and a second run.
        /// </summary>
        private bool isTraning = false;

        Bitmap bmp = new Bitmap(100, 30);

        /// <summary>
        /// Last percent sent to the grid, shared across files; the callback skips any update that
        /// would repeat it, so each percent step reaches the UI thread once.
        /// </summary>
        private int temRate = -1;

        public delegate void UpdatePrePare(int dataListIndex);

        public delegate void UpdateSeek(int dataListIndex, int rate);



        public Form1()
        {
            InitializeComponent();
            initControls();
            initVersion();
        }

        private void initControls()
        {
            dataGridView1.EnableHeadersVisualStyles = false;

            Font font = new Font("Arial", 15, FontStyle.Bold);
            dataGridView1.Columns["dNo"].HeaderCell.Style.Font = font;
            dataGridView1.Columns["dName"].HeaderCell.Style.Font = font;
            dataGridView1.Columns["dSize"].HeaderCell.Style.Font = font;
            dataGridView1.Columns["dProcess"].HeaderCell.Style.Font = font;
            dataGridView1.Columns["dDel"].HeaderCell.Style.Font = font;

            dataGridView1.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(117, 187, 189);
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView1.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dataGridView1.ColumnHeadersHeight = 50;

            dataGridView1.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dataGridView1.RowsDefaultCellStyle.BackColor = Color.FromArgb(235, 241, 241);

            this.btn_add.Click += new System.EventHandler(this.BtnAddClick);
            this.btn_path.Click += new System.EventHandler(this.BtnPathClick);
            this.btn_start.Click += new System.EventHandler(this.BtnStartClick);
            this.dataGridView1.CellClick += new DataGridViewCellEventHandler(dataGridView1_CellClick);

        }

        private void initVersion()
        {
            lbl_version.Text = "Version：" + Assembly.GetExecutingAssembly().GetName().Version.ToString() + "\n";
        }

        /// <summary>
        /// Each chosen file becomes a DataGridBean whose constructor callback adds the grid row
        /// before the bean is appended to list, so its row number equals its list index. Nothing
        /// stops the same file from being added twice.
        /// </summary>
        private void BtnAddClick(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = PathManage.ExePath;
            dialog.Multiselect = true;
            dialog.Filter = "波形文件|*.bin";
            dialog.RestoreDirectory = false;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < dialog.FileNames.Length; i++)
                {
                    String path = dialog.FileNames[i];
                    list.Add(new DataGridBean(path, (DataGridBean bean) =>
                    {
                        int count = dataGridView1.Rows.Add();
                        dataGridView1.Rows[count].Cells[0].Value = count.ToString();
                        dataGridView1.Rows[count].Cells[1].Value = bean.FileName;
                        dataGridView1.Rows[count].Cells[2].Value = bean.Size;
                        dataGridView1.Rows[count].Cells[3].Value = bean.isTranComplete ? COMPLETE : INCOMPLETE;
                        dataGridView1.Rows[count].Cells[4].Value = "X";


                    }));
                }
            }
        }


        /// <summary>
        /// Cancelling the dialog keeps the previous folder but still writes that folder into the
        /// button text.
        /// </summary>
        private void BtnPathClick(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.Description = "请选择文件路径";
            String path = outPath;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                path = dialog.SelectedPath + "\\";
            }
            btn_path.Text = path;
            this.outPath = path;
        }

        /// <summary>
        /// Because the worker is a background thread, closing the form ends it with the process,
        /// even in the middle of a file.
        /// </summary>
        private void BtnStartClick(object sender, EventArgs e)
        {
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(threadParseBin));
            thread.IsBackground = true;
            thread.Start();
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Deletes only when column 4, the X column, is clicked, no bean reports isTraning and
            // no run is active.
            if (isCanDel() && e.ColumnIndex == 4 && !isTraning)
            {
                refreshDataGridView(e.RowIndex);
            }

        }

        private bool isCanDel()
        {
            bool isCanDel = true;
            foreach (DataGridBean bean in list)
            {
                if (bean.isTraning)
                {
                    isCanDel = false;
                    break;
                }
            }
            return isCanDel;
        }

        /// <summary>
        /// Removes the file and rebuilds every row, so column 0 numbers and row indexes match list
        /// indexes again. A header click gives rowIndex -1 and is ignored.
        /// </summary>
        private void refreshDataGridView(int rowIndex)
        {
            if (rowIndex >= this.list.Count || rowIndex < 0)
                return;
            this.list.RemoveAt(rowIndex);
            this.dataGridView1.Rows.Clear();

            for (int i = 0; i < this.list.Count; i++)
            {
                int count = this.dataGridView1.Rows.Add();
                this.dataGridView1.Rows[count].Cells[0].Value = count.ToString();
                this.dataGridView1.Rows[count].Cells[1].Value = this.list[i].FileName;
                this.dataGridView1.Rows[count].Cells[2].Value = this.list[i].Size;
                this.dataGridView1.Rows[count].Cells[3].Value = this.list[i].isTranComplete ? COMPLETE : INCOMPLETE;
                this.dataGridView1.Rows[count].Cells[4].Value = "X";
            }
        }

        /// <summary>
        /// 小于0时直接显示已完成或未完成
        /// </summary>
        private Bitmap drawBmp(bool isTranComplete, int seek)
        {
            Graphics g = Graphics.FromImage(bmp);
            Pen p = new Pen(Color.Red);
            SolidBrush sb = new SolidBrush(Color.Red);
            if (seek == -1)
            {
                if (isTranComplete)
                {
                    g.FillRectangle(sb, 0, 0, 100, 30);
                    g.DrawString("已完成", new Font("宋体", 12), new SolidBrush(Color.RosyBrown), 0, 0);
                }
                else
                {
                    g.FillRectangle(sb, 0, 0, 100, 30);
                    g.DrawString("未完成", new Font("宋体", 12), new SolidBrush(Color.RosyBrown), 0, 0);

                }
            }
            else
            {
                sb.Color = Color.FromArgb(201, 201, 201);
                g.FillRectangle(sb, 0, 0, 100, 30);
                sb.Color = Color.Red;
                g.FillRectangle(sb, 0, 0, seek, 30);
                g.DrawString("转换：" + seek + "%", new Font("宋体", 12), new SolidBrush(Color.RosyBrown), 0, 0);
            }
            return bmp;
        }

        /// <summary>
        /// Converts the files in order, passing each list index as the grid row for progress. Files
        /// already marked complete are skipped, so pressing Start again processes only the rest.
        /// </summary>
        private void startTran(List<DataGridBean> datalist, Action<int, int, int> action)
        {
            isTraning = true;
            for (int i = 0; i < datalist.Count; i++)
            {
                DataGridBean bean = list[i];
                if (bean.isTranComplete)
                {

                    continue;
                }
                parseBin(bean, i, action);
            }
            // Clearing the flag lets the next Start press begin a new run.
            isTraning = false;
        }

        private void threadParseBin()
        {
            // The check and the set happen under one lock, so two quick Start presses cannot both
            // begin a run.
            lock (list)
            {
                if (isTraning)
                    return;
                isTraning = true;
            }
            startTran(list, (int dataListIndex, int cur, int len) =>
            {
                // After the form is closed there is no window left to update, here or in an
                // update that was already queued.
                if (!IsHandleCreated)
                    return;
                //小于0时会单独处理
                if (cur >= 0)
                {
                    // The multiplication is done as long so cur * 100 does not overflow int. The
                    // percent is rounded up: with len 1000, cur 990 gives 99 and any cur from 991
                    // gives 100, which marks the file complete so later runs skip it.
                    long curPercent = (cur * 100L);
                    int rate = (int)Math.Ceiling(1.0f * curPercent / len);
                    if (rate == 100)
                        list[dataListIndex].isTranComplete = true;

                    if (temRate == rate)
                        return;
                    temRate = rate;
                    // Invoke blocks the worker until the grid cell has been written on the UI
                    // thread.
                    if (InvokeRequired)
                    {
                        Invoke(new UpdateSeek(updateSeek), new object[] { dataListIndex, temRate });
                    }
                    else {
                        updateSeek(dataListIndex, temRate);
                    }

                }
                else if (cur == -1)
                {
                    // parseBin sends -1 while it clears an old segment folder, before any progress
                    // is reported.
                    if (InvokeRequired)
                    {
                        Invoke(new UpdatePrePare(updatePrepare), new object[] { dataListIndex });
                    }
                    else
                    {
                        updatePrepare(dataListIndex);
                    }
                }
            });
        }

        private void updatePrepare(int dataListIndex)
        {
            if (!IsHandleCreated)
                return;
            dataGridView1.Rows[dataListIndex].Cells[3].Value = "data preparation";
        }


        private void updateSeek(int dataListIndex,int rate)
        {
            if (!IsHandleCreated)
                return;
            // A rate of 100 or more shows Complete instead of a percent.
            if (rate >= 100)
            {
                dataGridView1.Rows[dataListIndex].Cells[3].Value = COMPLETE;
                return;
            }
            dataGridView1.Rows[dataListIndex].Cells[3].Value = TRAN+rate + "%";

        }


        /// <summary>
        /// Reads the first 256 bytes as the header and the sample bytes after them. A fileType of
        /// FILETYPE_BIN produces one CSV named after the input. Any other value produces a folder
        /// of that name holding 1.csv, 2.csv and so on, one per segment.
        /// </summary>
        private void parseBin(DataGridBean bean, int dataListIndex, Action<int, int, int> action)
        {
            BinHead head = new BinHead();
            FileStream fs = new FileStream(bean.Path, FileMode.Open, FileAccess.Read);
            byte[] hBytes = new byte[256];
            fs.Read(hBytes, 0, hBytes.Length);
            head.parseHead(hBytes);
            //只有单一存储，直接生成单一csv
            if (head.fileType == BinHead.FILETYPE_BIN)
            {
                String toFilepath = outPath + Path.GetFileNameWithoutExtension(bean.Path) + ".csv";
                if (File.Exists(toFilepath))
                {
                    // The old CSV is deleted first because the writer below appends.
                    File.Delete(toFilepath);
                }
                StreamWriter sw = new StreamWriter(toFilepath, true);
                // dataLen counts samples, so the byte count is samples times bytes per sample:
                // 1000 16-bit samples read 2000 bytes.
                int dataLen = head.dataLen * head.dataFormat;
                byte[] dBytes = new byte[dataLen];
                // Shrinks the buffer to the bytes actually read, so a short file yields fewer rows
                // rather than zero-filled ones.
                Array.Resize(ref dBytes, fs.Read(dBytes, 0, dBytes.Length));
                // len is this file's whole byte count, so progress reaches 100 within this single
                // call.
                head.parseData(sw, dataListIndex, dBytes, 0, dBytes.Length, action);
                sw.Close();
            }
            //拆分存储，并生成文件夹
            else
            {
                String dirPath = outPath + Path.GetFileNameWithoutExtension(bean.Path);
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                else
                {
                    //清理文件夹
                    String[] files = Directory.GetFiles(dirPath);
                    if (files.Length != 0)
                    {
                        // Sending -1 shows "data preparation" in the row while the old files are
                        // deleted.
                        action.Invoke(dataListIndex, -1, 0);
                        for (int i = 0; i < files.Length; i++)
                        {
                            File.Delete(files[i]);
                        }
                    }
                }
                for (int i = 0; i < head.Segments; i++)
                {
                    dirPath = outPath + Path.GetFileNameWithoutExtension(bean.Path) + "\\" + (i + 1) + ".csv";
                    StreamWriter sw = new StreamWriter(dirPath, true);
                    // Each segment holds segmentsDataVolume samples.
                    byte[] dBytes = new byte[head.segmentsDataVolume * head.dataFormat];
                    fs.Read(dBytes, 0, dBytes.Length);
                    // len is the byte total of all segments, and curPackage offsets cur, so the
                    // percent keeps rising across segments. With 4 segments of 500 bytes, len is
                    // 2000 and segment 2 starts at 1000, which is 50%.
                    head.parseData(sw, dataListIndex, dBytes, i, dBytes.Length * head.Segments, action);
                    sw.Close();
                }
            }
            fs.Close();
        }
    }
}
