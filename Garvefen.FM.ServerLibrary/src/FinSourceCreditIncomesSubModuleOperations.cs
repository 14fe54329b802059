/*
 * Lists six consecutive codes, 28111 through 28116, with the same member names and order as the
 * 28101 block.
 */
namespace Garvefen.FM.ServerLibrary
{
    public enum FinSourceCreditIncomesSubModuleOperations
    {
        View = 28111,
        AddRecord = 28112,
        DelRecord = 28113,
        EditRecord = 28114,
        ClearData = 28115,
        ImportData = 28116,
    }
}
