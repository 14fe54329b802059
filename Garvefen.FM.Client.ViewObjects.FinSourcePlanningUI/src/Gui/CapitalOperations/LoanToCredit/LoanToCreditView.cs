/*
 * Builds the loan-to-credit calculator screen in code: a docked toolbar with two combos and five
 * command buttons, and a tab control with three pages. Public fields expose every editor, radio
 * button, label and the grid so that other code can read and fill them. The layout helpers share a
 * y cursor passed by ref; each helper adds a caption at x 12 and a control at x 330, then moves
 * the cursor down. Whether a field is read-only is fixed here by the readOnly flag of its Number
 * call.
 */
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredit
{
    /// <summary>
    /// Представление калькулятора замены облигационного займа кредитом: панель инструментов
    /// (выпуск, сохраненные расчеты, команды), закладки "Облигационный заем", "Кредит" и
    /// "План обслуживания кредита". Имена редакторов - имена параметров расчета.
    /// </summary>
    public class LoanToCreditView : BaseView
    {
        /// <summary>
        /// Tools are registered under string keys and then placed on the toolbar by the same keys.
        /// A key must therefore match in both lists inside InitializeComponent.
        /// </summary>
        public UltraToolbarsManager ToolbarsManager;
        public UltraTabControl TabControl;

        // облигационный заем
        public UltraDateTimeEditor RedemptionDate, StartCpnDate, DateDischarge;
        /// <summary>
        /// CouponRate, Cpn, Nom, AI, DiffPCNom and CostServLn are created read-only; CP, CPRub and
        /// YTM are editable.
        /// </summary>
        public UltraNumericEditor CouponRate, Cpn, Nom, AI, CP, CPRub, YTM, DiffPCNom, CostServLn;
        public RadioButton rb1, rb2, rbRub;

        // кредит
        public UltraCombo CreditAttraction;
        public UltraDateTimeEditor StartCrdtDate, EndCrdtDate;
        public UltraCheckEditor IsCalcRate, IsCalcFrmRSum;
        /// <summary>
        /// CrdtRate, CostServCrdt, CrdtSum, RepaymentSum and Count are editable; ServCrdt and
        /// MaxCapitalsCount are read-only. MaxCapitalsCount alone is switched to integer.
        /// </summary>
        public UltraNumericEditor CrdtRate, CostServCrdt, ServCrdt, CrdtSum, RepaymentSum, Count, MaxCapitalsCount;
        public UltraNumericEditor TotalNom, TotalCpnInc, TotalDiffPCNom, TotalServCrdt, TotalCostServ;
        public RadioButton rb3, rb4;
        /// <summary>
        /// l1 and l2 are placed at y - 22 because Radio has already moved y 26 down past rb4. That
        /// puts them 4 px below rb4's top, on its row.
        /// </summary>
        public UltraLabel l1, l2;

        // план обслуживания кредита
        public UltraGrid CreditServisePlanGrid;

        public LoanToCreditView()
        {
            InitializeComponent();
        }

        public override string Text
        {
            get { return "Замена облигационного займа кредитом"; }
        }

        /// <summary>
        /// Controls are added between SuspendLayout and ResumeLayout(false), so the view is not
        /// laid out after each addition. Each page restarts the cursor at y = 12.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            TabControl = new UltraTabControl { Name = "TabControl", Dock = DockStyle.Fill };
            Controls.Add(TabControl);

            ToolbarsManager = new UltraToolbarsManager();
            ToolbarsManager.DockWithinContainer = this;
            ComboBoxTool regNum = new ComboBoxTool("RegNum");
            regNum.SharedProps.Caption = "Выпуск ценных бумаг";
            regNum.SharedProps.Width = 150;
            ComboBoxTool calculations = new ComboBoxTool("Calculations");
            calculations.SharedProps.Caption = "Сохраненные расчеты";
            calculations.SharedProps.Width = 220;
            ToolbarsManager.Tools.AddRange(new ToolBase[]
            {
                regNum, calculations, Button("NewCalculation", "Новый расчет"), Button("Calculate", "Рассчитать"),
                Button("SaveCalculation", "Сохранить расчет"), Button("DeleteCalculation", "Удалить расчет"),
                Button("CreateReport", "Отчет")
            });
            UltraToolbar toolbar = ToolbarsManager.Toolbars.AddToolbar("LoanToCredit");
            foreach (string key in new[] { "RegNum", "Calculations", "NewCalculation", "Calculate", "SaveCalculation", "DeleteCalculation", "CreateReport" })
                toolbar.Tools.AddTool(key);

            // облигационный заем
            Control page = Page("Loan", "Облигационный заем");
            int y = 12;
            RedemptionDate = Date(page, "RedemptionDate", "Дата выкупа", ref y);
            StartCpnDate = Date(page, "StartCpnDate", "Дата начала купонного периода", ref y);
            StartCpnDate.Enabled = false;
            DateDischarge = Date(page, "DateDischarge", "Дата погашения займа", ref y);
            CouponRate = Number(page, "CouponRate", "Ставка купона, %", "nnn.nn", true, ref y);
            Cpn = Number(page, "Cpn", "Купонный доход на 1 облигацию, руб.", "nnnnnnnnn.nnnn", true, ref y);
            Nom = Number(page, "Nom", "Номинал 1 облигации на дату выкупа, руб.", "nnnnnnnnn.nn", true, ref y);
            AI = Number(page, "AI", "НКД на 1 облигацию, руб.", "nnnnnnnnn.nn", true, ref y);
            rb1 = Radio(page, "rb1", "Задана цена выкупа, рассчитывается доходность", ref y);
            rb2 = Radio(page, "rb2", "Задана доходность, рассчитывается цена выкупа", ref y);
            // The calculator treats rbRub as it treats rb2; it offers the two choices above only.
            rbRub = new RadioButton { Name = "rbRub", Visible = false };
            page.Controls.Add(rbRub);
            CP = Number(page, "CP", "Цена выкупа (без НКД), % от номинала", "nnn.nnnn", false, ref y);
            CPRub = Number(page, "CPRub", "Цена выкупа на 1 облигацию (без НКД), руб.", "nnnnnnnnn.nn", false, ref y);
            YTM = Number(page, "YTM", "Эффективная доходность к погашению, %", "nn.nnnn", false, ref y);
            DiffPCNom = Number(page, "DiffPCNom", "Разница между ценой выкупа и номиналом, руб.", "-nnnnnnnnn.nn", true, ref y);
            CostServLn = Number(page, "CostServLn", "Расходы на обслуживание займа на 1 облигацию, руб.", "nnnnnnnnn.nn", true, ref y);

            // кредит
            page = Page("Credit", "Кредит");
            y = 12;
            page.Controls.Add(Label("Кредит привлекается", y));
            CreditAttraction = new UltraCombo { Name = "CreditAttraction", Location = new Point(330, y), Width = 330 };
            page.Controls.Add(CreditAttraction);
            y += 28;
            StartCrdtDate = Date(page, "StartCrdtDate", "Дата привлечения кредита", ref y);
            EndCrdtDate = Date(page, "EndCrdtDate", "Дата погашения кредита", ref y);
            IsCalcRate = Check(page, "IsCalcRate", "Ставка по кредиту рассчитывается по расходам на обслуживание", ref y);
            CrdtRate = Number(page, "CrdtRate", "Ставка по кредиту, %", "nnn.nn", false, ref y);
            CostServCrdt = Number(page, "CostServCrdt", "Расходы на обслуживание кредита на 1 облигацию, руб.", "nnnnnnnnn.nn", false, ref y);
            ServCrdt = Number(page, "ServCrdt", "Проценты по кредиту на 1 облигацию, руб.", "nnnnnnnnn.nn", true, ref y);
            rb3 = Radio(page, "rb3", "Количество выкупаемых облигаций рассчитывается", ref y);
            IsCalcFrmRSum = Check(page, "IsCalcFrmRSum", "от денежных средств на выкуп (иначе от размера кредита)", ref y);
            IsCalcFrmRSum.Left += 20;
            CrdtSum = Number(page, "CrdtSum", "Размер кредита, руб.", "nnnnnnnnnnnn.nn", false, ref y);
            RepaymentSum = Number(page, "RepaymentSum", "Денежные средства на выкуп, руб.", "nnnnnnnnnnnn.nn", false, ref y);
            // rb4's caption is two labels; a click on either checks it.
            rb4 = Radio(page, "rb4", string.Empty, ref y);
            rb4.Width = 20;
            l1 = new UltraLabel { Name = "l1", Text = "Количество выкупаемых облигаций задано,", Location = new Point(32, y - 22), AutoSize = true };
            l2 = new UltraLabel { Name = "l2", Text = "рассчитываются размер кредита и средства на выкуп", Location = new Point(300, y - 22), AutoSize = true };
            page.Controls.Add(l1);
            page.Controls.Add(l2);
            Count = Number(page, "Count", "Количество выкупаемых облигаций", "nnnnnnnnnnnn.nn", false, ref y);
            MaxCapitalsCount = Number(page, "MaxCapitalsCount", "Количество размещенных облигаций", "nnnnnnnnnnnn", true, ref y);
            MaxCapitalsCount.NumericType = NumericType.Integer;
            y += 8;
            page.Controls.Add(Label("Итого:", y));
            y += 24;
            TotalNom = Number(page, "TotalNom", "Номинальная стоимость, руб.", "nnnnnnnnnnnn.nn", true, ref y);
            TotalCpnInc = Number(page, "TotalCpnInc", "НКД, руб.", "nnnnnnnnnnnn.nn", true, ref y);
            TotalDiffPCNom = Number(page, "TotalDiffPCNom", "Разница между ценой выкупа и номиналом, руб.", "-nnnnnnnnnnnn.nn", true, ref y);
            TotalServCrdt = Number(page, "TotalServCrdt", "Проценты по кредиту, руб.", "nnnnnnnnnnnn.nn", true, ref y);
            TotalCostServ = Number(page, "TotalCostServ", "Расходы на обслуживание кредита, руб.", "nnnnnnnnnnnn.nn", true, ref y);

            // план обслуживания кредита
            page = Page("CreditServisePlan", "План обслуживания кредита");
            CreditServisePlanGrid = new UltraGrid { Name = "CreditServisePlanGrid", Dock = DockStyle.Fill };
            page.Controls.Add(CreditServisePlanGrid);
            ResumeLayout(false);
        }

        private static ButtonTool Button(string key, string caption)
        {
            // The caption is set on SharedProps, so it shows on every instance of the tool.
            ButtonTool tool = new ButtonTool(key);
            tool.SharedProps.Caption = caption;
            return tool;
        }

        private Control Page(string key, string text)
        {
            // Creates the page and its tab together and returns the page as the parent for later
            // controls. AutoScroll lets a long page such as Credit scroll.
            UltraTabPageControl page = new UltraTabPageControl { Name = "utpc" + key, AutoScroll = true };
            TabControl.Tabs.Add(new UltraTab { Key = key, Text = text, TabPage = page });
            return page;
        }

        private static Label Label(string text, int y)
        {
            // The caption sits 3 px lower than an editor on the same y so the texts line up.
            // AutoEllipsis cuts captions wider than 310 px, which end before the editor column at
            // 330.
            return new UltraLabel { Text = text, Location = new Point(12, y + 3), Size = new Size(310, 18), AutoEllipsis = true };
        }

        private static UltraDateTimeEditor Date(Control page, string name, string caption, ref int y)
        {
            UltraDateTimeEditor editor = new UltraDateTimeEditor { Name = name, Location = new Point(330, y), Width = 150 };
            page.Controls.Add(Label(caption, y));
            page.Controls.Add(editor);
            // Editor rows step 28 px; Radio and Check rows step 26.
            y += 28;
            return editor;
        }

        /// <summary>
        /// Числовой редактор; его границы шире предела проверок калькулятора (999 999 999 999),
        /// так что значение за пределом редактор принимает, а проверки отмечают
        /// </summary>
        private static UltraNumericEditor Number(Control page, string name, string caption, string mask, bool readOnly, ref int y)
        {
            UltraNumericEditor editor = new UltraNumericEditor { Name = name, Location = new Point(330, y), Width = 150, ReadOnly = readOnly };
            editor.NumericType = NumericType.Decimal;
            editor.MinValue = -9999999999999999m;
            editor.MaxValue = 9999999999999999m;
            // The mask limits the digits that can be typed; a leading minus, as in DiffPCNom and
            // TotalDiffPCNom, allows negative values.
            editor.MaskInput = mask;
            page.Controls.Add(Label(caption, y));
            page.Controls.Add(editor);
            y += 28;
            return editor;
        }

        private static RadioButton Radio(Control page, string name, string text, ref int y)
        {
            // Width 470 lets the text span both the caption and editor columns.
            RadioButton radio = new RadioButton { Name = name, Text = text, Location = new Point(12, y), Width = 470 };
            page.Controls.Add(radio);
            y += 26;
            return radio;
        }

        private static UltraCheckEditor Check(Control page, string name, string text, ref int y)
        {
            UltraCheckEditor check = new UltraCheckEditor { Name = name, Text = text, Location = new Point(12, y), Width = 470 };
            page.Controls.Add(check);
            y += 26;
            return check;
        }
    }
}
