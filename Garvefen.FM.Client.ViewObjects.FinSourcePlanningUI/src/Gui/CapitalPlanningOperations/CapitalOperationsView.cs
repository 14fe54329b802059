/*
 * Builds the loan placement planning view: a three-column table of caption, editor and optional
 * "рассчитать" radio button docked at the top, and a toolbar with an issue combo and a calculate
 * button. The editors and radio buttons are public fields, so code outside the view reads and
 * fills them. Each radio button carries its CalculatedValue in Tag, and each numeric indicator
 * editor is named after that value, so a handler can tell which indicator is marked for
 * calculation. The placement date and nominal are display-only: the date editor is disabled and
 * the nominal is read-only.
 */
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalPlanningOperations
{
    /// <summary>
    /// Вид планирования размещения займа: выпуск и расчет на панели инструментов, дата размещения,
    /// номинал и четыре показателя, из которых отмеченный рассчитывается по остальным.
    /// </summary>
    public class CapitalOperationsView : BaseView
    {
        public UltraToolbarsManager ToolbarsManager = new UltraToolbarsManager();
        public UltraDateTimeEditor StartDate = new UltraDateTimeEditor();
        public UltraNumericEditor Nom = new UltraNumericEditor();
        public UltraNumericEditor CouponR = new UltraNumericEditor();
        public UltraNumericEditor YTM = new UltraNumericEditor();
        public UltraNumericEditor CurrPriceRur = new UltraNumericEditor();
        public UltraNumericEditor CurrPricePercent = new UltraNumericEditor();
        public RadioButton rbCouponR = new RadioButton();
        public RadioButton rbYTM = new RadioButton();
        public RadioButton rbCurrPriceRur = new RadioButton();
        public RadioButton rbCurrPricePercent = new RadioButton();

        public CapitalOperationsView()
        {
            // AutoSize together with top docking makes the table as tall as its rows instead of
            // filling the whole view.
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Top;
            table.AutoSize = true;
            table.ColumnCount = 3;
            table.Padding = new Padding(8);
            StartDate.Name = "StartDate";
            StartDate.Enabled = false;
            Nom.Name = "Nom";
            Nom.ReadOnly = true;
            // Rows appear in call order because the table fills its cells left to right, one row
            // after another.
            AddRow(table, "Дата размещения", StartDate, null, null);
            AddRow(table, "Номинал облигации, руб.", Nom, null, null);
            AddRow(table, "Ставка купона, % годовых", CouponR, rbCouponR, CalculatedValue.CouponR);
            AddRow(table, "Доходность к погашению, % годовых", YTM, rbYTM, CalculatedValue.YTM);
            AddRow(table, "Цена размещения, руб.", CurrPriceRur, rbCurrPriceRur, CalculatedValue.CurrPriceRur);
            AddRow(table, "Цена размещения, % от номинала", CurrPricePercent, rbCurrPricePercent, CalculatedValue.CurrPricePercent);
            // Допустимая цена размещения - до 200 % номинала: выше редактор подсвечивается.
            CurrPricePercent.Tag = 200m;
            Controls.Add(table);

            UltraToolbar toolbar = new UltraToolbar("CapitalOperations");
            ComboBoxTool issues = new ComboBoxTool("OfficialNumber");
            issues.SharedProps.Caption = "Выпуск";
            ButtonTool calculate = new ButtonTool("Calculate");
            calculate.SharedProps.Caption = "Рассчитать";
            // Tools are first registered with the manager and then placed on the toolbar by key,
            // so the keys "OfficialNumber" and "Calculate" must match the tool names given above.
            ToolbarsManager.Tools.AddRange(new ToolBase[] { issues, calculate });
            ToolbarsManager.Toolbars.Add(toolbar);
            toolbar.Tools.AddTool("OfficialNumber");
            toolbar.Tools.AddTool("Calculate");
            // Docking the manager within this view puts the toolbar onto the view itself.
            ToolbarsManager.DockWithinContainer = this;
        }

        /// <summary>
        /// Appends one three-cell row. Numeric editors get a decimal range of ±999 999 999 999 with
        /// four decimal places. An editor with no name yet takes the name of its CalculatedValue,
        /// so CouponR becomes "CouponR", while Nom keeps the name set before the call. choice and
        /// value belong together: rows without a radio button pass null for both.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, string caption, Control editor, RadioButton choice, CalculatedValue? value)
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            UltraNumericEditor numeric = editor as UltraNumericEditor;
            if (numeric != null)
            {
                if (numeric.Name == string.Empty)
                    numeric.Name = value.ToString();
                numeric.NumericType = NumericType.Decimal;
                numeric.MinValue = -999999999999m;
                numeric.MaxValue = 999999999999m;
                numeric.DecimalPlaces = 4;
            }
            table.Controls.Add(label);
            table.Controls.Add(editor);
            if (choice != null)
            {
                // The radio name is "rb" plus the value, for example "rbYTM". Tag holds the
                // CalculatedValue itself so handlers can read it back.
                choice.Name = "rb" + value;
                choice.Text = "рассчитать";
                choice.Tag = value;
                choice.AutoSize = true;
                table.Controls.Add(choice);
            }
            else
            {
                // The filler label keeps three controls per row, so the next caption starts in the
                // first column.
                table.Controls.Add(new Label());
            }
        }

        public override string Text
        {
            get { return "Размещение займа"; }
        }
    }
}
