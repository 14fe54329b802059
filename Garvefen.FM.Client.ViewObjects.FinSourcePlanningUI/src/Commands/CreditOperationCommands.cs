/*
 * Commands for credit contracts: moving a contract between active and archive, computing the
 * exchange difference on a currency credit, computing and storing the main debt remainder, and
 * mass calculation of service plans. The remainder is computed in one place,
 * CalculateDebtCommand.GetDebt, from the server's attraction and repayment facts. The exchange
 * difference and fill commands reuse it. Commands that refresh the window themselves return false,
 * so the base CreditCommand.Run does not also refresh a detail.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// Перевод договора из действующих в архив и обратно (объект договоров creditObjectKey).
    /// </summary>
    public class CreditVariantTransferCommand : CreditCommand
    {
        /// <summary>
        /// Name of the contract entity looked up when the variant changes; the constructor here
        /// does not assign it.
        /// </summary>
        protected string creditObjectKey;

        public CreditVariantTransferCommand()
        {
            key = "VariantTransfer";
            caption = "Перевод договора из одного варианта в другой";
        }

        /// <summary>Договор активного окна любого раздела (кредиты, ценные бумаги) - без сервера расчетов.</summary>
        public override void Run()
        {
            // Replaces the base check so that any FinSourcePlanningUI window works, not only a
            // credit window, and no planning server is requested.
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row == null || row.RowState == DataRowState.Added)
                MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Выберите сохраненный договор.", caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                Transfer(ui, row);
        }

        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            return Transfer(ui, row);
        }

        private bool Transfer(FinSourcePlanningUI ui, DataRow row)
        {
            // RefVariant 0 marks an active contract, which goes to the archive; any other value
            // moves the contract back to the active ones.
            bool toArchive = Convert.ToInt32(row["RefVariant"]) == 0;
            string confirm = toArchive ? "Договор будет перенесен в архив. Продолжить?" : "Договор будет перенесен в действующие договора. Продолжить?";
            if (MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, confirm, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return false;
            IScheme scheme = WorkplaceSingleton.Workplace.ActiveScheme;
            Utils.SetNewVariant(row, scheme.RootPackage.FindEntityByName(creditObjectKey), scheme);
            // The window is refreshed here and false is returned, so the base Run does not also
            // refresh a detail.
            ui.Refresh();
            return false;
        }
    }

    /// <summary>
    /// Курсовая разница по кредиту в валюте: остаток долга в валюте на сегодня, умноженный на
    /// разницу последнего курса и курса договора, записью детали detailKey.
    /// </summary>
    public class CalculateCurrencyDiffCommand : CreditCommand
    {
        public CalculateCurrencyDiffCommand(string detailKey)
        {
            key = "CalculateCurrencyDiffCommand";
            caption = "Расчет курсовой разницы";
            this.detailKey = detailKey;
        }

        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            Credit credit = server.GetCredit(row);
            // RefOKV -1 marks a ruble contract, which has no exchange difference.
            if (credit.RefOKV == -1)
                throw new FinSourcePlanningException("Курсовая разница считается только по договору в валюте.");
            decimal lastRate = Utils.GetLastCurrencyExchange(DateTime.Today, credit.RefOKV);
            // A zero rate is treated as no rate found in the currency rate classifier.
            if (lastRate == 0)
                throw new FinSourcePlanningException("В справочнике \"Курсы валют\" нет курса валюты договора.");
            // Example: a contract rate of 90, a last rate of 92.5 and a currency debt of 1000 give
            // rateDiff 2.5 and an amount of 2500.00. The amount is rounded to two decimals with
            // midpoints away from zero, and the rate difference is passed as invariant text, 2.5.
            decimal rateDiff = lastRate - Convert.ToDecimal(row["ExchangeRate"]);
            decimal debt = CalculateDebtCommand.GetDebt(server, row);
            server.FillCurrencyDiff(Math.Round(debt * rateDiff, 2, MidpointRounding.AwayFromZero), rateDiff.ToString(CultureInfo.InvariantCulture),
                FinSourcePlanningNavigation.BaseYear, credit.StartDate, DateTime.Today, credit);
            return true;
        }
    }

    /// <summary>Остаток основного долга по договору на сегодня: привлечено по факту минус погашено.</summary>
    public class CalculateDebtCommand : CreditCommand
    {
        public CalculateDebtCommand()
        {
            key = "CalculateDebtCommand";
            caption = "Расчет остатка основного долга";
        }

        /// <summary>Остаток долга в валюте договора (для рублевого - в рублях).</summary>
        internal static decimal GetDebt(FinSourcePlanningServer server, DataRow credit)
        {
            // Ruble contracts (RefOKV -1) sum the Sum column and currency contracts sum
            // CurrencySum. The result is the attracted total minus the repaid total.
            int id = Convert.ToInt32(credit["ID"]);
            string sum = Convert.ToInt32(credit["RefOKV"]) == -1 ? "Sum" : "CurrencySum";
            return Total(server.GetAttractFact(id), sum) - Total(server.GetDebtFact(id), sum);
        }

        private static decimal Total(DataTable facts, string sum)
        {
            // Only non-null amounts dated today or earlier count. Attractions of 1000 today and
            // 500 tomorrow with a repayment of 300 give 1000 - 300 = 700.
            decimal total = 0;
            foreach (DataRow fact in facts.Rows)
                if (!fact.IsNull(sum) && Convert.ToDateTime(fact["FactDate"]) <= DateTime.Today)
                    total += Convert.ToDecimal(fact[sum]);
            return total;
        }

        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle,
                string.Format("Остаток основного долга по договору {0} на {1:d}: {2:N2}", row["Num"], DateTime.Today, GetDebt(server, row)),
                caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // The command only shows information, so false avoids a detail refresh.
            return false;
        }
    }

    /// <summary>Записывает остаток основного долга на сегодня в договоры окна (колонка DebtRemainder).</summary>
    public class FillDebtRemainderCommand : CreditCommand
    {
        public FillDebtRemainderCommand()
        {
            key = "FillDebtRemainderCommand";
            caption = "Заполнить остаток основного долга";
        }

        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            // The entity behind the window's presentation key supplies the table name for the
            // update.
            IEntity credits = WorkplaceSingleton.Workplace.ActiveScheme.RootPackage.FindEntityByName(ui.GetPresentationKey());
            // Updates every row of the active row's table, one query per row, with the remainder
            // as of today; the connection is disposed when the loop ends.
            using (IDatabase db = WorkplaceSingleton.Workplace.ActiveScheme.SchemeDWH.DB)
                foreach (DataRow credit in row.Table.Select())
                    db.ExecQuery(string.Format("update {0} set DebtRemainder = ? where ID = ?", credits.FullDBName), QueryResultTypes.NonQuery,
                        new DbParameterDescriptor("DebtRemainder", CalculateDebtCommand.GetDebt(server, credit)),
                        new DbParameterDescriptor("ID", credit["ID"]));
            // Refreshes the window to show the stored values; returning false then skips the
            // detail refresh.
            ui.Refresh();
            return false;
        }
    }

    /// <summary>Новая версия расчета активной детали окна.</summary>
    public class AddNewPercentCalculation : AbstractCommand
    {
        public AddNewPercentCalculation()
        {
            key = "AddNewPercentCalculation";
            caption = "Новый расчет";
        }

        public override void Run()
        {
            ((FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent).AddNewPlanCalculation();
        }
    }

    /// <summary>
    /// План обслуживания долга (по годам) всех предоставленных кредитов варианта того же вида, что
    /// активный договор.
    /// </summary>
    public class MassCalculateServicePlanCommand : CreditCommand
    {
        public MassCalculateServicePlanCommand()
        {
            key = "MassCalculateServicePlanCommand";
            caption = "План обслуживания долга по всем договорам";
        }

        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            // Calculated for the window's variant, the base year and the credit type of the active
            // contract, through a static server call rather than the window's server instance.
            FinSourcePlanningServer.MassCalculatePlanService(ui.RefVariant, FinSourcePlanningNavigation.BaseYear,
                (CreditsTypes)Convert.ToInt32(row["RefSTypeCredit"]), WorkplaceSingleton.Workplace.ActiveScheme);
            // Set before returning true so that the base Run refreshes this detail after the mass
            // calculation. The value stays set for later runs of this command.
            detailKey = "ed7684bc-9390-4d54-8d73-bd35dd29d46d";
            return true;
        }
    }
}
