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
    public class AllocationPlanCommand : AbstractCommand
    {
        // ссылка на детали: 'План размещения'
        const string detailKey = "2ae8e70a-2065-4a8f-bd96-63c6a5f1a018";

        /// <summary>
        /// создание команды формирования детали: 'План размещения'
        /// </summary>
        public AllocationPlanCommand()
            : base()
        {
            // Ключ команды "btnAllocationPlan"
            key = "btnAllocationPlan";
            // Заголовок "Сформировать план размещения"
            caption = "Сформировать план размещения";
        }

        /// <summary>
        /// формирование детали: 'План размещения'
        /// </summary>
        public override void Run()
        {
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            //если не задана мастер-таблица   
            if ((ui.ViewCtrl as BaseClsView).ugeCls.ugData.ActiveRow == null || ui.GetActiveDataRow().RowState == System.Data.DataRowState.Added)
            {
                // The null check reads the grid's active row, not GetActiveDataRow.
                // GetActiveDataRow is reached only when the grid has an active row.
                System.Windows.Forms.MessageBox.Show("Активная запись мастер-таблицы не задана или не сохранена в базу данных",
                    "Формирование детали плана размещения", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }

            //Вызываем форму заполнения детали
            CapitalServer server = new CapitalServer();
            // The plan is filled without a wizard from the active row and the navigation base
            // year. The refreshed key is the placement plan that FillServicePlanCommand requires
            // and FillPercentsCommand warns about.
            server.FillAllocationPlan(ui.GetActiveDataRow(), FinSourcePlanningNavigation.BaseYear);
            ui.RefreshDetail(detailKey);
        }
    }
}
