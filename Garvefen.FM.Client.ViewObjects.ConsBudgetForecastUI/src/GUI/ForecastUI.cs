/*
 * Base for the forecast tabs. It creates the shared ForecastView, locks its grid's rows, and gives
 * subclasses helpers to pick a record from a classifier in a modal dialog and to export the grid
 * to an Excel file. ShowModal is the core of the pickers: it initializes and loads the classifier
 * and hosts its control. Disposing the classifier is left to the caller, who reads the choice from
 * it afterwards.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.DataCls;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI.References;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI
{
    /// <summary>
    /// Объект просмотра прогноза: параметры, таблица данных и выгрузка таблицы в Excel
    /// </summary>
    public abstract class ForecastUI : BaseViewObj
    {
        /// <summary>
        /// Классификатор доходов планирования (d_KD_PlanIncomes)
        /// </summary>
        internal const string KdPlanIncomesKey = "0b6f0b52-8c62-4a55-9a49-2f1f3e1c7a10";

        /// <summary>
        /// Варианты проекта доходов (d_Variant_PlanIncomes)
        /// </summary>
        internal const string IncomesVariantKey = "a0d2d7c4-1d4b-4e7e-b36f-6e1b0f4c9d21";

        protected ForecastUI(string key, string caption)
            : base(key)
        {
            Caption = caption;
        }

        public ForecastView View
        {
            // Valid only after SetViewCtrl has assigned fViewCtrl; the cast fails if another
            // control was put there.
            get { return (ForecastView)fViewCtrl; }
        }

        protected override void SetViewCtrl()
        {
            fViewCtrl = new ForecastView();
        }

        public override void Initialize()
        {
            base.Initialize();
            View.Text = Caption;
            // Строки таблиц строит сервис: добавлять, удалять и очищать их нельзя
            View.ugeData.AllowAddNewRecords = false;
            View.ugeData.AllowDeleteRows = false;
            View.ugeData.AllowClearTable = false;
            View.ugeData.LoadMenuVisible = false;
        }

        /// <summary>
        /// Значение, выбранное в списке
        /// </summary>
        protected static object Selected(ComboBox combo)
        {
            // The list must hold Choice items and have one selected; the value is unwrapped from
            // the selected Choice.
            return ((Choice)combo.SelectedItem).Value;
        }

        /// <summary>
        /// Показывает классификатор в модальном окне; true - пользователь нажал "Выбрать"
        /// </summary>
        protected bool ShowModal(DataClsUI cls)
        {
            // Workplace has to be set before Initialize, and InitializeData loads the records
            // shown in the dialog.
            cls.Workplace = Workplace;
            cls.Initialize();
            cls.InitializeData();
            using (Form form = new Form())
            {
                form.Text = cls.Caption;
                form.Size = new Size(700, 500);
                form.StartPosition = FormStartPosition.CenterParent;
                Button ok = new Button { Text = "Выбрать", DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
                buttons.Controls.AddRange(new Control[] { cancel, ok });
                cls.Control.Dock = DockStyle.Fill;
                form.Controls.Add(cls.Control);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                bool selected = form.ShowDialog(Workplace.WindowHandle) == DialogResult.OK;
                // The control is taken out of the form before the using block disposes it, since
                // disposing a form also disposes its child controls. This keeps the classifier's
                // grid usable for callers that read it after the dialog.
                form.Controls.Remove(cls.Control);
                return selected;
            }
        }

        /// <summary>
        /// Выбор варианта года из списка вариантов; выбранный ID ставится в поле
        /// </summary>
        protected void SelectVariant(NumericUpDown variant, int year)
        {
            IncomesVariantCls cls = new IncomesVariantCls(Workplace.ActiveScheme.RootPackage.FindEntityByName(IncomesVariantKey));
            // The filter text is appended as is, so the picker lists only variants of the given
            // year.
            cls.AdditionalFilter = string.Format(" and RefYear = {0}", year);
            // The field changes only when the dialog is confirmed and a row is active; otherwise
            // it keeps its value.
            if (ShowModal(cls) && cls.GetActiveDataRow() != null)
                variant.Value = Convert.ToInt32(cls.GetActiveDataRow()["ID"]);
            cls.Dispose();
        }

        /// <summary>
        /// Выбор кода дохода источника; null, если не выбран
        /// </summary>
        protected DataRow SelectIncomesSource(int sourceId)
        {
            IncomesSourceCls cls = new IncomesSourceCls(Workplace.ActiveScheme.RootPackage.FindEntityByName(KdPlanIncomesKey));
            cls.SourceId = sourceId;
            // A cancelled dialog returns null, as does a confirmed one without an active row.
            DataRow row = ShowModal(cls) ? cls.GetActiveDataRow() : null;
            cls.Dispose();
            return row;
        }

        /// <summary>
        /// Выгрузка таблицы в Excel: файл выбирает пользователь
        /// </summary>
        protected bool ExportToExcel(object sender)
        {
            // An empty grid returns false without opening the dialog, and cancelling the dialog
            // also returns false. Otherwise the result is whatever CreateReport returns.
            if (View.ugeData.ugData.Rows.Count == 0)
                return false;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Excel 97-2003 (*.xls)|*.xls";
                // The suggested file name is the view's caption with the .xls extension.
                dialog.FileName = Caption + ".xls";
                if (dialog.ShowDialog(Workplace.WindowHandle) != DialogResult.OK)
                    return false;
                ReportBuilder builder = new ReportBuilder(null);
                builder.FileName = dialog.FileName;
                return builder.CreateReport(View.ugeData.ugData);
            }
        }
    }
}
