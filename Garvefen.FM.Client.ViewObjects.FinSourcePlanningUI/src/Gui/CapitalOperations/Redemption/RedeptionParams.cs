using System;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.Redemption
{
    /// <summary>
    /// Параметры и результаты расчета выкупа облигаций (значения полей интерфейса).
    /// </summary>
    public class RedeptionParams
    {
        /// <summary>Дата расчета.</summary>
        public DateTime CalcDate { get; set; }

        /// <summary>Наименование расчета.</summary>
        public string Name { get; set; }

        /// <summary>Регистрационный номер выпуска.</summary>
        public string OfficialNumber { get; set; }

        /// <summary>Id выпуска.</summary>
        public long CapitalId { get; set; }

        /// <summary>Id купонного периода (записи плана выплаты дохода).</summary>
        public int PaimentId { get; set; }

        /// <summary>Начало купонного периода.</summary>
        public DateTime StartCpnDate { get; set; }

        /// <summary>Окончание купонного периода.</summary>
        public DateTime EndCpnDate { get; set; }

        /// <summary>Дата выкупа.</summary>
        public DateTime RedemptionDate { get; set; }

        /// <summary>Купонная ставка, %.</summary>
        public decimal CouponRate { get; set; }

        /// <summary>Непогашенный номинал облигации.</summary>
        public decimal Nom { get; set; }

        /// <summary>Эффективная доходность к погашению, %.</summary>
        public decimal YTM { get; set; }

        /// <summary>Цена выкупа 1 облигации (без НКД), руб.</summary>
        public decimal CPRub { get; set; }

        /// <summary>Цена выкупа (без НКД), % от номинала.</summary>
        public decimal CP { get; set; }

        /// <summary>Разница между ценой выкупа и номиналом.</summary>
        public decimal DiffPCNom { get; set; }

        /// <summary>НКД на 1 облигацию.</summary>
        public decimal AI { get; set; }

        /// <summary>Итого расходы на обслуживание при выкупе 1 облигации.</summary>
        public decimal CostServLn { get; set; }

        /// <summary>Купон текущего периода.</summary>
        public decimal Cpn { get; set; }

        /// <summary>Количество выкупаемых облигаций.</summary>
        public long TotalCount { get; set; }

        /// <summary>Объем временно свободных средств (сумма выкупа).</summary>
        public decimal TotalSum { get; set; }

        public decimal TotalNom { get; set; }

        public decimal TotalDiffPCNom { get; set; }

        public decimal TotalAI { get; set; }

        public decimal TotalCostServLn { get; set; }

        public decimal TotalCpn { get; set; }

        /// <summary>Экономия: купоны, которые не придется платить, за вычетом расходов на выкуп.</summary>
        public decimal Economy { get; set; }

        /// <summary>Количество размещенных облигаций на дату выкупа.</summary>
        public long MaxCapitalsCount { get; set; }

        /// <summary>Цена рассчитывается по расходам на обслуживание 1 облигации.</summary>
        public bool IsCalcCP { get; set; }
    }
}
