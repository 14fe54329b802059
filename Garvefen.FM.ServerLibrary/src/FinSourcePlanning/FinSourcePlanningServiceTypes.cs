using System.ComponentModel;

namespace Garvefen.FM.ServerLibrary.FinSourcePlanning
{
    /// <summary>
    /// Службы модуля "Источники финансирования" (заголовки их окон).
    /// </summary>
    public enum FinSourcePlanningServiceTypes
    {
        [Description("Оценка проекта бюджета")]
        BKIndicators
    }
}
