namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Выбор записи классификатора в модальном окне.
    /// </summary>
    public interface IClsManager
    {
        /// <summary>
        /// Показывает записи классификатора clsKey с выделенной записью currentId; при выборе
        /// записи (true) newId - ее ID. sourceId и sourceYear - источник данных записей (-1 - любой).
        /// </summary>
        bool ShowClsModal(string clsKey, int currentId, int sourceId, int sourceYear, ref object newId);
    }
}
