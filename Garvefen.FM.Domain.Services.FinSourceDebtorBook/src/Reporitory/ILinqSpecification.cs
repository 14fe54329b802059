using System.Linq;

namespace Garvefen.FM.Domain.Reporitory
{
    /// <summary>
    /// Условие отбора записей репозитория.
    /// </summary>
    public interface ILinqSpecification<T>
    {
        IQueryable<T> SatisfyingElementsFrom(IQueryable<T> candidates);
    }
}
