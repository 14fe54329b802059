/*
 * Wizard that loads daily currency exchange rates into the rate entity. The first page takes a
 * date range and an address template. Leaving it runs LoadRates, which reads the currency
 * directory and recent rates, fetches one XML document per day through ReadDaily, and lets
 * AddDailyRates append rows for listed currencies that have no rate on the document's date yet.
 * All new rows are saved in one update, and the second page shows the log of added rates or the
 * error text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Garvefen.FM.Client.Common.Wizards;
using Garvefen.FM.Client.Workplace.Gui;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Wizards
{
    /// <summary>
    /// Мастер загрузки курсов валют ЦБ РФ: за каждый день периода читает ежедневные курсы ЦБ
    /// (XML: ValCurs с датой и Valute с ID, NumCode, Nominal, Value) по адресу из настройки
    /// "CBRDailyRatesAddress" ({0} - дата запроса) и записывает в "Курсы валют" курсы валют из
    /// ValutaCodes, которых еще нет на эту дату.
    /// </summary>
    public class LoadRateExchangeWizard : WizardForm
    {
        /// <summary>
        /// Entity keys passed to FindEntityByName for the rate table and the currency directory.
        /// </summary>
        private const string ExchangeRateKey = "570d06d9-fe94-4091-96f4-2556e4150df4";
        private const string CurrencyKey = "72f22b5d-fea9-4c6b-8c8d-a6df7ddc4db0";

        private readonly WizardPageBase parametersPage = new WizardPageBase();
        private readonly WizardPageBase resultPage = new WizardPageBase();
        private readonly DateTimePicker dtpFrom = new DateTimePicker { Name = "dtpFrom", Format = DateTimePickerFormat.Short };
        private readonly DateTimePicker dtpTo = new DateTimePicker { Name = "dtpTo", Format = DateTimePickerFormat.Short };
        private readonly TextBox tbAddress = new TextBox { Name = "tbAddress", Width = 560 };
        private readonly TextBox tbResult = new TextBox { Name = "tbResult", Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };

        public LoadRateExchangeWizard()
        {
            Text = "Загрузка курсов валют ЦБ РФ";
            FlowLayoutPanel fields = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            fields.Controls.Add(new Label { Text = "Курсы с даты:", AutoSize = true });
            fields.Controls.Add(dtpFrom);
            fields.Controls.Add(new Label { Text = "по дату:", AutoSize = true });
            fields.Controls.Add(dtpTo);
            fields.Controls.Add(new Label { Text = "Адрес ежедневных курсов ЦБ ({0} - дата):", AutoSize = true });
            fields.Controls.Add(tbAddress);
            parametersPage.Controls.Add(fields);
            resultPage.Controls.Add(tbResult);
            AddPage(parametersPage);
            AddPage(resultPage);
            dtpFrom.Value = DateTime.Today;
            dtpTo.Value = DateTime.Today;
            // The address template comes from the CBRDailyRatesAddress application setting, and
            // the user may edit it before loading.
            tbAddress.Text = ConfigurationManager.AppSettings["CBRDailyRatesAddress"];
        }

        /// <summary>Уход со страницы параметров загружает курсы; результат - на следующей странице.</summary>
        protected override bool OnPageLeave(WizardPageBase page)
        {
            // Only leaving the parameters page does any work; other pages pass freely.
            if (page != parametersPage)
                return true;
            if (dtpFrom.Value.Date > dtpTo.Value.Date)
            {
                MessageBox.Show(this, "Дата начала периода позже даты его окончания.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning false keeps the user on the parameters page to correct the range.
                return false;
            }
            StringBuilder result = new StringBuilder();
            // Any failure becomes a log line. True is returned either way, so the result page
            // always shows the outcome.
            try
            {
                int added = LoadRates(dtpFrom.Value.Date, dtpTo.Value.Date, tbAddress.Text, result);
                result.AppendLine(string.Format("Добавлено курсов: {0}", added));
            }
            catch (Exception ex)
            {
                result.AppendLine("Курсы не загружены: " + ex.Message);
            }
            tbResult.Text = result.ToString();
            return true;
        }

        private static int LoadRates(DateTime from, DateTime to, string address, StringBuilder log)
        {
            IScheme scheme = WorkplaceSingleton.Workplace.ActiveScheme;
            DataTable currencies = new DataTable();
            // The whole currency directory is loaded to map numeric codes to currency IDs.
            using (IDataUpdater updater = scheme.RootPackage.FindEntityByName(CurrencyKey).GetDataUpdater())
                updater.Fill(ref currencies);
            IEntity rateEntity = scheme.RootPackage.FindEntityByName(ExchangeRateKey);
            DataTable rates = new DataTable();
            // Existing rates are fetched from seven days before the start. Because a stored date
            // comes from the document rather than from the requested day, a date up to a week
            // earlier can still be checked.
            using (IDataUpdater updater = rateEntity.GetDataUpdater("DateFixing >= ?", null, new DbParameterDescriptor("DateFixing", from.AddDays(-7))))
            {
                updater.Fill(ref rates);
                // The range is inclusive. New rows join the same table, so a date met again on a
                // later day is not added twice. A failure on any day leaves the method before
                // Update, so nothing from the run is written.
                for (DateTime day = from; day <= to; day = day.AddDays(1))
                    AddDailyRates(ReadDaily(address, day), currencies, rates, rateEntity, log);
                // Only added rows count as changes here. If there are none, GetChanges gives null
                // and 0 is returned without an update.
                DataTable changes = rates.GetChanges();
                if (changes == null)
                    return 0;
                updater.Update(ref changes);
                return changes.Rows.Count;
            }
        }

        /// <summary>Документ ежедневных курсов на дату: адрес - URI или путь к файлу (от папки программы).</summary>
        private static XmlDocument ReadDaily(string address, DateTime day)
        {
            // {0} in the template takes the requested day with invariant culture, so it may carry
            // a date format such as {0:dd/MM/yyyy}.
            string location = string.Format(CultureInfo.InvariantCulture, address, day);
            Uri uri;
            // Anything that is not an absolute URI is taken as a path relative to the program
            // folder and read as a file URI through the same WebClient call.
            if (!Uri.TryCreate(location, UriKind.Absolute, out uri))
                uri = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, location));
            XmlDocument document = new XmlDocument();
            using (WebClient client = new WebClient())
            using (Stream stream = client.OpenRead(uri))
                document.Load(stream);
            return document;
        }

        private static void AddDailyRates(XmlDocument daily, DataTable currencies, DataTable rates, IEntity rateEntity, StringBuilder log)
        {
            // The document's own Date attribute, not the requested day, is stored as DateFixing.
            DateTime date = DateTime.ParseExact(daily.DocumentElement.GetAttribute("Date"), "dd.MM.yyyy", CultureInfo.InvariantCulture);
            // Value uses a comma as the decimal separator, while Nominal is parsed with invariant
            // culture.
            NumberFormatInfo comma = new NumberFormatInfo { NumberDecimalSeparator = "," };
            foreach (XmlElement valute in daily.DocumentElement.SelectNodes("Valute"))
            {
                // Загружаются только валюты из перечня кодов ЦБ.
                if (ValutaCodes.ResourceManager.GetString(valute.GetAttribute("ID")) == null)
                    continue;
                // NumCode is parsed to int, so leading zeros drop before it is matched to the
                // directory's Code. Currencies missing from the directory are skipped.
                DataRow[] currency = currencies.Select("Code = " + int.Parse(valute["NumCode"].InnerText));
                if (currency.Length == 0)
                    continue;
                object refOKV = currency[0]["ID"];
                // Skips a currency that already has a rate on that date, whether the rate was
                // loaded from the database or added earlier in this run.
                if (rates.Select(string.Format("RefOKV = {0} and DateFixing = #{1:MM/dd/yyyy}#", refOKV, date)).Length > 0)
                    continue;
                // Stores the rate per one unit: Value 1234,5 with Nominal 100 gives 12.345.
                decimal value = decimal.Parse(valute["Value"].InnerText, comma) / decimal.Parse(valute["Nominal"].InnerText, CultureInfo.InvariantCulture);
                DataRow rate = rates.NewRow();
                // The ID comes from the entity's generator, and the row is marked as not a
                // forecast rate.
                rate["ID"] = rateEntity.GetGeneratorNextValue;
                rate["DateFixing"] = date;
                rate["ExchangeRate"] = value;
                rate["RefOKV"] = refOKV;
                rate["IsPrognozExchRate"] = false;
                rates.Rows.Add(rate);
                // Each log line holds the date, the character code and the per-unit rate.
                log.AppendLine(string.Format("{0:dd.MM.yyyy} {1}: {2}", date, valute["CharCode"].InnerText, value));
            }
        }
    }
}
