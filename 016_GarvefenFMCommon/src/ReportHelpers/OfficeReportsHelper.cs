using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Common.ReportHelpers
{
    /// <summary>
    /// Отчет в офисном документе: копия шаблона заполняется таблицами данных. Таблица с номером i
    /// (с нуля) пишется с места метки "#TABLEi" в шаблоне, по строке документа на строку таблицы,
    /// столбцы по порядку.
    /// </summary>
    public abstract class OfficeReportsHelper : ReportsHelper
    {
        private string reportFileName;

        protected OfficeReportsHelper(IScheme scheme)
            : base(scheme)
        {
        }

        /// <summary>
        /// Метка места таблицы tableIndex в шаблоне.
        /// </summary>
        protected static string TableMark(int tableIndex)
        {
            return "#TABLE" + tableIndex;
        }

        /// <summary>
        /// Заполняет документ fileName (копию шаблона) таблицами tables и сохраняет его.
        /// </summary>
        public void CreateReport(string fileName, DataTable[] tables)
        {
            FillDocument(fileName, tables);
            reportFileName = fileName;
        }

        protected abstract void FillDocument(string fileName, DataTable[] tables);

        /// <summary>
        /// Открывает сформированный документ программой, связанной с ним в системе; если такой
        /// программы нет, сообщает, где сохранен отчет.
        /// </summary>
        public void ShowReport()
        {
            try
            {
                Process.Start(new ProcessStartInfo(reportFileName) { UseShellExecute = true });
            }
            catch (Win32Exception)
            {
                MessageBox.Show(string.Format("Нет программы для просмотра отчета. Отчет сохранен в файл \"{0}\".", reportFileName),
                    "Отчет", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
