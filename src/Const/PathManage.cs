using System;
using System.Windows.Forms;

namespace BinToCsv.Const
{
    class PathManage
    {
        /// <summary>
        /// Folder of the executable without a trailing separator. It is the default output path and
        /// the starting folder for the file dialog.
        /// </summary>
        public static String ExePath = Application.StartupPath; 
    }
}
