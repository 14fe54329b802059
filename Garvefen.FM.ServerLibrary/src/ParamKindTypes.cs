namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Вид параметров источника данных (хранится в DataSources.KindsOfParams). Имена мастера
    /// источников и имена списка источников обозначают одни и те же коды.
    /// </summary>
    public enum ParamKindTypes
    {
        /// <summary>Финансовый орган, год</summary>
        _FO_YEAR_ = 0,
        YearAndName = _FO_YEAR_,
        /// <summary>Год</summary>
        _YEAR_ = 1,
        YearOnly = _YEAR_,
        /// <summary>Источник проекта бюджета: год.</summary>
        PlanCore = _YEAR_,
        Year = _YEAR_,
        /// <summary>Год, месяц</summary>
        _YEAR_MONTH_ = 2,
        MonthlyYearOnly = _YEAR_MONTH_,
        /// <summary>Год, месяц, вариант</summary>
        _YEAR_MONTH_VARIANT = 3,
        MonthlyYearAndBudget = _YEAR_MONTH_VARIANT,
        /// <summary>Год, вариант</summary>
        _YEAR_VARIANT_ = 4,
        YearVariant = _YEAR_VARIANT_,
        /// <summary>Год, квартал</summary>
        _YEAR_QUARTER_ = 5,
        QuarterlyYearOnly = _YEAR_QUARTER_,
        /// <summary>Год, территория</summary>
        _YEAR_TERRITORY_ = 6,
        YearAndTerritory = _YEAR_TERRITORY_,
        /// <summary>Год, квартал, месяц</summary>
        _YEAR_QUARTER_MONTH = 7,
        QuarterlyMonthlyYearOnly = _YEAR_QUARTER_MONTH,
        /// <summary>Без параметров</summary>
        _NONE_ = 8,
        Nothing = _NONE_,
        /// <summary>Вариант</summary>
        _VARIANT_ = 9,
        MonthlyVariant = _VARIANT_,
        /// <summary>Год, вариант, месяц, территория</summary>
        _YEAR_VARIANT_MONTH_TERRITORY_ = 10,
        /// <summary>Параметры задает пользователь</summary>
        User = 11,
        /// <summary>Свободный источник: параметры задает пользователь</summary>
        FreeDataSource = User
    }
}
