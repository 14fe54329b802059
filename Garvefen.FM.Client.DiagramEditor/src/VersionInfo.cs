using System;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Информация о версии схемы (созданий-модификаций). Всегда Local
    /// </summary>
    public struct VersionInfo
    {
        /// <summary>
        /// Дата создания
        /// </summary>
        public DateTime CreationDate
        {
            get;
            set;
        }

        /// <summary>
        /// Автор схемы
        /// </summary>
        public string Creator
        {
            get;
            set;
        }

        /// <summary>
        /// Дата модификации
        /// </summary>
        public DateTime ModificationDate
        {
            get;
            set;
        }

        /// <summary>
        /// Модифицировавший схему
        /// </summary>
        public string Modifier
        {
            get;
            set;
        }

        /// <summary>
        /// Обновить дату и автора модификации, указав текущего пользователя
        /// как модифицировавшего
        /// </summary>
        public void Modify()
        {
            // Local time, as the type requires. Because this is a struct, calling Modify on a copy
            // leaves the stored value unchanged.
            ModificationDate = DateTime.Now;
            // Only the modification fields change. Creator and CreationDate are kept.
            Modifier = Garvefen.FM.Common.ClientAuthentication.UserName;
        }
    }
}
