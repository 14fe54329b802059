using System;
using Microsoft.AnalysisServices;
using Garvefen.FM.Client.OLAPStructures;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Класс, предназначенный для работы с многомерной базой данных Analysis Management Objects
    /// </summary>
    public class AMODatabase : BaseAMOObject
    {
        /// <summary>
        /// Версия базы данных, которая соответствует версии пакета, загруженного в базу данных
        /// </summary>
        public string Version { get; set; }
    }
}
