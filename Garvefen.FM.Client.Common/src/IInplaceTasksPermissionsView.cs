namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Встраиваемое представление прав пользователей и групп, которое модули получают через
    /// IWorkplace.GetTasksPermissions.
    /// </summary>
    public interface IInplaceTasksPermissionsView
    {
        /// <summary>
        /// Модальная форма выбора пользователя или группы.
        /// </summary>
        IUsersModal IUserModalForm { get; }
    }
}
