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
    public class PayingOffNominalPlanCommand : AbstractCommand
    {
        // ссылка на детали: Информация о процентах
        const string detailKey = "b4576b34-a1b5-4368-b731-a386118a9672";

        /// <summary>
        /// создание команды формирования детали: Информация о процентах
        /// </summary>
        public PayingOffNominalPlanCommand()
            : base()
        {
            // Ключ команды "btnPayingOffNominalPlan"
            key = "btnPayingOffNominalPlan";
            // Заголовок "Сформировать план погашения номинальной стоимости"
            caption = "Сформировать план погашения номинальной стоимости";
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
                // An Added row is not stored yet, so no detail rows could reference its ID.
                System.Windows.Forms.MessageBox.Show("Активная запись мастер-таблицы не задана или не сохранена в базу данных",
                    "Формирование детали плана погашения номинальной стоимости", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            //Вызываем форму заполнения детали
            NominalValueRepaymentPlanWizard wizard = new NominalValueRepaymentPlanWizard(row);
            wizard.ShowDialog();
            // The refreshed key is the detail that FillPercentsCommand checks as 'План погашения
            // номинальной стоимости'. It is reloaded after the wizard closes, even on cancel.
            ui.RefreshDetail(detailKey);
        }
    }
}
