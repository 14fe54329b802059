/*
 * Collects the balance parameters from numeric fields, optionally narrows the income codes shown
 * as separate rows, and on Build asks BalanceService for a ready table, which it binds and
 * relabels. incomeParams lives for the whole view, so a code selection persists across builds
 * until the next confirmed selection replaces it. Initialize must run first, since it creates the
 * service and the fields LoadData reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Server;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI
{
    /// <summary>
    /// Сводный баланс бюджета: доходы, расходы и источники финансирования по районам и уровням
    /// бюджетов за год по выбранным вариантам
    /// </summary>
    public class BalanceUI : ForecastUI
    {
        private readonly BalanceIncomeParams incomeParams = new BalanceIncomeParams();
        private BalanceService service;
        private NumericUpDown nmVariantYear;
        private NumericUpDown nmYear;
        private NumericUpDown nmIncomesVariant;
        private NumericUpDown nmChargeVariant;
        private NumericUpDown nmIFVariant;

        public BalanceUI(string key)
            : base(key, "Сводный баланс бюджета")
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            service = new BalanceService(Workplace.ActiveScheme);
            int year = DateTime.Today.Year;
            // Both years start at the current year within the bounds given here. The three variant
            // fields start at 0 and accept values from -10 upward.
            nmVariantYear = View.AddNumber("nmVariantYear", "Год варианта", year, 1990, 2100);
            nmYear = View.AddNumber("nmYear", "Год", year, 1990, 2100);
            nmIncomesVariant = View.AddNumber("nmIncomesVariant", "Вариант доходов", 0, -10, int.MaxValue);
            // Only the incomes variant has a picker. It reads the variant year at click time, so
            // changing that year first changes which variants are offered.
            View.AddButton("btnIncomesVariant", "...", delegate { SelectVariant(nmIncomesVariant, (int)nmVariantYear.Value); });
            nmChargeVariant = View.AddNumber("nmChargeVariant", "Вариант расходов", 0, -10, int.MaxValue);
            nmIFVariant = View.AddNumber("nmIFVariant", "Вариант ИФ", 0, -10, int.MaxValue);
            View.AddButton("btnIncomeCodes", "Коды доходов...", delegate { SelectIncomeCodes(); });
            View.AddButton("btnBuild", "Построить", delegate { LoadData(); });
            View.ugeData.IsReadOnly = true;
            View.ugeData.OnRefreshData += delegate { LoadData(); return true; };
        }

        /// <summary>
        /// Выбор кодов доходов, показываемых отдельными строками: коды группы 1 - налоговые и
        /// неналоговые, группы 2 - безвозмездные поступления, группы 3 - приносящая доход деятельность
        /// </summary>
        private void SelectIncomeCodes()
        {
            PlaningKDUI cls = new PlaningKDUI(Workplace.ActiveScheme.RootPackage.FindEntityByName(KdPlanIncomesKey), (int)nmVariantYear.Value);
            // On cancel the earlier selection is kept; only a confirmed dialog clears the three
            // code lists and refills them from the checked rows.
            if (ShowModal(cls))
            {
                incomeParams.TaxNotaxCodes.Clear();
                incomeParams.FreeSupplyCodes.Clear();
                incomeParams.IncomeWorkCodes.Clear();
                foreach (UltraGridRow row in cls.UltraGridExComponent.ugData.Rows)
                {
                    string code = Convert.ToString(row.Cells["CodeStr"].Value);
                    // Rows that are unchecked, or whose code is shorter than four characters, are
                    // skipped, so code[3] below is always in range.
                    if (!Convert.ToBoolean(row.Cells["SelectCode"].Value) || code.Length < 4)
                        continue;
                    string name = Convert.ToString(row.Cells["Name"].Value);
                    // The fourth character sorts a code into a group. For example, a checked code
                    // whose character at index 3 is '2' goes to the free-supply list along with
                    // its name. Any character other than 1, 2 or 3 leaves the code out.
                    switch (code[3])
                    {
                        case '1':
                            incomeParams.TaxNotaxCodes.Add(code);
                            incomeParams.TaxNotaxNames[code] = name;
                            break;
                        case '2':
                            incomeParams.FreeSupplyCodes.Add(code);
                            incomeParams.FreeSupplyNames[code] = name;
                            break;
                        case '3':
                            incomeParams.IncomeWorkCodes.Add(code);
                            incomeParams.IncomeWorkNames[code] = name;
                            break;
                    }
                }
            }
            // The classifier is disposed after every call, whether or not the dialog was
            // confirmed.
            cls.Dispose();
        }

        /// <summary>
        /// Строит баланс по параметрам и показывает его; заголовки колонок районов - наименования
        /// районов
        /// </summary>
        private void LoadData()
        {
            BalanceParams balanceParams = new BalanceParams();
            balanceParams.VariantYear = (int)nmVariantYear.Value;
            balanceParams.Year = (int)nmYear.Value;
            balanceParams.IncomesVariant = (int)nmIncomesVariant.Value;
            balanceParams.ChargeVariant = (int)nmChargeVariant.Value;
            balanceParams.IFVariant = (int)nmIFVariant.Value;
            // Every build sends the current field values together with the kept income-code
            // selection.
            DataTable table = service.GetData(balanceParams, incomeParams);
            View.ugeData.DataSource = table;
            UltraGridBand band = View.ugeData.ugData.DisplayLayout.Bands[0];
            foreach (string hidden in new string[] { "Id", "ParentId", "SortColumn", "KCSR", "KVR", "Index", "FactTableIndex" })
                band.Columns[hidden].Hidden = true;
            foreach (UltraGridColumn column in band.Columns)
            {
                // A key without an underscore splits into itself, hence the Contains check. For a
                // key like R_Plan whose prefix R is a known region, the caption Plan becomes the
                // region's name, a colon, and Plan.
                string region = column.Key.Split('_')[0];
                if (column.Key.Contains("_") && service.Regions.ContainsKey(region))
                    column.Header.Caption = string.Format("{0}: {1}", service.Regions[region], column.Header.Caption);
            }
        }
    }
}
