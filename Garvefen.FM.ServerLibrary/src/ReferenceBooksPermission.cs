namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Операции над справочниками объекта прав "ReferenceBooks".
    /// </summary>
    public enum ReferenceBooksPermission
    {
        AddRecord = 28002,
        DeleteRecords = 28003,
        EditRecords = 28004,
        ClearClassifier = 28005,
        ImportClassifier = 28006,
    }
}
