/*
 * Lists the contents of a folder in a ListView. Navigate stores the path and calls Fill, which
 * rebuilds the items with subfolders first and then files, each tagged with its full path.
 * Double-clicking a folder item navigates into it. Navigated is raised afterwards through the
 * message queue, and Refresh re-reads the same path.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Панель файлового менеджера: содержимое папки (подпапки, затем файлы) в виде, заданном
    /// ViewMode. Двойной щелчок по папке открывает ее. Заменяет окно браузера, которое в Windows
    /// показывает папку через оболочку; члены - те, что вызывает закладка файлового менеджера.
    /// </summary>
    internal class FolderBrowser : UserControl
    {
        private readonly ListView lvFiles = new ListView();
        private string path;
        /// <summary>
        /// Starts in list mode to match the initial View.List set in the constructor.
        /// </summary>
        private FolderViewMode viewMode = FolderViewMode.FVM_LIST;

        public FolderBrowser()
        {
            lvFiles.Dock = DockStyle.Fill;
            lvFiles.Columns.Add("Имя", 250);
            lvFiles.Columns.Add("Размер", 100, HorizontalAlignment.Right);
            lvFiles.Columns.Add("Изменен", 130);
            lvFiles.View = View.List;
            lvFiles.DoubleClick += delegate
            {
                // Tag holds the item's full path; Directory.Exists tells folders from files, so
                // double-clicking a file does nothing.
                if (lvFiles.SelectedItems.Count > 0 && Directory.Exists((string)lvFiles.SelectedItems[0].Tag))
                    Navigate((string)lvFiles.SelectedItems[0].Tag);
            };
            Controls.Add(lvFiles);
        }

        /// <summary>Папка открыта.</summary>
        public event WebBrowserNavigatedEventHandler Navigated;

        public FolderViewMode ViewMode
        {
            get { return viewMode; }
            set
            {
                viewMode = value;
                // FVM_DETAILS shows the name, size and date columns, FVM_FIRST shows large icons,
                // and every other mode falls back to a plain list.
                lvFiles.View = value == FolderViewMode.FVM_DETAILS ? View.Details : value == FolderViewMode.FVM_FIRST ? View.LargeIcon : View.List;
            }
        }

        /// <summary>Показанные элементы папки.</summary>
        public ListView.ListViewItemCollection Items
        {
            get { return lvFiles.Items; }
        }

        /// <summary>
        /// Показывает папку (несуществующая показывается пустой); Navigated наступает потом, как у
        /// браузера, если окно панели уже создано.
        /// </summary>
        public void Navigate(string urlString)
        {
            path = urlString;
            Fill();
            // BeginInvoke needs a window handle, so before the control is created Navigated is not
            // raised at all.
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)delegate
                {
                    // Handlers are read when the queued delegate runs, so a handler added right
                    // after Navigate still receives the event.
                    if (Navigated != null)
                        Navigated(this, new WebBrowserNavigatedEventArgs(new Uri(urlString, UriKind.RelativeOrAbsolute)));
                });
        }

        /// <summary>Перечитывает папку.</summary>
        public override void Refresh()
        {
            Fill();
            base.Refresh();
        }

        private void Fill()
        {
            lvFiles.BeginUpdate();
            try
            {
                lvFiles.Items.Clear();
                // A null or missing path leaves the list empty.
                DirectoryInfo folder = path == null ? null : new DirectoryInfo(path);
                if (folder == null || !folder.Exists)
                    return;
                foreach (DirectoryInfo child in folder.GetDirectories())
                    lvFiles.Items.Add(new ListViewItem(new[] { child.Name, "Папка", child.LastWriteTime.ToString("g") }) { Tag = child.FullName });
                foreach (FileInfo file in folder.GetFiles())
                    lvFiles.Items.Add(new ListViewItem(new[] { file.Name, file.Length.ToString("N0"), file.LastWriteTime.ToString("g") }) { Tag = file.FullName });
            }
            catch (UnauthorizedAccessException)
            {
            }
            finally
            {
                // EndUpdate runs on every path, including the early return and a caught access
                // error. In that case the items added before the error stay in the list.
                lvFiles.EndUpdate();
            }
        }
    }
}
