namespace Garvefen.FM.Client.Common.Gui
{
    /// <summary>
    /// Окно (вкладка) главного окна, в котором показано содержимое.
    /// </summary>
    public interface IWorkplaceWindow
    {
        /// <summary>
        /// Делает вкладку активной.
        /// </summary>
        void SelectWindow();
    }
}
