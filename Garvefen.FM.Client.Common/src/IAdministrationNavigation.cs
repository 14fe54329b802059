namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Панель навигации администрирования, как ее видит главное окно.
    /// </summary>
    public interface IAdministrationNavigation
    {
        /// <summary>
        /// Новое представление прав пользователей и групп; владеет им вызвавший.
        /// </summary>
        IInplaceTasksPermissionsView GetTasksPermissions();
    }
}
