namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
    public class CreditCIVariantTransfer : CreditVariantTransferCommand
    {
        public CreditCIVariantTransfer()
            : base()
        {
            // Selects the credit object that the inherited transfer command works on.
            creditObjectKey = "d3a9668b-0a65-4a6a-bca6-090768c822d0";
        }
    }
}
