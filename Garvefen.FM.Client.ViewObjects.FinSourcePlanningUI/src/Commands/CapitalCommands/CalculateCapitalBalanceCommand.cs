/*
 * Command that shows the debt remainder of the active master record as of 1 January of the
 * navigation base year. The value is computed by the capital server passed in at construction.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Capital;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands.CapitalCommands
{
    /// <summary>
    /// Расчет остатка долга по активному выпуску ценных бумаг на начало базового года.
    /// </summary>
    public class CalculateCapitalBalanceCommand : AbstractCommand
    {
        private readonly CapitalServer server;

        public CalculateCapitalBalanceCommand(CapitalServer server)
        {
            this.server = server;
            key = "btnCalculateCapitalBalance";
            caption = "Остаток долга";
        }

        public override void Run()
        {
            // The cast assumes the active content is a FinSourcePlanningUI; anything else throws
            // InvalidCastException.
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            // A record still in Added state has no database row yet, so the server calculation is
            // refused for it.
            if (row == null || row.RowState == DataRowState.Added)
            {
                MessageBox.Show("Активная запись мастер-таблицы не задана или не сохранена в базу данных",
                    "Расчет остатка долга", MessageBoxButtons.OK);
                return;
            }
            DateTime date = new DateTime(FinSourcePlanningNavigation.BaseYear, 1, 1);
            // The format ##,##0.00 prints group separators and two decimals using the current
            // culture. For example, 1234567.891 becomes 1,234,567.89 where the separator is a
            // comma.
            MessageBox.Show(string.Format("Остаток долга на {0:d}: {1:##,##0.00}", date, server.GetDebtRemainder(row, date)),
                "Расчет остатка долга", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
