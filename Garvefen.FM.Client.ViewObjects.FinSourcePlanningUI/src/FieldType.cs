namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Тип столбца в мастер-таблице
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Реквизиты источников финансирования
        /// </summary>
        ftMain = 0,

        /// <summary>
        /// расчетные данные
        /// </summary>
        ftCalc = 1
    }
}
