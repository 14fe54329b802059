using System.Collections.Generic;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Атрибуты сущности по именам.
    /// </summary>
    public interface IDataAttributeCollection : IDictionary<string, IDataAttribute>
    {
    }
}
