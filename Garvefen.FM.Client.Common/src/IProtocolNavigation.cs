namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Панель "Протоколы", какой ее видит Workplace.
    /// </summary>
    public interface IProtocolNavigation
    {
        /// <summary>
        /// Новое встраиваемое представление протоколов; освобождается вызывающим.
        /// </summary>
        IInplaceProtocolView ProtocolsInplacer();
    }
}
