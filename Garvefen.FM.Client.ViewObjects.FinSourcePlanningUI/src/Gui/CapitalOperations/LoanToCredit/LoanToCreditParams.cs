using System;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredit
{
    /// <summary>
    /// Параметры и результаты расчета замены облигационного займа кредитом
    /// (поля одноименных редакторов представления и столбцы f_S_ReplaceIssForLn)
    /// </summary>
    public class LoanToCreditParams
    {
        /// <summary>
        /// Дата расчета
        /// </summary>
        public DateTime CalcDate { get; set; }

        /// <summary>
        /// Комментарий расчета
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Id выпуска ценных бумаг
        /// </summary>
        public long CapitalId { get; set; }

        /// <summary>
        /// Регистрационный номер выпуска
        /// </summary>
        public string OfficialNumber { get; set; }

        /// <summary>
        /// Дата начала купонного периода
        /// </summary>
        public DateTime StartCpnDate { get; set; }

        /// <summary>
        /// Дата выкупа
        /// </summary>
        public DateTime RedemptionDate { get; set; }

        /// <summary>
        /// Id купона
        /// </summary>
        public int PaimentId { get; set; }

        /// <summary>
        /// Дата окончания купонного периода
        /// </summary>
        public DateTime EndCpnDate { get; set; }

        /// <summary>
        /// Дата погашения займа
        /// </summary>
        public DateTime DateDischarge { get; set; }

        /// <summary>
        /// Ставка купона, %
        /// </summary>
        public decimal CouponRate { get; set; }

        /// <summary>
        /// Купонный доход на 1 облигацию
        /// </summary>
        public decimal Cpn { get; set; }

        /// <summary>
        /// Накопленный купонный доход (НКД) на 1 облигацию
        /// </summary>
        public decimal AI { get; set; }

        /// <summary>
        /// Номинал 1 облигации на дату выкупа
        /// </summary>
        public decimal Nom { get; set; }

        /// <summary>
        /// Эффективная доходность к погашению, %
        /// </summary>
        public decimal YTM { get; set; }

        /// <summary>
        /// Цена выкупа на 1 облигацию (без НКД), руб.
        /// </summary>
        public decimal CPRub { get; set; }

        /// <summary>
        /// Цена выкупа (без НКД), % от номинала
        /// </summary>
        public decimal CP { get; set; }

        /// <summary>
        /// Разница между ценой выкупа и номиналом
        /// </summary>
        public decimal DiffPCNom { get; set; }

        /// <summary>
        /// Индекс выбранной строки списка "на покрытие" (1 - номинальной стоимости)
        /// </summary>
        public int CreditAttraction { get; set; }

        /// <summary>
        /// Дата привлечения кредита
        /// </summary>
        public DateTime StartCrdtDate { get; set; }

        /// <summary>
        /// Дата погашения кредита
        /// </summary>
        public DateTime EndCrdtDate { get; set; }

        /// <summary>
        /// Расходы на обслуживание кредита на 1 облигацию
        /// </summary>
        public decimal CostServCrdt { get; set; }

        /// <summary>
        /// Ставка по кредиту рассчитывается
        /// </summary>
        public bool IsCalcRate { get; set; }

        /// <summary>
        /// Ставка по кредиту, %
        /// </summary>
        public decimal CrdtRate { get; set; }

        /// <summary>
        /// Проценты по кредиту на 1 облигацию
        /// </summary>
        public decimal ServCrdt { get; set; }

        /// <summary>
        /// Расходы на обслуживание займа на 1 облигацию
        /// </summary>
        public decimal CostServLn { get; set; }

        /// <summary>
        /// Расчет от суммы денежных средств на выкуп
        /// </summary>
        public bool IsCalcFrmRSum { get; set; }

        /// <summary>
        /// Количество выкупаемых облигаций
        /// </summary>
        public long Count { get; set; }

        /// <summary>
        /// Размер кредита
        /// </summary>
        public decimal CrdtSum { get; set; }

        /// <summary>
        /// Денежные средства на выкуп
        /// </summary>
        public decimal RepaymentSum { get; set; }

        /// <summary>
        /// Итого номинальная стоимость
        /// </summary>
        public decimal TotalNom { get; set; }

        /// <summary>
        /// Итого НКД
        /// </summary>
        public decimal TotalCpnInc { get; set; }

        /// <summary>
        /// Итого разница между ценой выкупа и номиналом
        /// </summary>
        public decimal TotalDiffPCNom { get; set; }

        /// <summary>
        /// Итого проценты по кредиту
        /// </summary>
        public decimal TotalServCrdt { get; set; }

        /// <summary>
        /// Итого расходы на обслуживание кредита
        /// </summary>
        public decimal TotalCostServ { get; set; }

        /// <summary>
        /// Количество размещенных облигаций на дату выкупа
        /// </summary>
        public long MaxCapitalsCount { get; set; }
    }
}
