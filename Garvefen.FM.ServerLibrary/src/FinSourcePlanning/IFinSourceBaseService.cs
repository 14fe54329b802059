namespace Garvefen.FM.ServerLibrary.FinSourcePlanning
{
    /// <summary>
    /// Служба раздела модуля "Источники финансирования" (кредиты, гарантии, ценные бумаги).
    /// </summary>
    public interface IFinSourceBaseService
    {
        /// <summary>
        /// Ключ объекта схемы (таблицы договоров) раздела.
        /// </summary>
        string EntityKey { get; }
    }
}
