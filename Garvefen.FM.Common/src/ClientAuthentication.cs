namespace Garvefen.FM.Common
{
    /// <summary>
    /// Пользователь, под которым клиент подключен к серверу; задается главным окном при подключении.
    /// </summary>
    public static class ClientAuthentication
    {
        public static int UserID { get; set; }

        public static string UserName { get; set; }
    }
}
