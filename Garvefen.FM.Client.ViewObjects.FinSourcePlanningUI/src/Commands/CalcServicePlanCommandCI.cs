/*
 * Variant of CalcServicePlanCommand whose constructor only sets its own fixed detailKey after the
 * base.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CalcServicePlanCommandCI : CalcServicePlanCommand
    {
         public CalcServicePlanCommandCI() :base()
        {
            detailKey =  "b8f32e48-4c65-4e1a-9b16-70bf57648734";
        }

    }
}
