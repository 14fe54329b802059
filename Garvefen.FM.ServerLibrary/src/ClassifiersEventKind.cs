namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События изменения данных классификатора в протоколе классификаторов (коды событий протокола).
    /// </summary>
    public enum ClassifiersEventKind
    {
        /// <summary>Данные изменены (загружены, очищены).</summary>
        dteImport = ClassifierLoaderKindEvents.cleSuccess,
        /// <summary>Изменение данных закончилось ошибкой.</summary>
        dteImportError = ClassifierLoaderKindEvents.cleError
    }
}
