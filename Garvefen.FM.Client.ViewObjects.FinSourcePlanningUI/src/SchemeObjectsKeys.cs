namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
	/// <summary>
	/// Keys that identify scheme objects, reference lists, attributes and screens by a fixed
	/// string. The values must match the identifiers the objects carry in the scheme, so change a
	/// value only together with the object it names. Several keys appear under more than one name
	/// here and in GuaranteeIssuedObjectKeys, and all such names resolve to the same object.
	/// </summary>
	public static class SchemeObjectsKeys
	{

		/// <summary>
		/// Fact table and parameter table keys. Callers look objects up by this exact string, so a
		/// changed character means the object is no longer found.
		/// </summary>
		public const string f_S_SrcDataCDbt = "25905bc1-f9bb-4e23-bb97-6b399870a49b";
		public const string f_S_ParamCDbt = "ef0f3bfd-d57d-432c-99ff-be3f14ca6818";
		/// <summary>
		/// The name has no prefix like its neighbours, but it is looked up the same way as every
		/// other key in this class.
		/// </summary>
		public const string expenseValuation_Key = "4c605776-b478-4a18-bc9a-28c82ff34186";
		/// <summary>
		/// Guarantees received. This key differs from f_S_Guarantissued_Key below, which is for
		/// guarantees issued.
		/// </summary>
		public const string f_S_Guarantincome_Key = "8085e515-d224-4725-ada9-855d9d83bb8c";
        /// <summary>
        /// Выдача гарантий и поручительств
        /// </summary>
		public const string f_S_Guarantissued_Key = "042556fd-89a9-4b44-bc3e-2e645560a6bf";

		/// <summary>
		/// The first letter after "f_S_" in this name is a Cyrillic "С", not a Latin "C". Code that
		/// types the name with a Latin letter will not compile against it.
		/// </summary>
		public const string f_S_Сreditincome_Key = "d3a9668b-0a65-4a6a-bca6-090768c822d0";
		/// <summary>
		/// Credits issued. This differs from the credits-received key above, so mixing them up
		/// swaps the direction of the loan.
		/// </summary>
		public const string f_S_Creditissued_Key = "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5";
		/// <summary>
		/// Capital (securities) fact table key. The GUID differs from d_S_Capital_Key, which is the
		/// form of the same subject.
		/// </summary>
		public const string f_S_Capital_Key = "799c95c4-1816-45dc-8faf-1326767c0a98";
		/// <summary>
		/// This is a full type name, not a GUID. It must stay equal to the namespace plus class
		/// name of the screen, so renaming or moving that class breaks the lookup.
		/// </summary>
		public const string BKKUIndicatorsUI_Key = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.BKKUIndicatorsUI";
		public const string DDEIndicatorsUI_Key = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.DDEIndicatorsUI";
		//FinSourcePlanningUI
		///----------------------------------------------------------
		///ОБЪЕКТЫ PlaningOperationsUI
		///----------------------------------------------------------
		public const string PlanningOperationsUI = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalPlanningOperations.PlanningOperationsUI";
		///----------------------------------------------------------
		///ОБЪЕКТЫ OperationsUI
		///----------------------------------------------------------
		public const string LoanToCreditUI = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.LoanToCredit.LoanToCreditUI";
		/// <summary>
		/// Like the other screen keys, this is a namespace-qualified type name and must track the
		/// class it names. The bond buyback key that follows is an ordinary GUID.
		/// </summary>
		public const string RedemptionUI = "Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CapitalOperations.Redemption.RedemptionUI";
		/// <summary>
		/// Bond buyback object key. It is a GUID, unlike the type-name keys just above it.
		/// </summary>
		public const string f_S_BondBuyback = "bcef4fef-27da-4e46-92cb-e6b173f93173";
		///----------------------------------------------------------
		/// комиссионные
		///----------------------------------------------------------
		public const string d_S_JournalCB_Key = "961f6510-026c-4211-bc30-232b76b3eccd";

		///----------------------------------------------------------
		/// Вариант просмотра
		///----------------------------------------------------------

		public const string d_Variant_Borrow_Key = "94a75cd5-351c-41dc-8962-a9ffc80c4419";
		/// <summary>
		/// Same value as variantIncomes_Key, so the two names resolve to one variant list.
		/// </summary>
		public const string d_Variant_PlanIncomes_Key = "1525f07f-8a60-47af-9b80-7200e74956bc";
		/// <summary>
		/// Same value as variantCharge_Key, so the two names resolve to one variant list.
		/// </summary>
		public const string d_Variant_PlanOutcomes_Key = "e8cb8e78-f486-46c1-800f-284eb791d95a";
		/// <summary>
		/// Same value as d_Variant_PlanIncomes_Key. If one of them changes, the other must change
		/// with it, or the two names will point to different objects.
		/// </summary>
		public const string variantIncomes_Key = "1525f07f-8a60-47af-9b80-7200e74956bc";
		/// <summary>
		/// Same value as variantIF_Key.
		/// </summary>
		public const string d_Variant_IF_Key = "e91d4e9b-7288-4489-b533-9af04bd52042";
		/// <summary>
		/// Same value as d_Variant_PlanOutcomes_Key.
		/// </summary>
		public const string variantCharge_Key = "e8cb8e78-f486-46c1-800f-284eb791d95a";
		/// <summary>
		/// Same value as d_Variant_IF_Key.
		/// </summary>
		public const string variantIF_Key = "e91d4e9b-7288-4489-b533-9af04bd52042";


        /// <summary>
        /// классификатор расчетных показателей для комментариев (Глав+расчетные показатели)
        /// </summary>
        public const string d_Marks_EstimatesData_Key = "af567976-ce37-4b34-9300-ddf4c0ba1462";
        /// <summary>
        /// классификатор расчетных показателей (старый вариант)
        /// </summary>
		public const string d_Marks_Estimates_Key = "582a5ecb-52ba-43d2-b7e1-4130b7b41597";

        


		///----------------------------------------------------------
		/// Таблица "Планируемая привлекаемость. Заимствования МО"
		///----------------------------------------------------------
		/// <summary>
		/// Ключь для объекта
		/// Текст: Планируемая привлекаемость. Заимствования МО
		/// </summary>
		public const string t_S_PlanAttractCI_Key = "389e43c5-dd23-45d6-bc00-73f9ef0eca71";

		///----------------------------------------------------------
		/// ОБЪЕКТЫ CalculationsUI
		///----------------------------------------------------------
		/// <summary>
		/// Ключь для справочника
		/// Текст: Свод объемов привлекаемости средств (заимствований) муниципальных образований
		/// </summary>
		public const string f_S_Plan_Key = "27a49ecd-e9e7-49bc-bec7-c3fd83a10522";
		/// <summary>
		/// Ключь для справочника
		/// Текст: КИФ для планирования
		/// </summary>
		public const string d_KIF_Plan_Key = "a531f087-b785-4ab6-8934-6f7f29ea4660";
		/// <summary>
		/// Ключь для справочника
		/// Текст: КВСР для планирования
		/// </summary>
		public const string d_KVSR_Plan_Key = "dd69b4e1-f257-49ce-b553-442d094ae39a";
		/// <summary>
		/// Ключь для таблицы фиксированного справочника
		/// Текст: Объект межбюджетных отношений
		/// </summary>
		public const string fx_KIF_Direction_Key = "bf627e8d-d6a9-49a1-9a11-56d48de63d7b";
		/// <summary>
		/// Ключь для таблицы 
		/// </summary>
		public const string d_KD_Plan_Key = "a6e33772-325a-4932-a0aa-7ce82f0b3921";
		/// <summary>
		/// Ключь для таблицы 
		/// Текст: Объект межбюджетных отношений
		/// </summary>
		public const string d_Regions_Plan = "1f34cc90-16fd-4fcf-b994-0c8a680d7e23";
		/// <summary>
		/// Ключь для таблицы 
		/// Текст: Отчет при кассовом кассовом исполнении местных бюджетов
		/// </summary>
		public const string f_R_FO26R = "8f855460-2f2f-4490-9f13-da62b425ae44";

		///-------------------------=========-----------------------
		/// "Погашение.Заимствования обязательствам"
		///-------------------------=========-----------------------
		/// <summary>
		/// Ключь для объекта
		/// Текст: Планируемое погашение. Заимствования МО
		/// </summary>
		public const string t_S_PlanDebtCI_Key = "fa3aea1c-e4eb-4fbf-9de4-934caa850749";


		///-------------------------=========-----------------------
		/// "Обслуживание долга.Заимствования обязательствам"
		///-------------------------=========-----------------------
		/// <summary>
		/// Ключь для объекта
		/// Текст: Планируемое обслуживание. Заимствованиям МО
		/// </summary>
		public const string t_S_PlanServiceCI_Key = "b8f32e48-4c65-4e1a-9b16-70bf57648734";
		/// <summary>
		/// Ключь для справочника
		/// Текст: ЭКР для расходов
		/// </summary>
		public const string d_EKR_PlanOutcomes_Key = "0c63afa9-b543-4c0c-98a9-9c290cd7ccb0";

		/// <summary>
		/// Ключь для объекта
		/// Текст: Журнал операций по уплате процентов по заимствованиям МО 
		/// </summary>
		public const string t_S_JournalPercentCI_Key = "28385425-8d75-4558-ab5a-fd4c7576694a";
        
		/// <summary>
		/// Ключь для справочника
		/// Текст: ЭКР для расходов
		/// </summary>
		public const string d_EKR_PlanOutcomes = "0c63afa9-b543-4c0c-98a9-9c290cd7ccb0";
		/// <summary>
		/// Ключь для справочника
		/// Текст: Районы для Планирования
		/// </summary>
		public const string d_R_Plan_Key = "af4d2936-ebba-4355-8b4f-f1e05e236c88";
		/// <summary>
		/// Ключь для справочника
		/// Текст: Курс иностранной валюты
		/// </summary>
		public const string d_S_RateValue = "570d06d9-fe94-4091-96f4-2556e4150df4";
		/// <summary>
		/// Ключь для справочника
		/// Текст: Валюта (ОКВ)
		/// </summary>
		public const string d_OKV_Currency_Key = "72f22b5d-fea9-4c6b-8c8d-a6df7ddc4db0";
		/// <summary>
		/// Ключь для справочника
		/// Текст: Список организаций для планирования
		/// </summary>
		public const string d_Organizations_Plan_Key = "aeabb871-e583-439b-a329-b1f6ce78f212";
		/// <summary>
		/// Ключь для справочника
		/// Текст: Виды объектов залога
		/// </summary>
		public const string d_S_CollateralObjects_Key = "61e45c14-66d9-4c1c-be62-31f55d2596a1";
		/// <summary>
        /// Фиксированный справочник параметров прогнозирования.
		/// Текст: Расчет долговой нагрузки
		/// </summary>
		public const string d_S_Constant_Key = "4330f3c7-c1eb-4316-8382-200e6d89bcdf";

		///----------------------------------------------------------
		/// Дополнительные строковые характеристики CreintIncProgn
		///----------------------------------------------------------
		/// <summary>
		/// Ключь для объекта
		/// Текст: Фактическая привлекаемость. Заимствования МО
		/// </summary>
		public const string t_S_FactAttractCI_Key = "f2bf5a02-6f76-4aa5-ae0f-0b4778072432";
		/// <summary>
		/// Ключь для объекта
		/// Текст: Фактическое погашение. Заимствования МО
		/// </summary>
		public const string t_S_FactDebtCI_Key = "0e4d071b-8961-44a5-abb8-9facf5f7703c";
		/// <summary>
		/// Ключь для объекта
		/// Текст: Фактическое обслуживание. Заимствованиям МО
		/// </summary>
		public const string t_S_FactPercentCI_Key = "74f8b77c-84fa-4a49-96f2-8dd966128091";
		/// <summary>
		/// Ключь для объекта
		/// Текст: Просроченная задолженность по выплате основного долга по заимствованиям МО
		/// </summary>
		public const string t_S_ChargePenaltyDebtCI_Key = "c6bb91cb-b301-4b0f-97e7-b4985985ead7";
		/// <summary>
		/// Ключь для объекта
		/// Текст: Просроченная задолженность по уплате процентов по заимствованиям МО
		/// </summary>
		public const string t_S_ChargePenaltyPercentCI_Key = "ae4a780e-c1a0-417c-a62a-ed163d2dbc11";
		/// <summary>
		/// Ключь для объекта
		/// Текст: Фактическое погашение по заимствованиям МО в просроченной задолженности
		/// </summary>
		public const string t_S_FactPenaltyDebtCI_Key = "b0e4e16d-0b63-4c63-b19c-13b520fe795b";
		/// <summary>
		/// Ключь для объекта
		/// Текст: Фактическое обслуживание по заимствованиям МО в просроченной задолженности
		/// </summary>
		public const string t_S_FactPenaltyPercentCI_Key = "a44e4af5-214e-44e3-b523-d30fcb09e500";
		/// <summary>
		/// Ключь для объекта
		/// Текст: Замена краткосрочных кредитов от кредитных организаций на бюджетные кредиты
		/// </summary>
		public const string t_S_RateSwitchCI_Key = "5e7be224-5eb5-47bb-bcd0-3df5d0726439";
		/// <summary>
		/// Ключь для объекта
		/// Текст: Долговые обязательства
		/// </summary>
		public const string t_S_DebtCI_Key = "aaab989e-fcc5-48c7-9a35-33f02f5adf4a";
		/// <summary>
		/// Ключь для объекта
		/// Текст: Заимствования МО. Предоставление залоговоо обеспечения
		/// </summary>
		public const string t_S_CollateralCI = "05597386-a326-45a5-9fab-6d3ed62e66a3";
		/// <summary>
		/// Ключь для таблицы 
		/// Текст: Свод объемов движений
		/// </summary>
		public const string f_S_PlanResult = "f2f3e506-1b0b-4a23-863d-a521b3cee387";
		/// <summary>
		/// Ключь для таблицы 
		/// Текст: Распределение прогнозируемого профицита/дефицита местного бюджета по годам
		/// </summary>
		public const string f_S_RemainsDesign = "1a8df258-af45-45fd-a3bb-9820d9401f59";
		/// <summary>
		/// Ключь для таблицы 
		/// Текст: Форма ОКД.Доходы. Детализация по доходным источникам
		/// </summary>
		public const string f_D_FOPlanIncDivide = "3f71b13b-3e87-45ad-8f72-1d023da07d10";

		///----------------------------------------------------------
		/// ОБЪЕКТЫ BKKUIndicatorsUI & AverageRateUI
		///----------------------------------------------------------
		/// <summary>
		/// Ключь для формы
		/// Текст: Вид заимствования
		/// </summary>
		public const string d_S_KindBorrow_Key = "b18eda9d-cc97-4e68-8724-9a343cc2298c";
		/// <summary>
		/// Ключь для формы
		/// Текст: Условия
		/// </summary>
		public const string d_S_Extensions = "fb83c43e-4db7-48a7-933b-5454aca9e7d3";
		/// <summary>
		/// Ключь для формы
		/// Текст: Объемы привлечения средств в долговые обязательства
		/// </summary>
		public const string d_S_Capital_Key = "883bf07d-1460-4f1e-b92d-15e2c5b9b51f";
		/// <summary>
		/// Ключь для формы
		/// Текст: Список договоров (просмотр)
		/// </summary>
		public const string d_S_ViewContract_Key = "640ac333-b8c5-4ca6-aef9-5c822147a1b2";
		/// <summary>
		/// Ключ объекта 
		/// Текст: Заимствования МО. Предоставление залогового обеспечения 
		/// </summary>
		public const string t_S_CollateralCI_Key = "05597386-a326-45a5-9fab-6d3ed62e66a3";
		/// <summary>
		/// Ключ объекта 
		/// Текст: Планируемая привлекаемость. Транши заимствований МО
		/// </summary>
		public const string t_S_CostAttractCI = "3d9f981c-db4a-4cbf-8b62-bda21cb09014";

		///----------------------------------------------------------
		/// Ссылка на заимствования
		///----------------------------------------------------------
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_JournalPercentCI_RefCreditInc_Key = "f9b2db9b-9ba8-4294-bdff-a0aa156addd5";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_FactDebtCI_RefCreditInc_Key = "ac92f6b5-3fb3-47ff-82f5-a31f0d0dd672";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_PlanServiceCI_RefCreditInc_Key = "b31a609f-56ce-47a1-88e2-09e0dc1ca991";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_PlanDebtCI_RefCreditInc_Key = "eee6593d-4cb6-40ec-ac7e-58bf26a46664";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_PlanAttractCI_RefCreditInc_Key = "93714e83-fa03-4c02-9c44-c09780ed8705";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_FactAttractCI_RefCreditInc_Key = "16dcd75b-6fca-4a12-aad7-e942a35defa2";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_FactPercentCI_RefCreditInc_Key = "df0d25f8-0f60-48bc-b020-4d9e23719208";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_ChargePenaltyDebtCI_RefCreditInc_Key = "e9b76869-64fb-459e-ae27-341c24f7838c";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_ChargePenaltyPercentCI_RefCreditInc_Key = "9b624ded-db01-4dcf-8b03-1f19e8e4380c";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_FactPenaltyDebtCI_RefCreditInc_Key = "038a56ca-7bf6-463d-80ed-dfa5ea52a29d";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_FactPenaltyPercentCI_RefCreditInc_Key = "39a3273f-d6e1-4ff9-b407-b2c88c934b22";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_RateSwitchCI_RefCreditIncome_Key = "ca275b02-7565-47ee-b254-e41e1de5cad3";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_RateSwitchCO_RefCreditIncome_Key = "88e64169-f418-46e5-b0e2-483634e6a50a";
		/// <summary>
		/// Ключь атрибута
		/// Текст: Ссылка на заимствования
		/// </summary>
		public const string a_S_DebtCI_RefCreditInc_Key = "15180d1d-e946-4ba9-a7fc-848fe27447fa";


		/// ------ для внутреннего объекта "Прогноз групп счетов"
		/// <summary>
		/// Ключь для таблицы 
		/// Текст: Объем привлечения средств в ценные бумаги (выпуск)
		/// </summary>
		public const string f_S_VolumeHoldings_Key = "47d09e3f-c5b1-4a73-80cc-3a222ab8fe30";
		/// <summary>
		/// Ключь для справочника
		/// Текст: Вид договора/контракта
		/// </summary>
		public const string d_S_TypeContract_Key = "86eaa846-10fd-4645-adc3-ae19c3f69353";
		/// <summary>
		/// Ключь для справочника
		/// Текст: Курс иностранной валюты
		/// </summary>
		public const string d_S_ExchangeRate_Key = "570d06d9-fe94-4091-96f4-2556e4150df4";


		/// <summary>
		/// Ссылка на выдачу гарантий и поручительств. Просроченная задолженность по уплате процентов по гарантиям
		/// </summary>
		public const string a_S_PrGrntChargePenaltyPercent_RefGrnt_Key = "a1bf121a-5d9a-4ab6-b96f-050f6ce78c55";
		/// <summary>
		/// Ссылка на выдачу гарантий и поручительств. Просроченная задолженность по выплате основного долга по гарантиям
		/// </summary>
		public const string a_S_ChargePenaltyDebtPrGrnt_RefGrnt_Key = "936a746e-88d2-430d-8d86-95390df4ede7";
		/// <summary>
		/// Ссылка на выдачу гарантий и поручительств. Просроченная задолженность по гарантиям 
		/// </summary>
		public const string a_S_FactPenaltyPercentPrGrnt_RefGrnt_Key = "f039e55b-b0e6-444f-bf2b-20506a8bca98";
		/// <summary>
		/// Ссылка на выдачу гарантий и поручительств. Просроченная задолженность по выплате основного долга по муниципальным гарантиям
		/// </summary>
		public const string a_S_FactPenaltyDebtPrGrnt_RefGrnt_Key = "7dc64f43-3008-4944-90eb-858d1f1ae53e";
		/// <summary>
		/// Ссылка на выдачу гарантий и поручительств. Фактическое обслуживание по муниципальным гарнатиям 
		/// </summary>
		public const string a_S_FactPercentPrGrnt_RefGrnt_Key = "6ddfcc71-ff4c-448b-9901-b7452d3181b0";
		/// <summary>
		/// Ссылка на выдачу гарантий и поручительств. Планируемое обслуживание долга по муниципальным гарантиям
		/// </summary>
		public const string a_S_PlanServicePrGrnt_RefGrnt_Key = "79c2ca48-dd37-4746-b01d-47fd7aa53f42";

		/// <summary>
		/// Ссылка на шапку по ключу f_S_Guarantissued_Key
		/// </summary>
		public const string a_S_FactAttractPrGrnt_RefGrnt_Key = "3d3d6a4e-4572-4c8e-b6a5-4a6d3b5974f6";
		/// <summary>
		/// Same value as GuaranteeIssuedObjectKeys.a_S_FactAttractGrnt_RefGuarantIsd_Key, the
		/// attribute for actual attraction linking to guarantee issuance. It is a different value
		/// from a_S_FactAttractPrGrnt_RefGrnt_Key just above.
		/// </summary>
		public const string a_S_FactAttractGrnt_RefGrnt_Key = "48270944-7f3a-4141-b1bd-6834006cbc8e";
		/// <summary>
		/// Same value as GuaranteeIssuedObjectKeys.a_S_FactDebtPrGrnt_RefGrnt_Key.
		/// </summary>
		public const string a_S_FactDebtPrGrnt_RefGrnt_Key = "11d5da90-7927-4cc5-8a54-c17a46a21e67";

		/// <summary>
		/// Collateral attribute linking to the borrowing.
		/// </summary>
		public const string a_S_CollateralCI_RefCreditInc_Key = "5d6fa5db-2ff6-4d62-83ba-96fa81e5c8d1";
		/// <summary>
		/// Collateral attribute linking to the guarantee; same value as
		/// GuaranteeIssuedObjectKeys.a_S_CollateralGrnt_RefGuarantIsd_Key.
		/// </summary>
		public const string a_S_CollateralGrnt_RefGrnt_Key = "f55b8200-541b-4733-a674-13db8a6e0420";
		/// <summary>
		/// Ключь для справочника
		/// </summary>
		public const string fx_S_StatusPlan_Key = "b2fa6783-85eb-4d81-abe9-a916b3b95bbe";
		/// <summary>
		/// Всё нижеследующее использую для импорта XML-файлов
		/// </summary>
		public const string f_S_ContentDebt = "67f0138b-4144-498d-a9a2-4bd2c749d318";
		/// <summary>
		/// Ключь для справочника
		/// Текст: Районы для Планирования
		/// </summary>
		public const string d_R_Plan = "af4d2936-ebba-4355-8b4f-f1e05e236c88";

		/// <summary>
		/// Reference list of holidays.
		/// </summary>
		public const string d_Fact_Holidays = "5db49310-e35b-4f15-8654-64cbbfb63d3a";
		/// <summary>
		/// Reference list of job titles for signatures.
		/// </summary>
		public const string d_Readings_JobTitleSignature = "97bf26f1-52e0-4807-8d5f-cc1a6350e294";


		//2. Импорт объемов привлечения средств в долговые обязательства
		public const string f_D_IncomesData = "4cfdd7af-3c90-4f27-8330-57e4e671ea26";
		//6. Импорт данных для мониторинга состояния государственного долга 
		public const string f_R_BudgetData = "9ab30b73-a50a-434c-b002-06918a82376b";

		/// <summary>
		/// Contract list table key.
		/// </summary>
		public const string t_S_ListContractCl = "993e5a1c-3f6d-4a56-b2b1-7879e9ee4371";

		/// <summary>
		/// Ключь для справочника
		/// Текст: Ограничения долговых обязательств
		/// </summary>
		public const string f_S_DebtLimit = "d108b2dc-4725-4d98-88f1-2c3db453c6ff";
        /// <summary>
        /// Ключь для справочника
        /// Текст: Замещение муниципальных заимствований заимствованиями в другой форме
        /// </summary>
		public const string f_S_ReplaceIssForLn = "0b092da1-c0dc-4288-9ca1-f057bdebf1c9";
	}
}
