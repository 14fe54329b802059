namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Вид узла навигации администрирования: список пользователей, групп, системных объектов,
    /// сессий и справочников.
    /// </summary>
    public enum NavigationNodeKind
    {
        /// <summary>Не узел администрирования.</summary>
        NNK_NONE,
        /// <summary>Пользователи.</summary>
        AdminUsers,
        /// <summary>Группы пользователей.</summary>
        AdminGroups,
        /// <summary>Системные объекты.</summary>
        AdminObjects,
        /// <summary>Организации.</summary>
        AdminOrgs,
        /// <summary>Отделы.</summary>
        AdminDepatrments,
        /// <summary>Виды задач.</summary>
        AdminTaskKinds,
        /// <summary>Сессии.</summary>
        AdminSessions,
        /// <summary>Пользователь (выбор в модальной форме).</summary>
        User
    }
}
