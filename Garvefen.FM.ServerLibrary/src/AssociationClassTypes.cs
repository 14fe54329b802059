namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Типы ассоциаций между сущностями.
    /// </summary>
    public enum AssociationClassTypes
    {
        /// <summary>Ссылка на классификатор данных.</summary>
        actLink,
        /// <summary>Сопоставление классификатора данных с сопоставимым.</summary>
        actBridge,
        /// <summary>Сопоставление двух сопоставимых классификаторов.</summary>
        actBridge2Bridge,
        /// <summary>Многие ко многим.</summary>
        actManyToMany,
        /// <summary>Мастер-деталь.</summary>
        actMasterDetail
    }
}
