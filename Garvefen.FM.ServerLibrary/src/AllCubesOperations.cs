/*
 * Declares a single enum member, Display, whose underlying value is 36001.
 */
namespace Garvefen.FM.ServerLibrary
{
    public enum AllCubesOperations
    {
        Display = 36001
    }
}
