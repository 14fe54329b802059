using System;
using System.Collections.Generic;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Порядок добавления связей в DSV: по таблице первичного ключа, затем по таблице внешнего
    /// ключа и имени связи.
    /// </summary>
    public class RelationComparer : IComparer<RelationInfo>
    {
        public int Compare(RelationInfo x, RelationInfo y)
        {
            int result = string.Compare(x.PrimaryKey.TableName, y.PrimaryKey.TableName, StringComparison.Ordinal);
            if (result == 0)
                result = string.Compare(x.ForeignKey.TableName, y.ForeignKey.TableName, StringComparison.Ordinal);
            return result != 0 ? result : string.Compare(x.Name, y.Name, StringComparison.Ordinal);
        }
    }
}
