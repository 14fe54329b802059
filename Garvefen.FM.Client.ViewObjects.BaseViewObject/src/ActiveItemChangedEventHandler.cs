/*
 * Declares the callback that passes the sender and the view object that became active.
 */
namespace Garvefen.FM.Client.ViewObjects.BaseViewObject
{
    public delegate void ActiveItemChangedEventHandler(object sender, BaseViewObj item);
}
