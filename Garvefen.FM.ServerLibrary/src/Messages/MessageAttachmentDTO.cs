namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Вложение сообщения: имя файла и его содержимое.
    /// </summary>
    public class MessageAttachmentDTO
    {
        public string DocumentName { get; set; }

        public byte[] Document { get; set; }
    }
}
