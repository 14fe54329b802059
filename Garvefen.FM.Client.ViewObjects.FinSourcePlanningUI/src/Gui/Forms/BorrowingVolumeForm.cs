/*
 * Dialog for the parameters of the borrowing volume calculation, reachable only through
 * ShowVariantForm because the constructor is private. The form shows the current values, and
 * Accept only checks that the four numeric fields parse. After OK, ShowVariantForm parses them
 * again and writes them back through the ref parameters, together with the chosen budget type.
 */
using System;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Forms
{
    /// <summary>
    /// Параметры расчета объема заимствований: варианты доходов и расходов, курсы валют, данные бюджета.
    /// </summary>
    public class BorrowingVolumeForm : CreditParamsForm
    {
        private readonly TextBox incomes;
        private readonly TextBox outcomes;
        private readonly TextBox euro;
        private readonly TextBox dollar;
        private readonly ComboBox budgetType;

        private BorrowingVolumeForm(string variantCaption, int incomesVariant, int outcomesVariant,
            BorrowingVolumeBudgetType type, decimal euroRate, decimal dollarRate)
            : base("Расчет необходимого объема заимствований")
        {
            // The variant caption is shown read-only and is not returned.
            AddText("Variant", "Вариант ИФ", variantCaption).ReadOnly = true;
            incomes = AddText("IncomesVariant", "Вариант доходов (ID)", incomesVariant);
            outcomes = AddText("OutcomesVariant", "Вариант расходов (ID)", outcomesVariant);
            euro = AddText("EuroRate", "Курс евро", euroRate);
            dollar = AddText("DollarRate", "Курс доллара", dollarRate);
            // Offers every BorrowingVolumeBudgetType value and preselects the one passed in.
            budgetType = AddChoice("BudgetType", "Данные бюджета текущего года", Enum.GetValues(typeof(BorrowingVolumeBudgetType)), type);
        }

        /// <summary>
        /// Parses the fields only to validate them. A bad value raises FormatException with the
        /// field caption and keeps the dialog open.
        /// </summary>
        protected override void Accept()
        {
            Number<int>(incomes, "Вариант доходов (ID)");
            Number<int>(outcomes, "Вариант расходов (ID)");
            Number<decimal>(euro, "Курс евро");
            Number<decimal>(dollar, "Курс доллара");
        }

        public static bool ShowVariantForm(IWin32Window owner, bool modal, string variantCaption,
            ref int incomesVariant, ref int outcomesVariant, ref int borrowVariant, ref BorrowingVolumeBudgetType type,
            ref decimal euroRate, ref decimal dollarRate)
        {
            using (BorrowingVolumeForm form = new BorrowingVolumeForm(variantCaption, incomesVariant, outcomesVariant, type, euroRate, dollarRate))
            {
                // On cancel, returns false and leaves every ref argument as it came in.
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return false;
                // No caption is needed here because Accept has already parsed the same texts
                // successfully.
                incomesVariant = Number<int>(form.incomes, string.Empty);
                outcomesVariant = Number<int>(form.outcomes, string.Empty);
                euroRate = Number<decimal>(form.euro, string.Empty);
                dollarRate = Number<decimal>(form.dollar, string.Empty);
                type = (BorrowingVolumeBudgetType)form.budgetType.SelectedItem;
                return true;
            }
        }
    }
}
