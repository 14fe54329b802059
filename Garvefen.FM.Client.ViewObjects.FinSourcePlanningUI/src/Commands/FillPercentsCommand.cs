/*
 * Fills the interest-rate journal detail of the active securities record through PercentsWizard
 * and then refreshes that detail. The record must exist and be saved. The placement plan and
 * nominal repayment plan details are checked first; if either has no rows for the record, the user
 * is warned and may still go on.
 */
using System.Text;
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
    public class FillPercentsCommand : AbstractCommand
    {
        // ссылка на детали: Информация о процентах
        const string detailKey = "fe8ead9d-9671-4a5b-8ad2-960b864972d7";

        /// <summary>
        /// создание команды формирования детали: Информация о процентах
        /// </summary>
        public FillPercentsCommand()
            : base()
        {
            // Ключ команды "btnPercents"
            key = "btnPercents";
            // Заголовок "Сформировать журнал ставок процентов"
            caption = "Сформировать журнал ставок процентов";
        }

        /// <summary>
        /// формирование детали: Информация о процентах
        /// </summary>
        public override void Run()
        {
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            System.Data.DataRow row = ui.GetActiveDataRow();
            //если не задана мастер-таблица   
            if (row == null || row.RowState == System.Data.DataRowState.Added)
            {
                System.Windows.Forms.MessageBox.Show("Активная запись мастер-таблицы не задана или не сохранена в базу данных",
                    "Формирование детали журнала ставок процентов", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            //Если нет необходимых данных для заполнения детали
            StringBuilder sb = new StringBuilder();
            // Detail rows are counted with the filter "RefCap = <ID>"; this key is the placement
            // plan detail, the same one AllocationPlanCommand fills.
            if (Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetRowsCount("2ae8e70a-2065-4a8f-bd96-63c6a5f1a018", FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme,
                string.Format("RefCap = {0}", row["ID"])) == 0)
            {
                sb.AppendLine("Деталь 'План размещения' не заполнена");
            }
            // This key is the nominal repayment plan detail, the same one
            // PayingOffNominalPlanCommand fills.
            if (Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Utils.GetRowsCount("b4576b34-a1b5-4368-b731-a386118a9672", FinSourcePlanningNavigation.Instance.Workplace.ActiveScheme,
                string.Format("RefCap = {0}", row["ID"])) == 0)
            {
                sb.AppendLine("Деталь 'План погашения номинальной стоимости' не заполнена");
            }
            // Both missing details are collected into one message, so the user answers a single
            // question; answering No cancels the command.
            if (sb.Length > 0)
            {
                sb.AppendLine("Продолжить формирование детали?");
                if (MessageBox.Show(sb.ToString(), "Формирование детали журнала ставок процентов", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Information) == DialogResult.No)
                {
                    return;
                }
            }
            //Вызываем форму заполнения детали
            
            PercentsWizard wizard = new PercentsWizard(row);
            // The wizard is modal; the detail is refreshed after it closes whether or not it saved
            // anything.
            wizard.ShowDialog();
            ui.RefreshDetail(detailKey);
        }
    }
}
