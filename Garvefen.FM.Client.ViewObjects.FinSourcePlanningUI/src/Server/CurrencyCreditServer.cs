/*
 * Currency-credit variant of the planning server. Plans are built by the base routines against the
 * contract's currency amount, and then every newly added row that has a Sum is converted to
 * roubles at the contract exchange rate. Fact totals are summed from CurrencySum instead of Sum,
 * optionally up to a cut-off date. GetCredit must return CurrencyCredit, because ToRoubles casts
 * the credit to that type to read its rate.
 */
using System;
using System.Data;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Расчеты по кредиту в валюте: планы считаются в валюте договора (сумма в валюте), затем
    /// каждая запись получает рублевую сумму по курсу договора.
    /// </summary>
    public class CurrencyCreditServer : FinSourcePlanningServer
    {
        /// <summary>Кредит в валюте: его сумма - сумма договора в валюте.</summary>
        private class CurrencyCredit : Credit
        {
            public CurrencyCredit(DataRow row)
                : base(row)
            {
            }

            /// <summary>
            /// Anything that reads Sum on this credit gets the amount in the contract currency, not
            /// in roubles.
            /// </summary>
            public override decimal Sum
            {
                get { return Number("CurrencySum"); }
            }

            public decimal ExchangeRate
            {
                get { return Number("ExchangeRate"); }
            }
        }

        public override Credit GetCredit(DataRow creditRow)
        {
            return new CurrencyCredit(creditRow);
        }

        protected override void FillPlanService(Credit credit, DataTable dtServicePlan, bool useOnlyFact, PercentCalculationParams calculationParams, Holidays holidays)
        {
            base.FillPlanService(credit, dtServicePlan, useOnlyFact, calculationParams, holidays);
            ToRoubles(credit, dtServicePlan);
        }

        internal override void FillAttractionPlanTable(Credit credit, DataTable dt, string refMasterFieldName)
        {
            base.FillAttractionPlanTable(credit, dt, refMasterFieldName);
            ToRoubles(credit, dt);
        }

        internal override void FillAcquittanceMainPlanTable(Credit credit, DataTable dt, string refMasterFieldName, MainDebtPaiPlanParams paiParams)
        {
            base.FillAcquittanceMainPlanTable(credit, dt, refMasterFieldName, paiParams);
            ToRoubles(credit, dt);
        }

        internal override decimal GetFactAttractSum(int refCredit, DateTime formDate)
        {
            return CurrencySum(GetAttractFact(refCredit), formDate);
        }

        internal override decimal GetFactAttractSum(int refCredit)
        {
            // DateTime.MaxValue as the cut-off makes the date test always pass, so every fact is
            // counted.
            return CurrencySum(GetAttractFact(refCredit), DateTime.MaxValue);
        }

        internal override decimal GetFactMainDebtSum(int refCredit, DateTime formDate)
        {
            return CurrencySum(GetDebtFact(refCredit), formDate);
        }

        internal override decimal GetFactMainDebtSum(int refCredit)
        {
            return CurrencySum(GetDebtFact(refCredit), DateTime.MaxValue);
        }

        private static decimal CurrencySum(DataTable facts, DateTime formDate)
        {
            decimal sum = 0;
            // Rows with a null CurrencySum are skipped, and an empty table gives 0; FactDate must
            // be filled in every row, because it is converted before the null check on the sum.
            foreach (DataRow row in facts.Rows)
                if (Convert.ToDateTime(row["FactDate"]) <= formDate && !row.IsNull("CurrencySum"))
                    sum += Convert.ToDecimal(row["CurrencySum"]);
            return sum;
        }

        /// <summary>Новые записи: сумма в валюте, курс договора и сумма в рублях по нему.</summary>
        private static void ToRoubles(Credit credit, DataTable dt)
        {
            // The rate is read once and applied to every converted row.
            decimal rate = ((CurrencyCredit)credit).ExchangeRate;
            foreach (DataRow row in dt.Rows)
            {
                // Only rows added during this calculation are converted; rows loaded from storage
                // keep their stored values.
                if (row.RowState != DataRowState.Added || row.IsNull("Sum"))
                    continue;
                row["CurrencySum"] = row["Sum"];
                row["ExchangeRate"] = rate;
                // Example: Sum 1000 at rate 92.345 becomes CurrencySum 1000 and Sum 92345.00; a
                // half cent rounds away from zero at two places.
                row["Sum"] = Math.Round(Convert.ToDecimal(row["Sum"]) * rate, 2, MidpointRounding.AwayFromZero);
            }
        }
    }
}
