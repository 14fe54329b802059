/*
 * Recalculates the interest journals for the current planning variant in two passes, first through
 * the planned-incomes server and then through the issued-credits server, both with -1 as the
 * second argument. A FinSourcePlanningException is shown as an error box; any other exception
 * propagates, and the finally block still stops the busy indicator.
 */
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;
using System.Windows.Forms;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalcPercentsForCreditIncomesCommand : AbstractCommand
    {
        public CalcPercentsForCreditIncomesCommand()
            : base()
        {
            key = "CalcPercentsForCreditIncomesCommand";
            caption = "Расчет журнала процентов всех договоров по всем ставкам ЦБ";
            iconKey = "ButtonGreen";

        }

        public override void Run()
        {
            try
            {
                FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StartOperation();
                FinSourcePlanningNavigation.Instance.Workplace.OperationObj.Text = "Выполнение операции...";
                // The second pass starts only if the first completed, because an exception in the
                // first call skips the rest of the try block.
                FinSourcePlanningServer svr = FinSourcePlanningServer.GetPlaningIncomesServer();
                svr.CalcPercentsForCredits(FinSourcePlanningNavigation.Instance.CurrentVariantID, -1);
                svr = FinSourcePlanningServer.GetCreditIssuedServer();
                svr.CalcPercentsForCredits(FinSourcePlanningNavigation.Instance.CurrentVariantID, -1);
                FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
                // The success message appears only after both passes finish without an exception.
                MessageBox.Show("Операция завершена успешно.", "Информация", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (FinSourcePlanningException exc)
            {
                FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
                MessageBox.Show(exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                FinSourcePlanningNavigation.Instance.Workplace.OperationObj.StopOperation();
            }
        }
    }
}
