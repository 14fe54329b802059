namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Ход закачек по ключам программ и реестр программ закачки.</summary>
    public interface IDataPumpInfo
    {
        /// <summary>Ход закачки программы.</summary>
        IDataPumpProgress this[string programIdentifier] { get; }

        /// <summary>Реестр программ закачки.</summary>
        IPumpRegistry PumpRegistry { get; }
    }
}
