using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.Workplace.Gui;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Capital;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    /// <summary>
    /// список команд, выполняемых при активном плагине "Планирование источников финансирования"
    /// </summary>
    public class FillServicePlanCommand : AbstractCommand
    {
        // ссылка на детали: Информация о процентах
        const string detailKey = "bcf56dca-fe9d-492c-b313-57ebcd7e9e96";

        /// <summary>
        /// создание команды формирования детали: Информация о процентах
        /// </summary>
        public FillServicePlanCommand()
            : base()
        {
            // Ключ команды "btnFillServicePlan"
            key = "btnFillServicePlan";
            // Заголовок "Сформировать план выплаты дохода"
            caption = "Сформировать план выплаты дохода";
        }

        /// <summary>
        /// формирование детали: Информация о процентах
        /// </summary>
        public override void Run()
        {
            // ссылка на представление
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            // текущая активная строка данных
            System.Data.DataRow row = ui.GetActiveDataRow();
            //если не задана мастер-таблица   
            if (row == null || row.RowState == System.Data.DataRowState.Added)
            {
                // An Added row has no stored ID yet, so the RefCap filters below could not match
                // any detail rows for it.
                System.Windows.Forms.MessageBox.Show("Активная запись мастер-таблицы не задана или не сохранена в базу данных",
                    "Формирование детали плана выплаты дохода", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            //Если деталь 'Журнале процентов' не заполнена
            if ( Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetRowsCount("fe8ead9d-9671-4a5b-8ad2-960b864972d7", FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme,
                string.Format("RefCap = {0}", row["ID"])) == 0)
            {
                // The income plan needs the interest journal built by FillPercentsCommand (same
                // key). Each missing prerequisite stops the command, and the journal is checked
                // first.
                System.Windows.Forms.MessageBox.Show(
                    "Деталь 'Журнале процентов' не заполнена. Пожалуйста запустите мастер для заполнения этой детали", 
                    "Формирование детали плана выплаты дохода", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            //Если деталь 'План размещения' не заполнена
            if (Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetRowsCount("2ae8e70a-2065-4a8f-bd96-63c6a5f1a018", FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme,
                string.Format("RefCap = {0}", row["ID"])) == 0)
            {
                // This key is the placement plan filled by AllocationPlanCommand. The working
                // order is therefore placement plan, then interest journal, then this income plan.
                System.Windows.Forms.MessageBox.Show("Деталь 'План размещения' не заполнена", "Формирование детали плана выплаты дохода", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }

            //Вызываем форму заполнения детали
            CapitalServer server = new CapitalServer();
            // The plan is filled directly for the current source, without a wizard. The detail
            // refreshed afterwards is the income plan, not the two checked above.
            server.FillPaymentIncomePlan(new Stock(row), FinSourcePlanningNavigation.Instance.CurrentSourceID, FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme);
            ui.RefreshDetail(detailKey);
        }
    }
}
