using System.Collections.Generic;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Ассоциации сущности по ключам.
    /// </summary>
    public interface IEntityAssociationCollection : IDictionary<string, IEntityAssociation>
    {
    }
}
