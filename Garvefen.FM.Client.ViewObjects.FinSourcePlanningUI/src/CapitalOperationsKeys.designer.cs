namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Статический класс, хранящий ключи, таблиц
    /// </summary>
    public static class CapitalOperationsKeys
    {
		// [OPERATIONS] ФФ "Расчетные параметры выпуска/размещения облигаций"
		public const string f_S_ICalcParam = "f459c313-2ecb-4bf0-9337-09ff7cc9e658";
		// [OPERATIONS] Таблица "График выплаты номинала облигаций"
		public const string t_S_IRepaymentNom = "70dfd11d-8501-402e-b71f-6f0bbbc31ec0";
		// [OPERATIONS] Таблица "График выплат купонов"
		public const string t_S_ICoupons = "447968e5-43c4-4745-9d8b-6504f489cc72";
		// [OPERATIONS] ФФ "Выпуск/размещение облигаций (ввод)"
		public const string f_S_IssueBond = "e6b11bf7-3795-491e-9820-eb3be61e6dd5";
		// [OPERATIONS] Таблица "Операции с номинальной стоимостью облигаций"
		public const string t_S_INom = "49f08965-07fd-4fbf-9b99-eb4159881931";
		// [OPERATIONS] Таблица "Операции с выплатами доходов"
		public const string t_S_IPaymnts = "dd93c156-9353-49fd-a54d-8482473fb814";
	}
}
