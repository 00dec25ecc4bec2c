/*
 * Holds one queued input file's display data and conversion state. The constructor reads the file
 * size from disk and passes the finished object to the callback before the caller stores it.
 */
using System;

namespace BinToCsv.Bean
{
    class DataGridBean
    {
        public String FileName;
        public String Size;
        public int Process;
        public String Path;
        public bool isTranComplete = false;
        //解析状态
        public bool isTraning = false;
        public Int64 fileLen;



        public DataGridBean(String path,Action<DataGridBean> action)
        {
            this.Path = path;
            this.FileName = System.IO.Path.GetFileName(path);
            System.IO.FileInfo info = new System.IO.FileInfo(path);
            Int64 fileLength = info.Length;
            this.fileLen = fileLength;
            this.Size = fileLength + "b";
            // Integer division reduces Size: 3,500,000 bytes gives 3417 kb and then 3 Mb, while
            // exactly 1024 bytes stays "1024b".
            if(fileLength > 1024)
            {
                fileLength /= 1024;
                this.Size = fileLength + "kb";
            }

            if (fileLength > 1024)
            {
                fileLength /= 1024;
                this.Size = fileLength + "Mb";
            }
            this.Process = 0;
            this.isTraning = false;
            action.Invoke(this);
        }

    }
}
