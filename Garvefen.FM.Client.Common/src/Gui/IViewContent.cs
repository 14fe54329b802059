namespace Garvefen.FM.Client.Common.Gui
{
    /// <summary>
    /// Содержимое вкладки главного окна.
    /// </summary>
    public interface IViewContent
    {
        /// <summary>
        /// Ключ, по которому вкладка ищется среди открытых.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Вкладка, в которой показано содержимое; null, пока оно не открыто.
        /// </summary>
        IWorkplaceWindow WorkplaceWindow { get; }
    }
}
