using System.Collections.Generic;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>
    /// Дерево: все узлы по их ID.
    /// </summary>
    public interface ITree<T>
    {
        IDictionary<int, ITreeNode<T>> Nodes { get; }
    }
}
