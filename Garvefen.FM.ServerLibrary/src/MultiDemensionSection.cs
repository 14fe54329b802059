namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Определяет список редактируемых операций.
    /// </summary>
    public enum MultiDemensionSection
    {
        /// <summary>
        /// Permission code for displaying a multidimensional section, separate from cube display at
        /// 37001.
        /// </summary>
        Display = 38001,
    }
}
