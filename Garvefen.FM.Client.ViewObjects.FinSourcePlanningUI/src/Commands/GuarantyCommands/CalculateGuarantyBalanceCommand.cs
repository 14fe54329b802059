/*
 * Reads the active contract row, asks the guarantee server chosen by that row's RefOKV currency to
 * calculate and store the current balance for the row's ID, shows the result in a message box and
 * then refreshes the view. When no row is active, the command does nothing.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands.GuarantyCommands
{
    /// <summary>
    /// Остаток задолженности по активной гарантии (сервером валюты гарантии): записывается в
    /// гарантию и показывается сообщением.
    /// </summary>
    public class CalculateGuarantyBalanceCommand : AbstractCommand
    {
        public CalculateGuarantyBalanceCommand()
        {
            key = "CalculateGuarantyBalanceCommand";
            caption = "Расчет остатка задолженности";
        }

        public override void Run()
        {
            // The cast assumes the active workplace content is a FinSourcePlanningUI; any other
            // content makes it throw InvalidCastException.
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row == null)
                return;
            GuaranteeServer server = GuaranteeServer.GetGuaranteeServer(Convert.ToInt32(row["RefOKV"]), WorkplaceSingleton.Workplace.ActiveScheme);
            decimal balance = server.FillCurrentBalance(WorkplaceSingleton.Workplace.ActiveScheme, row["ID"]);
            // A balance of -1 is the marker for "not calculated"; any other value, for example
            // 1234.5, is shown by {0:N2} with two decimals as 1,234.50, using the current
            // culture's separators.
            MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, balance == -1
                ? "Остаток не рассчитан: нет фактов привлечения, погашения или исполнения по гарантии"
                : string.Format("Остаток задолженности по гарантии: {0:N2}", balance), "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Refresh runs after the message so that the grid rereads the balance written into the
            // guarantee.
            ui.Refresh();
        }
    }
}
