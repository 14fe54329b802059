/*
 * Callback shape handlers must match: a sender plus a VariantChangeEventHandler argument,
 * returning nothing.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    public delegate void VariantEventHandler(object sender, VariantChangeEventHandler e);
}
