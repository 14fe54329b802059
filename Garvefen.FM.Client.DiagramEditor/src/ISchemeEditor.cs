extern alias ClientCommon;

using ClientCommon::Garvefen.FM.Client.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Дизайнер схемы, в котором открыт редактор диаграмм: схема, дерево объектов и индикатор
    /// операций. Реализуется программой, создающей редактор.
    /// </summary>
    public interface ISchemeEditor
    {
        /// <summary>Схема сервера.</summary>
        IScheme Scheme { get; }

        /// <summary>Индикатор длительной операции.</summary>
        IOperation Operation { get; }

        /// <summary>Перечитывает пакет с этим ключом в дереве объектов.</summary>
        void RefreshPackage(string key);

        /// <summary>Выделяет объект с этим ключом в дереве объектов.</summary>
        void SelectObject(string key, bool expand);

        /// <summary>Имя объекта схемы с этим ключом в дереве объектов.</summary>
        string GetNameByServerName(string key);

        /// <summary>Объект схемы по имени в дереве объектов; null, если его нет.</summary>
        object GetObjectByPathName(string name);
    }
}
