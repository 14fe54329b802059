namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Действие кнопки этапа: единицы в теге кнопки (десятки - этап, PumpProcessStates).
    /// </summary>
    internal enum DataPumpButtonActions
    {
        Start = 1,
        Pause = 2,
        Stop = 3,
        Skip = 4
    }
}
