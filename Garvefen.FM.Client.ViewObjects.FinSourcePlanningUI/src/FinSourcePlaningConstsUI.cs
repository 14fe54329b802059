using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Константы для ИФ: код бюджетной классификации (KBK) и наименование каждой постоянной
    /// (IDConst); кнопка "Проставить ссылки" (см. ReferenceUI).
    /// </summary>
    public class FinSourcePlaningConstsUI : ReferenceUI
    {
        public FinSourcePlaningConstsUI(IEntity entity)
            : base(entity)
        {
        }
    }
}
