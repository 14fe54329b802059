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
    public class FillTranshCommand : AbstractCommand
    {
        // ссылка на детали: Траншы ранее привлеченных ценных бумаг
        const string detailKey = "468f2b7d-a43c-49c2-807f-86738fecd8ab";

        /// <summary>
        /// создание команды формирования детали: Траншы ранее привлеченных ценных бумаг
        /// </summary>
        public FillTranshCommand()
            : base()
        {
            // Ключ команды "btnFillTransh"
            key = "btnFillTransh";
            // Заголовок "Сформировать транши ранее привлеченных ценных бумаг"
            caption = "Сформировать транши";
        }

        /// <summary>
        /// формирование детали: Траншы ранее привлеченных ценных бумаг
        /// </summary>
        public override void Run()
        {
            // The || short-circuits, so GetActiveDataRow is called only when the grid has an
            // active row. A row still in the Added state has no stored record, so the wizard is
            // not started for it.
            FinSourcePlanningUI ui = (FinSourcePlanningUI)WorkplaceSingleton.Workplace.ActiveContent;
            //если не задана мастер-таблица   
            if ((ui.ViewCtrl as BaseClsView).ugeCls.ugData.ActiveRow == null || ui.GetActiveDataRow().RowState == System.Data.DataRowState.Added)
            {
                System.Windows.Forms.MessageBox.Show("Активная запись мастер-таблицы не задана или не сохранена в базу данных",
                    "Формирование детали траншей", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            //Вызываем форму заполнения детали
            CapitalServer server = new CapitalServer();
            CapitalTranshCreateWizard fillWizard = new CapitalTranshCreateWizard(server, ui.GetActiveDataRow());
            fillWizard.ShowDialog();
            // This runs after the modal wizard closes, whether it finished or was cancelled, so
            // the tranche detail is reloaded in both cases.
            ui.RefreshDetail(detailKey);
        }
    }
}
