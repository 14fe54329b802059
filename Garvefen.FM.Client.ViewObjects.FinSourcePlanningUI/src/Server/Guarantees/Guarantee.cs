/*
 * Wraps one guarantee record held in a DataRow and exposes its columns as typed properties. Every
 * getter reads and converts its column on each access, so nothing is cached and later edits to the
 * row show up at once; only SourceID writes back into the row. The end date, the currency amounts
 * and the credit type are derived from several columns with fallback rules rather than read as
 * stored.
 */
using System;
using System.Data;


namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees
{
    /// <summary>
    /// Гарантия
    /// </summary>
    public class Guarantee
    {
        /// <summary>
        /// The record shared with the caller that built this object; assignment keeps a reference
        /// to the row rather than a copy of it.
        /// </summary>
        private DataRow _row;

        public Guarantee(DataRow row)
        {
            _row = row;
        }

        /// <summary>
        /// Запись гарантии
        /// </summary>
        internal DataRow Row
        {
            get { return _row; }
        }

        /// <summary>
        /// Идентификатор записи строки 
        /// </summary>
        public int ID
        {
            // Convert.ToInt32 throws InvalidCastException on DBNull, so a row with an empty ID
            // fails here rather than returning zero.
            get { return Convert.ToInt32(_row["ID"]); }
        }

        /// <summary>
        /// Дата начала действия
        /// </summary>
        public DateTime StartDate
        {
            get { return Convert.ToDateTime(_row["StartDate"]); }
        }

        /// <summary>
        /// Срок действия до
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                DateTime result = DateTime.MinValue;
                // A renewal date takes priority over the original term, so when RenewalDate is
                // filled, the EndDate column is not consulted at all.
                if (!_row.IsNull("RenewalDate"))
                {
                    return Convert.ToDateTime(_row["RenewalDate"]);
                }
                else if (DateTime.TryParse(_row["EndDate"].ToString(), out result))
                {
                    // Reached only when RenewalDate is null and the EndDate text parses as a date
                    // under the current culture.
                    return result;
                }
                else
                {
                    // Neither column yields a date, so callers needing an end date must be ready
                    // for this exception rather than a default value.
                    throw new FinSourcePlanningException("Срок действия гарантии и дата пролонгации не заполнены");
                }
            }
        }

        /// <summary>
        /// Идентификатор валюты
        /// </summary>
        public int RefOKV
        {
            get { return Convert.ToInt32(_row["RefOKV"]); }
        }

        /// <summary>
        /// Сумма в рублях
        /// </summary>
        public decimal Sum
        {
            get { return Convert.ToDecimal(_row["Sum"]); }
        }

        /// <summary>
        /// Сумма в валюте
        /// </summary>
        public decimal CurrencySum
        {
            get 
            {
                // When the currency reference is -1, the column is never read and -1 is returned,
                // so CurrencySum may be null in such rows without causing a conversion error.
                if (RefOKV == -1)
                {
                    return -1;
                }

                return Convert.ToDecimal(_row["CurrencySum"]); 
            }
        }

        /// <summary>
        /// Обменный курс
        /// </summary>
        public decimal ExchangeRate
        {
            get 
            {
                // Same rule as CurrencySum: a currency reference of -1 skips reading ExchangeRate
                // and returns -1.
                if (RefOKV == -1)
                {
                    return -1;
                }

                return Convert.ToDecimal(_row["ExchangeRate"]); 
            }
        }

        /// <summary>
        /// Является ли обменный курс прогнозным
        /// </summary>
        public bool? IsPrognozExchRate
        {
            get 
            {
                // A null column maps to null rather than false, letting callers tell an unset flag
                // from an explicit false.
                if (_row.IsNull("IsPrognozExchRate"))
                {
                    return null;
                }
                return Convert.ToBoolean(_row["IsPrognozExchRate"]); 
            }
        }

        /// <summary>
        /// является ли гарантия регрессной
        /// </summary>
        public bool Regress
        {
            get { return Convert.ToBoolean(_row["Regress"]); }
        }

        /// <summary>
        /// Идентификатор источника гарантии
        /// </summary>
        public int SourceID
        {
            get { return Convert.ToInt32(_row["SourceID"]); }
            // Writes straight into the shared row, so the new value lands in the owning DataTable.
            set { _row["SourceID"] = value; }
        }

        /// <summary>
        /// Тип кредита определяемый по статусу плана
        /// </summary>
        public CreditType CreditType
        {
            get
            {
                //статус плана
                var refStatus = Convert.ToInt32(_row["RefSStatusPlan"]);
                
                bool isIncoming = Convert.ToInt32(_row["RefSStatusPlan"]) == 0 || Convert.ToInt32(_row["RefSStatusPlan"]) == 1;

                // Traced by value, a RefSStatusPlan of 0 returns ActiveIncome, 1 returns
                // PlanIncome, and 2 returns PlanOutcome.
                if (refStatus == 0)
                {
                    if (isIncoming)
                    {
                        return CreditType.ActiveIncome;
                    }
                    else
                    {
                        return CreditType.ActiveOutcome;
                    }
                }
                else
                {
                    if (isIncoming)
                    {
                        return CreditType.PlanIncome;
                    }
                    else
                    {
                        return CreditType.PlanOutcome;
                    }
                }
            }
        }
    }
}
