using System.Collections.Generic;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Узел дерева.
    /// </summary>
    public interface ITreeNode<T>
    {
        /// <summary>
        /// Родительский узел; null у корневого.
        /// </summary>
        ITreeNode<T> Parent { get; }

        /// <summary>
        /// Дочерние узлы по их ID.
        /// </summary>
        IDictionary<int, ITreeNode<T>> Nodes { get; }

        T DataValue { get; }
    }
}
