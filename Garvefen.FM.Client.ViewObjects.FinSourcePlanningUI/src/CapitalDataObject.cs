using System;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Данные хранимые в таблице 'Ценные бумаги'
    /// </summary>
    internal class CapitalDataObject : CreditDataObject
    {
        /// <summary>
        /// Twelve detail keys. Both date lists below are matched to them by position and must also
        /// hold twelve entries.
        /// </summary>
        protected override string[] GetDetailKeys()
        {
            string detailKeys = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11}"
                ,"f76b4016-6e62-49bb-bdec-4914cbb9ba71" // Информация о государственной регистрации
                ,"3db9935b-554c-4fe4-9821-ce74fa76ba64" // Информация о займе размещения ЦБ
                ,"87c8811e-4f1e-415e-a52b-d524fa057a5e" // Характеристики размещения ЦБ
                ,"4d3dc7a1-1bf2-4333-8547-c15884204ba0" // Характеристики выпуска ЦБ
                ,"9ea66db7-492d-4850-8352-c387a6f65e07" // Расходы по выпуску ЦБ
                ,"0a284829-0d6e-4c10-b0f8-0de3c02608b0" // Проспект ценных бумаг
                ,"115b7dc3-0d70-4b6a-8bfc-077e61de6fec" // Цели использования средств
                ,"2f3b5dcc-01e4-4e48-87e6-e2e81bd83516" // Информация о рейтингах
                ,"33fdce57-d2df-45bf-a444-40e51831f14d" // Информация о лицензиях на выпуск
                ,"72d2309a-0f85-4d72-9a42-1af19b74d39e" // Информация о налогах при выплате дохода
                ,"2080ddd7-fb72-4543-86fc-ad8c51174dbf" // Информация об осуществлении выплат по номинальной стоимости облигаций
                ,"3b902e5c-6aa5-4392-b3da-f4011f1f5330" //Информация о дисконтных суммах выплат по номинальной стоимости облигаций
                );
            return detailKeys.Split(new char[] { ';' });
        }

        protected override string[] GetStartDates()
        {
            // PlanDate at position 3 and StartDate at positions 5 and 11 are the only start-date
            // fields; every other detail has an empty entry.
            string dates = ";;;PlanDate;;StartDate;;;;;;StartDate";
            return dates.Split(new char[] { ';' });
        }

        protected override string[] GetEndDates()
        {
            // The trailing ';' adds an empty twelfth entry, so the last detail (discount sums) has
            // no end-date field. Removing it would shorten the list to eleven.
            string dates = "DateDoc;DateDischarge;DateCharge;FactDate;CostDate;EndDate;EndDate;EndDate;StartDate;FactDate;FactDate;";
            return dates.Split(new char[] { ';' });
        }

        protected override string GetContractDesc()
        {
            return "Ценная бумага";
        }

        public override string GetParentRefName()
        {
            return "RefCap";
        }

        protected override string GetCollateralKey()
        {
            return "c01bed6b-58b7-4668-ace6-969af9668802";
        }

        protected override string GetMainTableKey()
        {
            return "799c95c4-1816-45dc-8faf-1326767c0a98"; // Ценные бумаги
        }

        protected override string GetJournalKey()
        {
            // Same key that FillPercentsCommand refreshes and FillServicePlanCommand requires to
            // be non-empty before it fills the income plan.
            return "fe8ead9d-9671-4a5b-8ad2-960b864972d7";
        }
    }
}
