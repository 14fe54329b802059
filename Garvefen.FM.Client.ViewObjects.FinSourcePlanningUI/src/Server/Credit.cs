using System;
using System.Data;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Кредитный договор по записи таблицы кредитов (полученных или предоставленных).
    /// </summary>
    public class Credit
    {
        internal readonly DataRow row;

        public Credit(DataRow row)
        {
            this.row = row;
        }

        public int ID
        {
            get { return Convert.ToInt32(row["ID"]); }
        }

        /// <summary>Дата начала (привлечения).</summary>
        public DateTime StartDate
        {
            get { return Date("StartDate"); }
        }

        /// <summary>Дата окончания; дата пролонгации, если она есть.</summary>
        public DateTime EndDate
        {
            get { return row.IsNull("RenewalDate") ? Date("EndDate") : Date("RenewalDate"); }
        }

        /// <summary>Дата договора; дата начала, если она не указана.</summary>
        public DateTime ContractDate
        {
            get { return row.IsNull("ContractDate") ? StartDate : Date("ContractDate"); }
        }

        /// <summary>Сумма договора (в валюте договора).</summary>
        public virtual decimal Sum
        {
            get { return Number("Sum"); }
        }

        /// <summary>Процентная ставка, %.</summary>
        public decimal Percent
        {
            get { return Number("CreditPercent"); }
        }

        /// <summary>Кратность ставки рефинансирования ЦБ (0 - ставка не привязана к ней).</summary>
        public decimal PercentRate
        {
            get { return Number("PercentRate"); }
        }

        /// <summary>Ставка пени за просрочку возврата, % в день.</summary>
        public decimal PenaltyDebtRate
        {
            get { return Number("PenaltyDebtRate"); }
        }

        /// <summary>Ставка пени за просрочку уплаты процентов, % в день.</summary>
        public decimal PenaltyPercentRate
        {
            get { return Number("PenaltyPercentRate"); }
        }

        /// <summary>Комиссия, % от суммы.</summary>
        public decimal Commission
        {
            get { return Number("Commission"); }
        }

        /// <summary>Валюта (-1 - рубли).</summary>
        public int RefOKV
        {
            get { return Convert.ToInt32(row["RefOKV"]); }
        }

        public CreditsTypes CreditsType
        {
            get { return (CreditsTypes)Convert.ToInt32(row["RefSTypeCredit"]); }
        }

        /// <summary>Тип территории заемщика (-1 - не указан).</summary>
        public int RefTerrType
        {
            get { return row.IsNull("RefTerrType") ? -1 : Convert.ToInt32(row["RefTerrType"]); }
        }

        /// <summary>Код программы, по которой выдан кредит.</summary>
        public string ProgramCode
        {
            get { return row.IsNull("ProgramCode") ? string.Empty : row["ProgramCode"].ToString(); }
        }

        /// <summary>Вид ссуды.</summary>
        public int RefSExtension
        {
            get { return row.IsNull("RefSExtension") ? -1 : Convert.ToInt32(row["RefSExtension"]); }
        }

        /// <summary>Досрочное погашение: проценты считаются только по факту.</summary>
        public bool PretermDischarge
        {
            get { return !row.IsNull("PretermDischarge") && Convert.ToBoolean(row["PretermDischarge"]); }
        }

        /// <summary>Проценты начисляются с первого дня (дня привлечения).</summary>
        public bool ChargeFirstDay
        {
            get { return !row.IsNull("ChargeFirstDay") && Convert.ToBoolean(row["ChargeFirstDay"]); }
        }

        private DateTime Date(string column)
        {
            return row.IsNull(column) ? DateTime.MinValue : Convert.ToDateTime(row[column]);
        }

        protected decimal Number(string column)
        {
            return row.IsNull(column) ? 0 : Convert.ToDecimal(row[column]);
        }
    }
}
