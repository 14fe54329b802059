using System.Collections.Generic;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Настройки столбцов грида по имени столбца.
    /// </summary>
    public class GridColumnsStates : Dictionary<string, GridColumnState>
    {
        /// <summary>Добавляет настройки столбца под его именем.</summary>
        public void Add(GridColumnState state)
        {
            Add(state.ColumnName, state);
        }
    }
}
