namespace Garvefen.FM.ServerLibrary.FinSourcePlanning
{
    /// <summary>
    /// Данные бюджета текущего года для расчета объема заимствований.
    /// </summary>
    public enum BorrowingVolumeBudgetType
    {
        /// <summary>Консолидированный бюджет (данные ИБ не читаются)</summary>
        bvbtConsolidated,
        /// <summary>Факт (кварталы)</summary>
        Fact,
        /// <summary>Исполнение (месяцы)</summary>
        Charge,
        /// <summary>Оценка (год)</summary>
        Estimate
    }
}
