/*
 * Variant of CalcServicePlanCommand that differs only by the fixed detailKey assigned in its
 * constructor.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalcServicePlanCommandCO : CalcServicePlanCommand
    {
         public CalcServicePlanCommandCO() :base()
        {
            detailKey =  "ed7684bc-9390-4d54-8d73-bd35dd29d46d";
        }

    }
}
