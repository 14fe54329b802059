/*
 * Lists six operation codes numbered consecutively from 28101 to 28106, one for each record or
 * data action.
 */
namespace Garvefen.FM.ServerLibrary
{
    public enum FinSourceCreditIncomesOperations
    {
        View = 28101,
        AddRecord = 28102,
        DelRecord = 28103,
        EditRecord = 28104,
        ClearData = 28105,
        ImportData = 28106,
    }
}
