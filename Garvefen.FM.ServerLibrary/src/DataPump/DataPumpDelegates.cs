namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Сменилось состояние закачки.</summary>
    public delegate void PumpProcessStateChangedDelegate(PumpProcessStates prevState, PumpProcessStates currState);

    /// <summary>Событие этапа закачки state.</summary>
    public delegate void GetPumpStateDelegate(PumpProcessStates state);

    /// <summary>Событие с текстом (сообщение об ошибке, ключ программы).</summary>
    public delegate void GetStringDelegate(string str);
}
