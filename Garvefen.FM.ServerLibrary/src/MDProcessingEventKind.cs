using System.ComponentModel;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// События протокола расчета многомерной базы; порядок значений - порядок списка событий в
    /// фильтре. Коды всех видов событий различны: протокол показывает событие по одному коду
    /// KindsOfEvents.
    /// </summary>
    public enum MDProcessingEventKind
    {
        [Description("Начало операции обработки многомерных хранилищ")]
        mdpeStart = 301,
        [Description("Информация в процессе обработки многомерных хранилищ")]
        mdpeInfo = 302,
        [Description("Предупреждение")]
        mdpeWarning = 303,
        [Description("Успешное окончание операции обработки многомерных хранилищ")]
        mdpeSuccess = 304,
        [Description("Окончание операции обработки многомерных хранилищ с ошибкой")]
        mdpeFail = 305,
        [Description("Ошибка в процессе обработки многомерных хранилищ")]
        mdpeError = 306,
        [Description("Критическая ошибка в процессе обработки многомерных хранилищ")]
        mdpeCriticalError = 307,
        [Description("Требование на расчет")]
        mdpeUpdateRequest = 308
    }
}
