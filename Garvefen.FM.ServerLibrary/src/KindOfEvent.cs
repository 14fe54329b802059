namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События системного протокола и протокола обновления схемы. Коды всех видов событий различны:
    /// протокол показывает событие по одному коду KindsOfEvents.
    /// </summary>
    public enum KindOfEvent
    {
        ekUserLogOn = 901,
        ekUserLogOff = 902,
        ekTableUsersChanged = 903,
        ekTableUsersGroupsChanged = 904,
        ekTableDepartmentsChanged = 905,
        ekTableOrganizationsChanged = 906,
        ekTableTaskTypesChanged = 907,
        ekTableOfUsersToGroupsNew = 908,
        ekTrueDotNetError = 909,
        ekSchemeUpdated = 910,
        ekProtocolArchive = 911,
        schemeOlapUpdateStart = 1201,
        schemeOlapUpdateInfo = 1202,
        schemeOlapUpdateSuccessEnd = 1203,
        schemeOlapUpdateFailEnd = 1204
    }
}
