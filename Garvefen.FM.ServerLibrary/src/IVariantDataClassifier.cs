namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Сообщение сервера о ходе операции над вариантом.
    /// </summary>
    public delegate void VariantListenerDelegate(string message);

    /// <summary>
    /// Классификатор вариантов: записи - варианты, на которые ссылаются данные.
    /// </summary>
    public interface IVariantDataClassifier : IClassifier
    {
        /// <summary>
        /// Удаляет вариант вместе с данными, которые на него ссылаются.
        /// </summary>
        void DeleteVariant(int variantID, VariantListenerDelegate listener);

        /// <summary>
        /// Копирует вариант вместе с данными; возвращает ID копии.
        /// </summary>
        int CopyVariant(int variantID, VariantListenerDelegate listener);

        /// <summary>
        /// Закрывает вариант от изменений.
        /// </summary>
        void LockVariant(int variantID);

        /// <summary>
        /// Открывает вариант для изменений.
        /// </summary>
        void UnlockVariant(int variantID);
    }
}
