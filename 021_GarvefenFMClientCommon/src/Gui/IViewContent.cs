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
    }
}
