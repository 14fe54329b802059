/*
 * Turns one DataRow of a securities issue into an object whose properties are set once in the
 * constructor, with every nullable column replaced by a default. IsCurrency is then derived from
 * the stored currency reference.
 */
using System;
using System.Data;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Capital
{
    /// <summary>
    /// Выпуск ценных бумаг (запись объекта "ИФ.Ценные бумаги"): сроки, номинал и количество.
    /// </summary>
    public class Stock
    {
        /// <summary>
        /// ID must be present, because Convert.ToInt32 has no fallback here; every other column
        /// tolerates null.
        /// </summary>
        public Stock(DataRow row)
        {
            ID = Convert.ToInt32(row["ID"]);
            RefOKV = row.IsNull("RefOKV") ? -1 : Convert.ToInt32(row["RefOKV"]);
            StartDate = row.IsNull("StartDate") ? DateTime.Today : Convert.ToDateTime(row["StartDate"]);
            // The end date prefers DateDischarge, then EndDate, then StartDate. A row with both
            // end columns null therefore ends on its StartDate, which may itself be today's date.
            EndDate = !row.IsNull("DateDischarge") ? Convert.ToDateTime(row["DateDischarge"])
                : row.IsNull("EndDate") ? StartDate : Convert.ToDateTime(row["EndDate"]);
            Nominal = row.IsNull("Nominal") ? 0 : Convert.ToDecimal(row["Nominal"]);
            NominalCurrency = row.IsNull("NominalCurrency") ? 0 : Convert.ToDecimal(row["NominalCurrency"]);
            Count = row.IsNull("Count") ? 0 : Convert.ToInt64(row["Count"]);
            ExchangeRate = row.IsNull("ExchangeRate") ? 0 : Convert.ToDecimal(row["ExchangeRate"]);
        }

        public int ID { get; private set; }
        public int RefOKV { get; private set; }
        public DateTime StartDate { get; private set; }
        /// <summary>Дата погашения выпуска.</summary>
        public DateTime EndDate { get; private set; }
        public decimal Nominal { get; private set; }
        public decimal NominalCurrency { get; private set; }
        public long Count { get; private set; }
        public decimal ExchangeRate { get; private set; }

        /// <summary>Выпуск в валюте (не в рублях).</summary>
        public bool IsCurrency
        {
            // Returns false both when no currency was set (RefOKV defaulted to -1) and when RefOKV
            // is 643.
            get { return RefOKV != -1 && RefOKV != 643; }
        }
    }
}
