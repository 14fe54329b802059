using System;
using System.IO;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>Работа с панелями файлового менеджера.</summary>
    internal static class FileManager
    {
        /// <summary>Корень системного диска (C:\ в Windows, / в Unix).</summary>
        public static string SystemDrive
        {
            get
            {
                return Path.GetPathRoot(string.IsNullOrEmpty(Environment.SystemDirectory)
                    ? AppDomain.CurrentDomain.BaseDirectory : Environment.SystemDirectory);
            }
        }

        /// <summary>Задает вид папки панели с окном hwnd.</summary>
        public static void SetFolderView(IntPtr hwnd, FolderViewMode mode)
        {
            FolderBrowser browser = Control.FromHandle(hwnd) as FolderBrowser;
            if (browser != null)
                browser.ViewMode = mode;
        }
    }
}
