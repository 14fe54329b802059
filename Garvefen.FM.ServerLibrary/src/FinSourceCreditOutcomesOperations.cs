/*
 * Lists six consecutive codes, 28201 through 28206, using the same member names as the 28101
 * block.
 */
namespace Garvefen.FM.ServerLibrary
{
    public enum FinSourceCreditOutcomesOperations
    {
        View = 28201,
        AddRecord = 28202,
        DelRecord = 28203,
        EditRecord = 28204,
        ClearData = 28205,
        ImportData = 28206,
    }
}
