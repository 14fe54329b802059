/*
 * Defines the command keyed AddSourceDataRow. Run expects a DDEIndicatorsUI to be the workplace's
 * active content, since the cast throws otherwise, and appends a new row to the first band of its
 * source-data grid.
 */
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DDE;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DDE.Commands
{
    /// <summary>
    /// Добавляет новую запись в блоке исходных данных "Задания на обработку ДДЕ"
    /// </summary>
    public class AddSourceDataRowCommand : AbstractCommand
    {
        public AddSourceDataRowCommand()
        {
            key = "AddSourceDataRow";
            caption = "Добавить новую запись";
        }

        public override void Run()
        {
            DDEIndicatorsUI indicators = (DDEIndicatorsUI)Garvefen.FM.Client.Workplace.Gui.WorkplaceSingleton.Workplace.ActiveContent;
            indicators.ViewObject.ugeSourceData.ugData.DisplayLayout.Bands[0].AddNew();
        }
    }
}
