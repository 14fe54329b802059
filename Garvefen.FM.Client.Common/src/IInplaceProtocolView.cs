using System.Data;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Встраиваемое представление протокола или аудита: модуль показывает его на своей панели.
    /// </summary>
    public interface IInplaceProtocolView
    {
        /// <summary>
        /// Показывает на панели parentArea события протокола mt, отобранные условием filter
        /// (псевдоним таблицы протокола dpp) с параметрами filterParams.
        /// </summary>
        void AttachViewObject(ModulesTypes mt, Control parentArea, string filter, params IDbDataParameter[] filterParams);

        /// <summary>
        /// То же; protocolFileName - часть имени файла при сохранении протокола в XML.
        /// </summary>
        void AttachViewObject(ModulesTypes mt, Control parentArea, string protocolFileName, string filter, params IDbDataParameter[] filterParams);

        /// <summary>
        /// Перечитывает события с прежними условием и параметрами.
        /// </summary>
        void RefreshAttachData();

        /// <summary>
        /// Перечитывает события; пустое условие и null вместо параметров оставляют прежние.
        /// </summary>
        void RefreshAttachData(string protocolFileName, string filter, params IDbDataParameter[] filterParams);

        /// <summary>
        /// Показывает на панели parentArea записи аудита, отобранные условием filter.
        /// </summary>
        void AttachAudit(Control parentArea, string fileName, AuditShowObjects auditObject, string filter, params IDbDataParameter[] filterParams);

        /// <summary>
        /// Показывает на панели parentArea аудит таблицы objectName класса classType вместе с
        /// закачкой pumpId, создавшей ее данные.
        /// </summary>
        void AttachAudit(Control parentArea, string fileName, ClassTypes classType, string objectName, int pumpId, string auditFilter, params IDbDataParameter[] auditParams);

        /// <summary>
        /// Перечитывает аудит с прежними условием и параметрами.
        /// </summary>
        void RefreshAttachAuditData();

        /// <summary>
        /// Перечитывает аудит; пустое условие и null вместо параметров оставляют прежние.
        /// </summary>
        void RefreshAttachAuditData(string filter, params IDbDataParameter[] filterParams);
    }
}
