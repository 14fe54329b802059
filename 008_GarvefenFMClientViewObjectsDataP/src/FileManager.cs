using System;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>Работа с панелями файлового менеджера.</summary>
    internal static class FileManager
    {
        /// <summary>Задает вид папки панели с окном hwnd.</summary>
        public static void SetFolderView(IntPtr hwnd, FolderViewMode mode)
        {
            FolderBrowser browser = Control.FromHandle(hwnd) as FolderBrowser;
            if (browser != null)
                browser.ViewMode = mode;
        }
    }
}
