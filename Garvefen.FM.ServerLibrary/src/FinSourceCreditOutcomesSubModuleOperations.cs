/*
 * Lists six consecutive codes, 28211 through 28216, each ten above its counterpart in the 28201
 * block.
 */
namespace Garvefen.FM.ServerLibrary
{
    public enum FinSourceCreditOutcomesSubModuleOperations
    {
        View = 28211,
        AddRecord = 28212,
        DelRecord = 28213,
        EditRecord = 28214,
        ClearData = 28215,
        ImportData = 28216,
    }
}
