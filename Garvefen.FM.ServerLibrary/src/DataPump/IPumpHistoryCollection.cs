/*
 * Declares a collection of completed pump runs that exposes only their count.
 */
namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Выполненные закачки программы.</summary>
    public interface IPumpHistoryCollection
    {
        int Count { get; }
    }
}
