/*
 * Variant of CreditVariantTransferCommand that sets creditObjectKey, not detailKey, to its own
 * fixed string after the base constructor.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CapitalVariantTransfer : CreditVariantTransferCommand
    {
        public CapitalVariantTransfer()
            : base()
        {
            creditObjectKey = "799c95c4-1816-45dc-8faf-1326767c0a98";
        }
    }
}
