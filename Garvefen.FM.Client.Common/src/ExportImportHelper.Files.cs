using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Выбор файла, сохранение набора данных в XML и загрузка из XML.
    /// </summary>
    public static partial class ExportImportHelper
    {
        /// <summary>
        /// Вид файла.
        /// </summary>
        public enum fileExtensions
        {
            Excel,
            XML
        }

        /// <summary>
        /// Спрашивает у пользователя файл для сохранения (save) или для загрузки.
        /// </summary>
        /// <param name="title">Заголовок диалога</param>
        /// <param name="fileName">На входе - предлагаемое имя файла, на выходе - выбранный файл</param>
        /// <returns>false, если пользователь отказался</returns>
        public static bool GetFileName(string title, fileExtensions extension, bool save, ref string fileName)
        {
            using (FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
            {
                dialog.Title = title;
                dialog.Filter = extension == fileExtensions.Excel ? "Excel (*.xls)|*.xls" : "XML (*.xml)|*.xml";
                dialog.DefaultExt = extension == fileExtensions.Excel ? "xls" : "xml";
                dialog.FileName = string.IsNullOrEmpty(fileName) ? string.Empty : Path.GetFileName(fileName);
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                fileName = dialog.FileName;
                return true;
            }
        }

        /// <summary>
        /// Сохраняет набор данных (со схемой) в XML-файл, выбранный пользователем.
        /// </summary>
        /// <param name="title">Заголовок диалога и предлагаемое имя файла</param>
        public static void SaveToXML(DataSet dataSet, string title)
        {
            string fileName = title;
            if (GetFileName(title, fileExtensions.XML, true, ref fileName))
                dataSet.WriteXml(fileName, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Загружает строки XML-файла в таблицы набора данных с теми же именами (столбцы - по именам,
        /// лишние пропускаются). Таблицы читаются плоско: parentColumnName, refColumnName и
        /// isHierarchical здесь не используются.
        /// </summary>
        /// <param name="objectName">Имя загружаемого объекта, для сообщений</param>
        /// <returns>false, если файл не прочитан или в нем нет строк этих таблиц (пользователь предупрежден)</returns>
        public static bool LoadFromXML(DataSet dataSet, string parentColumnName, string refColumnName, bool isHierarchical,
            string objectName, IWorkplace workplace, string fileName)
        {
            int rowsBefore = CountRows(dataSet);
            try
            {
                dataSet.ReadXml(fileName, XmlReadMode.IgnoreSchema);
            }
            catch (Exception ex)
            {
                MessageBox.Show(workplace.WindowHandle, string.Format("Не удалось загрузить данные \"{0}\" из файла {1}: {2}", objectName, fileName, ex.Message),
                    "Загрузка данных", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (CountRows(dataSet) > rowsBefore)
                return true;
            MessageBox.Show(workplace.WindowHandle, string.Format("Файл {0} не содержит данных \"{1}\".", fileName, objectName),
                "Загрузка данных", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        private static int CountRows(DataSet dataSet)
        {
            int count = 0;
            foreach (DataTable table in dataSet.Tables)
                count += table.Rows.Count;
            return count;
        }
    }
}
