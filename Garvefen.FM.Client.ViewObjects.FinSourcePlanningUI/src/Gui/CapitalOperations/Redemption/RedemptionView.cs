/*
 * Builds the bond-redemption form in code: one scrolling top-down column of bold group captions,
 * caption-and-editor rows and panels of choice buttons, plus a docked toolbar with two combos and
 * five buttons. Every control is a public field created with the instance, so the constructor only
 * configures and places them. The Name values it assigns match the field names. The order of calls
 * in the constructor is the order on screen.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.Redemption
{
    /// <summary>
    /// Вид расчета выкупа облигаций: панель инструментов (выпуск, расчеты, команды), параметры
    /// выпуска на дату выкупа, цена и доходность, итоги выкупа.
    /// </summary>
    public class RedemptionView : BaseView
    {
        /// <summary>
        /// Created with the instance; the constructor docks it and adds its tools.
        /// </summary>
        public UltraToolbarsManager ToolbarsManager = new UltraToolbarsManager();

        /// <summary>
        /// Field initializers run before the constructor body, so Row and Choices receive ready
        /// controls to configure.
        /// </summary>
        public UltraDateTimeEditor RedemptionDate = new UltraDateTimeEditor();
        public UltraDateTimeEditor StartCpnDate = new UltraDateTimeEditor();
        public UltraNumericEditor CouponRate = new UltraNumericEditor();
        public UltraNumericEditor Nom = new UltraNumericEditor();
        public UltraNumericEditor Cpn = new UltraNumericEditor();
        public UltraNumericEditor AI = new UltraNumericEditor();
        /// <summary>
        /// Passed with 0 decimals and read-only, so it shows whole numbers only.
        /// </summary>
        public UltraNumericEditor MaxCapitalsCount = new UltraNumericEditor();

        public RadioButton rb1 = new RadioButton();
        public RadioButton rb2 = new RadioButton();
        public RadioButton rbRub = new RadioButton();
        public UltraNumericEditor YTM = new UltraNumericEditor();
        public UltraNumericEditor CP = new UltraNumericEditor();
        public UltraNumericEditor CPRub = new UltraNumericEditor();
        public UltraNumericEditor DiffPCNom = new UltraNumericEditor();
        /// <summary>
        /// This is a CheckBox, not a radio button. Choices accepts it because it casts every
        /// control to ButtonBase.
        /// </summary>
        public CheckBox IsCalcCP = new CheckBox();
        public UltraNumericEditor CostServLn = new UltraNumericEditor();

        public RadioButton rb3 = new RadioButton();
        public RadioButton rb4 = new RadioButton();
        /// <summary>
        /// TotalCount and TotalSum are the only editable editors in the totals group; the other
        /// totals are read-only.
        /// </summary>
        public UltraNumericEditor TotalCount = new UltraNumericEditor();
        public UltraNumericEditor TotalSum = new UltraNumericEditor();
        public UltraNumericEditor TotalNom = new UltraNumericEditor();
        public UltraNumericEditor TotalDiffPCNom = new UltraNumericEditor();
        public UltraNumericEditor TotalAI = new UltraNumericEditor();
        public UltraNumericEditor TotalCostServLn = new UltraNumericEditor();
        public UltraNumericEditor TotalCpn = new UltraNumericEditor();
        public UltraNumericEditor Economy = new UltraNumericEditor();

        /// <summary>
        /// The single column that every Group, Row and Choices call appends to.
        /// </summary>
        private readonly FlowLayoutPanel table;

        public RedemptionView()
        {
            table = new FlowLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.AutoScroll = true;
            table.FlowDirection = FlowDirection.TopDown;
            // TopDown flow with WrapContents off keeps every item in one column; AutoScroll adds a
            // scroll bar when the column is taller than the view.
            table.WrapContents = false;
            table.Padding = new Padding(8);

            Group("Выпуск на дату выкупа");
            // Date editors go through the Control overload, which only names, sizes and places
            // them. Numeric editors take the five-argument overload.
            Row("Дата выкупа", "RedemptionDate", RedemptionDate);
            Row("Начало купонного периода", "StartCpnDate", StartCpnDate);
            // Decimals set both the numeric type and the display precision: CouponRate has 2
            // places, YTM 4, CP 3, and the counts 0.
            Row("Купонная ставка, %", "CouponRate", CouponRate, 2, true);
            Row("Номинал 1 облигации (непогашенный), руб.", "Nom", Nom, 2, true);
            Row("Купон текущего периода на 1 облигацию, руб.", "Cpn", Cpn, 2, true);
            Row("НКД на 1 облигацию, руб.", "AI", AI, 2, true);
            Row("Количество размещенных облигаций, шт.", "MaxCapitalsCount", MaxCapitalsCount, 0, true);

            Group("Цена и доходность");
            Choices(rb1, "rb1", "Рассчитать доходность по цене", rb2, "rb2", "Рассчитать цену по доходности, %",
                rbRub, "rbRub", "Рассчитать цену по доходности, руб.");
            Row("Эффективная доходность к погашению, %", "YTM", YTM, 4, false);
            Row("Цена выкупа (без НКД), % от номинала", "CP", CP, 3, false);
            Row("Цена выкупа 1 облигации (без НКД), руб.", "CPRub", CPRub, 2, false);
            Row("Разница между ценой и номиналом, руб.", "DiffPCNom", DiffPCNom, 2, true);
            Choices(IsCalcCP, "IsCalcCP", "Рассчитать цену по расходам на обслуживание");
            Row("Итого расходы на обслуживание при выкупе 1 облигации, руб.", "CostServLn", CostServLn, 2, true);

            Group("Итоги выкупа");
            Choices(rb3, "rb3", "Рассчитать количество по объему средств", rb4, "rb4", "Рассчитать объем средств по количеству");
            Row("Количество выкупаемых облигаций, шт.", "TotalCount", TotalCount, 0, false);
            Row("Объем временно свободных средств, руб.", "TotalSum", TotalSum, 2, false);
            Row("Номинал выкупаемых облигаций, руб.", "TotalNom", TotalNom, 2, true);
            Row("Разница между ценой и номиналом, руб.", "TotalDiffPCNom", TotalDiffPCNom, 2, true);
            Row("НКД, руб.", "TotalAI", TotalAI, 2, true);
            Row("Расходы на обслуживание при выкупе, руб.", "TotalCostServLn", TotalCostServLn, 2, true);
            Row("Купоны выкупаемых облигаций до погашения, руб.", "TotalCpn", TotalCpn, 2, true);
            Row("Экономия, руб.", "Economy", Economy, 2, true);

            // StartCpnDate is shown but cannot be edited.
            StartCpnDate.Enabled = false;

            Controls.Add(table);
            ToolbarsManager.DockWithinContainer = this;
            UltraToolbar toolbar = ToolbarsManager.Toolbars.AddToolbar("Redemption");
            // One array feeds both steps. AddRange registers the tools with the manager, and each
            // tool is then placed on the toolbar by its Key, which must already be registered.
            ToolBase[] tools =
            {
                Combo("OfficialNumber", "Выпуск"), Button("NewCalculation", "Новый расчет"), Combo("Calculations", "Расчеты"),
                Button("SaveCalculation", "Сохранить расчет"), Button("DeleteCalculation", "Удалить расчет"),
                Button("Calculate", "Рассчитать"), Button("CreateReport", "Отчет")
            };
            ToolbarsManager.Tools.AddRange(tools);
            foreach (ToolBase tool in tools)
            {
                toolbar.Tools.AddTool(tool.Key);
            }
        }

        private void Group(string caption)
        {
            Label label = new Label();
            label.Text = caption;
            label.AutoSize = true;
            // Uses a bold copy of the view's Font; the 10 px top padding separates groups.
            label.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
            label.Padding = new Padding(0, 10, 0, 2);
            table.Controls.Add(label);
        }

        /// <summary>
        /// Переключатели (кнопка, имя, надпись, ...) на своей панели: переключатели одной панели
        /// исключают друг друга.
        /// </summary>
        private void Choices(params object[] buttons)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.TopDown;
            panel.AutoSize = true;
            // The 20 px left margin indents the choice panel under its group caption.
            panel.Margin = new Padding(20, 0, 3, 0);
            // Arguments come in triples of control, name and text, so their count must be a
            // multiple of 3. For example, six arguments give i = 0 and 3; a short tail indexes
            // past the end.
            for (int i = 0; i < buttons.Length; i += 3)
            {
                ButtonBase button = (ButtonBase)buttons[i];
                button.Name = (string)buttons[i + 1];
                button.Text = (string)buttons[i + 2];
                button.AutoSize = true;
                // Each call builds a new parent panel: rb1, rb2 and rbRub form one group, and rb3
                // and rb4 another.
                panel.Controls.Add(button);
            }
            table.Controls.Add(panel);
        }

        private void Row(string caption, string name, Control editor)
        {
            FlowLayoutPanel row = new FlowLayoutPanel();
            row.AutoSize = true;
            row.WrapContents = false;
            row.Margin = new Padding(0);
            Label label = new Label();
            label.Text = caption;
            label.Width = 400;
            // The label is 400 px wide, and its 6 px top padding lines its text up with the 160 px
            // editor beside it.
            label.Padding = new Padding(0, 6, 0, 0);
            editor.Name = name;
            editor.Width = 160;
            // Справа от поля - место для значка предупреждения.
            editor.Margin = new Padding(3, 3, 24, 3);
            row.Controls.Add(label);
            row.Controls.Add(editor);
            table.Controls.Add(row);
        }

        private void Row(string caption, string name, UltraNumericEditor editor, int decimals, bool readOnly)
        {
            // Zero decimals switch the editor to integer, as for TotalCount and MaxCapitalsCount;
            // any other value gives a decimal editor with that many places.
            editor.NumericType = decimals == 0 ? NumericType.Integer : NumericType.Decimal;
            editor.DecimalPlaces = decimals;
            // All numeric rows share the same bounds of fifteen nines either way.
            editor.MinValue = -999999999999999m;
            editor.MaxValue = 999999999999999m;
            editor.ThousandsSeparator = true;
            editor.ReadOnly = readOnly;
            // Numeric setup happens first; naming and placement are left to the general overload.
            Row(caption, name, editor);
        }

        private static ToolBase Button(string key, string caption)
        {
            ButtonTool tool = new ButtonTool(key);
            tool.SharedProps.Caption = caption;
            return tool;
        }

        private static ToolBase Combo(string key, string caption)
        {
            ComboBoxTool tool = new ComboBoxTool(key);
            tool.SharedProps.Caption = caption;
            // Both toolbar combos are 200 px wide.
            tool.SharedProps.Width = 200;
            return tool;
        }
    }
}
