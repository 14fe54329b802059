namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CreditCOVariantTransfer : CreditVariantTransferCommand
    {
        public CreditCOVariantTransfer()
            : base()
        {
            // Selects the credit object that the inherited transfer command works on.
            creditObjectKey = "fb029d1d-e648-46b4-8a1f-bff21ea0fbf5";
        }
    }
}
