/*
 * Computes interest rates for the active guarantee. It first checks that the principal contract
 * detail is filled, then copies six fields of that contract into a detached row. That row goes to
 * a GuaranteeServer chosen by the contract's RefOKV and the active scheme, and afterwards a detail
 * of the view is refreshed. The workplace operation indicator is started around the server work.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// расчитывает ставки процентов
    /// </summary>
    public class CalcGuaranteePercentCommand : AbstractCommand
    {
        public CalcGuaranteePercentCommand()
        {
            key = "btnCalcPercent";
            caption = @"Расчет ставок процентов";
        }

        public override void Run()
        {
            // The cast sits outside the try block, so a non-FinSourcePlanningUI active content
            // throws InvalidCastException straight to the caller.
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            DataRow row = ui.GetActiveDataRow();
            if (row != null)
            {
                try
                {
                    // A DBNull ID makes Convert.ToInt32 throw an exception that the catch below
                    // does not handle. On an unfilled contract the method returns before
                    // StartOperation, yet the finally block still calls StopOperation.
                    if (!GuaranteeServer.PrincipalContractFilled(Convert.ToInt32(row["ID"])))
                    {
                        MessageBox.Show(WorkplaceSingleton.Workplace.WindowHandle, "Деталь 'Гарантируемый договор' не заполнена", "Гарантии", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StartOperation();
                    FinSourcePlanningNavigation.Instance.Workplace.OperationObj.Text = "Расчет ставок процентов";

                    DataRow principalContract = GuaranteeServer.GetPrincipalContract(row);
                    if (principalContract != null)
                    {
                        // NewRow gives a row with the contract table's schema that is not added to
                        // the table. Only the six columns copied below are set, and the others
                        // keep their defaults.
                        DataRow[] principalContractRow = new DataRow[1];
                        principalContractRow[0] = principalContract.Table.NewRow();
                        principalContractRow[0]["ID"] = principalContract["ID"];
                        principalContractRow[0]["StartDate"] = principalContract["StartDate"];
                        principalContractRow[0]["EndDate"] = principalContract["EndDate"];
                        principalContractRow[0]["PenaltyDebtRate"] = principalContract["PenaltyDebtRate"];
                        principalContractRow[0]["PenaltyPercentRate"] = principalContract["PenaltyPercentRate"];
                        principalContractRow[0]["CreditPercent"] = principalContract["CreditPercent"];
                        // The server is selected by the principal contract's RefOKV, not by a
                        // column of the guarantee row.
                        GuaranteeServer server = GuaranteeServer.GetGuaranteeServer(Convert.ToInt32(principalContract["RefOKV"]), FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
                        server.CalcPercents(principalContractRow, Convert.ToInt32(row["ID"]), -1, true);
                    }

                    // This runs even when no principal contract row was returned, so the detail is
                    // refreshed without any calculation.
                    ui.RefreshDetail("c1c09e58-c013-4005-9a12-aed8f2f466fd");
                }
                catch (FinSourcePlanningException ex)
                {
                    // Only FinSourcePlanningException is caught here. The indicator is stopped
                    // before the modal error box, and finally calls StopOperation once more.
                    FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
                    MessageBox.Show(ex.Message, @"Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
                }
            }
        }
    }
}
