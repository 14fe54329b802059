/*
 * Implementers must expose one read-only string property, BaseEntityFullDbName, and nothing else.
 */
namespace Garvefen.FM.ServerLibrary
{
    public interface IView
    {
        string BaseEntityFullDbName { get; }
    }
}
