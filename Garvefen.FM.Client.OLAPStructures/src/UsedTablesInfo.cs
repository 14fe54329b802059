using System.Collections.Generic;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Таблицы хранилища, которые используют объекты многомерной базы.
    /// </summary>
    public class UsedTablesInfo
    {
        public List<TableInfo> Tables { get; set; } = new List<TableInfo>();

        public int Count
        {
            get { return Tables.Count; }
        }
    }
}
