namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Тип значения атрибута (и глобальной константы).
    /// </summary>
    public enum DataAttributeTypes
    {
        dtInteger = 0,
        dtFloat = 1,
        dtChar = 2,
        dtString = 3,
        dtBoolean = 4,
        dtDate = 5,
        dtDateTime = 6,

        /// <summary>Дробное число: то же, что dtFloat.</summary>
        dtDouble = dtFloat
    }
}
