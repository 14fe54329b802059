/*
 * Turns the yearly rows produced by BorrowingVolumeServer into two report tables. One holds a row
 * of calculated amounts per year; the other is a one-row header with the year range and the names
 * of the incomes, charges and borrowing variants. GetReportData sorts the input by RefYearDayUNV,
 * copies each row's amounts by column name and reduces RefYearDayUNV to a four-digit year. It then
 * looks up each variant's name in its entity using the row's reference IDs.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.VolumeHoldings
{
    using System;
    using Garvefen.FM.ServerLibrary;
    using System.Data;

    /// <summary>
    /// класс отчёта объёмов д.о
    /// </summary>
    public class VolumeHoldingsReport
    {
        /// <summary> Схема </summary>
        private readonly IScheme scheme;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="scheme"></param>
        public VolumeHoldingsReport(IScheme scheme)
        {
            this.scheme = scheme; 
        }

        /// <summary>
        /// Метод получения данных для отчёта
        /// </summary>
        /// <returns></returns>
        public DataTable[] GetReportData(DataTable dtBorrowingData)
        {
            // Element 0 receives the per-year amounts and element 1 the header row.
            DataTable[] reportData = new DataTable[2];
            // таблица данных по годам
            DataTable dt = new DataTable();
            // Every column added here must exist in the input table, because each one is read by
            // name during the copy below. The names match those written by
            // CalculateBorrowingVolume.
            dt.Columns.Add("Income", typeof(decimal));
            dt.Columns.Add("Subvention", typeof(decimal));
            dt.Columns.Add("UncompensatReceipts", typeof(decimal));
            dt.Columns.Add("Charge", typeof(decimal));
            dt.Columns.Add("Deficit", typeof(decimal));
            dt.Columns.Add("SafetyStock", typeof(decimal));
            dt.Columns.Add("RemainsChange", typeof(decimal));
            dt.Columns.Add("Capital", typeof(decimal));
            dt.Columns.Add("IssueCapital", typeof(decimal));
            dt.Columns.Add("DischargeCapital", typeof(decimal));
            dt.Columns.Add("Credit", typeof(decimal));
            dt.Columns.Add("ReceiptCredit", typeof(decimal));
            dt.Columns.Add("RepayCredit", typeof(decimal));            
            dt.Columns.Add("BudgetCredit", typeof(decimal));
            dt.Columns.Add("ReceiptBudgCredit", typeof(decimal));
            dt.Columns.Add("RepayBudgCredit", typeof(decimal));
            dt.Columns.Add("Borrowing", typeof(decimal));
            dt.Columns.Add("CreditExtensionBudget", typeof(decimal));
            dt.Columns.Add("CreditExtensionPerson", typeof(decimal));
            dt.Columns.Add("CreditReturnBudget", typeof(decimal));
            dt.Columns.Add("CreditReturnPerson", typeof(decimal));
            dt.Columns.Add("NameGuarantee", typeof(decimal));
            dt.Columns.Add("VolumeHoldings", typeof(decimal));
            dt.Columns.Add("IssueCapitalPlan", typeof(decimal));
            dt.Columns.Add("ReceiptCreditPlan", typeof(decimal));
            dt.Columns.Add("ReceiptBudgCreditPlan", typeof(decimal));
            dt.Columns.Add("NonBorrow", typeof(decimal));
            dt.Columns.Add("RefYearDayUNV", typeof(int));

            // варианты
            string incomesName = string.Empty;
            string outcomesName = string.Empty;
            string borrowName = string.Empty;

            // The variant entities are looked up by fixed identifiers. The IDs searched in them
            // come from each row's RefIncVariant, RefRVariant and RefBrwVariant.
            IEntity incEntity = scheme.RootPackage.FindEntityByName("1525f07f-8a60-47af-9b80-7200e74956bc");
            IEntity outEntity = scheme.RootPackage.FindEntityByName("e8cb8e78-f486-46c1-800f-284eb791d95a");
            IEntity borrEntity = scheme.RootPackage.FindEntityByName("94a75cd5-351c-41dc-8962-a9ffc80c4419");

            DataView dView = new DataView(dtBorrowingData);
            // Values of the form YYYY0001 order by year, so the rows come out in ascending year
            // order.
            dView.Sort = "RefYearDayUNV ASC";
            dView.ToTable();
            DataRow rowTemp = null;

            // Each ToTable call returns a new sorted copy of the view.
            foreach (DataRow row in dView.ToTable().Rows)
            {
                rowTemp = dt.NewRow();
                
                foreach (DataColumn column in dt.Columns)
                {
                    if (string.Compare(column.ColumnName, "RefYearDayUNV", true) == 0)
                    {
                        // Only the first four characters are kept, so YYYY0001 becomes the integer
                        // YYYY.
                        rowTemp[column] = Convert.ToInt32(row[column.ColumnName].ToString().Substring(0, 4));
                    }
                    else
                    {
                        rowTemp[column] = row[column.ColumnName];
                    }
                }
                dt.Rows.Add(rowTemp);

                // варианты
                using (IDataUpdater du = incEntity.GetDataUpdater(string.Format("ID = {0}", row["RefIncVariant"])))
                {
                    DataTable dtVar = new DataTable();
                    du.Fill(ref dtVar);
                    // The name is the entity's OlapName followed by a dot and the variant's Name.
                    incomesName = incEntity.OlapName +  string.Format(".{0}", dtVar.Rows[0]["Name"]);
                }

                using (IDataUpdater du = outEntity.GetDataUpdater(string.Format("ID = {0}", row["RefRVariant"])))
                {
                    DataTable dtVar = new DataTable();
                    du.Fill(ref dtVar);
                    outcomesName = outEntity.OlapName + string.Format(".{0}", dtVar.Rows[0]["Name"]);
                }

                using (IDataUpdater du = borrEntity.GetDataUpdater(string.Format("ID = {0}", row["RefBrwVariant"])))
                {
                    DataTable dtVar = new DataTable();
                    du.Fill(ref dtVar);
                    borrowName = borrEntity.OlapName + string.Format(".{0}", dtVar.Rows[0]["Name"]);
                }
            }

            DataTable dt1 = new DataTable();
            dt1.Columns.Add("Year");
            dt1.Columns.Add("IncomesVariant");
            dt1.Columns.Add("ChargeVariant");
            dt1.Columns.Add("IFVariant");
            rowTemp = dt1.NewRow();
            // Uses rows 0 and 3 of the sorted copy, so the input needs at least four rows; for
            // years Y to Y+3 the text reads 'Y - Y+3'. With more than four rows, the range still
            // ends at the fourth row.
            rowTemp[0] = dView.ToTable().Rows[0]["RefYearDayUNV"].ToString().Substring(0, 4) + " - " + dView.ToTable().Rows[3]["RefYearDayUNV"].ToString().Substring(0, 4);
            rowTemp[1] = incomesName;
            rowTemp[2] = outcomesName;
            rowTemp[3] = borrowName;
            dt1.Rows.Add(rowTemp);
            reportData[0] = dt;
            reportData[1] = dt1;
            return reportData;
        }
    }
}
