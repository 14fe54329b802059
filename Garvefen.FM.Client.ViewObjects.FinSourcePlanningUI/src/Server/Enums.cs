using System;
using System.ComponentModel;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Тип заимствования
    /// </summary>
    public enum CreditType
    {
        /// <summary>
        /// 0
        /// Заимствования. По планируемым договорам
        /// </summary>
        [Description("Планируемый договор. Кредиты полученные")]
        PlanIncome = 0,
        /// <summary>
        /// 1
        /// Заимствования. По планируемым договорам
        /// </summary>
        [Description("Планируемый договор. Кредиты предоставленные")]
        PlanOutcome = 1,
        /// <summary>
        /// 2
        /// Заимствования. По действующим договорам
        /// </summary>
        [Description("Действующий договор. Кредиты полученные")] 
        ActiveIncome = 2,
        /// <summary>
        /// 3
        /// Заимствования. По действующим договорам
        /// </summary>
        [Description("Действующий договор. Кредиты предоставленные")] 
        ActiveOutcome = 3
    }

    /// <summary>
    /// Способ корректировки дат (согласно r_S_MethodCorrectDate)
    /// </summary>
    /// кнопка, используемая для этого, лежит на форме "Досрочное погашение", п.3.1.2.1
    public enum DayCorrection
    {
        /// <summary>
        /// последний день
        /// </summary>
        LastDay = -1,
        /// <summary>
        /// без корректировки
        /// </summary>
        NoCorrection = 0,
        /// <summary>
        /// следующий день
        /// </summary>
        NextDay = 1

    }

    /// <summary>
    /// В справочнике "Условия договоров (контрактов) о предоставлении (привлечении) заимствований" атрибут fx_PayPeriodicity_ID (14) "Периодичность" 
    /// </summary>
    public enum PayPeriodicity
    {
        /// <summary>
        /// День
        /// </summary>
        [Description("День")]
        Day = 0,
        /// <summary>
        /// Месяц
        /// </summary>
        [Description("Месяц")]
        Month = 1,
        /// <summary>
        /// Квартал
        /// </summary>
        [Description("Квартал")]
        Quarter = 2,
        /// <summary>
        /// Полгода
        /// </summary>
        [Description("Полгода")]
        HalfYear = 3,
        /// <summary>
        /// Год
        /// </summary>
        [Description("Год")]
        Year = 4,
        /// <summary>
        /// 1 раз
        /// </summary>
        [Description("Единовременное погашение")]
        Single = 5,
        /// <summary>
        /// Необходимо указать число повторения, день или месяц выбранного временного периода, например, если многократность выполнения 1 раз в месяц, то необходимо указать "1", если один раз в квартал, то нужно указать "3", если это 5 раз в неделю, то указывается "5" и "день"
        /// </summary>
        [Description("Другая периодичность")]
        Other = 6
        
    }

    /// <summary>
    /// How Percent Rest Round или же округление процентов
    /// </summary>
    public enum PercentRestRound
    {
        /// <summary>
        /// Без округления
        /// </summary>
        No = 0,
        /// <summary>
        /// При наращении
        /// </summary>
        OnAccumulation = 1,
        /// <summary>
        /// С последним платежом
        /// </summary>
        InLastPayment = 2
    }
    /// <summary>
    /// Тип года
    /// </summary>
    public enum YearTypes
    {
        /// <summary>
        /// 365/365 (366/366)
        /// </summary>
        [Description("365/365 (366/366)")]
        Year_365_365_366_366 = 1,
        /// <summary>
        /// 365(366)/360
        /// </summary>
        [Description("365(366)/360")]
        Year_365_366_360 = 2,
        /// <summary>
        /// 360/360
        /// </summary>
        [Description("360/360")]
        Year_360_360 = 3,
        /// <summary>
        /// 360/365(366)
        /// </summary>
        [Description("360/365(366)")]
        Year_360_365_366 = 4
    }
}
