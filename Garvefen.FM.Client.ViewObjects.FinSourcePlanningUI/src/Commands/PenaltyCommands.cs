/*
 * Penalty commands built on CreditCommand: the calculate commands pass a set of contract rows and
 * the base year to a server method and show the returned messages under the command's caption,
 * while the wizard commands open a dialog for the active row. Two virtual hooks divide the work:
 * Rows picks the contracts (the active row only, or every row of its table), and Calculate picks
 * the server method (main debt or interest). Subclasses combine the two, so the ForAll variants
 * override only Rows and the percent variants override only Calculate.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>Пени за просрочку возврата основного долга по активному договору.</summary>
    public class CalculatePenaltiesMainDebtCommand : CreditCommand
    {
        public CalculatePenaltiesMainDebtCommand()
        {
            key = "CalculatePenaltiesMainDebtCommand";
            caption = "Пени за просрочку возврата - Рассчитать";
        }

        /// <summary>
        /// Every calculate command takes this one path; which contracts and which server method are
        /// used depends only on the Rows and Calculate overrides.
        /// </summary>
        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            ShowMessages(Calculate(server, Rows(row)), caption);
            return true;
        }

        /// <summary>Договоры расчета: активный.</summary>
        protected virtual DataRow[] Rows(DataRow row)
        {
            return new DataRow[] { row };
        }

        protected virtual Dictionary<string, string> Calculate(FinSourcePlanningServer server, DataRow[] rows)
        {
            return server.CalculatePenaltiesMainDebt(rows, FinSourcePlanningNavigation.BaseYear);
        }
    }

    /// <summary>Пени за просрочку возврата основного долга по всем договорам окна.</summary>
    public class CalculatePenaltiesMainDebtForAllCommand : CalculatePenaltiesMainDebtCommand
    {
        public CalculatePenaltiesMainDebtForAllCommand()
        {
            key = "CalculatePenaltiesMainDebtForAllCommand";
            caption = "Пени за просрочку возврата - Пересчитать для всех";
        }

        protected override DataRow[] Rows(DataRow row)
        {
            // DataTable.Select() with no filter returns every current row of the table the active
            // row belongs to, so the calculation covers all contracts loaded in the window; rows
            // marked Deleted are left out.
            return row.Table.Select();
        }
    }

    /// <summary>Пени за просрочку уплаты процентов по активному договору.</summary>
    public class CalculatePenaltiesForPercentCommand : CalculatePenaltiesMainDebtCommand
    {
        public CalculatePenaltiesForPercentCommand()
        {
            key = "CalculatePenaltiesForPercentCommand";
            caption = "Пени за просрочку уплаты процентов - Рассчитать";
        }

        protected override Dictionary<string, string> Calculate(FinSourcePlanningServer server, DataRow[] rows)
        {
            // Only the server method differs from the main-debt command; the contract set still
            // comes from Rows, which is the active row here.
            return server.CalculatePenaltiesPlanService(rows, FinSourcePlanningNavigation.BaseYear);
        }
    }

    /// <summary>Пени за просрочку уплаты процентов по всем договорам окна.</summary>
    public class CalculatePenaltiesForPercentForAllCommand : CalculatePenaltiesForPercentCommand
    {
        public CalculatePenaltiesForPercentForAllCommand()
        {
            key = "CalculatePenaltiesForPercentForAllCommand";
            caption = "Пени за просрочку уплаты процентов - Пересчитать для всех";
        }

        /// <summary>
        /// This override is the same as in the main-debt ForAll command; inheriting from the
        /// percent command keeps the interest calculation.
        /// </summary>
        protected override DataRow[] Rows(DataRow row)
        {
            return row.Table.Select();
        }
    }

    /// <summary>Мастер начисления пени по активному договору.</summary>
    public abstract class PenaltyWizardCommand : CreditCommand
    {
        protected abstract void ShowWizard(FinSourcePlanningServer planningServer, DataRow activeRow);

        /// <summary>
        /// Wizard commands run no calculation themselves; all the work happens inside the dialog
        /// opened by ShowWizard.
        /// </summary>
        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            ShowWizard(server, row);
            return true;
        }
    }

    /// <summary>Мастер начисления пени за просрочку уплаты процентов (или основного долга).</summary>
    public class PercentPenaltyWizardCommand : PenaltyWizardCommand
    {
        public PercentPenaltyWizardCommand()
        {
            key = "PercentPenaltyWizardCommand";
            caption = "Мастер начисления пени за просрочку уплаты процентов";
        }

        /// <summary>Пени по основному долгу (иначе - по процентам).</summary>
        public bool IsMainDebt { get; set; }

        protected override void ShowWizard(FinSourcePlanningServer planningServer, DataRow activeRow)
        {
            // The wizard receives the server, the active row, the base year and IsMainDebt.
            // IsMainDebt is false by default, so unless it is set the wizard handles interest
            // penalties. The using block disposes the form once the modal dialog closes.
            using (CalculatePenaltiesWizard wizard = new CalculatePenaltiesWizard(planningServer, activeRow, FinSourcePlanningNavigation.BaseYear, IsMainDebt))
                wizard.ShowDialog(WorkplaceSingleton.Workplace.WindowHandle);
        }
    }
}
