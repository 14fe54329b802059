/*
 * Shows and edits a preliminary income forecast for a year and splits the contingent across budget
 * levels. Initialize builds the parameter row and wires the grid's refresh, save and export
 * events. LoadData rebuilds forecastParams from the controls, fetches forecastData and sets column
 * visibility, edit rights and captions. SaveData and SplitData call the service and then reload.
 * SplitData also switches the form selector, so the result of the split is what gets displayed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Helpers;
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Server;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.GUI
{
    /// <summary>
    /// Предварительный прогноз доходов по классификатору доходов на год и два следующих, с оценкой
    /// предыдущего года; распределение контингента по уровням бюджетов
    /// </summary>
    public class PriorForecastUI : ForecastUI
    {
        /// <summary>
        /// Наименования бюджетов колонок "бюджет_год"
        /// </summary>
        private static readonly Dictionary<string, string> budgetCaptions = new Dictionary<string, string>
        {
            { "KBS", "КБС" }, { "OB", "ОБ" }, { "KMB", "КМБ" }, { "KBMR", "КБМР" }, { "MR", "МР" }, { "POS", "Поселения" }, { "GO", "ГО" }
        };

        private PriorForecastService service;
        /// <summary>
        /// Rebuilt on every LoadData. SaveData sends the parameters of the last load together with
        /// the table the grid is bound to.
        /// </summary>
        private PriorForecastParams forecastParams;
        private DataTable forecastData;
        private NumericUpDown nmYear;
        private ComboBox cbTerrType;
        private ComboBox cbForm;
        private NumericUpDown nmContingentVariant;
        private NumericUpDown nmBudLevelVariant;
        private CheckBox cbEstimate;
        private CheckBox cbForecast;

        public PriorForecastUI(string key)
            : base(key, "Предварительный прогноз")
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            service = new PriorForecastService(Workplace.ActiveScheme);
            nmYear = View.AddNumber("nmYear", "Год", DateTime.Today.Year, 1990, 2100);
            cbTerrType = View.AddChoice("cbTerrType", "Территория", new Choice(TerrType.SB, "Субъект"),
                new Choice(TerrType.MR, "Муниципальный район"), new Choice(TerrType.GO, "Городской округ"));
            cbForm = View.AddChoice("cbForm", "Форма", new Choice(PriorForecastFormParams.Contingent, "Контингент"),
                new Choice(PriorForecastFormParams.ContingentSplit, "Контингент по уровням бюджетов"),
                new Choice(PriorForecastFormParams.BudLevelsVariant, "Вариант распределения"));
            nmContingentVariant = View.AddNumber("nmContingentVariant", "Вариант контингента", 0, -10, int.MaxValue);
            View.AddButton("btnContingentVariant", "...", delegate { SelectVariant(nmContingentVariant, (int)nmYear.Value); });
            // Both variant spinners start at 0 and accept -10 up to int.MaxValue. SplitData writes
            // the variant it gets back into nmBudLevelVariant.
            nmBudLevelVariant = View.AddNumber("nmBudLevelVariant", "Вариант распределения (-1 - новый)", 0, -10, int.MaxValue);
            View.AddButton("btnBudLevelVariant", "...", delegate { SelectVariant(nmBudLevelVariant, (int)nmYear.Value); });
            cbEstimate = View.AddCheck("cbEstimate", "Оценка", true);
            cbForecast = View.AddCheck("cbForecast", "Прогноз", true);
            View.AddButton("btnShow", "Показать", delegate { LoadData(); });
            View.AddButton("btnSplit", "Распределить по уровням бюджетов", delegate { SplitData(); });
            View.ugeData.OnRefreshData += delegate { LoadData(); return true; };
            View.ugeData.OnSaveChanges += delegate { return SaveData(); };
            View.ugeData.OnSaveToExcel += ExportToExcel;
        }

        private void LoadData()
        {
            forecastParams = new PriorForecastParams();
            forecastParams.Year = (int)nmYear.Value;
            // The source id is looked up from the year on each load, so changing the year picks up
            // that year's source.
            forecastParams.SourceId = service.GetSourceId(forecastParams.Year);
            forecastParams.TerrType = (TerrType)Selected(cbTerrType);
            forecastParams.PriorForecastFormParams = (PriorForecastFormParams)Selected(cbForm);
            forecastParams.ContingentVariant = (int)nmContingentVariant.Value;
            forecastParams.BudLevelVariant = (int)nmBudLevelVariant.Value;
            forecastParams.Estimate = cbEstimate.Checked;
            forecastParams.Forecast = cbForecast.Checked;
            forecastData = service.GetPriorForecastData(forecastParams);
            View.ugeData.DataSource = forecastData;
            UltraGridBand band = View.ugeData.ugData.DisplayLayout.Bands[0];
            foreach (UltraGridColumn column in band.Columns)
            {
                // Only the ID, key, parent-key and IsResult columns are hidden; every other column
                // stays visible.
                column.Hidden = column.Key == "ID" || column.Key == "RefKd" || column.Key == "RefParentKd" || column.Key == "IsResult";
                // Every column whose key contains an underscore is editable; all others are
                // read-only.
                column.CellActivation = column.Key.Contains("_") ? Activation.AllowEdit : Activation.NoEdit;
                string[] parts = column.Key.Split('_');
                // The caption is replaced only for keys with exactly one underscore and a known
                // prefix, e.g. "POS_1" becomes "Поселения 1". "XX_1" or "KBS_1_2" keep their
                // header.
                if (parts.Length == 2 && budgetCaptions.ContainsKey(parts[0]))
                    column.Header.Caption = string.Format("{0} {1}", budgetCaptions[parts[0]], parts[1]);
            }
            // The Code and Name columns must exist in the table of every form. Setting the sort
            // indicator orders the rows by code ascending after each load.
            band.Columns["Code"].Header.Caption = "Код";
            band.Columns["Name"].Header.Caption = "Наименование";
            band.Columns["Code"].SortIndicator = SortIndicator.Ascending;
        }

        private bool SaveData()
        {
            // Reloads after saving, so the grid shows the stored data and the new parameters.
            service.SaveData(forecastParams, forecastData);
            LoadData();
            return true;
        }

        /// <summary>
        /// Распределяет контингент года по уровням бюджетов в вариант распределения (-1 - в новый)
        /// и показывает распределение
        /// </summary>
        private void SplitData()
        {
            int year = (int)nmYear.Value;
            long variant = service.SplitData((int)nmContingentVariant.Value, 0, (int)nmBudLevelVariant.Value, year);
            // Assigning the returned id throws if it falls outside -10..int.MaxValue. Once
            // assigned, a later split reuses this variant instead of asking for a new one.
            nmBudLevelVariant.Value = variant;
            // Index 1 is the second choice added in Initialize, the contingent split by budget
            // levels. Reordering those choices changes what is shown after a split.
            cbForm.SelectedIndex = 1;
            // LoadData reads the updated spinner and selector, so the split just made is the data
            // that gets fetched.
            LoadData();
        }
    }
}
