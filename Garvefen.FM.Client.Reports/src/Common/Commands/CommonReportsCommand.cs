using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Common.ReportHelpers;
using Garvefen.FM.Common.Templates;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Client.Reports.Common.Commands
{
    /// <summary>
    /// Команда отчета: шаблон отчета (шаблон типа Report с кодом из атрибута [Description]
    /// команды) копируется в локальный файл и заполняется данными отчета.
    /// </summary>
    public abstract class CommonReportsCommand : AbstractCommand
    {
        public IOperation operationObj;
        public IScheme scheme;
        public IWin32Window window;

        private DataRow template;

        /// <summary>
        /// Параметры отчета, заданные вызывающим (например, "ParamMasterFilter" - ID записи, по
        /// которой строится отчет).
        /// </summary>
        protected readonly Dictionary<string, object> ReportParams = new Dictionary<string, object>();

        protected CommonReportsCommand()
        {
            key = TemplateCode;
        }

        /// <summary>
        /// Код шаблона отчета.
        /// </summary>
        public string TemplateCode
        {
            get
            {
                object[] attributes = GetType().GetCustomAttributes(typeof(DescriptionAttribute), false);
                return attributes.Length == 0 ? null : ((DescriptionAttribute)attributes[0]).Description;
            }
        }

        /// <summary>
        /// Находит шаблон отчета с документом; если его нет, сообщает об этом.
        /// </summary>
        public bool CheckReportTemplate()
        {
            DataRow[] rows = scheme.TemplatesService.Repository.GetTemplatesInfo(TemplateTypes.Report).Select(
                string.Format("Code = '{0}' and DocumentFileName is not null", TemplateCode));
            template = rows.Length == 0 ? null : rows[0];
            if (template == null)
                MessageBox.Show(window, string.Format("Не найден шаблон отчета \"{0}\".", caption), "Отчеты",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return template != null;
        }

        /// <summary>Задает значение параметра отчета.</summary>
        public void SetReportParamValue(string paramName, object value)
        {
            ReportParams[paramName] = value;
        }

        /// <summary>
        /// Данные отчета: таблица i пишется на место метки "#TABLEi" шаблона.
        /// </summary>
        protected abstract DataTable[] GetReportData();

        public override void Run()
        {
            string fileName;
            DataTable[] data;
            operationObj.Text = "Формирование отчета";
            operationObj.StartOperation();
            try
            {
                data = GetReportData();
                fileName = new TemplatesDocumentsHelper(scheme.TemplatesService.Repository).SaveDocument(Convert.ToInt32(template["ID"]),
                    string.Format("{0} {1:yyyyMMdd HHmmss}", caption, DateTime.Now), Convert.ToString(template["DocumentFileName"]));
            }
            finally
            {
                operationObj.StopOperation();
            }
            using (OfficeReportsHelper helper = Path.GetExtension(fileName).StartsWith(".doc", StringComparison.OrdinalIgnoreCase)
                ? (OfficeReportsHelper)new WordReportHelper(scheme) : new ExcelReportHelper(scheme))
            {
                helper.CreateReport(fileName, data);
                helper.ShowReport();
            }
        }

        /// <summary>
        /// Таблица результата запроса к базе схемы; параметры подставляются на места "?".
        /// </summary>
        protected DataTable Query(string queryText, params object[] values)
        {
            using (IDatabase db = scheme.SchemeDWH.DB)
            {
                IDbDataParameter[] parameters = new IDbDataParameter[values.Length];
                for (int i = 0; i < values.Length; i++)
                    parameters[i] = db.CreateParameter("p" + i, values[i]);
                return (DataTable)db.ExecQuery(queryText, QueryResultTypes.DataTable, parameters);
            }
        }
    }
}
