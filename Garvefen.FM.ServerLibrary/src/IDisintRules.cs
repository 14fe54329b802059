namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Нормативы распределения доходов по уровням бюджетов.
    /// </summary>
    public interface IDisintRules
    {
        /// <summary>
        /// Распределяет данные варианта variantId (доходы без распределения по уровням) источника
        /// года year по уровням бюджетов в вариант variantForSplit; при variantForSplit = -1
        /// создается новый вариант, его ID возвращается в variantForSplit.
        /// </summary>
        /// <param name="variantId">Вариант с данными без распределения</param>
        /// <param name="variantType">Вид варианта</param>
        /// <param name="estimate">true - распределяется оценка, false - прогноз</param>
        /// <param name="variantForSplit">Вариант для распределенных данных</param>
        /// <param name="year">Год источника данных</param>
        void SplitData(int variantId, int variantType, bool estimate, ref int variantForSplit, int year);

        /// <summary>
        /// Распределяет данные в существующий вариант variantForSplit.
        /// </summary>
        void SplitData(int variantId, int variantType, bool estimate, int variantForSplit, int year);
    }
}
