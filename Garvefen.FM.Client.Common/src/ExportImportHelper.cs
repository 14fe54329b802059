/*
 * Moves administration data between the active scheme and an XML file the user picks. Export asks
 * the scheme's UsersManager for a DataSet and writes it together with its schema. Import reads
 * such a file back into a new DataSet, schema included, and hands it to UsersManager. Both methods
 * return silently when the user cancels the dialog, and both report success in a message box owned
 * by the workplace window.
 */
using System.Data;
using System.Windows.Forms;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Выгрузка данных в XML-файл и загрузка из него.
    /// </summary>
    public static partial class ExportImportHelper
    {
        /// <summary>
        /// One caption shared by the success messages of Export and Import.
        /// </summary>
        private const string AdministrationCaption = "Администрирование";

        /// <summary>
        /// Сохраняет данные администрирования (пользователи, группы, членство, права, справочники)
        /// в XML-файл, выбранный пользователем.
        /// </summary>
        public static void Export(IWorkplace workplace)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "XML (*.xml)|*.xml";
                dialog.FileName = "Administration.xml";
                // A cancelled dialog returns before any data is requested from the scheme, so
                // nothing is exported.
                if (dialog.ShowDialog(workplace.WindowHandle) != DialogResult.OK)
                    return;
                DataSet data = workplace.ActiveScheme.UsersManager.ExportAdministrationData();
                // WriteSchema puts the schema inline in the file, which lets Import rebuild the
                // tables with their column types.
                data.WriteXml(dialog.FileName, XmlWriteMode.WriteSchema);
                MessageBox.Show(workplace.WindowHandle, "Данные администрирования сохранены в файл " + dialog.FileName + ".",
                    AdministrationCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Загружает в схему данные администрирования из XML-файла, сохраненного Export.
        /// </summary>
        public static void Import(IWorkplace workplace)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "XML (*.xml)|*.xml";
                if (dialog.ShowDialog(workplace.WindowHandle) != DialogResult.OK)
                    return;
                DataSet data = new DataSet();
                // ReadSchema takes the tables and column types from the inline schema that Export
                // wrote, so the data reaches ImportAdministrationData with the same structure it
                // was exported with.
                data.ReadXml(dialog.FileName, XmlReadMode.ReadSchema);
                workplace.ActiveScheme.UsersManager.ImportAdministrationData(data);
                MessageBox.Show(workplace.WindowHandle, "Данные администрирования загружены из файла " + dialog.FileName + ".",
                    AdministrationCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
