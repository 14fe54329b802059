using System.Collections.Generic;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Таблица или представление DSV. Для представления TableNameDictionary сопоставляет таблицы
    /// его запроса с их псевдонимами.
    /// </summary>
    public class TableInfo
    {
        public TableInfo()
        {
        }

        public TableInfo(string name, string queryDefinition)
        {
            Name = name;
            QueryDefinition = queryDefinition;
        }

        public string Name { get; set; }
        public string QueryDefinition { get; set; }
        public string Expression { get; set; }
        public string ExpressionName { get; set; }
        public TableType TableType { get; set; }
        public Dictionary<string, string> TableNameDictionary { get; set; } = new Dictionary<string, string>();
    }
}
