namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Операции над справочниками объекта прав "FinSourcePlaning".
    /// </summary>
    public enum FinSourcePlanningPermission
    {
        AddRecord = 27002,
        DeleteRecords = 27003,
        EditRecords = 27004,
        ClearClassifier = 27005,
        ImportClassifier = 27006,
    }
}
