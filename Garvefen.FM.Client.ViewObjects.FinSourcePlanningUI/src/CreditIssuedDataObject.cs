/*
 * Gives the shared CreditDataObject logic the settings of the issued-credit contract table: the
 * keys of its main table, interest journal, collateral detail and ten other details, the
 * start-date and end-date column for each of those details, the parent reference column
 * "RefCreditInc" and a short contract description.
 */
using System;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Данные хранимые в таблице 'Договора предоставления кредитов'
    /// </summary>
    internal class CreditIssuedDataObject : CreditDataObject
    {
        /// <summary>
        /// Keys are joined with semicolons and split again, giving ten entries in the order listed.
        /// </summary>
        protected override string[] GetDetailKeys()
        {
            string detailKeys = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9}"
                ,"ac233144-2334-4039-83fb-2c1606310823"
                ,"8dc36651-e4ac-4900-915b-4e43cae5660f"
                ,"1680ba71-aec6-4326-9272-5d00fecf2747"
                ,"eb1a12c1-a90f-4de4-b2e1-865780a9ba2e"
                ,"c8540e76-ed80-4a4b-bb26-cbc6c82190d4"
                ,"6cf75ac6-849e-41a8-bf32-8a159824b851"
                ,"00576abb-9f27-42c8-83ea-e255e4c136de"
                ,"79c80422-0e46-4e9a-8061-eef55224e2ff"
                ,"49c3e912-0e00-433c-94cf-8bc924c97077"
                ,"c9501bab-1ec1-4acf-bc9f-f75b33b555c3"
                );
            return detailKeys.Split(new char[] { ';' });
        }

        /// <summary>
        /// Splitting this string gives ten entries, one per detail key at the same position; an
        /// empty entry means that detail has no start-date column, as for the fourth and fifth
        /// keys.
        /// </summary>
        protected override string[] GetStartDates()
        {
            string dates =  "StartDate;StartDate;StartDate;;;StartDate;StartDate;;;";
            return dates.Split(new char[] { ';' });
        }

        /// <summary>
        /// Also ten entries aligned with the detail keys; the sixth and seventh details have no
        /// end-date column and use only StartDate.
        /// </summary>
        protected override string[] GetEndDates()
        {
            string dates = "EndDate;EndDate;EndDate;FactDate;FactDate;;;FactDate;FactDate;FactDate";
            return dates.Split(new char[] { ';' });
        }

        protected override string GetContractDesc()
        {
            return "Кредит предоставленный";
        }

        public override string GetParentRefName()
        {
            return "RefCreditInc";
        }

        protected override string GetCollateralKey()
        {
            return  "16c1a06a-1ca9-4462-a7fa-e30e95f2bbd7"; // Обеспечение по договору предоставления кредита
        }

        protected override string GetMainTableKey()
        {
            return  "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5";
        }

        protected override string GetJournalKey()
        {
            return "927b4cbe-70a2-4fd4-b6bd-00b3daa8e6bc";
        }

    }
}
