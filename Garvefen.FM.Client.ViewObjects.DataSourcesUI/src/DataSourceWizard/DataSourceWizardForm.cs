/*
 * Three-page wizard that creates a data source on the server: the user picks a kind of
 * information, fills in its parameters, reviews a text summary and presses Finish. Page indices
 * are 0 for kind, 1 for parameters and 2 for confirmation. The kind chosen on page 0 decides both
 * whether page 1 is skipped and which parameter controls it builds. OnFinish copies the kind and
 * the parameter values into a new server element and saves it.
 */
namespace Garvefen.FM.Client.ViewObjects.DataSourcesUI.DataSourceWizard
{
    using System;
    using System.Text;
    using System.Windows.Forms;
    using Garvefen.FM.Client.Common.Wizards;
    using Garvefen.FM.ServerLibrary;

    using SourceParams = DataSourcesParametersPage.SourceParams;

    /// <summary>
    /// Мастер добавления источника данных: вид информации, параметры, подтверждение.
    /// Источник создается на сервере по кнопке "Готово".
    /// </summary>
    public class DataSourceWizardForm : WizardForm
    {
        private readonly IDataSourceManager dsManager;
        private readonly DataSourcesKindPage kindPage;
        private readonly DataSourcesParametersPage parametersPage;
        private readonly DataSourcesFinalPage finalPage;

        public DataSourceWizardForm()
        {
            Text = "Добавление источника данных";
            // Read once here; both the list of kinds and the new source created on finish come
            // from this manager.
            dsManager = DataSourcesNavigation.Instance.DataSourceManager;
            kindPage = new DataSourcesKindPage(dsManager.DataKinds);
            parametersPage = new DataSourcesParametersPage();
            finalPage = new DataSourcesFinalPage();
            // The order of AddPage fixes the indices that GetNextPage relies on.
            AddPage(kindPage);
            AddPage(parametersPage);
            AddPage(finalPage);
        }

        /// <summary>
        /// Вид информации без параметров идет сразу к подтверждению.
        /// </summary>
        protected override int GetNextPage(int index)
        {
            // The kind page enables Next only while a kind is selected, so SelectedDataKind is
            // expected to be set at index 0. For any other kind or index the base order applies.
            if (index == 0 && kindPage.SelectedDataKind.ParamKind == ParamKindTypes.Nothing)
                return 2;
            return base.GetNextPage(index);
        }

        protected override void OnPageShow(WizardPageBase page)
        {
            if (page == parametersPage)
            {
                // The kind is set before CreateControls because the controls depend on it. This
                // runs on every show, so going back and changing the kind rebuilds the page.
                parametersPage.SelectedDataKind = kindPage.SelectedDataKind;
                parametersPage.CreateControls();
            }
            else if (page == finalPage)
            {
                // This kind skipped the parameters page, so its components are cleared before
                // GetDescription and OnFinish read values from it.
                if (kindPage.SelectedDataKind.ParamKind == ParamKindTypes.Nothing)
                    parametersPage.ClearComponents();
                finalPage.Description = GetDescription();
            }
        }

        private string GetDescription()
        {
            IDataKind dataKind = kindPage.SelectedDataKind;
            // Builds a header line, a kind line in the form SupplierCode Code - Name, then one
            // "caption: value" line per non-empty parameter. A kind with only quarter 3 filled in
            // gets just "Квартал: 3" after the kind line.
            StringBuilder description = new StringBuilder();
            description.AppendLine("Будет добавлен источник данных:");
            description.AppendFormat("{0} {1} - {2}", dataKind.SupplierCode, dataKind.Code, dataKind.Name).AppendLine();
            AppendParam(description, "Финансовый орган", SourceParams.BudgetName);
            AppendParam(description, "Год", SourceParams.Year);
            AppendParam(description, "Месяц", SourceParams.Month);
            AppendParam(description, "Вариант", SourceParams.Variant);
            AppendParam(description, "Квартал", SourceParams.Quarter);
            AppendParam(description, "Территория", SourceParams.Territory);
            return description.ToString();
        }

        private void AppendParam(StringBuilder description, string caption, SourceParams param)
        {
            string value = parametersPage.GetSourceParamValue(param);
            // Empty values are left out rather than printed with a blank after the caption.
            if (value != string.Empty)
                description.AppendFormat("{0}: {1}", caption, value).AppendLine();
        }

        private int GetIntParam(SourceParams param)
        {
            string value = parametersPage.GetSourceParamValue(param);
            // An empty parameter becomes 0. Any other text must parse as an integer, or
            // Convert.ToInt32 throws FormatException.
            return value == string.Empty ? 0 : Convert.ToInt32(value);
        }

        protected override bool OnFinish()
        {
            IDataKind dataKind = kindPage.SelectedDataKind;
            // Parameters the kind does not use come back empty, so the string fields stay empty
            // and the numeric fields get 0 through GetIntParam.
            IDataSource dataSource = dsManager.DataSources.CreateElement();
            dataSource.SupplierCode = dataKind.SupplierCode;
            dataSource.DataCode = dataKind.Code;
            dataSource.DataName = dataKind.Name;
            dataSource.ParametersType = dataKind.ParamKind;
            dataSource.BudgetName = parametersPage.GetSourceParamValue(SourceParams.BudgetName);
            dataSource.Year = GetIntParam(SourceParams.Year);
            dataSource.Month = GetIntParam(SourceParams.Month);
            dataSource.Variant = parametersPage.GetSourceParamValue(SourceParams.Variant);
            dataSource.Quarter = GetIntParam(SourceParams.Quarter);
            dataSource.Territory = parametersPage.GetSourceParamValue(SourceParams.Territory);
            try
            {
                // Only the save is guarded. On failure the server's message is shown and false is
                // returned; true is returned only after a successful save.
                dataSource.Save();
            }
            catch (Exception e)
            {
                MessageBox.Show(this, e.Message, "Источник не добавлен", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
