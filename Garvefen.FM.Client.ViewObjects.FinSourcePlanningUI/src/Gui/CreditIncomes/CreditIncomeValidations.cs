using System.Data;
using System.Xml;
using Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.Guarantee.GuaranteeIssued;
using Garvefen.FM.ServerLibrary.Validations;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Gui.CreditIncomes
{
    /// <summary>
    /// Контроль договора по проверкам файла настроек: тот же порядок проверок мастер-таблицы и
    /// деталей, что у гарантий.
    /// </summary>
    public static class CreditIncomeValidations
    {
        public static IValidatorMessageHolder Validate(XmlDocument configuration, DataRow masterRow)
        {
            return GuaranteeIssuedValidation.Validate(configuration, masterRow);
        }
    }
}
