namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Менеджер пользователей и прав.
    /// </summary>
    public interface IUsersManager
    {
        /// <summary>
        /// ID пользователя текущего подключения.
        /// </summary>
        int GetCurrentUserID();

        /// <summary>
        /// Имя пользователя текущего подключения.
        /// </summary>
        string GetCurrentUserName();

        /// <summary>
        /// Разрешена ли текущему пользователю операция над источниками данных
        /// (12001 добавление, 12002 удаление).
        /// </summary>
        bool CheckPermissionForDataSources(int operation);
    }
}
