/*
 * Declares a single enum member, Display, whose underlying value is 37001.
 */
namespace Garvefen.FM.ServerLibrary
{
    public enum CubeOperations
    {
        Display = 37001
    }
}
