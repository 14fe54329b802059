namespace Garvefen.FM.Client.Common.Gui
{
    /// <summary>
    /// Раскладка вкладок главного окна.
    /// </summary>
    public interface IWorkplaceLayout
    {
        /// <summary>
        /// Активная вкладка или null.
        /// </summary>
        IViewContent ActiveContent { get; }
    }
}
