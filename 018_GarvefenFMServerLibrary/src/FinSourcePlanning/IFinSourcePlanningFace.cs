namespace Garvefen.FM.ServerLibrary.FinSourcePlanning
{
    /// <summary>
    /// Службы модуля "Источники финансирования" на сервере.
    /// </summary>
    public interface IFinSourcePlanningFace
    {
        /// <summary>
        /// Базовый год планирования.
        /// </summary>
        int BaseYear { get; }

        /// <summary>
        /// Виден ли текущему пользователю раздел интерфейса модуля ("Capitals", "CreditIncomes",
        /// "ReferenceBooks", ...).
        /// </summary>
        bool CheckUIModuleVisible(string moduleName);
    }
}
