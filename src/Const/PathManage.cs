using System;
using System.Windows.Forms;

namespace BinToCsv.Const
{
    class PathManage
    {
        /// <summary>
        /// Folder of the executable without a trailing separator. It is the starting folder for the
        /// file dialog, and with a separator added the default output path.
        /// </summary>
        public static String ExePath = Application.StartupPath; 
    }
}
