using System.Data;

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

        /// <summary>
        /// Разрешена ли текущему пользователю операция над системным объектом: правом самого
        /// пользователя или одной из его групп. При raiseException запрет вызывает исключение.
        /// </summary>
        bool CheckPermissionForSystemObject(string objectName, int operation, bool raiseException);

        /// <summary>
        /// Все группы (ID, Name, Description) и входит ли в каждую пользователь (IsMember).
        /// </summary>
        DataTable GetGroupsForUser(int userID);

        /// <summary>
        /// Список администрирования: пользователи, группы, системные объекты, сессии,
        /// организации, отделы или виды задач.
        /// </summary>
        DataTable GetAdministrationList(NavigationNodeKind kind);

        /// <summary>
        /// Сохраняет добавленные, измененные и удаленные строки списка. Строка с пустым
        /// обязательным полем не принимается (InvalidOperationException); объекты и сессии
        /// не изменяются.
        /// </summary>
        void ApplyAdministrationChanges(NavigationNodeKind kind, DataTable changes);

        /// <summary>
        /// Членство: для пользователя (AdminUsers) - все группы, для группы (AdminGroups) - все
        /// пользователи; столбцы ID, Name, IsMember.
        /// </summary>
        DataTable GetMembership(NavigationNodeKind kind, int id);

        /// <summary>
        /// Включает пользователя в группу или исключает из нее.
        /// </summary>
        void SetMembership(int userID, int groupID, bool isMember);

        /// <summary>
        /// Права пользователей (AdminUsers) или групп (AdminGroups) на операции объектов: столбцы
        /// ObjectID, ObjectCaption, Operation, OperationCaption, HolderID, HolderName, Allowed.
        /// holderID и objectID равные -1 - все пользователи (группы) и все объекты.
        /// </summary>
        DataTable GetPermissions(NavigationNodeKind kind, int holderID, int objectID);

        /// <summary>
        /// Дает или снимает право пользователя (AdminUsers) или группы (AdminGroups) на операцию объекта.
        /// </summary>
        void SetPermission(NavigationNodeKind kind, int holderID, int objectID, int operation, bool allowed);

        /// <summary>
        /// Данные администрирования для выгрузки в XML: пользователи, группы, членство, права
        /// (с именем объекта), организации, отделы, виды задач.
        /// </summary>
        DataSet ExportAdministrationData();

        /// <summary>
        /// Загружает выгруженные данные администрирования: записи с теми же ID заменяются,
        /// членство и права добавляются.
        /// </summary>
        void ImportAdministrationData(DataSet data);
    }
}
