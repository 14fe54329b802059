namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Протокол действий с классификаторами (перенос данных пишет в него свои события).
    /// </summary>
    public interface IClassifiersProtocol : IBaseProtocol
    {
    }
}
