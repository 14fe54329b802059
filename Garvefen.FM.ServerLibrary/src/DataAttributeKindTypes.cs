namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Виды атрибутов сущности. Фильтр атрибутов называет их ak*, значки - kt*:
    /// это одни и те же значения.
    /// </summary>
    public enum DataAttributeKindTypes
    {
        /// <summary>Обычный атрибут данных.</summary>
        akDefault = 0,
        ktDataAttribute = akDefault,
        /// <summary>Служебный атрибут (ссылка на источник и т.п.).</summary>
        akService = 1,
        ktComplexKey = akService,
        /// <summary>Системный атрибут (ключ ID).</summary>
        akSys = 2,
        ktSystemKey = akSys
    }
}
