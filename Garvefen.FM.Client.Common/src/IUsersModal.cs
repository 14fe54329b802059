using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Модальная форма выбора пользователя или группы пользователей.
    /// </summary>
    public interface IUsersModal
    {
        /// <summary>
        /// Показывает список вида kind (пользователи или группы); true, если запись выбрана:
        /// тогда id и caption - ее ID и имя.
        /// </summary>
        bool ShowModal(NavigationNodeKind kind, ref int id, ref string caption);
    }
}
