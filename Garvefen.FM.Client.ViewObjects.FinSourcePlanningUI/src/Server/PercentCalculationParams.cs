using System;
using System.Data;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Параметры расчета плана обслуживания долга (процентов).
    /// </summary>
    public class PercentCalculationParams
    {
        public PercentCalculationParams()
        {
            FormDate = DateTime.Today;
            PaymentsPeriodicity = PayPeriodicity.Month;
        }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>День окончания периода начисления.</summary>
        public int EndPeriodDay { get; set; }

        /// <summary>День выплаты.</summary>
        public int PaymentDay { get; set; }

        /// <summary>Перенос дня выплаты с выходного.</summary>
        public DayCorrection PaymentDayCorrection { get; set; }

        public PayPeriodicity PaymentsPeriodicity { get; set; }

        /// <summary>Дата формирования (версия расчета).</summary>
        public DateTime FormDate { get; set; }

        /// <summary>Название расчета (версия расчета).</summary>
        public string CalculationComment { get; set; }

        /// <summary>Периоды для периодичности "Другая" (StartDate, EndDate).</summary>
        public DataTable CustomPeriods { get; set; }

        /// <summary>Переносить с выходного и конец периода начисления.</summary>
        public bool EndPeriodDayShift { get; set; }

        /// <summary>Делить периоды на части по датам привлечения, погашения и смены ставки.</summary>
        public bool SplitPercentPeriods { get; set; }

        /// <summary>Брать и ставки журнала позже даты формирования.</summary>
        public bool UseAllPercents { get; set; }

        /// <summary>Начислять проценты с дня привлечения.</summary>
        public bool FirstDayPayment { get; set; }

        /// <summary>Версия плана погашения основного долга, по которой считается остаток долга.</summary>
        public VersionParams MainDebtVersion { get; set; }

        /// <summary>Куда относить остатки округления.</summary>
        public PercentRestRound RestRound { get; set; }
    }
}
