namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Объект многомерной базы в скрипте патча. Имена таблиц DSV, запрос и условие соединения
    /// объекта скрипт передает аннотациями DsvName, QueryDefinition и JoinClause.
    /// </summary>
    public class BaseAMOObject : IBaseObjForScript
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Method { get; set; }
        public string DsvName { get; set; }
        public string QueryDefinition { get; set; }
        public string JoinClause { get; set; }
    }
}
