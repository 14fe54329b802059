/*
 * Base class and concrete commands that run a calculation for the active contract in the active
 * credit window. The base Run checks that a saved contract is selected, then calls the subclass
 * Run with the window, its planning server and the contract row. When the subclass returns true,
 * the base Run refreshes the detail named by detailKey. The subclasses compute attraction,
 * interest, main-debt and service plans; two of them use modal wizards, and cancelling a wizard
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// Команда над активным кредитным договором активного окна: расчет сервером договора, затем
    /// показ детали detailKey с результатом. Ошибки расчета показываются сообщением.
    /// </summary>
    public abstract class CreditCommand : AbstractCommand
    {
        /// <summary>Ключ детали, в которую пишет расчет.</summary>
        protected string detailKey;

        /// <summary>
        /// A cast of the active workplace content; it throws InvalidCastException when the active
        /// window is not a credit window.
        /// </summary>
        protected BaseCreditUI ActiveUI
        {
            get { return (BaseCreditUI)WorkplaceSingleton.Workplace.ActiveContent; }
        }

        public override void Run()
        {
            BaseCreditUI ui = ActiveUI;
            DataRow row = ui.GetActiveDataRow();
            // Added rows are not yet in the database, so calculations on them are refused.
            if (row == null || row.RowState == DataRowState.Added)
            {
                MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Выберите сохраненный договор.", caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                // False from the subclass means it was cancelled or did its own refreshing, so the
                // detail is left alone.
                if (!Run(ui, ui.GetFinSourcePlanningServer(), row))
                    return;
            }
            catch (FinSourcePlanningException e)
            {
                // Only FinSourcePlanningException is turned into a warning here; other exceptions
                // propagate to the caller.
                MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, e.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Read after the subclass Run, so a subclass may set detailKey during its calculation.
            // Null means no detail refresh.
            if (detailKey != null)
                ui.RefreshDetail(detailKey);
        }

        /// <summary>Расчет по договору row; false - расчет отменен.</summary>
        protected abstract bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row);

        /// <summary>Сообщения расчета по договорам (номер договора - текст), если они есть.</summary>
        protected static void ShowMessages(Dictionary<string, string> messages, string caption)
        {
            // An empty dictionary shows nothing. Otherwise each contract number and text become
            // one line, so two entries give two "Договор key: text" lines in one message box.
            if (messages.Count == 0)
                return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> message in messages)
                lines.Add(string.Format("Договор {0}: {1}", message.Key, message.Value));
            MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, string.Join(Environment.NewLine, lines.ToArray()), caption,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>План привлечения (предоставления): одна запись на сумму и срок договора.</summary>
    public class CalcAttractionPlanCommand : CreditCommand
    {
        public CalcAttractionPlanCommand(string caption)
        {
            // No detailKey is set, so the base Run refreshes nothing after this calculation.
            key = "CalcAttractionPlanCommand";
            this.caption = caption;
        }

        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            server.CalcAttractionPlan(server.GetCredit(row), FinSourcePlanningNavigation.BaseYear);
            return true;
        }
    }

    /// <summary>Журнал ставок процентов договора по журналу ставок ЦБ.</summary>
    public class CalcPercentCommand : CreditCommand
    {
        public CalcPercentCommand()
        {
            key = "CalcPercentCommand";
            caption = "Расчет журнала ставок процентов";
        }

        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            server.CalcPercents(new DataRow[] { row }, -1, false);
            return true;
        }
    }

    /// <summary>План погашения основного долга по параметрам мастера.</summary>
    public class CalcAcquittanceMainPlanCommand : CreditCommand
    {
        public CalcAcquittanceMainPlanCommand()
        {
            key = "CalcAcquittanceMainPlanCommand";
            caption = "План погашения основного долга";
        }

        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            Credit credit = server.GetCredit(row);
            using (MainDebtPlanWizard wizard = new MainDebtPlanWizard(credit, ui.HasFactAttractionData()))
            {
                // Cancelling the wizard returns false, so nothing is calculated and no refresh
                // follows.
                if (wizard.ShowDialog(WorkplaceSingleton.Workplace.WindowHandle) != DialogResult.OK)
                    return false;
                // The window's form comment and date are then taken from the same parameters used
                // for the calculation.
                server.CalculateAcquittanceMainPlan(credit, wizard.Params);
                ui.FormComment = wizard.Params.CalculationName;
                ui.FormDate = wizard.Params.FormDate;
            }
            return true;
        }
    }

    /// <summary>План обслуживания долга (проценты и комиссии), рассчитанный мастером.</summary>
    public class CalcServicePlanCommand : CreditCommand
    {
        public CalcServicePlanCommand()
        {
            key = "CalcServicePlanCommand";
            caption = "План обслуживания долга";
        }

        protected override bool Run(BaseCreditUI ui, FinSourcePlanningServer server, DataRow row)
        {
            using (CreditServicePlanWizard wizard = new CreditServicePlanWizard(server, server.GetCredit(row)))
            {
                // План считает сам мастер; без расчета версии у него нет.
                wizard.ShowDialog(WorkplaceSingleton.Workplace.WindowHandle);
                // Returning false here also skips the detail refresh in the base Run.
                if (wizard.FormComment == null)
                    return false;
                ui.FormComment = wizard.FormComment;
                ui.FormDate = wizard.FormDate;
            }
            return true;
        }
    }
}
