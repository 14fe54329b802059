using System.Data;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.ViewObjects.AssociatedCLSUI.BaseCls;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.BorrowingVolume
{
    /// <summary>
    /// Определение объема заимствований: результаты расчета (f_S_VolumeHoldings). Рассчитанные
    /// строки добавляются в таблицу экрана и сохраняются кнопкой грида.
    /// </summary>
    public class BorrowingVolumeUI : BaseClsUI
    {
        public BorrowingVolumeUI(IEntity entity)
            : base(entity, entity.ObjectKey + "_if")
        {
        }

        /// <summary>Убирает строки с экрана, не удаляя их на сервере.</summary>
        public void ClearData()
        {
            dsObjData.Tables[0].Clear();
        }

        /// <summary>Добавляет рассчитанную строку как новую.</summary>
        public void AddData(DataRow row)
        {
            dsObjData.Tables[0].Rows.Add(row.ItemArray);
            vo.ugeCls.BurnChangesDataButtons(true);
        }

        /// <summary>Строки расчета на экране (для отчета).</summary>
        public DataTable GetBorrowingData()
        {
            return dsObjData.Tables[0];
        }
    }
}
