using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Calculations.DDE
{
    /// <summary>
    /// Holds the options for one DDE calculation. Nothing here checks the values, so Year, Quarter
    /// and Month accept any int.
    /// </summary>
    public class DdeCalculationParams
    {
        /// <summary>
        /// Дата формирования ДДЕ
        /// </summary>
        public DateTime FormDate { get; set; }

        /// <summary>
        /// Уровень выполнения - годовой, квартальный, месячный
        /// </summary>
        public DdePlaningLevel PlaningLevel { get; set; }

        /// <summary>
        /// Период расчетов - консолидированный или ежедневный детальный
        /// </summary>
        public DdeCalculationPeriod CalculationPeriod { get; set; }

        /// <summary>
        /// Год
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// Квартал
        /// </summary>
        public int Quarter { get; set; }

        /// <summary>
        /// Месяц
        /// </summary>
        public int Month { get; set; }

        /// <summary>
        /// Сокращать начисления
        /// </summary>
        public bool ReduceCharge { get; set; }

        /// <summary>
        /// Учитывать изменение остатка подотчетных сумм
        /// </summary>
        public bool ConsiderRestChange { get; set; }

        /// <summary>
        /// Курс доллара
        /// </summary>
        public decimal UsdRate { get; set; }

        /// <summary>
        /// Курс евро
        /// </summary>
        public decimal EurRate { get; set; }

        /// <summary>
        /// Разбивать квартал на месяцы для ежемесячного плана
        /// </summary>
        public bool SplitQuarterToMonths { get; set; }

        /// <summary>
        /// Идентификатор записи варианта формирования ДДЕ
        /// </summary>
        public int PlaningVariant { get; set; }

        public string Comment { get; set; }
    }
}
