namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Протокол действий с классификаторами (перенос данных пишет в него свои события).
    /// </summary>
    public interface IClassifiersProtocol : IBaseProtocol
    {
        /// <summary>
        /// Записывает событие eventKind классификатора classifier: pumpID - закачка (-1 - без нее),
        /// sourceID - источник данных, classType - тип классификатора (ClassTypes).
        /// </summary>
        void WriteEventIntoClassifierProtocol(ClassifiersEventKind eventKind, string classifier, int pumpID, int sourceID, int classType, string infoMessage);
    }
}
