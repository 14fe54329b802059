/*
 * Carries the inputs of a main-debt payment plan calculation: base year, date range, payment
 * periodicity and day, an attraction-facts flag, a periods table, form date and calculation name.
 */
using System;
using System.Data;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    public class MainDebtPaiPlanParams
    {
        public int BaseYear { get; set; }
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public PayPeriodicity PayPeriodicity { get; set; }

        public int PayDay { get; set; }

        public bool HasAttractionFacts { get; set; }

        public DataTable Periods { get; set; }

        public DateTime FormDate { get; set; }

        public string CalculationName { get; set; }
    }
}
