using System.Collections.Generic;

namespace Garvefen.FM.Client.Components
{
    /// <summary>
    /// Настройки столбцов грида по имени столбца.
    /// </summary>
    public class GridColumnsStates : Dictionary<string, GridColumnState>
    {
    }
}
