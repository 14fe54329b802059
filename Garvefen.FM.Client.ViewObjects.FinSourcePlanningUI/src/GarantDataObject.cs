using System;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Данные хранимые в таблице 'Гарантии'
    /// </summary>
    internal class GarantDataObject : CreditDataObject
    {
        /// <summary>
        /// Thirteen detail keys. GetStartDates and GetEndDates must return thirteen entries in this
        /// same order, because position links a date field to its detail.
        /// </summary>
        protected override string[] GetDetailKeys()
        {
            string detailKeys = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11};{12}",
                 "3d3d6a4e-4572-4c8e-b6a5-4a6d3b5974f6" // Информация о предварительной выдаче гарантии
                ,"11d5da90-7927-4cc5-8a54-c17a46a21e67" // Информация о выдаче гарантии
                ,"48270944-7f3a-4141-b1bd-6834006cbc8e" // Информация о гарантах
                ,"f8efc5f4-f84d-4dcd-8a14-9dafca822e3a" // Информация о страховании гарантии
                ,"6ddfcc71-ff4c-448b-9901-b7452d3181b0" // Информация об отзыве гарантии
                ,"79c2ca48-dd37-4746-b01d-47fd7aa53f42" // Информация о требовании по гарантии
                ,"70b5ef58-f56b-48c0-94b2-ef9e98275125" // Информация о расходах бюджета долгам
                ,"8a03e0aa-5ccd-4cd1-9e65-ab56c09e70c7" // Информация о расторжении договора выдачи гарантии
                ,"936a746e-88d2-430d-8d86-95390df4ede7" // Информация об исполнении гарантии
                ,"f039e55b-b0e6-444f-bf2b-20506a8bca98" // Информация о предварительной выдаче гарантии уступки прав требования
                ,"dd0394e7-f2fe-4905-8eb2-932d4fea6a65" // Информация о выдаче гарантии уступки прав требования
                ,"a1bf121a-5d9a-4ab6-b96f-050f6ce78c55" // Информация об отзыве гарантии уступки прав требования
                ,"7dc64f43-3008-4944-90eb-858d1f1ae53e" // Информация об исполнении гарантии уступки прав требования
                );
            return detailKeys.Split(new char[] { ';' });
        }

        protected override string[] GetStartDates()
        {
            // Five leading empty entries, StartDate at zero-based positions 5, 6 and 11, and the
            // empty entry after the final ';' keep the count at thirteen.
            string dates = ";;;;;StartDate;StartDate;;;;;StartDate;";
            return dates.Split(new char[] { ';' });
        }

        protected override string[] GetEndDates()
        {
            // Positions 7, 8 and 11 name StartDate as their end-date field rather than EndDate or
            // FactDate.
            string dates = "FactDate;FactDate;FactDate;EndDate;FactDate;EndDate;EndDate;StartDate;StartDate;FactDate;EndDate;StartDate;FactDate";
            return dates.Split(new char[] { ';' });
        }

        protected override string GetContractDesc()
        {
            return "Гарантия";
        }

        public override string GetParentRefName()
        {
            return "RefGrnt";
        }

        protected override string GetCollateralKey()
        {
            return "7446bef4-72e0-44c9-ae3d-dad51b969098";
        }

        protected override string GetMainTableKey()
        {
            return "042556fd-89a9-4b44-bc3e-2e645560a6bf";
        }

        protected override string GetJournalKey()
        {
            return "c1c09e58-c013-4005-9a12-aed8f2f466fd";
        }

    }
}
