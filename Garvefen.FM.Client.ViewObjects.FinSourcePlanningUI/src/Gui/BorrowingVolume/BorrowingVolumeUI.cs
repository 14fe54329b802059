using System.Data;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.Workplace.Services;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.BorrowingVolume
{
    /// <summary>
    /// Определение объема заимствований: результаты расчета (f_S_VolumeHoldings). Рассчитанные
    /// строки добавляются в таблицу экрана и сохраняются под выбранным названием; кнопка отчета
    /// строит отчет по строкам экрана.
    /// </summary>
    public class BorrowingVolumeUI : CalculationBaseUI
    {
        public BorrowingVolumeUI(IEntity entity)
            : base(entity)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            CommandService.AttachToolbarTool(new BorrowingValumeReportCommand(), vo.ugeCls.utmMain.Toolbars[0])
                .SharedProps.AppearancesSmall.Appearance.Image = il.Images[1];
        }

        /// <summary>Строки расчета на экране (для отчета).</summary>
        public DataTable GetBorrowingData()
        {
            return GetData();
        }
    }
}
