using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Common.ReportHelpers
{
    /// <summary>
    /// Отчет в офисном документе: копия шаблона заполняется таблицами данных. Таблица с номером i
    /// (с нуля) пишется с места метки "#TABLEi" в шаблоне, по строке документа на строку таблицы,
    /// столбцы по порядку. Отчет по записи: метка вида "{Таблица.Поле}" заменяется значением поля
    /// записи таблицы схемы.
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

        /// <summary>Метка поля записи: "{Таблица.Поле}".</summary>
        protected static readonly Regex FieldMark = new Regex(@"\{(\w+)\.(\w+)\}");

        /// <summary>
        /// Заменяет в документе fileName (копии шаблона) каждую метку поля значением поля записи
        /// с ID = recordID этой таблицы и показывает отчет.
        /// </summary>
        public override void CreateReport(int recordID, string fileName)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            using (IDatabase db = Scheme.SchemeDWH.DB)
                ReplaceFields(fileName, mark =>
                {
                    string value;
                    if (!values.TryGetValue(mark, out value))
                    {
                        Match field = FieldMark.Match(mark);
                        value = FormatValue(db.ExecQuery(string.Format("select {0} from {1} where ID = ?", field.Groups[2].Value, field.Groups[1].Value),
                            QueryResultTypes.Scalar, new DbParameterDescriptor("ID", recordID)));
                        values.Add(mark, value);
                    }
                    return value;
                });
            reportFileName = fileName;
            ShowReport();
        }

        /// <summary>Заменяет в документе fileName каждую метку поля значением valueOf(метка).</summary>
        protected abstract void ReplaceFields(string fileName, Func<string, string> valueOf);

        private static string FormatValue(object value)
        {
            return value is DateTime ? ((DateTime)value).ToString("dd.MM.yyyy") : Convert.ToString(value);
        }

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
