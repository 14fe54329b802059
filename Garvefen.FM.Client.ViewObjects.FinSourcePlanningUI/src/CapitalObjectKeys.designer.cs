namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Статический класс, хранящий ключи, таблиц
    /// </summary>
    public static class CapitalObjectKeys
    {
		// [CAPITAL] ФФ "Форма капитализации"
		public const string fx_S_FormCapital = "b49bfcee-734a-4570-a3b8-3c1993924ff4";
		// [CAPITAL] ФФ "Статус плана капитализации"
		public const string fx_S_StatusPlanCap = "384d7542-b13f-42f1-bbf0-099f41af6941";
		// [CAPITAL] Таблица "Транши по ПС в рамках капитализации"
		public const string t_S_CPTransh_Key = "468f2b7d-a43c-49c2-807f-86738fecd8ab";
		// [CAPITAL] Таблица "Плановые суммы капитализации"
		public const string t_S_CPPlanCapital_Key = "2ae8e70a-2065-4a8f-bd96-63c6a5f1a018";
		// [CAPITAL] Таблица "Плановые суммы по списанию долга (реструктуризация)"
		public const string t_S_CPPlanDebt_Key = "b4576b34-a1b5-4368-b731-a386118a9672";
		// [CAPITAL] Таблица "Журнал процентов"
		public const string t_S_CPJournalPercent = "fe8ead9d-9671-4a5b-8ad2-960b864972d7";
		// [CAPITAL] Таблица "Плановые суммы услуги по обслуживанию (расходы)"
		public const string t_S_CPPlanService = "bcf56dca-fe9d-492c-b313-57ebcd7e9e96";
		// [CAPITAL] Таблица "Плановые суммы по расходам и выпуску"
		public const string t_S_CPPlanCost = "f60d9871-87c6-4ed5-bb28-ed4fd9da3441";
		// [CAPITAL] Таблица "Факт. суммы капитализации"
		public const string t_S_CPFactCapital = "5fce32c3-2693-4799-973a-216e8e71001f";
		// [CAPITAL] Таблица "факт. суммы по списанию долга (реструктуризация)"
		public const string t_S_CPFactDebt = "e6daab7b-d5cd-431f-8d89-8c2a5f4d5026";
		// [CAPITAL] Таблица "Факт. суммы услуги по обслуживанию (расходы)"
		public const string t_S_CPFactService = "77274309-1858-4719-800b-a20b021b1170";
		// [CAPITAL] Таблица "Факт. расходы и выпуск"
		public const string t_S_CPFactCost = "e63f05ed-4fe1-4bdd-a1ed-47b98010c900";
		// [CAPITAL] Таблица "Рассчитанные начисленные неустойки по списанию долга"
		public const string t_S_CPChargePenaltyDeb = "5de1be8d-2f2a-43fe-9f7e-5cf4923b5ba8";
		// [CAPITAL] Таблица "Рассчитанные начисленные пени по процентам"
		public const string t_S_CPChargePenaltyPer = "ff09a9fc-60d4-4328-b570-d2e986a5bfd7";
		// [CAPITAL] Таблица "Фактически перечисленные неустойки"
		public const string t_S_CPFactPenaltyCap = "8533142f-5fbe-4a2f-b56d-b23841afb1f5";
		// [CAPITAL] Таблица "Фактически перечисленные пени по процентам"
		public const string t_S_CPFactPenaltyPer = "bf0ecdb4-f29e-49b6-9979-70ea3ca796a6";
		// [CAPITAL] Таблица "Обеспечения"
		public const string t_S_CPCollateral = "c01bed6b-58b7-4668-ace6-969af9668802";
		// [CAPITAL] Таблица "Документы"
		public const string t_S_CPDocuments = "1e323d41-8f95-4e9b-aaf0-6842d0270638";
		// [CAPITAL] Таблица "Смена ставки"
		public const string t_S_CPRateSwitch = "1715b2a7-a50a-441f-b3c1-c1a6eb11e442";
		// [CAPITAL] Дочерняя таблица "Транши по ПС в рамках капитализации" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPTransh_RefCap_Key = "228a1feb-585c-4841-8df8-5f2ff188a6db";
		// [CAPITAL] Дочерняя таблица "Плановые суммы капитализации" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPPlanCapital_RefCap_Key = "0a284829-0d6e-4c10-b0f8-0de3c02608b0";
		// [CAPITAL] Дочерняя таблица "Плановые суммы по списанию долга (реструктуризация)" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPPlanDebt_RefCap_Key = "115b7dc3-0d70-4b6a-8bfc-077e61de6fec";
		// [CAPITAL] Дочерняя таблица "Журнал процентов" к "Мастеру Обязательства (Планирование кап.)"
		public const string a_S_CPJournalPercent_RefCap_Key = "930518c4-e94a-4e6e-89f4-78e5a3857a44";
		// [CAPITAL] Дочерняя таблица "Плановые суммы услуги по обслуживанию (расходы)" к "Мастеру бюджетных обяз.(Планирование кап.)"
		public const string a_S_CPPlanService_RefCap_Key = "2f3b5dcc-01e4-4e48-87e6-e2e81bd83516";
		// [CAPITAL] Дочерняя таблица "Плановые суммы по расходам и выпуску" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPPlanCost_RefCap_Key = "71a09300-59cf-4a45-ab9f-3997a97cda27";
		// [CAPITAL] Дочерняя таблица "Факт. суммы капитализации" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPFactCapital_RefCap_Key = "f76b4016-6e62-49bb-bdec-4914cbb9ba71";
		// [CAPITAL] Дочерняя таблица "факт. суммы по списанию долга (реструктуризация)" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPFactDebt_RefCap_Key = "3db9935b-554c-4fe4-9821-ce74fa76ba64";
		// [CAPITAL] Дочерняя таблица "Факт. суммы услуги по обслуживанию (расходы)" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPFactService_RefCap_Key = "4d3dc7a1-1bf2-4333-8547-c15884204ba0";
		// [CAPITAL] Дочерняя таблица "Факт. расходы и выпуск" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPFactCost_RefCap_Key = "9ea66db7-492d-4850-8352-c387a6f65e07";
		// [CAPITAL] Дочерняя таблица "Рассчитанные начисленные неустойки по списанию долга" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPChargePenaltyDeb_RefCap_Key = "33fdce57-d2df-45bf-a444-40e51831f14d";
		// [CAPITAL] Дочерняя таблица "Рассчитанные начисленные пени по процентам" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPChargePenaltyPer_RefCap_Key = "3b902e5c-6aa5-4392-b3da-f4011f1f5330";
		// [CAPITAL] Дочерняя таблица "Фактически перечисленные неустойки" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPFactPenaltyCap_RefCap_Key = "72d2309a-0f85-4d72-9a42-1af19b74d39e";
		// [CAPITAL] Дочерняя таблица "Фактически перечисленные пени по процентам" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPFactPenaltyPer_RefCap_Key = "2080ddd7-fb72-4543-86fc-ad8c51174dbf";
		// [CAPITAL] Дочерняя таблица "Обеспечения" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPCollateral_RefCap_Key = "0ef805c3-ddbf-4e9e-bcbd-fb6efbec1607";
		// [CAPITAL] Дочерняя таблица "Документы" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPDocuments_RefCap_Key = "6d61f7ca-6612-4e12-a2b1-0f53837341d8";
		// [CAPITAL] Дочерняя таблица "Смена ставки" к "Мастеру бюджетных обяз. (Планирование кап.)"
		public const string a_S_CPRateSwitch_RefCap_Key = "87c8811e-4f1e-415e-a52b-d524fa057a5e";
	}
}
