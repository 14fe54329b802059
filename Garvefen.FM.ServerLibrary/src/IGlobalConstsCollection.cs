using System.Data;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Коллекция глобальных констант по идентификатору (Name). Добавления, изменения и удаления
    /// копятся и записываются на сервер в ApplyChanges; CancelChanges их отбрасывает.
    /// </summary>
    public interface IGlobalConstsCollection
    {
        /// <summary>
        /// Константы вида constsType: ID, NAME, CAPTION, DESCRIPTION, VALUE, CONSTVALUETYPE,
        /// CONSTCATEGORY, CONSTTYPE.
        /// </summary>
        void GetData(GlobalConstsTypes constsType, ref DataTable table);

        bool ContainsKey(string name);

        IGlobalConst this[string name] { get; }

        /// <summary>
        /// Есть ли константа с наименованием caption; id - ее ID.
        /// </summary>
        bool ContainCaption(string caption, ref int id);

        /// <summary>
        /// Следующее значение генератора ID констант.
        /// </summary>
        int GetGeneratorValue();

        IGlobalConst AddNew(int id, string name);

        void Remove(string name);

        /// <summary>
        /// Записывает накопленные изменения на сервер.
        /// </summary>
        void ApplyChanges();

        /// <summary>
        /// Отбрасывает накопленные изменения.
        /// </summary>
        void CancelChanges();
    }
}
