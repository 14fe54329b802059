namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Ассоциация: ссылка сущности данных на сущность-справочник.
    /// </summary>
    public interface IEntityAssociation : ICommonDBObject
    {
        /// <summary>Тип ассоциации.</summary>
        AssociationClassTypes AssociationClassType { get; }

        /// <summary>Ссылающаяся сущность.</summary>
        IEntity RoleData { get; }

        /// <summary>Сущность, на которую ссылаются.</summary>
        IEntity RoleBridge { get; }

        /// <summary>
        /// Атрибут объекта RoleData, ссылающийся на RoleBridge.
        /// </summary>
        IDataAttribute RoleDataAttribute { get; }
    }
}
