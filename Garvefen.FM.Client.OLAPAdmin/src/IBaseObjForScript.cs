namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Объект скрипта патча: команда XMLA, которая его создает, изменяет или удаляет.
    /// </summary>
    public interface IBaseObjForScript
    {
        /// <summary>Create, Alter или Delete</summary>
        string Method { get; }
    }
}
