namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Статический класс, хранящий ключи, таблиц
    /// </summary>
    public static class CreditIssuedObjectsKeys
    {
		// [CREDITISSUED] ФФ "Выданные кредиты (ввод)"
		public const string f_S_Creditissued = "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5";
		// [CREDITISSUED] Таблица "Плановые суммы привлечения выданных кредитов"
		public const string t_S_PlanAttractCO = "91843930-59a1-439a-ae0c-d637f5ddbb81";
		// [CREDITISSUED] Таблица "Плановые суммы возврата выданного бюджетного кредита"
		public const string t_S_PlanDebtCO = "8ab4b2f9-0744-4661-bacf-7d491cb2706e";
		// [CREDITISSUED] Таблица "Плановые суммы обслуживания выданных кредитов"
		public const string t_S_PlanServiceCO = "ed7684bc-9390-4d54-8d73-bd35dd29d46d";
		// [CREDITISSUED] Таблица "Фактические суммые привлечения выданных кредитов"
		public const string t_S_FactAttractCO = "cd88ce9b-d6d5-4051-8759-d12f36e5ca9d";
		// [CREDITISSUED] Таблица "Фактические суммые возврата выданного бюджетного кредита"
		public const string t_S_FactDebtCO = "725ab522-f0b8-428d-ac45-22c2118b0e8d";
		// [CREDITISSUED] Таблица "Факт. суммы процентов по кредитам"
		public const string t_S_FactPercentCO = "c7cb6d4b-b1c5-4bc9-bab6-9a5e41bec95f";
		// [CREDITISSUED] Таблица "Рассчитанные начисленные неустойки по возврату выданного бюджетного кредита"
		public const string t_S_ChargePenaltyDebtCO = "2c6eed78-f5c7-4e6c-9eed-1243803f6c94";
		// [CREDITISSUED] Таблица "Рассчитанные начисленные пени по процентам по выданному кредиту"
		public const string t_S_ChargePenaltyPercentCO = "108dc860-fec9-4df5-85f0-cd02dfc88bf7";
		// [CREDITISSUED] Таблица "Рассчитанные перечисленные неустойки по возврату выданного бюджетного кредита"
		public const string t_S_FactPenaltyDebtCO = "fe685500-9699-4d17-882d-544b050dd6e1";
		// [CREDITISSUED] Таблица "Рассчитанные перечисленные пени по процентам по выданному кредиту"
		public const string t_S_FactPenaltyPercentCO = "3623c2b9-c1c8-4f77-879c-23b6e0978171";
		// [CREDITISSUED] Таблица "Обеспечения"
		public const string t_S_CollateralCO = "16c1a06a-1ca9-4462-a7fa-e30e95f2bbd7";
		// [CREDITISSUED] Таблица "Журнал процентов"
		public const string t_S_JournalPercentCO = "927b4cbe-70a2-4fd4-b6bd-00b3daa8e6bc";
		// [CREDITISSUED] Таблица "Документы"
		public const string t_S_DocumentsCO = "2597fa4e-01c7-4eea-8338-9f6a206f71f9";
		// [CREDITISSUED] Дочерняя таблица "Плановые суммы привлечения выданных кредитов" к "Мастеру  (Выданный кредит)"
		public const string a_S_PlanAttractCO_RefCreditInc_Key = "ac233144-2334-4039-83fb-2c1606310823";
		// [CREDITISSUED] Дочерняя таблица "Плановые суммы возврата выданного бюджетного кредита" к "Мастеру  (Выданный кредит)"
		public const string a_S_PlanDebtCO_RefCreditInc_Key = "8dc36651-e4ac-4900-915b-4e43cae5660f";
		// [CREDITISSUED] Дочерняя таблица "Плановые суммы обслуживания выданных кредитов" к "Мастеру  (Выданный кредит)"
		public const string a_S_PlanServiceCO_RefCreditInc_Key = "1680ba71-aec6-4326-9272-5d00fecf2747";
		// [CREDITISSUED] Дочерняя таблица "Факт. суммы услуги по обслуживанию (расходы)" к "Мастеру  (Выданный кредит)"
		public const string a_S_CostAttractCO_RefCreditInc_Key = "bb6c58d4-cbbe-4e01-adbf-230d0cb47737";
		// [CREDITISSUED] Дочерняя таблица "Фактические суммые привлечения выданных кредитов" к "Мастеру  (Выданный кредит)"
		public const string a_S_FactAttractCO_RefCreditInc_Key = "eb1a12c1-a90f-4de4-b2e1-865780a9ba2e";
		// [CREDITISSUED] Дочерняя таблица "Фактические суммые возврата выданного бюджетного кредита" к "Мастеру  (Выданный кредит)"
		public const string a_S_FactDebtCO_RefCreditInc_Key = "c8540e76-ed80-4a4b-bb26-cbc6c82190d4";
		// [CREDITISSUED] Дочерняя таблица "Факт. суммы процентов по кредитам" к "Мастеру  (Выданный кредит)"
		public const string a_S_FactPercentCO_RefCreditInc_Key = "79c80422-0e46-4e9a-8061-eef55224e2ff";
		// [CREDITISSUED] Дочерняя таблица "Рассчитанные начисленные неустойки по возврату выданного бюджетного кредита" к "Мастеру  (Выданный кредит)"
		public const string a_S_ChargePenaltyDebtCO_RefCreditInc_Key = "6cf75ac6-849e-41a8-bf32-8a159824b851";
		// [CREDITISSUED] Дочерняя таблица "Рассчитанные начисленные пени по процентам по выданному кредиту" к "Мастеру  (Выданный кредит)"
		public const string a_S_ChargePenaltyPercentCO_RefCreditInc_Key = "00576abb-9f27-42c8-83ea-e255e4c136de";
		// [CREDITISSUED] Дочерняя таблица "Рассчитанные перечисленные неустойки по возврату выданного бюджетного кредита" к "Мастеру  (Выданный кредит)"
		public const string a_S_FactPenaltyDebtCO_RefCreditInc_Key = "49c3e912-0e00-433c-94cf-8bc924c97077";
		// [CREDITISSUED] Дочерняя таблица "Рассчитанные перечисленные пени по процентам по выданному кредиту" к "Мастеру  (Выданный кредит)"
		public const string a_S_FactPenaltyPercentCO_RefCreditInc_Key = "c9501bab-1ec1-4acf-bc9f-f75b33b555c3";
		// [CREDITISSUED] Дочерняя таблица "Обеспечения" к "Мастеру  (Выданный кредит)"
		public const string a_S_CollateralCO_RefCreditInc_Key = "28983714-2d42-4532-aecd-815d1984e07e";
		// [CREDITISSUED] Дочерняя таблица "Журнал процентов" к "Мастеру  (Выданный кредит)"
		public const string a_S_JournalPercentCO_RefCreditInc_Key = "6d7128ae-93b7-4d0a-a84b-8a99eece6de5";
		// [CREDITISSUED] Дочерняя таблица "Документы" к "Мастеру  (Выданный кредит)"
		public const string a_S_DocumentsCO_RefCreditInc_Key = "06c2d8ec-ba1a-4770-bc13-7fc00fd05429";
	}
}
