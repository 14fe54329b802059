/*
 * Signature for handlers of tab events that receive the affected content through
 * ViewContentEventArgs.
 */
namespace Garvefen.FM.Client.Common.Gui
{
    public delegate void ViewContentEventHandler(object sender, ViewContentEventArgs e);
}
