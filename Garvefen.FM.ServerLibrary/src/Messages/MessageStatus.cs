namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Состояние сообщения у получателя (столбец MessageStatus).
    /// </summary>
    public enum MessageStatus
    {
        /// <summary>Новое, еще не прочитанное.</summary>
        New = 1,

        /// <summary>Прочитанное.</summary>
        Read = 2
    }
}
